// Part of the stand-in for the PdfSharp.Xps converter (not served): draws the markup of one XPS FixedPage with
// PDFsharp's XGraphics. Canvas (RenderTransform, Clip), Path (Data, Fill, Stroke) and Glyphs (UnicodeString at
// OriginX/OriginY, FontRenderingEmSize, Indices advances) are drawn with solid colour brushes; a Path filled with a
// VisualBrush or an ImageBrush (PNG, JPEG, BMP) gets its content once, mapped from Viewbox to Viewport; anything
// else (gradients, tiling, opacity and opacity masks) is skipped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PdfSharp.Drawing;

namespace PdfSharp.Xps
{
    internal class PageRenderer
    {
        readonly XpsModel.XpsDocument xps;
        readonly string pageName;
        readonly XGraphics gfx;
        readonly Dictionary<string, XElement> resources = new Dictionary<string, XElement>();
        readonly Dictionary<string, string> fontNames = new Dictionary<string, string>();

        public PageRenderer(XpsModel.XpsDocument xps, string pageName, XGraphics gfx)
        {
            this.xps = xps;
            this.pageName = pageName;
            this.gfx = gfx;
        }

        public void Render(XElement fixedPage)
        {
            Children(fixedPage);
        }

        void Children(XElement parent)
        {
            foreach (XElement child in parent.Elements())
            {
                if (child.Name.LocalName.EndsWith(".Resources"))
                    ReadResources(child);
            }
            foreach (XElement child in parent.Elements())
                Element(child);
        }

        void Element(XElement e)
        {
            switch (e.Name.LocalName)
            {
                case "Canvas": Canvas(e); break;
                case "Path": Path(e); break;
                case "Glyphs": Glyphs(e); break;
            }
        }

        void ReadResources(XElement holder)
        {
            foreach (XElement dictionary in holder.Elements())
            {
                string source = (string)dictionary.Attribute("Source");
                XElement entries = source == null ? dictionary : xps.LoadXml(XpsModel.XpsDocument.ResolveUri(pageName, source));
                foreach (XElement entry in entries.Elements())
                {
                    XAttribute key = entry.Attributes().FirstOrDefault(a => a.Name.LocalName == "Key");
                    if (key != null)
                        resources[key.Value] = entry;
                }
            }
        }

        /// <summary>The element given by an attribute ("{StaticResource key}") or by a property element.</summary>
        XElement PropertyElement(XElement e, string property)
        {
            string value = (string)e.Attribute(property);
            XElement found;
            if (value != null && value.StartsWith("{StaticResource"))
                return resources.TryGetValue(value.Substring(15).Trim(' ', '}'), out found) ? found : null;
            XElement holder = e.Elements().FirstOrDefault(c => c.Name.LocalName == e.Name.LocalName + "." + property);
            return holder == null ? null : holder.Elements().FirstOrDefault();
        }

        void Canvas(XElement canvas)
        {
            XGraphicsState state = gfx.Save();
            Transform(canvas);
            Children(canvas);
            gfx.Restore(state);
        }

        /// <summary>Applies the element's RenderTransform, then its Clip (given in the transformed space).</summary>
        void Transform(XElement e)
        {
            string value = (string)e.Attribute("RenderTransform");
            XElement element = PropertyElement(e, "RenderTransform");
            if (element != null)
                value = (string)element.Attribute("Matrix");
            if (value != null && !value.StartsWith("{"))
                gfx.MultiplyTransform(Matrix(value));
            Geometry clip = GeometryOf(e, "Clip");
            if (clip != null)
                gfx.IntersectClip(clip.Area);
        }

        Geometry GeometryOf(XElement e, string property)
        {
            string value = (string)e.Attribute(property);
            if (value != null && !value.StartsWith("{"))
                return Geometry.Parse(value);
            XElement element = PropertyElement(e, property);
            return element != null && element.Name.LocalName == "PathGeometry" ? Geometry.FromElement(element) : null;
        }

        void Path(XElement p)
        {
            Geometry geometry = GeometryOf(p, "Data");
            if (geometry == null)
                return;
            XBrush fill = Brush(p, "Fill");
            XElement tileBrush = fill == null ? PropertyElement(p, "Fill") : null;
            XPen pen = null;
            XSolidBrush stroke = Brush(p, "Stroke");
            if (stroke != null)
            {
                pen = new XPen(stroke.Color, Number(p, "StrokeThickness", 1));
                pen.LineJoin = (string)p.Attribute("StrokeLineJoin") == "Round" ? XLineJoin.Round
                             : (string)p.Attribute("StrokeLineJoin") == "Bevel" ? XLineJoin.Bevel : XLineJoin.Miter;
                pen.MiterLimit = Number(p, "StrokeMiterLimit", 10);
                string cap = (string)p.Attribute("StrokeStartLineCap");
                pen.LineCap = cap == "Round" ? XLineCap.Round : cap == "Square" ? XLineCap.Square : XLineCap.Flat;
                string dashes = (string)p.Attribute("StrokeDashArray");
                if (!string.IsNullOrWhiteSpace(dashes))
                {
                    pen.DashStyle = XDashStyle.Custom;
                    pen.DashPattern = Geometry.Numbers(dashes);
                    pen.DashOffset = Number(p, "StrokeDashOffset", 0);
                }
            }
            if (fill == null && pen == null && tileBrush == null)
                return;
            XGraphicsState state = gfx.Save();
            Transform(p);
            if (tileBrush != null)
                TileBrush(tileBrush, geometry.Area);
            if (fill != null)
                gfx.DrawPath(fill, geometry.Area);
            if (pen != null)
            {
                foreach (XGraphicsPath outline in geometry.Outlines)
                    gfx.DrawPath(pen, outline);
            }
            gfx.Restore(state);
        }

        /// <summary>Fills the area with a VisualBrush's visual or an ImageBrush's image, mapped from Viewbox to Viewport.</summary>
        void TileBrush(XElement brush, XGraphicsPath area)
        {
            string kind = brush.Name.LocalName;
            if (kind != "VisualBrush" && kind != "ImageBrush")
                return;
            double[] viewbox = Geometry.Numbers((string)brush.Attribute("Viewbox") ?? "");
            double[] viewport = Geometry.Numbers((string)brush.Attribute("Viewport") ?? "");
            if (viewbox.Length != 4 || viewport.Length != 4 || viewbox[2] == 0 || viewbox[3] == 0)
                return;
            XGraphicsState state = gfx.Save();
            gfx.IntersectClip(area);
            string transform = (string)brush.Attribute("Transform");
            XElement transformElement = PropertyElement(brush, "Transform");
            if (transformElement != null)
                transform = (string)transformElement.Attribute("Matrix");
            if (transform != null && !transform.StartsWith("{"))
                gfx.MultiplyTransform(Matrix(transform));
            gfx.TranslateTransform(viewport[0], viewport[1]);
            gfx.ScaleTransform(viewport[2] / viewbox[2], viewport[3] / viewbox[3]);
            gfx.TranslateTransform(-viewbox[0], -viewbox[1]);
            if (kind == "VisualBrush")
            {
                XElement visual = PropertyElement(brush, "Visual");
                if (visual != null)
                    Element(visual);
            }
            else
            {
                byte[] data = xps.GetPart(XpsModel.XpsDocument.ResolveUri(pageName, (string)brush.Attribute("ImageSource") ?? ""));
                try
                {
                    // The image's own size in 1/96 inch is the space its Viewbox is given in.
                    XImage image = XImage.FromStream(new MemoryStream(data));
                    gfx.DrawImage(image, 0, 0, image.PointWidth * 96 / 72, image.PointHeight * 96 / 72);
                }
                catch (Exception)
                {
                    // a missing part or an image format PDFsharp cannot read is skipped
                }
            }
            gfx.Restore(state);
        }

        void Glyphs(XElement g)
        {
            string text = (string)g.Attribute("UnicodeString") ?? "";
            if (text.StartsWith("{}"))
                text = text.Substring(2);
            string fontUri = (string)g.Attribute("FontUri");
            XSolidBrush brush = Brush(g, "Fill");
            if (text.Length == 0 || fontUri == null || brush == null)
                return;
            string fontPart = XpsModel.XpsDocument.ResolveUri(pageName, fontUri);
            string family;
            if (!fontNames.TryGetValue(fontPart, out family))
                fontNames[fontPart] = family = FontResolver.Register(xps, fontPart);
            if (family == null)
                return;
            double emSize = Number(g, "FontRenderingEmSize", 12);
            XFont font;
            try
            {
                font = new XFont(family, emSize);
            }
            catch (Exception)
            {
                return; // a font PDFsharp cannot read: its glyphs are skipped
            }
            double x = Number(g, "OriginX", 0), y = Number(g, "OriginY", 0);

            XGraphicsState state = gfx.Save();
            Transform(g);
            string[] indices = ((string)g.Attribute("Indices") ?? "").Split(';');
            if (indices.Length != text.Length || indices.Any(i => i.Contains("(")))
            {
                gfx.DrawString(text, font, brush, x, y, XStringFormats.BaseLineLeft);
            }
            else
            {
                // One glyph per character: place each at its advance (and offsets), given in 1/100 em.
                for (int i = 0; i < text.Length; i++)
                {
                    string[] f = indices[i].Split(',');
                    Func<int, double> field = n => f.Length > n && f[n].Trim().Length > 0
                        ? double.Parse(f[n], CultureInfo.InvariantCulture) * emSize / 100 : double.NaN;
                    double u = field(2), v = field(3), advance = field(1);
                    string ch = text[i].ToString();
                    gfx.DrawString(ch, font, brush, x + (double.IsNaN(u) ? 0 : u), y - (double.IsNaN(v) ? 0 : v), XStringFormats.BaseLineLeft);
                    x += double.IsNaN(advance) ? gfx.MeasureString(ch, font).Width : advance;
                }
            }
            gfx.Restore(state);
        }

        /// <summary>A solid colour brush from an attribute colour or a SolidColorBrush element; null for anything else.</summary>
        XSolidBrush Brush(XElement e, string property)
        {
            string value = (string)e.Attribute(property);
            if (value != null && !value.StartsWith("{"))
                return Color(value, 1);
            XElement element = PropertyElement(e, property);
            if (element == null || element.Name.LocalName != "SolidColorBrush")
                return null;
            return Color((string)element.Attribute("Color"), Number(element, "Opacity", 1));
        }

        static XSolidBrush Color(string value, double opacity)
        {
            value = value.Trim();
            double a, r, g, b;
            if (value.StartsWith("sc#"))
            {
                double[] n = Geometry.Numbers(value.Substring(3));
                a = n.Length == 4 ? n[0] : 1;
                Func<double, double> srgb = c => c <= 0.0031308 ? 12.92 * c : 1.055 * Math.Pow(c, 1 / 2.4) - 0.055;
                r = srgb(n[n.Length - 3]) * 255;
                g = srgb(n[n.Length - 2]) * 255;
                b = srgb(n[n.Length - 1]) * 255;
            }
            else if (value.StartsWith("#"))
            {
                uint argb = uint.Parse(value.Substring(1), NumberStyles.HexNumber);
                a = value.Length == 9 ? (argb >> 24) / 255.0 : 1;
                r = (argb >> 16) & 0xFF;
                g = (argb >> 8) & 0xFF;
                b = argb & 0xFF;
            }
            else
                return null; // ContextColor (ICC profiles) is not drawn
            Func<double, int> clamp = c => (int)Math.Round(Math.Max(0, Math.Min(255, c)));
            return new XSolidBrush(XColor.FromArgb(clamp(a * opacity * 255), clamp(r), clamp(g), clamp(b)));
        }

        internal static XMatrix Matrix(string value)
        {
            double[] m = Geometry.Numbers(value);
            return new XMatrix(m[0], m[1], m[2], m[3], m[4], m[5]);
        }

        internal static double Number(XElement e, string attribute, double defaultValue)
        {
            string value = (string)e.Attribute(attribute);
            return value == null ? defaultValue : double.Parse(value, CultureInfo.InvariantCulture);
        }
    }
}
