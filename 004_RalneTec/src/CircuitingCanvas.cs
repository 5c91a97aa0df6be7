/*
 * Draws a tube sheet as a WPF canvas: a dashed grid with TubeHole controls at alternating
 * intersections, plus rounded bars that link consecutive points of a circuit. drawCanvas sizes a
 * new canvas from the tube count, row count and inspection side. Its loops then call the line and
 * hole helpers, which all add to the shared static canvas, so drawCanvas must run before them.
 * DrawRectangle and RemoveRectangle work on whatever canvas the caller passes, and they set a ref
 * code describing the bar's shape.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RalneTec
{
    public class CircuitingCanvas
    {
        private const double Pl = 24;              //shrinked pitch=24mm
        private const double Pt = 48;              //shrinked pitch=48mm
        private const double elDiam = 8;           //ellipse diameter
        private const double bigDiam = 14;         //ellipse diameter during select mouse event

        /// <summary>
        /// Static, so every instance shares it; each drawCanvas call replaces the canvas that the
        /// private helpers add to.
        /// </summary>
        private static Canvas cnv;
        private Line lnhor;
        private Line lnvert;

        public int TubesPerHeight { get; private set; }
        public int RowsNumber { get; private set; }
        public int InspSide { get; private set; }

        public CircuitingCanvas(int tubes, int rows, int insp)
        {
            TubesPerHeight = tubes;
            RowsNumber = rows;
            InspSide = insp;
        }

        /// <summary>
        /// Sudaro Canvas su visomis skylutėmis kaip piešiniui stadijoj.
        /// </summary>
        public Canvas drawCanvas()
        {
            cnv = new Canvas
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Background = Brushes.Transparent,
            };

            TubeHole th;

            DoubleCollection dashStyle = new DoubleCollection { 1, 2 };
            double thick = 0.4;

            // InspSide 0 and 1 put rows along X and two grid lines per tube along Y, and 2 swaps
            // the axes; any other value returns the new canvas unsized and empty.
            switch(InspSide)
            {

                // Example with 2 tubes and 2 rows: the canvas is 48 by 96, columns sit at X 12 and
                // 36, half-rows at Y 12, 36, 60 and 84, and holes go at (1,1), (1,3), (2,2) and
                // (2,4), two per column and staggered.
                case 0:
                    cnv.Width = Pl * RowsNumber;
                    cnv.Height = Pt * TubesPerHeight;
                    
                    for(int x=1; x<=RowsNumber; x++)
                    {
                        DrawVerticalLine(dashStyle, thick, x);

                        for(int y=1; y<=(2 * TubesPerHeight); y++)
                        {
                            DrawHorizontalLine(dashStyle, thick, y);

                            // The parity of RowsNumber flips which checkerboard cells get holes;
                            // with an odd row count the holes go where x+y is odd.
                            if (RowsNumber % 2 == 0)
                            {
                                if ((x + y) % 2 == 0) //nelyginis ir lyginis
                                    SetNewTubeHole(x, y, out th);
                            }
                            else
                            {
                                if ((x + y) % 2 != 0) //lyginis ir nelyginis
                                    SetNewTubeHole(x, y, out th);
                            }
                        }
                    }
                    break;

                case 1:
                    cnv.Width = Pl * RowsNumber;
                    cnv.Height = Pt * TubesPerHeight;

                    for (int x = 1; x <= RowsNumber; x++)
                    {
                        DrawVerticalLine(dashStyle, thick, x);

                        for (int y = 1; y <= (2 * TubesPerHeight); y++)
                        {
                            DrawHorizontalLine(dashStyle, thick, y);

                            // Unlike case 0, this pattern ignores the parity of the row count.
                            if ((x + y) % 2 != 0) //lyginis ir nelyginis
                                SetNewTubeHole(x, y, out th);
                        }
                    }
                    break;

                // Swapped axes: a 24-unit pitch along Y per row, and the 48-unit tube pitch split
                // into two grid lines along X, with holes where x+y is even.
                case 2:
                    cnv.Width = Pt * TubesPerHeight;
                    cnv.Height = Pl * RowsNumber;

                    for (int x = 1; x <= (2 * TubesPerHeight); x++)
                    {
                        DrawVerticalLine(dashStyle, thick, x);

                        for (int y = 1; y <= (RowsNumber); y++)
                        {
                            DrawHorizontalLine(dashStyle, thick, y);

                            if ((x + y) % 2 == 0) //nelyginis ir lyginis
                                SetNewTubeHoleIS5(x, y, out th);
                        }
                    }
                    break;
            }
            return cnv;
        }

        /// <summary>
        /// Mirrors SetNewTubeHole with the X and Y formulas exchanged for InspSide 2; Xpos and Ypos
        /// keep the loop indices as given.
        /// </summary>
        private static void SetNewTubeHoleIS5(int x, int y, out TubeHole th)
        {
            th = new TubeHole
            {
                Xpos = x,
                Ypos = y,
            };

            // Example: x=1 and y=1 give Left 12-7=5 and Top 12-7=5.
            Canvas.SetLeft(th, Pt * (0.25 + 0.5*(x-1)) - 7.0);
            Canvas.SetTop(th, Pl * (y - 0.5) - 7.0);
            Panel.SetZIndex(th, 1);

            cnv.Children.Add(th);
        }

        /// <summary>
        /// Places a TubeHole at column x and half-row y; the -7, half of bigDiam, moves its
        /// top-left corner up and left of the grid intersection. ZIndex 1 keeps holes above the
        /// grid lines at 0.
        /// </summary>
        private static void SetNewTubeHole(int x, int y, out TubeHole th)
        {
            th = new TubeHole
            {
                Xpos = x,
                Ypos = y,
            };

            Canvas.SetLeft(th, Pl * (x - 0.5) - 7);
            Canvas.SetTop(th, Pt * (0.25 + 0.5 * (y-1)) - 7);
            Panel.SetZIndex(th, 1);

            cnv.Children.Add(th);
        }

        /// <summary>
        /// The X formula must match the hole placement for the same InspSide so each line runs
        /// through its holes; it reads cnv.Height, so the canvas must already be sized.
        /// </summary>
        private void DrawVerticalLine(DoubleCollection dashArray, double thick, int x)
        {
            lnvert = new Line();
            if (InspSide == 0 || InspSide == 1)
            {
                lnvert.X1 = Pl * (x - 0.5);
            }
            else
            {
                lnvert.X1 = Pt * (0.25 + 0.5 * (x - 1));
            }
            
            lnvert.X2 = lnvert.X1;
            lnvert.Y1 = 0;
            lnvert.Y2 = cnv.Height;

            lnvert.StrokeDashArray = dashArray;
            lnvert.StrokeThickness = thick;

            // SetResourceReference ties the stroke to the "ForegroundBrush" resource, so the lines
            // follow it if that resource changes.
            lnvert.SetResourceReference(Line.StrokeProperty, "ForegroundBrush");

            Panel.SetZIndex(lnvert, 0);
            cnv.Children.Add(lnvert);
        }

        private void DrawHorizontalLine(DoubleCollection dashArray, double thick, int y)
        {
            lnhor = new Line
            {
                X1 = 0,
                X2 = cnv.Width
            };
            if (InspSide == 0 || InspSide == 1)
            {
                lnhor.Y1 = Pt * (0.25 + 0.5 * (y - 1));
            }
            else
            {
                lnhor.Y1 = Pl * (y - 0.5);
            }
            
            lnhor.Y2 = lnhor.Y1;

            lnhor.StrokeDashArray = dashArray;
            lnhor.StrokeThickness = thick;

            lnhor.SetResourceReference(Line.StrokeProperty, "ForegroundBrush");

            Panel.SetZIndex(lnhor, 0);
            cnv.Children.Add(lnhor);
        }

        /// <summary>
        /// Draws the bar from the previous point of the active hole's circuit (PointNumber - 1) to
        /// the active hole. First throws InvalidOperationException when no such point exists, so
        /// the active hole must not be its circuit's first point.
        /// </summary>
        public static void DrawRectangle(Canvas programCnv, TubeHole activeTubeHole, ref int hairpinInfo)
        {
            TubeHole prevTubeHole = programCnv.Children.OfType<TubeHole>().Where(x => x.CircuitNumber == activeTubeHole.CircuitNumber).Where(y => y.PointNumber == activeTubeHole.PointNumber - 1).First();
            bool isHairpin = false;

            Ellipse aEl = prevTubeHole.myTubeHole;
            // The start point comes from the TubeHole control shifted by 3 (by 2 for a circuit's
            // first point), while the end point uses the ellipse's own position.
            Point aEllPoint = prevTubeHole.TranslatePoint(new Point(0, 0), programCnv);
            aEllPoint = new Point(aEllPoint.X + 3, aEllPoint.Y + 3);

            if (prevTubeHole.PointNumber == 1)
            {
                aEllPoint = new Point(aEllPoint.X - 1, aEllPoint.Y - 1);
            }

            Ellipse bEl = activeTubeHole.myTubeHole;
            Point bEllPoint = bEl.TranslatePoint(new Point(0, 0), programCnv);

            // Distance between the two ellipse centres, which becomes the bar length L.
            double rectLength = Math.Sqrt(
                Math.Pow(bEllPoint.X + bEl.Width * 0.5 - aEllPoint.X - aEl.Width * 0.5, 2) +
                Math.Pow(bEllPoint.Y + bEl.Height * 0.5 - aEllPoint.Y - aEl.Height * 0.5, 2));

            // Distance from a point 10 units right of a's centre to b's centre; together with
            // offsetLength it forms a triangle whose angle at a's centre gives the bar direction.
            double offsetToEndLength = Math.Sqrt(
                Math.Pow(bEllPoint.X + bEl.Width * 0.5 - aEllPoint.X - aEl.Width * 0.5 - 10, 2) +
                Math.Pow(bEllPoint.Y + bEl.Height * 0.5 - aEllPoint.Y - aEl.Height * 0.5, 2));

            double offsetLength = 10;

            // A width of L+8 with radius 4 makes a pill whose rounded caps reach 4 past each
            // centre.
            var rct = new Rectangle
            {
                Width = rectLength + 8,
                Height = 8,
                RadiusX = 4,
                RadiusY = 4,
            };

            // An odd previous PointNumber gives a dashed outline at ZIndex -1, under the grid
            // lines; an even one gives a filled bar at ZIndex 2, over the holes.
            if (prevTubeHole.PointNumber % 2 != 0)
            {
                Panel.SetZIndex(rct, -1);
                rct.StrokeThickness = 1;
                rct.StrokeDashArray = new DoubleCollection(new double[] { 6, 2 });
                rct.SetResourceReference(Rectangle.StrokeProperty, "ForegroundBrush");

                isHairpin = true;
            }
            else
            {
                Panel.SetZIndex(rct, 2);
                rct.SetResourceReference(Rectangle.FillProperty, "ForegroundBrush");
            }

            // Law of cosines, cos θ = (10² + L² - d²)/(2·10·L). With b 24 to the right, L=24 and
            // d=14, so (100+576-196)/480 = 1 and θ=0. With b 24 to the left, d=34, so the value is
            // -1 and θ=180. Rounding to 5 digits keeps float error from pushing the argument
            // outside [-1, 1], where Acos returns NaN.
            double angle;
            // Acos yields only 0 to 180, and WPF rotates clockwise with Y pointing down. So when
            // b's centre Y is less than aEllPoint.Y minus half of a's height, meaning b is higher
            // on screen, the angle becomes 360 - θ.
            if ((bEllPoint.Y + bEl.Height * 0.5) >= (aEllPoint.Y - aEl.Height * 0.5))
            {
                angle = (180 / Math.PI) * Math.Acos(Math.Round(((offsetLength * offsetLength) + (rectLength * rectLength) - (offsetToEndLength * offsetToEndLength)) / (2 * 10 * rectLength), 5, MidpointRounding.AwayFromZero));
            }
            else
            {
                angle = 360 - (180 / Math.PI) * Math.Acos(Math.Round(((offsetLength * offsetLength) + (rectLength * rectLength) - (offsetToEndLength * offsetToEndLength)) / (2 * 10 * rectLength), 5, MidpointRounding.AwayFromZero));
            }

            #region HairpinInfo
            // The code is 1 for a horizontal bar (θ near 0 or 180) and 2 otherwise, plus 2 for a
            // filled bar: 1 and 2 mean dashed, 3 and 4 mean filled.
            if (Math.Abs(angle - 180) < 0.01 || Math.Abs(angle - 0) < 0.01)
            {
                hairpinInfo = 1;
            }
            else
            {
                hairpinInfo = 2;
            }
            if (!isHairpin)
            {
                hairpinInfo += 2;
            } 
            #endregion

            // Rotating about (4,4), the centre of the left cap, keeps that cap on a's centre while
            // the bar swings toward b.
            rct.RenderTransform = new RotateTransform(angle, 4, 4);

            double rectTop = aEllPoint.Y + aEl.Height * 0.5 - 4;
            double rectLeft = aEllPoint.X + aEl.Width * 0.5 - 4;

            Canvas.SetTop(rct, rectTop);
            Canvas.SetLeft(rct, rectLeft);

            programCnv.Children.Add(rct);
        }

        /// <summary>
        /// Reverses DrawRectangle: it finds the bar anchored at the previous point, recomputes
        /// hairpinInfo from that bar's angle and fill, then removes it. With no previous point it
        /// returns and leaves hairpinInfo unchanged.
        /// </summary>
        public static void RemoveRectangle(Canvas programCnv, TubeHole activeTubeHole, ref int hairpinInfo)
        {
            TubeHole prevTubeHole = programCnv.Children.OfType<TubeHole>().Where(x => x.CircuitNumber == activeTubeHole.CircuitNumber).Where(y => y.PointNumber == activeTubeHole.PointNumber - 1).FirstOrDefault();
            
            if (prevTubeHole == null)
                return;

            Ellipse aEl = prevTubeHole.myTubeHole;
            // Unlike DrawRectangle, the anchor here comes from the ellipse position, without the
            // +3 shift.
            Point aEllPoint = aEl.TranslatePoint(new Point(0, 0), programCnv);

            Ellipse bEl = activeTubeHole.myTubeHole;
            Point bEllPoint = bEl.TranslatePoint(new Point(0, 0), programCnv);

            double rectTop = aEllPoint.Y + aEl.Height * 0.5 - 4;
            double rectLeft = aEllPoint.X + aEl.Width * 0.5 - 4;

            // Matches the bar by Left and Top within 0.01; First throws if no rectangle sits
            // there.
            var rct = programCnv.Children.OfType<Rectangle>().Where(r => Math.Abs(Canvas.GetLeft(r) - rectLeft) < 0.01 && Math.Abs(Canvas.GetTop(r) - rectTop) < 0.01).First();
            double angle = ((RotateTransform)rct.RenderTransform).Angle;

            #region HairpinInfo
            if (Math.Abs(angle - 180) < 0.01 || Math.Abs(angle - 0) < 0.01)
            {
                hairpinInfo = 1;
            }
            else
            {
                hairpinInfo = 2;
            }
            // A non-null Fill marks the filled variant, mirroring the +2 that DrawRectangle
            // applies.
            if (rct.Fill != null)
            {
                hairpinInfo += 2;
            } 
            #endregion

            programCnv.Children.Remove(rct);
        }
    }
}
