/*
 * Wraps a FlowDocument's paginator so each page it returns is the original page plus a drawn
 * header and footer. Page count, validity, size and source pass straight through to the inner
 * paginator, and setting PageSize sets the inner one. GetPage stacks three visuals in one
 * container: header, page content and footer. All of them are placed with a 67.2-unit side margin.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;

namespace RalneTec.Classes_etc
{
    public class HeaderedFlowDocumentPaginator : DocumentPaginator
    {
        private readonly DocumentPaginator _flowDocumentpaginator;

        public HeaderedFlowDocumentPaginator(FlowDocument document)
        {
            // Takes the document's own paginator; the FlowDocument stays the reported Source.
            _flowDocumentpaginator = ((IDocumentPaginatorSource)document).DocumentPaginator;
        }

        public override bool IsPageCountValid { get { return _flowDocumentpaginator.IsPageCountValid; } }
        public override int PageCount { get { return _flowDocumentpaginator.PageCount; } }
        public override Size PageSize { get { return _flowDocumentpaginator.PageSize; } set { _flowDocumentpaginator.PageSize = value; } }
        public override IDocumentPaginatorSource Source { get { return _flowDocumentpaginator.Source; } }

        public override DocumentPage GetPage(int pageNumber)
        {
            // The content is neither moved nor scaled, so header and footer overlap it unless the
            // document's padding leaves room above y = 75 and below height − 47.
            DocumentPage page = _flowDocumentpaginator.GetPage(pageNumber);

            ContainerVisual result = new ContainerVisual();
            DrawingVisual titleVisual = new DrawingVisual();

            using (DrawingContext drawingContext = titleVisual.RenderOpen())
            {
                // Both resource dictionaries are parsed from XAML on every GetPage call; a missing
                // key makes the as-cast null, and the .Drawing access after it throws.
                ResourceDictionary rd = (ResourceDictionary)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(new Uri("pack://application:,,,/AlmeTix;component/Resources/Logos/KomfoCoilIcon.xaml")).Stream));
                DrawingImage brKomfLogoCoil = rd["KomfoCoilIcon"] as DrawingImage;
                ImageSource imageCoil = new DrawingImage(brKomfLogoCoil.Drawing);
                drawingContext.DrawImage(imageCoil, new Rect(70, 24, 43, 43));

                FormattedText coilText = new FormattedText("COIL", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(new FontFamily("Calibri"), FontStyles.Italic, FontWeights.DemiBold, FontStretches.Normal), 32, new SolidColorBrush(Color.FromArgb(255, 4, 123, 203)));
                drawingContext.DrawText(coilText, new Point(120, 27));

                // preparing and drawing Obrobex logo
                Uri r1 = new Uri(@"AlmeTix;component/Resources/Logos/KomfoLogoReport.xaml", UriKind.Relative);
                ResourceDictionary rd1 = (ResourceDictionary)XamlReader.Load(new XmlTextReader(Application.GetResourceStream(r1).Stream));
                DrawingImage kLogoReport = rd1["KomfoLogo"] as DrawingImage;
                ImageSource kLogoReportImage = new DrawingImage(kLogoReport.Drawing);
                // Placed from the right edge: on an 816-wide page, x = 816 − 153 − 67.2 = 595.8.
                drawingContext.DrawImage(kLogoReportImage, new Rect(page.Size.Width - 153 - 67.2, 37, 159, 32));

                // Header rule at y = 75, spanning between the side margins.
                drawingContext.DrawLine(new Pen(Brushes.Black, 1), new Point(67.2, 75), new Point(page.Size.Width - 67.2, 75));
            }

            result.Children.Add(titleVisual);
            // Children draw in order, so the content lies over the header and the footer is drawn
            // over both.
            result.Children.Add(page.Visual);

            //footer
            var footerVisual = new DrawingVisual();
            using (DrawingContext drawingContext = footerVisual.RenderOpen())
            {
                Typeface tf = new Typeface(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
                FormattedText ft = new FormattedText("AlmeTix " + FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion,
                                                        CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, 9, Brushes.Black);

                drawingContext.DrawLine(new Pen(Brushes.Black, 1), new Point(67.2, page.Size.Height - 47), new Point(page.Size.Width - 67.2, page.Size.Height - 47));
                // x = width − 67.2 − text width ends the version text at the right margin.
                drawingContext.DrawText(ft, new Point(page.Size.Width - 67.2 - ft.Width, page.Size.Height - 45)); // position from the top

                ft = new FormattedText("UAB Obrobex, Example str. 1, LT-00000 Example City, Lithuania, ph. +000 0 0000000, info@coilvendor.example",
                                        CultureInfo.CurrentCulture, FlowDirection.LeftToRight, tf, 9, Brushes.Black);
                drawingContext.DrawText(ft, new Point(67.2, page.Size.Height - 45)); // position from the top
                FormattedText ft2 = new FormattedText("www.coilvendor.example",
                                        CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(new FontFamily("Calibri"), FontStyles.Normal, FontWeights.DemiBold, FontStretches.Normal), 9, Brushes.Black);
                // ft now holds the contact line, so the web text starts 5 units after it ends.
                drawingContext.DrawText(ft2, new Point(67.2 + ft.Width + 5, page.Size.Height - 45)); // position from the top
            }
            result.Children.Add(footerVisual);

            // Keeps the inner page's size, bleed box and content box.
            return new DocumentPage(result, page.Size, page.BleedBox, page.ContentBox);
        }
    }
}
