/*
 * Implements one clickable hole in the grid on which the user routes tube circuits hole by hole. A
 * click on an unconnected hole reads every hole from the canvas of the single CircuitingTool
 * window and finds the newest hole of the current circuit. It then either starts a circuit with an
 * inlet, or checks the step with LeidziamasEjimas and links the hole. Each state change is first
 * recorded through the tool's buferis.NaujaOperacija and then written to the hole. Setting
 * holeState restyles the ellipse through OnHoleStateChanged, and the tool's counters for bends,
 * remaining tubes, finished circuits and the average counter rate change with each link.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for TubeHole.xaml
    /// </summary>
    public partial class TubeHole : UserControl
    {
        public TubeHole()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 1-based grid coordinates: the checks below treat Xpos 1 and RowsNumber as the edge
        /// columns and Ypos 1 and 2*TubesPerHeight as the edge rows. Accepted steps move two units
        /// along one axis or one unit along both.
        /// </summary>
        public int Xpos;
        public int Ypos;
        /// <summary>
        /// Backs holeState with notYetConnected as the default. WPF calls OnHoleStateChanged only
        /// when a set value differs from the current one, so setting the same state again does not
        /// restyle.
        /// </summary>
        public static DependencyProperty State = DependencyProperty.Register("holeState", typeof(holesState), typeof(TubeHole), new FrameworkPropertyMetadata(holesState.notYetConnected, OnHoleStateChanged));

        //dependency properties


        public holesState holeState
        {
            get { return (holesState)GetValue(State); }
            set { SetValue(State, value); }
        }
        /// <summary>
        /// Position within the circuit: an inlet gets 1, and each linked hole gets the previous
        /// hole's number plus one.
        /// </summary>
        public int PointNumber { get; set; } //nebutina serializabl
        /// <summary>
        /// Circuit number, given by MakeInlet as the count of finished circuits plus one.
        /// ClickTubeHole takes the largest number on the canvas as the circuit being built.
        /// </summary>
        public int CircuitNumber { get; set; }
        /// <summary>
        /// Score of the step that reached this hole, set by LeidziamasEjimas from the step
        /// direction (±100, ±66.66666 or 0) and added to the tool's totalCounterRate.
        /// </summary>
        public double CounterRate { get; set; }


        /// <summary>
        /// Inlet, outlet and blank grow the ellipse by 2 relative to its current size, while
        /// notYetConnected resets it to 8 by 8. alreadyConnected has no branch, so a linked hole
        /// keeps its current look.
        /// </summary>
        private static void OnHoleStateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TubeHole thiss = (TubeHole)sender;
            Ellipse ThisHoll = thiss.myTubeHole;
            if (thiss.holeState == holesState.inlet)
            {
                ThisHoll.StrokeThickness = 3;
                ThisHoll.Stroke = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                ThisHoll.Height += 2;
                ThisHoll.Width += 2;
            }
            else if (thiss.holeState == holesState.notYetConnected)
            {
                ThisHoll.StrokeThickness = 0.5;
                ThisHoll.Width = 8;
                ThisHoll.Height = 8;
                ThisHoll.Fill = null;
            }
            else if (thiss.holeState == holesState.outlet)
            {
                ThisHoll.Fill = new SolidColorBrush(Color.FromRgb(0, 0, 0));
                ThisHoll.Height += 2;
                ThisHoll.Width += 2;
            }
            else if (thiss.holeState == holesState.blank)
            {
                // A blank hole is filled with a black X made of two diagonals across a 400 by 400
                // drawing, which the brush scales to the ellipse.
                DrawingBrush myBrush = new DrawingBrush();
                GeometryDrawing backgroundSquare =
                    new GeometryDrawing(Brushes.White, null,
                    new RectangleGeometry(new Rect(0, 0, 400, 400)));

                // Creates the X.
                GeometryGroup aGeometryGroup = new GeometryGroup();
                LineGeometry line1 = new LineGeometry();
                line1.StartPoint = new Point(0, 0);
                line1.EndPoint = new Point(400, 400);
                LineGeometry line2 = new LineGeometry();
                line2.StartPoint = new Point(0, 400);
                line2.EndPoint = new Point(400, 0);
                aGeometryGroup.Children.Add(line1);
                aGeometryGroup.Children.Add(line2);

                // The 40-unit pen is thick compared with the 400-unit drawing, so the X stays
                // visible once it is scaled down to hole size.
                Pen blackpen = new Pen(Brushes.Black, 40);
                GeometryDrawing aGeometryDrawing = new GeometryDrawing(null, blackpen, aGeometryGroup);

                DrawingGroup drawingGroup = new DrawingGroup();
                drawingGroup.Children.Add(aGeometryDrawing);

                myBrush.Drawing = drawingGroup;

                // A viewport of 0,0,1,1 in the brush's default relative units makes one tile cover
                // the whole ellipse.
                myBrush.Viewport = new Rect(0, 0, 1, 1);

                ThisHoll.Fill = myBrush;
                ThisHoll.Height += 2;
                ThisHoll.Width += 2;


            }
        }

        /// <summary>
        /// Hover feedback applies only to unconnected holes, so connected holes keep the stroke
        /// that OnHoleStateChanged gave them.
        /// </summary>
        private void myTubeHole_MouseEnter(object sender, MouseEventArgs e)
        {
            if (holeState == holesState.notYetConnected)
            {
                myTubeHole.StrokeThickness = 2;
            }

        }

        private void myTubeHole_MouseLeave(object sender, MouseEventArgs e)
        {
            if (holeState == holesState.notYetConnected)
            {
                myTubeHole.StrokeThickness = 0.5;
            }
        }

        /// <summary>
        /// Wheel input over an unconnected hole restores the same thin stroke that MouseLeave sets.
        /// </summary>
        private void Grid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (holeState == holesState.notYetConnected)
            {
                myTubeHole.StrokeThickness = 0.5;
            }
        }

        private void myTubeHole_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ClickTubeHole();
        }

        /// <summary>
        /// Clicks on holes that are already connected, inlets, outlets or blanks do nothing. An
        /// unconnected hole either starts a new circuit or is linked to the newest hole. Linking
        /// may then close the circuit, or close the whole layout once every circuit is done.
        /// </summary>
        private void ClickTubeHole()
        {
            TubeHole thiss = this;
            if (thiss.holeState == holesState.notYetConnected)  //jei paspaude ant ne jungusio volelio
            {


                TubeHole previousTubeHole = null;
                // SingleOrDefault throws if more than one tool window is open.
                CircuitingTool ct = Application.Current.Windows.OfType<CircuitingTool>().SingleOrDefault();
                Canvas sc = (Canvas)ct.scrollCanvas.Content;
                TubeHole[] holesCollection = new TubeHole[sc.Children.OfType<TubeHole>().Count()];
                // Snapshot of every hole on the canvas. State changes later in this method act on
                // these same objects.
                holesCollection = sc.Children.OfType<TubeHole>().ToArray(); //komponentai ant canvaso


                // The highest circuit number is the circuit being built or the last finished one,
                // and 0 means no inlet has been placed yet. Max throws if the canvas holds no
                // TubeHole.
                int circ = holesCollection.Max(x => x.CircuitNumber);

                // The highest point number in that circuit marks its newest hole. For example, a
                // circuit holding points 1 to 4 gives pointn 4.
                int pointn = holesCollection.Where(y => y.CircuitNumber == circ).Max(z => z.PointNumber);

                if (circ > 0)
                {
                    previousTubeHole = holesCollection.Where(x => x.CircuitNumber == circ).Where(y => y.PointNumber == pointn).First();
                }
                // A new circuit starts when nothing is linked yet or when the newest hole is an
                // outlet or a blank. The inlet must lie where inspSide allows: side 0 in columns
                // RowsNumber and RowsNumber-1, side 1 in columns 1 and 2, any other side in rows 1
                // and 2. Clicks elsewhere change nothing.
                if (previousTubeHole == null || previousTubeHole.holeState == holesState.outlet || previousTubeHole.holeState == holesState.blank)  //jei tai pirmas jungtas volelis
                {
                    if (thiss.holeState != holesState.notYetConnected)
                    {
                        return;
                    }
                    if (ct.inspSide.SelectedIndex == 0)
                    {
                        if (thiss.Xpos == ct.RowsNumber || thiss.Xpos == ct.RowsNumber - 1)
                        {
                            MakeInlet(thiss, ct);
                        }
                    }
                    else if (ct.inspSide.SelectedIndex == 1)
                    {
                        if (thiss.Xpos == 1 || thiss.Xpos == 2)
                        {
                            MakeInlet(thiss, ct);
                        }
                    }
                    else
                    {
                        if (thiss.Ypos == 1 || thiss.Ypos == 2)
                        {
                            MakeInlet(thiss, ct);
                        }

                    }
                    return;
                }

                // More than one planned circuit counts as having a collector. On success
                // LeidziamasEjimas has already written this hole's CounterRate, which the next
                // line adds to the running total.
                if (!LeidziamasEjimas(ct.inspSide.SelectedIndex, ct.TubesPerCircuit, ct.RowsNumber, ct.TubesPerHeight, previousTubeHole, thiss, ct.TotalCircuits > 1, holesCollection))
                {
                    return;
                }
                ct.totalCounterRate += CounterRate;
                // The undo record is stored before any field changes, so PrevState holds the
                // hole's unconnected state and numbers.
                HoleSaveStruct holeSave = new HoleSaveStruct()     //struct for undo
                {

                    NewState = new HoleProperty(holesState.alreadyConnected, previousTubeHole.CircuitNumber, previousTubeHole.PointNumber + 1), //newstate
                    PrevState = new HoleProperty(thiss.holeState, thiss.CircuitNumber, thiss.PointNumber),
                    PositionX = thiss.Xpos,
                    PositionY = thiss.Ypos
                };
                ct.buferis.NaujaOperacija(holeSave);

                thiss.PointNumber = previousTubeHole.PointNumber + 1;
                thiss.CircuitNumber = previousTubeHole.CircuitNumber;
                thiss.holeState = holesState.alreadyConnected;


                int hairpin = 0;
                // DrawRectangle sets hairpin, and the codes are tallied as 1 long hairpin, 2 short
                // hairpin, 3 long bend and 4 short bend. Any other value leaves the counters
                // unchanged.
                CircuitingCanvas.DrawRectangle(sc, thiss, ref hairpin);

                if (hairpin == 1)
                {
                    ct.LongHairpines++;
                }
                else if (hairpin == 2)
                {
                    ct.ShortHairpines++;
                }
                else if (hairpin == 3)
                {
                    ct.LongBends++;
                }
                else if (hairpin == 4)
                {
                    ct.ShortBends++;
                }
                // Counts down the tubes left in the current circuit; it is reset when the next
                // circuit's size is loaded.
                ct.TubesRemaining--;

                // Averages the total score over all links made so far. Each finished circuit of n
                // tubes has n-1 links, and the current circuit has PointNumber-1. With
                // TubesPerCircuits {4, 4}, one finished circuit and this hole at point 3, the
                // divisor is 4 - 1 + 3 - 1 = 5.
                ct.CounterFlowRate = ct.totalCounterRate / (ct.TubesPerCircuits.Take(ct.CompletedCircuits).Sum() - ct.CompletedCircuits + thiss.PointNumber - 1);


                // If the previous hole held point TubesPerCircuit-1, this hole is the circuit's
                // last one. With 6 tubes, a previous point of 5 makes this hole point 6 and turns
                // it into an outlet. A second undo entry records the change from alreadyConnected
                // to outlet.
                if (previousTubeHole != null && previousTubeHole.PointNumber == ct.TubesPerCircuit - 1)
                {
                    HoleSaveStruct holeSave2 = new HoleSaveStruct()     //struct for undo
                    {
                        NewState = new HoleProperty(holesState.outlet, previousTubeHole.CircuitNumber, previousTubeHole.PointNumber + 1), //newstate

                        PrevState = new HoleProperty(thiss.holeState, thiss.CircuitNumber, thiss.PointNumber),
                        PositionX = thiss.Xpos,
                        PositionY = thiss.Ypos
                    };
                    ct.buferis.NaujaOperacija(holeSave2);
                    thiss.holeState = holesState.outlet;

                    // The next circuit's tube count is read only while circuits remain, so
                    // TubesPerCircuits is never indexed at TotalCircuits.
                    ct.CompletedCircuits++;
                    if (ct.CompletedCircuits < ct.TotalCircuits)
                    {
                        ct.TubesPerCircuit = ct.TubesPerCircuits[ct.CompletedCircuits];
                        ct.TubesRemaining = ct.TubesPerCircuit;
                    }


                }


                // Once every circuit is finished, each hole that is still unconnected becomes
                // blank, and each gets its own undo entry.
                if (ct.CompletedCircuits == ct.TotalCircuits)
                {
                    foreach (TubeHole tubeHole in holesCollection.Where(x => x.holeState == holesState.notYetConnected))
                    {
                        HoleSaveStruct holeSave2 = new HoleSaveStruct()
                        {

                            NewState = new HoleProperty(holesState.blank, 0, 0), //newstate
                            PrevState = new HoleProperty(holesState.notYetConnected, 0, 0),
                            PositionX = tubeHole.Xpos,
                            PositionY = tubeHole.Ypos
                        };
                        ct.buferis.NaujaOperacija(holeSave2);
                        tubeHole.holeState = holesState.blank;
                    }
                }

            }
        }

        /// <summary>
        /// Starts a circuit at the clicked hole. The undo record is stored first; then the hole
        /// becomes point 1 of circuit CompletedCircuits+1, and one tube is taken from the remaining
        /// count.
        /// </summary>
        void MakeInlet(TubeHole clickedTubeHole, CircuitingTool ct)
        {
            HoleSaveStruct holeSave = new HoleSaveStruct()
            {

                NewState = new HoleProperty(holesState.inlet, ct.CompletedCircuits + 1, 1), //newstate
                PrevState = new HoleProperty(clickedTubeHole.holeState, clickedTubeHole.CircuitNumber, clickedTubeHole.PointNumber),
                PositionX = clickedTubeHole.Xpos,
                PositionY = clickedTubeHole.Ypos
            };
            ct.buferis.NaujaOperacija(holeSave);
            clickedTubeHole.PointNumber = 1;
            // A reused hole may still hold the score of an undone link; an inlet scores nothing.
            clickedTubeHole.CounterRate = 0;
            // The score total restarts only for the first circuit, so CounterFlowRate averages
            // over every circuit of the layout.
            ct.totalCounterRate = (ct.CompletedCircuits) == 0 ? 0 : ct.totalCounterRate;
            clickedTubeHole.CircuitNumber = (ct.CompletedCircuits) + 1;
            clickedTubeHole.holeState = holesState.inlet;
            ct.TubesRemaining--;
        }

        /// <summary>
        /// Returns false at the first rule the step breaks. It sorts the step into a direction,
        /// applies the last-hole and neighbour checks, and then scores the step into
        /// clickedTubeHole.CounterRate. That field is written only on paths that return true.
        /// </summary>
        private bool LeidziamasEjimas(int inspSide, int tubesPerCicuit, int rowsNumber, int tubesPerHeight, TubeHole previousTubeHole, TubeHole clickedTubeHole, bool hasCollector, TubeHole[] holesCollection)
        {

            // Direction codes come from the clicked hole's offset from the previous one: 1 is X-2,
            // 3 is Y-2, 5 is X+2 and 7 is Y+2. The even codes are diagonals: 2 is X-1,Y-1, 4 is
            // X+1,Y-1, 6 is X+1,Y+1 and 8 is X-1,Y+1. For example, previous (4,5) and clicked
            // (3,4) give 2, and any other offset leaves 0 and is refused.
            int direktion = 0;
            if ((clickedTubeHole.Xpos == previousTubeHole.Xpos - 2) && (clickedTubeHole.Ypos == previousTubeHole.Ypos))
            {
                direktion = 1;
            }
            else if ((clickedTubeHole.Xpos == previousTubeHole.Xpos - 1) && (clickedTubeHole.Ypos == previousTubeHole.Ypos - 1))
            {
                direktion = 2;
            }
            else if ((clickedTubeHole.Xpos == previousTubeHole.Xpos) && (clickedTubeHole.Ypos == previousTubeHole.Ypos - 2))
            {
                direktion = 3;
            }
            else if ((clickedTubeHole.Xpos == previousTubeHole.Xpos + 1) && (clickedTubeHole.Ypos == previousTubeHole.Ypos - 1))
            {
                direktion = 4;
            }
            else if ((clickedTubeHole.Xpos == previousTubeHole.Xpos + 2) && (clickedTubeHole.Ypos == previousTubeHole.Ypos))
            {
                direktion = 5;
            }
            else if ((clickedTubeHole.Xpos == previousTubeHole.Xpos + 1) && (clickedTubeHole.Ypos == previousTubeHole.Ypos + 1))
            {
                direktion = 6;
            }
            else if ((clickedTubeHole.Xpos == previousTubeHole.Xpos) && (clickedTubeHole.Ypos == previousTubeHole.Ypos + 2))
            {
                direktion = 7;
            }
            else if ((clickedTubeHole.Xpos == previousTubeHole.Xpos - 1) && (clickedTubeHole.Ypos == previousTubeHole.Ypos + 1))
            {
                direktion = 8;
            }

            if (direktion == 0)
            {
                return false;
            }

            // At these edge rows one of the Y±1 neighbours used below does not exist, so the
            // flanking checks skip them.
            bool vTop = clickedTubeHole.Ypos == 1;
            bool vBot = clickedTubeHole.Ypos == 2 * tubesPerHeight;



            // The clicked hole will be this circuit's last. With several circuits, sides 0 and 1
            // require it in the two columns opposite the inlet columns, side 2 in the two rows
            // opposite the inlet rows.
            if (previousTubeHole.PointNumber == tubesPerCicuit - 1 & hasCollector)// uzpildytas vozelis prie koletoriaus
            {
                if (inspSide == 0)
                {
                    if (clickedTubeHole.Xpos != 1 && clickedTubeHole.Xpos != 2)
                    {
                        return false;
                    }
                    // For a last hole in column 2 that is not on an edge row, the step is refused
                    // if the column-1 holes at Y+1 and Y-1 are both linked in one circuit and the
                    // hole at Y+1 has an even point number.
                    if (clickedTubeHole.Xpos == 2 && !vBot && !vTop)
                    {
                        TubeHole topTube = holesCollection.Where(h => h.Xpos == 1 && h.Ypos == clickedTubeHole.Ypos + 1).FirstOrDefault();
                        TubeHole botTube = holesCollection.Where(h => h.Xpos == 1 && h.Ypos == clickedTubeHole.Ypos - 1).FirstOrDefault();
                        if (topTube.holeState != holesState.notYetConnected && botTube.holeState != holesState.notYetConnected)
                        {
                            if (topTube.CircuitNumber == botTube.CircuitNumber && topTube.PointNumber % 2 == 0)
                            {
                                return false;
                            }
                        }
                    }

                }
                else if (inspSide == 1)
                {
                    if (clickedTubeHole.Xpos != rowsNumber && clickedTubeHole.Xpos != rowsNumber - 1)
                    {
                        return false;
                    }
                    // The same check mirrored: column rowsNumber-1 is tested against the holes in
                    // column rowsNumber.
                    if (clickedTubeHole.Xpos == rowsNumber - 1 && !vTop && !vBot)
                    {
                        TubeHole topTube = holesCollection.Where(h => h.Xpos == rowsNumber && h.Ypos == clickedTubeHole.Ypos + 1).FirstOrDefault();
                        TubeHole botTube = holesCollection.Where(h => h.Xpos == rowsNumber && h.Ypos == clickedTubeHole.Ypos - 1).FirstOrDefault();
                        if (topTube.holeState != holesState.notYetConnected && botTube.holeState != holesState.notYetConnected)
                        {
                            if (topTube.CircuitNumber == botTube.CircuitNumber && topTube.PointNumber % 2 == 0)
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (inspSide == 2)
                {
                    if (clickedTubeHole.Ypos != 2 * tubesPerHeight && clickedTubeHole.Ypos != 2 * tubesPerHeight - 1)
                    {
                        return false;
                    }
                }
            }



            // A Y-2 step along the outlet edge column (column 1 for side 0, column rowsNumber for
            // side 1) is refused if the next-column hole at Y+1 is an outlet. That hole lies level
            // with the midpoint between the two linked holes.
            if (direktion == 3 & hasCollector && rowsNumber > 1)
            {
                if (clickedTubeHole.Xpos == 1 && inspSide == 0)
                {
                    if (holesCollection.Where(h => h.Xpos == 2 && h.Ypos == clickedTubeHole.Ypos + 1).FirstOrDefault().holeState == holesState.outlet)
                    {
                        return false;
                    }
                }
                else if (clickedTubeHole.Xpos == rowsNumber && inspSide == 1)
                {
                    if (holesCollection.Where(h => h.Xpos == rowsNumber - 1 && h.Ypos == clickedTubeHole.Ypos + 1).FirstOrDefault().holeState == holesState.outlet)
                    {
                        return false;
                    }
                }
            }




            // On sides 0 and 1, a straight step is refused if the two holes flanking its midpoint
            // are linked in one circuit with a point-number parity that matches the previous
            // hole's.
            if (inspSide == 0 || inspSide == 1)
            {
                if (direktion == 1)
                {
                    // For X-2 the flanking holes are at X+1, Y±1, midway to the previous hole at
                    // X+2. The row guards keep both holes inside the grid.
                    if (clickedTubeHole.Ypos > 1 && !vBot)
                    {
                        TubeHole topTube = holesCollection.Where(h => h.Xpos == clickedTubeHole.Xpos + 1 && h.Ypos == clickedTubeHole.Ypos + 1).FirstOrDefault();
                        TubeHole botTube = holesCollection.Where(h => h.Xpos == clickedTubeHole.Xpos + 1 && h.Ypos == clickedTubeHole.Ypos - 1).FirstOrDefault();
                        if (topTube.holeState != holesState.notYetConnected && botTube.holeState != holesState.notYetConnected)
                        {
                            if (topTube.CircuitNumber == botTube.CircuitNumber && topTube.PointNumber % 2 == previousTubeHole.PointNumber % 2)
                            {
                                return false;
                            }
                        }
                    }
                }
                else if (direktion == 3)
                {
                    // For Y-2 the flanking holes are at X-1 and X+1 on row Y+1, between the
                    // clicked and previous holes. Edge columns are skipped because one side is
                    // missing, and the smaller of the two point numbers is compared.
                    if (clickedTubeHole.Xpos > 1 && clickedTubeHole.Xpos < rowsNumber)
                    {
                        TubeHole topTube = holesCollection.Where(h => h.Xpos == clickedTubeHole.Xpos - 1 && h.Ypos == clickedTubeHole.Ypos + 1).FirstOrDefault();
                        TubeHole botTube = holesCollection.Where(h => h.Xpos == clickedTubeHole.Xpos + 1 && h.Ypos == clickedTubeHole.Ypos + 1).FirstOrDefault();
                        if (topTube.holeState != holesState.notYetConnected && botTube.holeState != holesState.notYetConnected)
                        {
                            if (topTube.CircuitNumber == botTube.CircuitNumber)
                            {
                                if (Math.Min(topTube.PointNumber, botTube.PointNumber) % 2 == previousTubeHole.PointNumber % 2)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                else if (direktion == 5)
                {
                    // For X+2 the flanking holes are at X-1, Y±1, midway to the previous hole at
                    // X-2.
                    if (clickedTubeHole.Ypos > 1 && !vBot)
                    {
                        TubeHole topTube = holesCollection.Where(h => h.Xpos == clickedTubeHole.Xpos - 1 && h.Ypos == clickedTubeHole.Ypos + 1).FirstOrDefault();
                        TubeHole botTube = holesCollection.Where(h => h.Xpos == clickedTubeHole.Xpos - 1 && h.Ypos == clickedTubeHole.Ypos - 1).FirstOrDefault();
                        if (topTube.holeState != holesState.notYetConnected && botTube.holeState != holesState.notYetConnected)
                        {
                            if (topTube.CircuitNumber == botTube.CircuitNumber && topTube.PointNumber % 2 == previousTubeHole.PointNumber % 2)
                            {
                                return false;
                            }
                        }
                    }
                }
            }





            // Side 0 scores steps toward lower X as positive: X-2 gives 100, the X-1 diagonal
            // gives 66.66666, Y-2 gives 0, the X+1 diagonal gives -66.66666 and X+2 gives -100.
            // Any step that raises Y is refused. For example, previous (5,7) and clicked (3,7) is
            // direction 1 and scores 100.
            if (inspSide == 0)
            {
                if (direktion == 1)
                {
                    clickedTubeHole.CounterRate = 100;
                }
                else if (direktion == 2)
                {
                    clickedTubeHole.CounterRate = 66.66666;
                }
                else if (direktion == 3)
                {
                    clickedTubeHole.CounterRate = 0;
                }
                else if (direktion == 4)
                {
                    clickedTubeHole.CounterRate = -66.66666;
                }
                else if (direktion == 5)
                {
                    clickedTubeHole.CounterRate = -100;
                }
                else if (direktion == 6)
                {
                    return false;
                }
                else if (direktion == 7)
                {
                    return false;
                }
                else if (direktion == 8)
                {
                    return false;
                }
            }
            else if (inspSide == 1)
            {
                // Side 1 mirrors side 0: steps toward higher X score positive, and steps that
                // raise Y are refused.
                if (direktion == 1)
                {
                    clickedTubeHole.CounterRate = -100;
                }
                else if (direktion == 2)
                {
                    clickedTubeHole.CounterRate = -66.66666;
                }
                else if (direktion == 3)
                {
                    clickedTubeHole.CounterRate = 0;
                }
                else if (direktion == 4)
                {
                    clickedTubeHole.CounterRate = 66.66666;
                }
                else if (direktion == 5)
                {
                    clickedTubeHole.CounterRate = 100;
                }
                else if (direktion == 6)
                {
                    return false;
                }
                else if (direktion == 7)
                {
                    return false;
                }
                else if (direktion == 8)
                {
                    return false;
                }
            }
            else
            {
                // Other sides score by Y: X±2 steps give 0, diagonals that raise Y give 66.66666
                // and Y+2 gives 100. Any step that lowers Y is refused.
                if (direktion == 1)
                {
                    clickedTubeHole.CounterRate = 0;
                }
                else if (direktion == 2)
                {
                    return false;
                }
                else if (direktion == 3)
                {
                    return false;
                }
                else if (direktion == 4)
                {
                    return false;
                }
                else if (direktion == 5)
                {
                    clickedTubeHole.CounterRate = 0;
                }
                else if (direktion == 6)
                {
                    clickedTubeHole.CounterRate = 66.66666;
                }
                else if (direktion == 7)
                {
                    clickedTubeHole.CounterRate = 100;
                }
                else if (direktion == 8)
                {
                    clickedTubeHole.CounterRate = 66.66666;
                }
            }




            return true;

        }
    }
}
