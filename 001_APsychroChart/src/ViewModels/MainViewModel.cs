/*
 * Builds a psychrometric h-x chart as an OxyPlot model and saves it as a PDF. The constructor sets
 * up two linear axes and fills the model with fixed reference lines and labels from SetBaseData.
 * It then appends four empty process series. GenerateChart later refills those four series from
 * the supply and exhaust arrays and exports the whole model. Process points and the stored
 * reference lines share one sheared coordinate: the plotted vertical value is k times x plus h, so
 * constant-h lines slope down while constant-x lines stay vertical.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.IO;
using PdfExporter = OxyPlot.SkiaSharp.PdfExporter;

namespace APsychroChart.ViewModels
{
    /// <summary>
    /// Keeps one chart model for its whole lifetime. The reference grid is built once in the
    /// constructor, and afterwards only the four process series change.
    /// </summary>
    class MainViewModel
    {
        /// <summary>
        /// Created in the constructor and never replaced. Axes, reference series, annotations and
        /// process series all go into this one instance, so exporting it always includes the grid
        /// together with the latest process data.
        /// </summary>
        public PlotModel PsychroChartModel { get; private set; }

        /// <summary>
        /// The supply path is drawn as straight black segments through every supplied point.
        /// GenerateChart replaces its contents on every call.
        /// </summary>
        public LineSeries SupplySeries { get; private set; }
        public LineSeries ExhaustSeries { get; private set; }

        /// <summary>
        /// Holds only the first and last supply points, drawn as blue circles, so the start and end
        /// of the path stand out from the line.
        /// </summary>
        public ScatterSeries SupplySeriesStartFinish { get; private set; }
        /// <summary>
        /// Red counterpart of SupplySeriesStartFinish, holding the exhaust path's first and last
        /// points.
        /// </summary>
        public ScatterSeries ExhaustSeriesStartFinish { get; private set; }

        /// <summary>
        /// Shear applied to process points: plotted y = k * x + h. With x = 10 g/kg and h = 40
        /// kJ/kg the point is drawn at y = -25.5 + 40 = 14.5. The stored constant-h lines in
        /// SetBaseData fall with the same slope. For example, the 20 kJ/kg line ends at x =
        /// 5.690606, and 20 - 2.55 * 5.690606 ≈ 5.489, which is the stored end value.
        /// </summary>
        private const double k = -2.55;

        /// <summary>
        /// The order matters. Axes are configured first, then the reference lines are added, and
        /// the process series come last in the Series collection. That puts them after the grid, so
        /// they are drawn over it.
        /// </summary>
        public MainViewModel()
        {
            PsychroChartModel = new PlotModel();

            SetChartStyle();
            SetBaseData();

            // Both process lines use the same black style. Supply and exhaust are told apart only
            // by the colour of their start and end markers.
            SupplySeries = new LineSeries
            {
                Color = OxyColors.Black,
                StrokeThickness = 2,
                MarkerType = MarkerType.None,
            };

            ExhaustSeries = new LineSeries
            {
                Color = OxyColors.Black,
                StrokeThickness = 2,
                MarkerType = MarkerType.None,
            };

            SupplySeriesStartFinish = new ScatterSeries
            {
                MarkerType = MarkerType.Circle,
                MarkerSize = 2,
                MarkerStroke = OxyColors.Blue,
                MarkerFill = OxyColors.Blue
            };

            ExhaustSeriesStartFinish = new ScatterSeries
            {
                MarkerType = MarkerType.Circle,
                MarkerSize = 2,
                MarkerStroke = OxyColors.Red,
                MarkerFill = OxyColors.Red
            };

            // These four are the final entries of the Series collection. GenerateChart reaches
            // them through the properties, not by position in the collection.
            PsychroChartModel.Series.Add(SupplySeries);
            PsychroChartModel.Series.Add(ExhaustSeries);
            PsychroChartModel.Series.Add(SupplySeriesStartFinish);
            PsychroChartModel.Series.Add(ExhaustSeriesStartFinish);
        }

        /// <summary>
        /// Redraws both processes and then writes the PDF. Within each pair the arrays are read
        /// index by index: x_supply[i] goes with h_supply[i], and likewise for exhaust. Either pair
        /// may be empty, which leaves that process with no line and no markers.
        /// </summary>
        internal void GenerateChart(double[] x_supply, double[] h_supply, double[] x_exhaust, double[] h_exhaust)
        {
            // All four series are cleared before anything is added, so repeated calls replace the
            // previous paths instead of appending to them.
            SupplySeries.Points.Clear();
            SupplySeriesStartFinish.Points.Clear();
            ExhaustSeries.Points.Clear();
            ExhaustSeriesStartFinish.Points.Clear();

            AddPointsToSeries(x_supply, h_supply, SupplySeries, SupplySeriesStartFinish);
            AddPointsToSeries(x_exhaust, h_exhaust, ExhaustSeries, ExhaustSeriesStartFinish);

            // Runs only after the new points are in place, so the PDF reflects this call's data.
            // Export errors are caught inside ExportChart and never reach the caller.
            ExportChart();
        }

        /// <summary>
        /// Converts each (x, h) pair to plot coordinates with the k shear and appends it to
        /// lineSeries, then adds the first and last converted points to scatterSeries. The loop
        /// bound comes from x alone, so h must have at least as many entries as x or the indexing
        /// throws. Extra h entries are ignored. A null array throws before any point is added.
        /// </summary>
        private void AddPointsToSeries(double[] x, double[] h, LineSeries lineSeries, ScatterSeries scatterSeries)
        {
            for (int i = 0; i < x.Length; i++)
            {
                // Example: x[i] = 4 and h[i] = 30 give y = -2.55 * 4 + 30 = 19.8, so the point is
                // drawn at (4, 19.8).
                lineSeries.Points.Add(new DataPoint(x[i], k * x[i] + h[i]));
            }

            // Guards the endpoint lookup against empty input. With a single point, index 0 and
            // index x.Length - 1 are the same, so two identical markers land on one spot.
            if (x.Length >= 1)
            {
                scatterSeries.Points.Add(new ScatterPoint(x[0], k * x[0] + h[0]));
                // Uses the last index on both arrays. With three points this is index 2, sheared
                // the same way as in the loop.
                scatterSeries.Points.Add(new ScatterPoint(x[x.Length - 1], k * x[x.Length - 1] + h[x.Length - 1]));
            }
        }

        /// <summary>
        /// Sets up the two value axes. The plot area itself is not skewed: a reading on the left
        /// axis equals h only at x = 0. Anywhere else, h is the axis value plus 2.55 times x; for
        /// example, y = 14.5 at x = 10 means h = 40.
        /// </summary>
        private void SetChartStyle()
        {
            // PlotModel stiliaus nustatymai
            // h, x diagramas
            PsychroChartModel.PlotAreaBorderThickness = new OxyThickness(1, 1, 0, 0);
            // OxyThickness takes left, top, right and bottom, so only the left and top edges get
            // width 1. Because the border colour is transparent, the visible edges come from the
            // axes' solid axis lines.
            PsychroChartModel.PlotAreaBorderColor = OxyColors.Transparent;

            // PsychroChartModel nustatymai
            // X ašis (t. y. viršutinė horizontali ašis)
            var x_AssisAxis = new LinearAxis
            {
                Position = AxisPosition.Top,
                AxislineStyle = LineStyle.Solid,
                MajorStep = 5,
                TickStyle = TickStyle.None,
                Minimum = 0,
                Maximum = 20,
                Title = "x",
                Unit = "g/kg"
            };

            // Position Top puts the moisture scale above the plot. Its range of 0 to 20 matches
            // the largest x in the curve table and in the vertical lines.
            PsychroChartModel.Axes.Add(x_AssisAxis);

            // PsychroChartModel nustatymai
            // Y ašis (t. y. kairinė vertikali ašis)
            var h_AssisAxis = new LinearAxis
            {
                Position = AxisPosition.Left,
                AxislineStyle = LineStyle.Solid,
                MajorStep = 10,
                TickStyle = TickStyle.None,
                Minimum = -30 + 0.01,
                Maximum = 50 - 0.01,
                Title = "h",
                Unit = "kJ/kg"
            };

            // Minimum and Maximum sit 0.01 inside -30 and 50, so the visible range is -29.99 to
            // 49.99. Reference lines that start at y = 50 or reach below -30 extend past these
            // limits, and only the part inside the range is shown.
            PsychroChartModel.Axes.Add(h_AssisAxis);
        }

        /// <summary>
        /// Draws the fixed reference grid: near-horizontal red lines labelled in °C, falling blue
        /// lines labelled in kJ/kg, orange vertical lines at x = 1 to 20, and light green spline
        /// curves built from tabulated values. All coordinates are already in the sheared plot
        /// space, so nothing here applies k. The straight lines use two points each, while the
        /// curves take one point per entry of the x table.
        /// </summary>
        private void SetBaseData()
        {
            #region t_stat = - 20 °C

            LineSeries tStat20_negative = new LineSeries
            {
                Color = OxyColors.Red,
                StrokeThickness = 0.5,
            };

            // Both endpoints lie near y = -20, and this line gets no text label.
            tStat20_negative.Points.Add(new DataPoint(0, -20.1113));
            tStat20_negative.Points.Add(new DataPoint(0.637284, -20.1668));

            PsychroChartModel.Series.Add(tStat20_negative);

            #endregion

            #region t_stat = - 10 °C

            LineSeries tStat10_negative = new LineSeries
            {
                Color = OxyColors.Red,
                StrokeThickness = 0.5,
            };

            tStat10_negative.Points.Add(new DataPoint(0, -10.056));
            tStat10_negative.Points.Add(new DataPoint(1.606201, -10.1661));

            PsychroChartModel.Series.Add(tStat10_negative);

            // The label is offset from the line's left end to sit above it. For -10 °C it lands at
            // (0 + 0.85, -10.056 + 2.5) = (0.85, -7.556). Shape None means only the text is drawn,
            // with no marker.
            var tStat10_negative_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = tStat10_negative.Points[0].X + 0.85,
                Y = tStat10_negative.Points[0].Y + 2.5,
                Text = "-10 °C",
                Shape = MarkerType.None,
                TextColor = OxyColors.Red
            };

            PsychroChartModel.Annotations.Add(tStat10_negative_annotation);

            #endregion

            #region t_stat = 0 °C

            LineSeries tStat0 = new LineSeries
            {
                Color = OxyColors.Red,
                StrokeThickness = 0.5,
            };

            tStat0.Points.Add(new DataPoint(0, 0));
            // The right end stops close to the 100% curve. Interpolating that curve's table
            // linearly between x = 3 (-2.9756) and x = 4 (0.5490) gives about -0.191 at x =
            // 3.790035, next to the stored -0.1898.
            tStat0.Points.Add(new DataPoint(3.790035, -0.1898));

            PsychroChartModel.Series.Add(tStat0);

            var tStat0_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = tStat0.Points[0].X + 0.85,
                Y = tStat0.Points[0].Y + 2.5,
                Text = "0 °C",
                Shape = MarkerType.None,
                TextColor = OxyColors.Red
            };

            PsychroChartModel.Annotations.Add(tStat0_annotation);

            #endregion

            #region t_stat = 10 °C

            LineSeries tStat10 = new LineSeries
            {
                Color = OxyColors.Red,
                StrokeThickness = 0.5,
            };

            tStat10.Points.Add(new DataPoint(0, 10.0575));
            tStat10.Points.Add(new DataPoint(7.662649, 9.8147));

            PsychroChartModel.Series.Add(tStat10);

            var tStat10_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = tStat10.Points[0].X + 0.85,
                Y = tStat10.Points[0].Y + 2.5,
                Text = "10 °C",
                Shape = MarkerType.None,
                TextColor = OxyColors.Red
            };

            PsychroChartModel.Annotations.Add(tStat10_annotation);

            #endregion

            #region t_stat = 20 °C

            LineSeries tStat20 = new LineSeries
            {
                Color = OxyColors.Red,
                StrokeThickness = 0.5,
            };

            tStat20.Points.Add(new DataPoint(0, 20.1174));
            // Same pattern as above: linear interpolation of the 100% table between x = 14
            // (19.0720) and x = 15 (20.1792) gives about 19.914 at x = 14.7605, close to the
            // stored 19.9199.
            tStat20.Points.Add(new DataPoint(14.7605, 19.9199));

            PsychroChartModel.Series.Add(tStat20);

            var tStat20_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = tStat20.Points[0].X + 0.85,
                Y = tStat20.Points[0].Y + 2.5,
                Text = "20 °C",
                Shape = MarkerType.None,
                TextColor = OxyColors.Red
            };

            PsychroChartModel.Annotations.Add(tStat20_annotation);

            #endregion

            #region t_stat = 30 °C

            LineSeries tStat30 = new LineSeries
            {
                Color = OxyColors.Red,
                StrokeThickness = 0.5,
            };

            tStat30.Points.Add(new DataPoint(0, 30.1803));
            // The right end at x = 27.33286 lies beyond the axis maximum of 20, so this line runs
            // off the right edge of the plot.
            tStat30.Points.Add(new DataPoint(27.33286, 30.3117));

            PsychroChartModel.Series.Add(tStat30);

            var tStat30_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = tStat30.Points[0].X + 0.85,
                Y = tStat30.Points[0].Y + 2.5,
                Text = "30 °C",
                Shape = MarkerType.None,
                TextColor = OxyColors.Red
            };

            PsychroChartModel.Annotations.Add(tStat30_annotation);


            #endregion

            #region t_stat = 40 °C

            LineSeries tStat40 = new LineSeries
            {
                Color = OxyColors.Red,
                StrokeThickness = 0.5,
            };

            tStat40.Points.Add(new DataPoint(0, 40.2471));
            // The right end at x = 49.14449 is also far past x = 20, so only the part up to the
            // right edge is visible.
            tStat40.Points.Add(new DataPoint(49.14449, 41.3696));

            PsychroChartModel.Series.Add(tStat40);

            // Only this topmost red label carries the "t = " prefix and the larger 1.15 horizontal
            // offset; the others show just the value with an offset of 0.85.
            var tStat40_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = tStat40.Points[0].X + 1.15,
                Y = tStat40.Points[0].Y + 2.5,
                Text = "t = 40 °C",
                Shape = MarkerType.None,
                TextColor = OxyColors.Red
            };

            PsychroChartModel.Annotations.Add(tStat40_annotation);


            #endregion

            #region h_stat = -20

            LineSeries h20_negative = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5
            };

            h20_negative.Points.Add(new DataPoint(0, -20));
            h20_negative.Points.Add(new DataPoint(0.563819, -21.73773882));

            PsychroChartModel.Series.Add(h20_negative);

            // Blue labels are anchored past the lower end of their line (one step right and one
            // down) and rotated 40.85 degrees. For the 10 kJ/kg line this gives (3.875897 + 1.15,
            // 0.116464 - 1.15) = (5.025897, -1.033536).
            var h20_negative_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = h20_negative.Points[1].X + 1.15,
                Y = h20_negative.Points[1].Y - 1.15,
                Text = "-20 kJ/kg",
                TextRotation = 40.85,
                Shape = MarkerType.None,
                TextColor = OxyColors.Blue
            };

            PsychroChartModel.Annotations.Add(h20_negative_annotation);

            #endregion

            #region h_stat = -10

            LineSeries h10_negative = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            h10_negative.Points.Add(new DataPoint(0, -10));
            // Starts at (0, h) and falls with slope k: -10 - 2.55 * 1.229352 ≈ -13.1348, the
            // stored lower end.
            h10_negative.Points.Add(new DataPoint(1.229352, -13.13484746));

            PsychroChartModel.Series.Add(h10_negative);

            var h10_negative_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = h10_negative.Points[1].X + 1.15,
                Y = h10_negative.Points[1].Y - 1.15,
                Text = "-10 kJ/kg",
                TextRotation = 40.85,
                Shape = MarkerType.None,
                TextColor = OxyColors.Blue
            };

            PsychroChartModel.Annotations.Add(h10_negative_annotation);


            #endregion

            #region h_stat = 0

            LineSeries h0 = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            h0.Points.Add(new DataPoint(0, 0));
            h0.Points.Add(new DataPoint(2.328254, -5.93705));

            PsychroChartModel.Series.Add(h0);

            var h0_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = h0.Points[1].X + 1.15,
                Y = h0.Points[1].Y - 1.15,
                Text = "0 kJ/kg",
                TextRotation = 40.85,
                Shape = MarkerType.None,
                TextColor = OxyColors.Blue
            };

            PsychroChartModel.Annotations.Add(h0_annotation);


            #endregion

            #region h_stat = 10

            LineSeries h10 = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            h10.Points.Add(new DataPoint(0, 10));
            // Check of the shear: 10 - 2.55 * 3.875897 ≈ 0.1165, the stored end value.
            h10.Points.Add(new DataPoint(3.875897, 0.116464));

            PsychroChartModel.Series.Add(h10);

            var h10_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = h10.Points[1].X + 1.15,
                Y = h10.Points[1].Y - 1.15,
                Text = "10 kJ/kg",
                TextRotation = 40.85,
                Shape = MarkerType.None,
                TextColor = OxyColors.Blue
            };

            PsychroChartModel.Annotations.Add(h10_annotation);


            #endregion

            #region h_stat = 20

            LineSeries h20 = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            h20.Points.Add(new DataPoint(0, 20));
            h20.Points.Add(new DataPoint(5.690606, 5.488955));

            PsychroChartModel.Series.Add(h20);

            var h20_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = h20.Points[1].X + 1.15,
                Y = h20.Points[1].Y - 1.15,
                Text = "h = 20 kJ/kg",
                TextRotation = 40.85,
                Shape = MarkerType.None,
                TextColor = OxyColors.Blue
            };

            PsychroChartModel.Annotations.Add(h20_annotation);

            #endregion

            #region h_stat = 30

            LineSeries h30 = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            h30.Points.Add(new DataPoint(0, 30));
            h30.Points.Add(new DataPoint(7.80723, 10.091564));

            PsychroChartModel.Series.Add(h30);

            var h30_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = h30.Points[1].X + 1.15,
                Y = h30.Points[1].Y - 1.15,
                Text = "30 kJ/kg",
                TextRotation = 40.85,
                Shape = MarkerType.None,
                TextColor = OxyColors.Blue
            };

            PsychroChartModel.Annotations.Add(h30_annotation);

            #endregion

            #region h_stat = 40

            LineSeries h40 = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            h40.Points.Add(new DataPoint(0, 40));
            h40.Points.Add(new DataPoint(10.16794, 14.0717571));

            PsychroChartModel.Series.Add(h40);

            var h40_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = h40.Points[1].X + 1.15,
                Y = h40.Points[1].Y - 1.15,
                Text = "40 kJ/kg",
                TextRotation = 40.85,
                Shape = MarkerType.None,
                TextColor = OxyColors.Blue
            };

            PsychroChartModel.Annotations.Add(h40_annotation);

            #endregion

            #region h_stat = 50

            LineSeries h50 = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            h50.Points.Add(new DataPoint(0, 50));
            h50.Points.Add(new DataPoint(12.72352, 17.55502));

            PsychroChartModel.Series.Add(h50);

            var h50_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = h50.Points[1].X + 1.15,
                Y = h50.Points[1].Y - 1.15,
                Text = "50 kJ/kg",
                TextRotation = 40.85,
                Shape = MarkerType.None,
                TextColor = OxyColors.Blue
            };

            PsychroChartModel.Annotations.Add(h50_annotation);

            #endregion

            #region h_stat = 60

            LineSeries h60 = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            // This line starts at y = 60, above the top of the h axis. 60 - 2.55 * x reaches 49.99
            // at x ≈ 3.93, so only the part to the right of that is visible; its end point, 60 -
            // 2.55 * 15.43491 ≈ 20.641, lies inside the plot.
            h60.Points.Add(new DataPoint(0, 60));
            h60.Points.Add(new DataPoint(15.43491, 20.64098));

            PsychroChartModel.Series.Add(h60);

            var h60_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = h60.Points[1].X + 1.15,
                Y = h60.Points[1].Y - 1.15,
                Text = "60 kJ/kg",
                TextRotation = 40.85,
                Shape = MarkerType.None,
                TextColor = OxyColors.Blue
            };

            PsychroChartModel.Annotations.Add(h60_annotation);

            #endregion

            #region h_stat = 70

            LineSeries h70 = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            h70.Points.Add(new DataPoint(0, 70));
            h70.Points.Add(new DataPoint(18.27199, 23.40642));

            PsychroChartModel.Series.Add(h70);

            var h70_annotation = new OxyPlot.Annotations.PointAnnotation
            {
                X = h70.Points[1].X + 1.15,
                Y = h70.Points[1].Y - 1.15,
                Text = "70 kJ/kg",
                TextRotation = 40.85,
                Shape = MarkerType.None,
                TextColor = OxyColors.Blue
            };

            PsychroChartModel.Annotations.Add(h70_annotation);

            #endregion

            #region h_stat = 80

            LineSeries h80 = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            h80.Points.Add(new DataPoint(0, 80));
            // The start at y = 80 is off the top as well; the line enters the visible range where
            // 80 - 2.55 * x = 49.99, at x ≈ 11.77. No label is added for this line.
            h80.Points.Add(new DataPoint(21.21131, 25.91115));

            PsychroChartModel.Series.Add(h80);

            #endregion

            #region h_stat = 90

            LineSeries h90 = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            h90.Points.Add(new DataPoint(0, 90));
            h90.Points.Add(new DataPoint(24.2352, 28.20024));

            PsychroChartModel.Series.Add(h90);

            #endregion

            #region h_stat = 100

            LineSeries h100 = new LineSeries
            {
                Color = OxyColors.Blue,
                StrokeThickness = 0.5,
            };

            h100.Points.Add(new DataPoint(0, 100));
            // 100 - 2.55 * 27.32968 ≈ 30.309 confirms the slope. The line only drops below 49.99
            // at x ≈ 19.61, so just a short piece near x = 20 is visible.
            h100.Points.Add(new DataPoint(27.32968, 30.30932));

            PsychroChartModel.Series.Add(h100);
            #endregion

            #region t = const

            // Vertical lines run from y = 50 down to a lower end taken from the 100% table
            // wherever x appears in that table. For x = 1 the end is -15.3845, against the table's
            // -15.38447074.
            LineSeries t0 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t0.Points.Add(new DataPoint(1, 50));
            // Lower end at x = 1 equals the 100% table value rounded to four decimals.
            t0.Points.Add(new DataPoint(1, -15.3845));

            PsychroChartModel.Series.Add(t0);

            LineSeries t1 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t1.Points.Add(new DataPoint(2, 50));
            // Likewise x = 2 ends at -7.6836, matching the table's -7.683565375.
            t1.Points.Add(new DataPoint(2, -7.6836));

            PsychroChartModel.Series.Add(t1);

            LineSeries t2 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t2.Points.Add(new DataPoint(3, 50));
            t2.Points.Add(new DataPoint(3, -2.9756));

            PsychroChartModel.Series.Add(t2);

            LineSeries t3 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t3.Points.Add(new DataPoint(4, 50));
            t3.Points.Add(new DataPoint(4, 0.5490));

            PsychroChartModel.Series.Add(t3);

            LineSeries t4 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t4.Points.Add(new DataPoint(5, 50));
            t4.Points.Add(new DataPoint(5, 3.6534));

            PsychroChartModel.Series.Add(t4);

            LineSeries t5 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t5.Points.Add(new DataPoint(6, 50));
            t5.Points.Add(new DataPoint(6, 6.2478));

            PsychroChartModel.Series.Add(t5);

            LineSeries t6 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t6.Points.Add(new DataPoint(7, 50));
            t6.Points.Add(new DataPoint(7, 8.4839));

            PsychroChartModel.Series.Add(t6);

            LineSeries t7 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t7.Points.Add(new DataPoint(8, 50));
            t7.Points.Add(new DataPoint(8, 10.4537));

            PsychroChartModel.Series.Add(t7);

            LineSeries t8 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t8.Points.Add(new DataPoint(9, 50));
            t8.Points.Add(new DataPoint(9, 12.2175));

            PsychroChartModel.Series.Add(t8);

            LineSeries t9 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t9.Points.Add(new DataPoint(10, 50));
            t9.Points.Add(new DataPoint(10, 13.8170));

            PsychroChartModel.Series.Add(t9);

            LineSeries t10 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t10.Points.Add(new DataPoint(11, 50));
            // x = 11 is in the table too: 15.2822 against 15.28222385.
            t10.Points.Add(new DataPoint(11, 15.2822));

            PsychroChartModel.Series.Add(t10);

            LineSeries t11 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t11.Points.Add(new DataPoint(12, 50));
            t11.Points.Add(new DataPoint(12, 16.6356));

            PsychroChartModel.Series.Add(t11);

            LineSeries t12 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t12.Points.Add(new DataPoint(13, 50));
            t12.Points.Add(new DataPoint(13, 17.8944));

            PsychroChartModel.Series.Add(t12);

            LineSeries t13 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t13.Points.Add(new DataPoint(14, 50));
            t13.Points.Add(new DataPoint(14, 19.0720));

            PsychroChartModel.Series.Add(t13);

            LineSeries t14 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t14.Points.Add(new DataPoint(15, 50));
            t14.Points.Add(new DataPoint(15, 20.1792));

            PsychroChartModel.Series.Add(t14);

            LineSeries t15 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t15.Points.Add(new DataPoint(16, 50));
            t15.Points.Add(new DataPoint(16, 21.2246));

            PsychroChartModel.Series.Add(t15);

            LineSeries t16 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t16.Points.Add(new DataPoint(17, 50));
            t16.Points.Add(new DataPoint(17, 22.2156));

            PsychroChartModel.Series.Add(t16);

            LineSeries t17 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t17.Points.Add(new DataPoint(18, 50));
            t17.Points.Add(new DataPoint(18, 23.1581));

            PsychroChartModel.Series.Add(t17);

            LineSeries t18 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t18.Points.Add(new DataPoint(19, 50));
            t18.Points.Add(new DataPoint(19, 24.0571));

            PsychroChartModel.Series.Add(t18);

            LineSeries t19 = new LineSeries
            {
                Color = OxyColors.Orange,
                StrokeThickness = 0.5,
            };

            t19.Points.Add(new DataPoint(20, 50));
            t19.Points.Add(new DataPoint(20, 24.9169));

            PsychroChartModel.Series.Add(t19);

            #endregion

            #region Varnele
            // The shared horizontal positions for all ten curves: index i of every h table is
            // paired with x[i]. The spacing is dense near zero (0.005 to 0.05) and widens to steps
            // of 1 or 2 later, so the steep left part of the curves gets more points.
            double[] x = { 0.005, 0.008, 0.010, 0.020, 0.050, 0.1, 0.2, 0.5, 1, 1.5, 2, 3, 4, 5, 7, 9, 11, 13, 14, 15, 16, 17, 18, 19, 20 };
            double[] h1 = { -44.25073509, -40.1383591, -38.13663628, -31.69567135, -22.61913881, -15.29997563, -7.534360967, 3.95044502, 14.26351938, 20.70698404, 25.48853488, 32.53791178, 37.77468638, 42.00575002, 48.66286067, 53.87049037, 58.21373653, 61.9543689, 63.6547946, 65.26195122, 66.78730361, 68.24029997, 69.62882276, 70.9595198, 72.24387778 };
            double[] h2 = { -50.05702975, -46.15283508, -44.25193791, -38.14048323, -29.55045842, -22.62897761, -15.3078238, -4.955390031, 3.917560716, 9.835766246, 14.20936806, 20.64853876, 25.42310091, 29.25848175, 35.26899526, 39.96580597, 43.85211297, 47.18880722, 48.70605082, 50.13684318, 51.49765234, 52.78358656, 54.01193538, 55.18822994, 56.32163158 };
            double[] h3 = { -53.3209041, -49.52816036, -47.68320842, -41.75441847, -33.42914757, -26.72869758, -19.64912438, -9.650325178, -1.557160413, 3.886990166, 8.04869671, 14.16314308, 18.68923921, 22.31630967, 27.99499802, 32.4205075, 36.07543111, 39.21403858, 40.63194469, 41.96928892, 43.23584851, 44.43973764, 45.58775678, 46.68526241, 47.73809908 };
            double[] h4 = { -55.58028467, -51.86544619, -50.05780085, -44.25237066, -36.10690833, -29.55657125, -22.63996062, -12.8830427, -4.994741158, -0.159806295, 3.851876184, 9.75247367, 14.11496116, 17.60604522, 23.06475908, 27.30817523, 30.80974655, 33.80812671, 35.16442869, 36.4423651, 37.65396244, 38.79917638, 39.89396805, 40.94022165, 41.94273567 };
            double[] h5 = { -57.30160006, -53.6447972, -51.86576236, -46.1544159, -38.14445757, -31.70649059, -24.91278424, -15.33723898, -7.601041823, -2.863689526, 0.691660055, 6.434375172, 10.67422922, 14.06539586, 19.36139208, 23.47213462, 26.85997452, 29.75653593, 31.06677882, 32.30057931, 33.46742352, 34.57511407, 35.63014981, 36.63800334, 37.60332805 };
            double[] h6 = { -58.68826277, -55.07786061, -53.32169297, -47.68507284, -39.78345683, -33.43538192, -26.73966162, -17.30642687, -9.692842529, -5.032699869, -1.628763322, 3.786083442, 7.930739795, 11.24295903, 16.41042699, 20.41738421, 23.71603838, 26.53517464, 27.80850678, 29.00715108, 30.14035262, 31.21572397, 32.23961054, 33.2173587, 34.15351629 };
            double[] h7 = { -59.84713163, -56.27525143, -54.53806432, -48.96345294, -41.1515945, -34.87810967, -28.26355948, -18.94959738, -11.43645942, -6.840591118, -3.485059741, 1.59070871, 5.656927843, 8.904392735, 13.96680659, 17.88850651, 21.11419932, 23.86876076, 25.11220856, 26.28230516, 27.38812932, 28.43716117, 29.43563529, 30.38880433, 31.30113616 };
            double[] h8 = { -60.84111204, -57.30208745, -55.58108845, -50.05934853, -42.32398818, -36.11403118, -29.56857974, -20.35705041, -12.92926881, -8.387687847, -5.072949602, -0.264311703, 3.719583374, 6.912457513, 11.88632425, 15.73661684, 18.90076902, 21.60089413, 22.81916762, 23.96520546, 25.04795744, 26.07479203, 27.05185035, 27.98430607, 28.87655961 };
            double[] h9 = { -61.71036288, -58.19993947, -56.49302841, -51.01728847, -43.34845276, -37.1937143, -30.7082972, -21.58420687, -14.2311124, -9.736723845, -6.457391024, -1.702692805, 2.035818684, 5.18158005, 10.07906188, 13.86696064, 16.97814459, 19.63141422, 20.82801107, 21.95333777, 23.01622779, 24.02395342, 24.98257533, 25.89719914, 26.7721672 };
            // This last table feeds the 100% curve and is also the source of the lower ends of the
            // vertical lines and the right ends of several red lines.
            double[] h10_phi = { -62.48202767, -58.99689187, -57.30243454, -51.86734929, -44.25728346, -38.1513055, -31.71888055, -22.67238775, -15.38447074, -10.93168197, -7.683565375, -2.975636904, 0.548964123, 3.653405905, 8.48391297, 12.2175035, 15.28222385, 17.89440142, 19.07199042, 20.17915717, 21.22463286, 22.21560522, 23.15806419, 24.05705561, 24.9168708 };

            // A canonical spline passes through the sparse points without visible
            // kinks. The process series keep straight segments.
            OxyPlot.Series.LineSeries phi10 = new OxyPlot.Series.LineSeries
            {
                Color = OxyColors.LightGreen,
                StrokeThickness = 0.5,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
            };
            // The remaining curves repeat the same style; they differ only in which table fills
            // them.
            OxyPlot.Series.LineSeries phi20 = new OxyPlot.Series.LineSeries
            {
                Color = OxyColors.LightGreen,
                StrokeThickness = 0.5,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
            };
            OxyPlot.Series.LineSeries phi30 = new OxyPlot.Series.LineSeries
            {
                Color = OxyColors.LightGreen,
                StrokeThickness = 0.5,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
            };
            OxyPlot.Series.LineSeries phi40 = new OxyPlot.Series.LineSeries
            {
                Color = OxyColors.LightGreen,
                StrokeThickness = 0.5,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
            };
            OxyPlot.Series.LineSeries phi50 = new OxyPlot.Series.LineSeries
            {
                Color = OxyColors.LightGreen,
                StrokeThickness = 0.5,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
            };
            OxyPlot.Series.LineSeries phi60 = new OxyPlot.Series.LineSeries
            {
                Color = OxyColors.LightGreen,
                StrokeThickness = 0.5,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
            };
            OxyPlot.Series.LineSeries phi70 = new OxyPlot.Series.LineSeries
            {
                Color = OxyColors.LightGreen,
                StrokeThickness = 0.5,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
            };
            OxyPlot.Series.LineSeries phi80 = new OxyPlot.Series.LineSeries
            {
                Color = OxyColors.LightGreen,
                StrokeThickness = 0.5,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
            };
            OxyPlot.Series.LineSeries phi90 = new OxyPlot.Series.LineSeries
            {
                Color = OxyColors.LightGreen,
                StrokeThickness = 0.5,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
            };
            OxyPlot.Series.LineSeries phi100 = new OxyPlot.Series.LineSeries
            {
                Color = OxyColors.LightGreen,
                StrokeThickness = 0.5,
                InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
            };

            // A single pass fills all ten curves. Each h table must have at least x.Length
            // entries, or the indexing throws. The lowest values, around -62 at x = 0.005, lie
            // below the visible -29.99, so the left ends of these curves fall outside the plot.
            for (int i = 0; i < x.Length; i++)
            {
                phi10.Points.Add(new DataPoint(x[i], h1[i]));
                phi20.Points.Add(new DataPoint(x[i], h2[i]));
                phi30.Points.Add(new DataPoint(x[i], h3[i]));
                phi40.Points.Add(new DataPoint(x[i], h4[i]));
                phi50.Points.Add(new DataPoint(x[i], h5[i]));
                phi60.Points.Add(new DataPoint(x[i], h6[i]));
                phi70.Points.Add(new DataPoint(x[i], h7[i]));
                phi80.Points.Add(new DataPoint(x[i], h8[i]));
                phi90.Points.Add(new DataPoint(x[i], h9[i]));
                phi100.Points.Add(new DataPoint(x[i], h10_phi[i]));
            }

            // The curves are added after the vertical lines, so they follow them in the Series
            // collection.
            PsychroChartModel.Series.Add(phi10);
            PsychroChartModel.Series.Add(phi20);
            PsychroChartModel.Series.Add(phi30);
            PsychroChartModel.Series.Add(phi40);
            PsychroChartModel.Series.Add(phi50);
            PsychroChartModel.Series.Add(phi60);
            PsychroChartModel.Series.Add(phi70);
            PsychroChartModel.Series.Add(phi80);
            PsychroChartModel.Series.Add(phi90);
            PsychroChartModel.Series.Add(phi100);

            // The curve labels are placed by hand at fixed coordinates and angles rather than
            // derived from the tables, so changing a table does not move its label. Rotations run
            // from -45 for the 10% label to -18 for the labels near the lower right.
            var phiTextAnnodation10 = new OxyPlot.Annotations.PointAnnotation
            {
                X = 6.1,
                Y = 48.8,
                Text = "φ = 10%",
                TextRotation = -45,
                Shape = MarkerType.None,
                TextColor = OxyColors.LightGreen
            };
            var phiTextAnnodation20 = new OxyPlot.Annotations.PointAnnotation
            {
                X = 11.3,
                Y = 46.8,
                Text = "20%",
                TextRotation = -32,
                Shape = MarkerType.None,
                TextColor = OxyColors.LightGreen
            };
            var phiTextAnnodation30 = new OxyPlot.Annotations.PointAnnotation
            {
                X = 14.0,
                Y = 43,
                Text = "30%",
                TextRotation = -23,
                Shape = MarkerType.None,
                TextColor = OxyColors.LightGreen
            };
            var phiTextAnnodation40 = new OxyPlot.Annotations.PointAnnotation
            {
                X = 15.5,
                Y = 39.5,
                Text = "40%",
                TextRotation = -22,
                Shape = MarkerType.None,
                TextColor = OxyColors.LightGreen
            };
            var phiTextAnnodation50 = new OxyPlot.Annotations.PointAnnotation
            {
                X = 16.5,
                Y = 36.3,
                Text = "50%",
                TextRotation = -21,
                Shape = MarkerType.None,
                TextColor = OxyColors.LightGreen
            };
            var phiTextAnnodation60 = new OxyPlot.Annotations.PointAnnotation
            {
                X = 17.5,
                Y = 34,
                Text = "60%",
                TextRotation = -20,
                Shape = MarkerType.None,
                TextColor = OxyColors.LightGreen
            };
            var phiTextAnnodation80 = new OxyPlot.Annotations.PointAnnotation
            {
                X = 19.0,
                Y = 30.2,
                Text = "80%",
                TextRotation = -18,
                Shape = MarkerType.None,
                TextColor = OxyColors.LightGreen
            };
            // This label sits at x = 19.2, near the right edge, where the 100% curve reaches about
            // 24 to 25 in the table.
            var phiTextAnnodation100 = new OxyPlot.Annotations.PointAnnotation
            {
                X = 19.2,
                Y = 26.5,
                Text = "100%",
                TextRotation = -18,
                Shape = MarkerType.None,
                TextColor = OxyColors.LightGreen
            };

            // Position comes only from each annotation's X and Y, so the order of these calls does
            // not change where the labels appear.
            PsychroChartModel.Annotations.Add(phiTextAnnodation10);
            PsychroChartModel.Annotations.Add(phiTextAnnodation20);
            PsychroChartModel.Annotations.Add(phiTextAnnodation30);
            PsychroChartModel.Annotations.Add(phiTextAnnodation40);
            PsychroChartModel.Annotations.Add(phiTextAnnodation50);
            PsychroChartModel.Annotations.Add(phiTextAnnodation60);
            PsychroChartModel.Annotations.Add(phiTextAnnodation80);
            PsychroChartModel.Annotations.Add(phiTextAnnodation100);

            #endregion
        }

        /// <summary>
        /// Eksportuoja chart į pdf failą
        /// </summary>
        private void ExportChart()
        {
            // Any failure while creating the file or rendering the chart is caught here and only
            // printed. GenerateChart still returns normally even when no PDF is produced.
            try
            {
                // The relative path resolves against the process's current working directory.
                // File.Create overwrites an existing file of that name and throws, caught below,
                // if the file cannot be opened for writing.
                using (var stream = File.Create("h_x_chart.pdf"))
                {
                    // Renders the whole model, reference grid included, on a page 600 wide and 800
                    // tall.
                    PdfExporter.Export(PsychroChartModel, stream, 600, 800);
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is written to the console; the stack trace is
                // dropped.
                Console.WriteLine("Klaida eksportuojant: " + ex.Message);
            }
        }
    }
}
