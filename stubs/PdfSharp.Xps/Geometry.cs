// Part of the stand-in for the PdfSharp.Xps converter (not served): turns XPS geometries (the abbreviated path
// syntax of Data, Clip and Figures, and PathGeometry/PathFigure markup) into PDFsharp paths: one path of all figures
// for filling and clipping, and one path per figure for stroking (PDFsharp's StartFigure does not begin a new
// subpath, so an open figure is stroked on its own and the figures of the area are closed before the next one).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PdfSharp.Drawing;

namespace PdfSharp.Xps
{
    internal class Geometry
    {
        readonly XGraphicsPath path = new XGraphicsPath();
        readonly List<XGraphicsPath> outlines = new List<XGraphicsPath>();
        bool figureOpen;

        /// <summary>All figures, for filling and clipping.</summary>
        public XGraphicsPath Area { get { return path; } }
        /// <summary>Each figure on its own, for stroking.</summary>
        public List<XGraphicsPath> Outlines { get { return outlines; } }
        XPoint current, figureStart, lastControl;
        bool lastWasCubic, lastWasQuadratic;
        XMatrix transform = XMatrix.Identity;

        Geometry() { path.FillMode = XFillMode.Alternate; }

        /// <summary>Parses the abbreviated syntax, e.g. "F1 M 0,0 L 10,0 10,10 Z".</summary>
        public static Geometry Parse(string data)
        {
            Geometry g = new Geometry();
            g.AddFigures(data);
            return g;
        }

        /// <summary>Reads a PathGeometry element (Figures attribute or PathFigure children, FillRule, Transform).</summary>
        public static Geometry FromElement(XElement pathGeometry)
        {
            Geometry g = new Geometry();
            if ((string)pathGeometry.Attribute("FillRule") == "NonZero")
                g.path.FillMode = XFillMode.Winding;
            string transform = (string)pathGeometry.Attribute("Transform");
            if (transform != null)
                g.transform = PageRenderer.Matrix(transform);
            string figures = (string)pathGeometry.Attribute("Figures");
            if (figures != null)
                g.AddFigures(figures);
            foreach (XElement figure in pathGeometry.Elements().Where(e => e.Name.LocalName == "PathFigure"))
                g.AddFigure(figure);
            return g;
        }

        void AddFigure(XElement figure)
        {
            double[] start = Numbers((string)figure.Attribute("StartPoint"));
            MoveTo(new XPoint(start[0], start[1]));
            foreach (XElement segment in figure.Elements())
            {
                double[] pts = Numbers((string)segment.Attribute("Points") ?? (string)segment.Attribute("Point") ?? "");
                switch (segment.Name.LocalName)
                {
                    case "PolyLineSegment":
                        for (int i = 0; i + 1 < pts.Length; i += 2)
                            LineTo(new XPoint(pts[i], pts[i + 1]));
                        break;
                    case "PolyBezierSegment":
                        for (int i = 0; i + 5 < pts.Length; i += 6)
                            CubicTo(new XPoint(pts[i], pts[i + 1]), new XPoint(pts[i + 2], pts[i + 3]), new XPoint(pts[i + 4], pts[i + 5]));
                        break;
                    case "PolyQuadraticBezierSegment":
                        for (int i = 0; i + 3 < pts.Length; i += 4)
                            QuadraticTo(new XPoint(pts[i], pts[i + 1]), new XPoint(pts[i + 2], pts[i + 3]));
                        break;
                    case "ArcSegment":
                        double[] size = Numbers((string)segment.Attribute("Size"));
                        ArcTo(new XPoint(pts[0], pts[1]), size[0], size[1], PageRenderer.Number(segment, "RotationAngle", 0),
                              (string)segment.Attribute("IsLargeArc") == "true", (string)segment.Attribute("SweepDirection") == "Clockwise");
                        break;
                }
            }
            if ((string)figure.Attribute("IsClosed") == "true")
                Close();
        }

        void AddFigures(string data)
        {
            List<string> tokens = Tokens(data);
            int i = 0;
            char command = 'M';
            Func<double> next = () => double.Parse(tokens[i++], CultureInfo.InvariantCulture);
            Func<bool, XPoint> point = relative =>
            {
                double x = next(), y = next();
                return relative ? new XPoint(current.X + x, current.Y + y) : new XPoint(x, y);
            };
            while (i < tokens.Count)
            {
                if (char.IsLetter(tokens[i][0]))
                    command = tokens[i++][0];
                bool rel = char.IsLower(command);
                switch (char.ToUpperInvariant(command))
                {
                    case 'F':
                        path.FillMode = next() == 1 ? XFillMode.Winding : XFillMode.Alternate;
                        break;
                    case 'M':
                        MoveTo(point(rel));
                        command = rel ? 'l' : 'L'; // further pairs are lines
                        break;
                    case 'L':
                        LineTo(point(rel));
                        break;
                    case 'H':
                        LineTo(new XPoint(next() + (rel ? current.X : 0), current.Y));
                        break;
                    case 'V':
                        LineTo(new XPoint(current.X, next() + (rel ? current.Y : 0)));
                        break;
                    case 'C':
                        {
                            XPoint c1 = point(rel), c2 = point(rel), end = point(rel);
                            CubicTo(c1, c2, end);
                        }
                        break;
                    case 'S':
                        {
                            XPoint c1 = lastWasCubic ? Reflect(lastControl) : current;
                            XPoint c2 = point(rel), end = point(rel);
                            CubicTo(c1, c2, end);
                        }
                        break;
                    case 'Q':
                        {
                            XPoint c = point(rel), end = point(rel);
                            QuadraticTo(c, end);
                        }
                        break;
                    case 'T':
                        QuadraticTo(lastWasQuadratic ? Reflect(lastControl) : current, point(rel));
                        break;
                    case 'A':
                        {
                            double rx = next(), ry = next(), angle = next();
                            bool large = next() != 0, clockwise = next() != 0;
                            ArcTo(point(rel), rx, ry, angle, large, clockwise);
                        }
                        break;
                    case 'Z':
                        Close();
                        break;
                    default:
                        return; // unknown command: the rest of the geometry is skipped
                }
            }
        }

        static List<string> Tokens(string data)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < data.Length)
            {
                char c = data[i];
                if (char.IsWhiteSpace(c) || c == ',')
                    i++;
                else if (char.IsLetter(c) && c != 'e' && c != 'E')
                {
                    tokens.Add(c.ToString());
                    i++;
                }
                else
                {
                    int start = i++;
                    while (i < data.Length && (char.IsDigit(data[i]) || data[i] == '.' || data[i] == 'e' || data[i] == 'E'
                           || ((data[i] == '-' || data[i] == '+') && (data[i - 1] == 'e' || data[i - 1] == 'E'))))
                        i++;
                    tokens.Add(data.Substring(start, i - start));
                }
            }
            return tokens;
        }

        internal static double[] Numbers(string text)
        {
            return Tokens(text).Select(t => double.Parse(t, CultureInfo.InvariantCulture)).ToArray();
        }

        XPoint Reflect(XPoint control)
        {
            return new XPoint(2 * current.X - control.X, 2 * current.Y - control.Y);
        }

        void MoveTo(XPoint p)
        {
            if (figureOpen)
                path.CloseFigure();
            figureOpen = false;
            outlines.Add(new XGraphicsPath());
            current = figureStart = p;
            lastWasCubic = lastWasQuadratic = false;
        }

        void LineTo(XPoint p)
        {
            path.AddLine(transform.Transform(current), transform.Transform(p));
            outlines[outlines.Count - 1].AddLine(transform.Transform(current), transform.Transform(p));
            figureOpen = true;
            current = p;
            lastWasCubic = lastWasQuadratic = false;
        }

        void CubicTo(XPoint c1, XPoint c2, XPoint end)
        {
            path.AddBezier(transform.Transform(current), transform.Transform(c1), transform.Transform(c2), transform.Transform(end));
            outlines[outlines.Count - 1].AddBezier(transform.Transform(current), transform.Transform(c1), transform.Transform(c2), transform.Transform(end));
            figureOpen = true;
            current = end;
            lastControl = c2;
            lastWasCubic = true;
            lastWasQuadratic = false;
        }

        void QuadraticTo(XPoint c, XPoint end)
        {
            XPoint start = current;
            CubicTo(new XPoint(start.X + 2.0 / 3 * (c.X - start.X), start.Y + 2.0 / 3 * (c.Y - start.Y)),
                    new XPoint(end.X + 2.0 / 3 * (c.X - end.X), end.Y + 2.0 / 3 * (c.Y - end.Y)), end);
            lastControl = c;
            lastWasCubic = false;
            lastWasQuadratic = true;
        }

        /// <summary>Elliptical arc from the current point to end, as cubic Béziers (endpoint to centre parameterisation).</summary>
        void ArcTo(XPoint end, double rx, double ry, double angle, bool largeArc, bool clockwise)
        {
            XPoint start = current;
            rx = Math.Abs(rx);
            ry = Math.Abs(ry);
            if (rx == 0 || ry == 0 || (start.X == end.X && start.Y == end.Y))
            {
                LineTo(end);
                return;
            }
            double phi = angle * Math.PI / 180, cos = Math.Cos(phi), sin = Math.Sin(phi);
            double dx = (start.X - end.X) / 2, dy = (start.Y - end.Y) / 2;
            double x1 = cos * dx + sin * dy, y1 = -sin * dx + cos * dy;
            double lambda = x1 * x1 / (rx * rx) + y1 * y1 / (ry * ry);
            if (lambda > 1)
            {
                rx *= Math.Sqrt(lambda);
                ry *= Math.Sqrt(lambda);
            }
            double num = rx * rx * ry * ry - rx * rx * y1 * y1 - ry * ry * x1 * x1;
            double den = rx * rx * y1 * y1 + ry * ry * x1 * x1;
            double k = Math.Sqrt(Math.Max(0, num / den)) * (largeArc == clockwise ? -1 : 1);
            double cx1 = k * rx * y1 / ry, cy1 = -k * ry * x1 / rx;
            double cx = cos * cx1 - sin * cy1 + (start.X + end.X) / 2, cy = sin * cx1 + cos * cy1 + (start.Y + end.Y) / 2;
            double theta1 = Math.Atan2((y1 - cy1) / ry, (x1 - cx1) / rx);
            double delta = Math.Atan2((-y1 - cy1) / ry, (-x1 - cx1) / rx) - theta1;
            if (clockwise && delta < 0)
                delta += 2 * Math.PI;
            else if (!clockwise && delta > 0)
                delta -= 2 * Math.PI;
            int segments = (int)Math.Ceiling(Math.Abs(delta) / (Math.PI / 2));
            double step = delta / segments, t = 4.0 / 3 * Math.Tan(step / 4);
            Func<double, XPoint> at = a => new XPoint(cx + rx * Math.Cos(a) * cos - ry * Math.Sin(a) * sin,
                                                      cy + rx * Math.Cos(a) * sin + ry * Math.Sin(a) * cos);
            Func<double, XPoint> tangent = a => new XPoint(-rx * Math.Sin(a) * cos - ry * Math.Cos(a) * sin,
                                                           -rx * Math.Sin(a) * sin + ry * Math.Cos(a) * cos);
            double a0 = theta1;
            for (int s = 0; s < segments; s++)
            {
                double a1 = a0 + step;
                XPoint p0 = at(a0), p1 = s == segments - 1 ? end : at(a1), d0 = tangent(a0), d1 = tangent(a1);
                CubicTo(new XPoint(p0.X + t * d0.X, p0.Y + t * d0.Y), new XPoint(p1.X - t * d1.X, p1.Y - t * d1.Y), p1);
                a0 = a1;
            }
        }

        void Close()
        {
            path.CloseFigure();
            outlines[outlines.Count - 1].CloseFigure();
            figureOpen = false;
            current = figureStart;
            lastWasCubic = lastWasQuadratic = false;
        }
    }
}
