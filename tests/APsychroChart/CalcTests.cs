/*
 * Exercises both ways of calling the chart generator, with arrays and with ";"-separated strings,
 * and checks the PDF that is written or that no file appears. Each test first switches to its own
 * empty temp directory. Point counts are read back by reflection from a private static view model
 * on Calc, so they reflect the most recent GenerateChart call in the process.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace RalneTec.Tests.APsychroChart
{
    // GenerateChart writes h_x_chart.pdf into the current directory, so these tests run in one class (sequentially).
    public class CalcTests
    {
        /// <summary>
        /// Makes a new uniquely named directory under the temp path the process working directory,
        /// so no file from an earlier test can satisfy or spoil a check. Returns the path the
        /// generator writes to.
        /// </summary>
        private static string InTempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "hx-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            return Path.Combine(dir, "h_x_chart.pdf");
        }

        private static int PointsOf(string series)
        {
            // If the non-public static MainViewModel field or the named property is renamed,
            // reflection returns null and the test fails with a NullReferenceException rather than
            // a clear assert.
            object model = typeof(global::APsychroChart.Calc).GetField("MainViewModel", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var line = (OxyPlot.Series.LineSeries)model.GetType().GetProperty(series).GetValue(model);
            return line.Points.Count;
        }

        [Fact]
        public void StringFormWritesChartWithBothPaths()
        {
            string pdf = InTempDir();

            // Native callers pass ";"-separated lists with either decimal mark.
            global::APsychroChart.Calc.GenerateChart("2;8,5;8.5", "20;42.5;45", "6;6,2", "30;33");

            Assert.True(File.Exists(pdf));
            // Only the first four bytes are read, enough to compare against the PDF header
            // signature.
            byte[] head = new byte[4];
            using (var s = File.OpenRead(pdf)) s.Read(head, 0, 4);
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(head));
            // Three humidity ratios paired with three enthalpies give three supply points, and two
            // paired with two give two exhaust points.
            Assert.Equal(3, PointsOf("SupplySeries"));
            Assert.Equal(2, PointsOf("ExhaustSeries"));
        }

        [Fact]
        public void HeaterChartPdfKeepsPhiInHumidityLabel()
        {
            string pdf = InTempDir();

            // Water heater: -5 °C / 80 % (x 1.98 g/kg, h -0.1 kJ/kg) heated to 25 °C.
            global::APsychroChart.Calc.GenerateChart(new double[] { 1.98, 1.98 }, new double[] { -0.1, 30.2 }, new double[0], new double[0]);

            // The letters of page 1 are joined into one string so the label can be searched as
            // plain text.
            using (var doc = UglyToad.PdfPig.PdfDocument.Open(pdf))
                Assert.Contains("φ = 10%", string.Concat(doc.GetPage(1).Letters.Select(l => l.Value)));
        }

        [Fact]
        public void PairsOfDifferentLengthDrawNothing()
        {
            string pdf = InTempDir();

            global::APsychroChart.Calc.GenerateChart(new double[] { 2, 8 }, new double[] { 20 }, new double[] { 6 }, new double[] { 30 });
            // The native form with fewer enthalpies than humidity ratios, supply or exhaust.
            global::APsychroChart.Calc.GenerateChart("2;8", "20", "6", "30");
            global::APsychroChart.Calc.GenerateChart("2", "20", "6;7", "30");

            // The file is still absent after all three calls, so every mismatched pair stopped
            // generation before anything was written.
            Assert.False(File.Exists(pdf));
        }
    }
}
