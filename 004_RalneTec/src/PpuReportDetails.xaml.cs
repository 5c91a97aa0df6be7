/*
 * Lets the user edit the name, offer and reference shown in a Report window's table and set a
 * discount, then rebuilds that report's preview. On load it copies those three table cells into
 * text boxes and reads the remember and price flags from settings.xml. Applying writes the flags
 * and remembered values back to settings.xml, rewrites the cells, and paginates the flow document
 * into an in-memory XPS package that the report's viewer then shows. The discount box saves to
 * application settings on every change and recomputes the final cost, which is copied into the
 * report when prices are shown.
 */
using RalneTec.Properties;
using System;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Baml2006;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Xps.Packaging;
using System.Xml;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for PpuReportDetails.xaml
    /// </summary>
    public partial class PpuReportDetails : Elysium.Controls.Window
    {
        /// <summary>
        /// Owner window; both Window_Loaded and ApplyReport_Click cast it to Report, so passing any
        /// other Window throws InvalidCastException there.
        /// </summary>
        readonly Window wnd;

        public PpuReportDetails(Window window)
        {
            InitializeComponent();
            wnd = window;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // settings.xml must exist beside the executable, and FileShare.None makes the open
            // fail while another handle holds the file.
            FileStream fileStream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml",
            FileMode.Open, FileAccess.Read, FileShare.None);

            StreamReader stream = new StreamReader(fileStream);
            string text = stream.ReadToEnd();
            fileStream.Close();

            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(text);

            // The report's first block must be a Table whose cells each start with a Paragraph
            // holding a Run, or these casts throw; ApplyReport_Click writes back to the same three
            // cells read here.
            var table = (Table)((Report)wnd).FlowDocument.Blocks.First();

            var run = (Run)((Paragraph)table.RowGroups[0].Rows[2].Cells[1].Blocks.FirstBlock).Inlines.FirstInline;
            reportName.Text = run.Text;

            run = (Run)((Paragraph)table.RowGroups[0].Rows[1].Cells[1].Blocks.FirstBlock).Inlines.FirstInline;
            reportOffer.Text = run.Text;

            run = (Run)((Paragraph)table.RowGroups[0].Rows[0].Cells[3].Blocks.FirstBlock).Inlines.FirstInline;
            reportReference.Text = run.Text;

            // The XmlNode indexer returns null for a missing child, so any absent element in these
            // chains throws NullReferenceException.
            XmlNode rootName = xml["root"]["report"]["name"]["remember"];
            XmlNode rootOffer = xml["root"]["report"]["offer"]["remember"];
            XmlNode rootRef = xml["root"]["report"]["reference"]["remember"];
            XmlNode rootPrice = xml["root"]["report"]["showPrice"];


            // Only the exact text "yes" checks a box; any other text, including "Yes" or empty,
            // leaves it unchecked.
            saveName.IsChecked = rootName.InnerText == "yes";
            saveOffer.IsChecked = rootOffer.InnerText == "yes";
            saveReference.IsChecked = rootRef.InnerText == "yes";

            showPrice.IsChecked = rootPrice.InnerText == "yes";

            primeCostValue.Text = Settings.Default.PrimeCost.ToString("0.00");

            // PriceKoef 0 hides prices: the prime cost is blanked here, and SkaiciuotKaina and
            // ApplyReport_Click apply the same check.
            if (Settings.Default.PriceKoef == 0)
            {
                primeCostValue.Text = "";
            }

            // Setting the text raises Discount_TextChanged when it differs from the current text,
            // which also fills the final cost.
            discount.Text = Settings.Default.Discount.ToString();
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // DragMove throws unless the left button is down; this lets the window be dragged from
            // any point not handled by a child.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void ApplyReport_Click(object sender, RoutedEventArgs e)
        {
            // Save values to the settings file
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            FileStream fileStream = new FileStream(filePath,
                FileMode.Open, FileAccess.Read, FileShare.None);

            StreamReader stream = new StreamReader(fileStream);
            string text = stream.ReadToEnd();
            fileStream.Close();

            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(text);

            XmlNode valName = xml["root"]["report"]["name"]["value"];
            XmlNode valOffer = xml["root"]["report"]["offer"]["value"];
            XmlNode valRef = xml["root"]["report"]["reference"]["value"];

            XmlNode rootName = xml["root"]["report"]["name"]["remember"];
            XmlNode rootOffer = xml["root"]["report"]["offer"]["remember"];
            XmlNode rootRef = xml["root"]["report"]["reference"]["remember"];
            XmlNode rootPrice = xml["root"]["report"]["showPrice"];


            // Each field follows one rule: checked stores the current text with "yes", unchecked
            // clears the stored value and writes "no".
            if (saveName.IsChecked)
            {
                valName.InnerText = reportName.Text;
                rootName.InnerText = "yes";
            }
            else
            {
                valName.InnerText = string.Empty;
                rootName.InnerText = "no";
            }

            if (saveOffer.IsChecked)
            {
                valOffer.InnerText = reportOffer.Text;
                rootOffer.InnerText = "yes";
            }
            else
            {
                valOffer.InnerText = string.Empty;
                rootOffer.InnerText = "no";
            }

            if (saveReference.IsChecked)
            {
                valRef.InnerText = reportReference.Text;
                rootRef.InnerText = "yes";
            }
            else
            {
                valRef.InnerText = string.Empty;
                rootRef.InnerText = "no";
            }



            if (showPrice.IsChecked)
            {
                rootPrice.InnerText = "yes";
            }
            else
            {
                rootPrice.InnerText = "no";
            }


            // The settings are saved before the preview is rebuilt, so they persist even if the
            // rebuild below throws.
            xml.Save(filePath);

            // Apply changes
            var stream2 = new MemoryStream();
            var inMemoryPackage = Package.Open(stream2, FileMode.Create, FileAccess.ReadWrite);

            var packUriPath = new Uri("pack://InMemoryDocument.xps");

            try
            {
                // The pack URI is fixed and PackageStore.AddPackage rejects a URI already
                // registered, so the package from an earlier click is removed first.
                PackageStore.RemovePackage(packUriPath);
            }
            catch (Exception)
            {
                throw;
            }
            PackageStore.AddPackage(packUriPath, inMemoryPackage);

            var inMemoryDocument = new XpsDocument(inMemoryPackage,
                                                   CompressionOption.Fast,
                                                   packUriPath.AbsoluteUri);

            System.Windows.Xps.XpsDocumentWriter xpsdw =
                System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(inMemoryDocument);

            Report wind = (Report)wnd;


            // This is the document handed to the paginator, so all cell edits below must happen
            // before the Write call.
            FlowDocument doc = (FlowDocument)typeof(Report).GetField("FlowDocument").GetValue(wind);

            var table = (Table)wind.FlowDocument.Blocks.First();

            TableCell c = table.RowGroups[0].Rows[1].Cells[1];
            c.Blocks.Clear();
            c.Blocks.Add(new Paragraph(new Run(reportOffer.Text)));

            TableCell c0 = table.RowGroups[0].Rows[0].Cells[3];
            c0.Blocks.Clear();
            c0.Blocks.Add(new Paragraph(new Run(reportReference.Text)));

            TableCell c2 = table.RowGroups[0].Rows[2].Cells[1];
            c2.Blocks.Clear();
            c2.Blocks.Add(new Paragraph(new Run(reportName.Text)));

            TableCell c3 = table.RowGroups[0].Rows[0].Cells[5];
            // The price cells are always cleared, so hiding prices (switch off, or PriceKoef 0 as
            // the report hides them) leaves them empty rather than keeping old values.
            c3.Blocks.Clear();
            double primeCost = Settings.Default.PrimeCost;
            // Example: with the switch on but PriceKoef 0, prices is false and all three price
            // cells stay empty.
            bool prices = showPrice.IsChecked && Settings.Default.PriceKoef != 0;
            if (prices) c3.Blocks.Add(new Paragraph(new Run(primeCost.ToString("0.00"))));

            TableCell c4 = table.RowGroups[0].Rows[1].Cells[5];
            c4.Blocks.Clear();
            if (prices) c4.Blocks.Add(new Paragraph(new Run(discount.Text)));

            TableCell c5 = table.RowGroups[0].Rows[2].Cells[4];
            c5.Blocks.Clear();
            if (prices) c5.Blocks.Add(new Paragraph(new Run(finalCostValue.Text)));

            DocumentPaginator dp = new Classes_etc.HeaderedFlowDocumentPaginator(doc);
            xpsdw.Write(dp);

            // The viewer now shows the fixed pages just written to the in-memory package, not the
            // flow document itself.
            wind.docViewer.Document = inMemoryDocument.GetFixedDocumentSequence();
        }

        private void Discount_TextChanged(object sender, TextChangedEventArgs e)
        {
            int discVal = Settings.Default.Discount;
            // TryParse sets discVal to 0 on failure, so empty or non-numeric text stores a
            // discount of 0 rather than keeping the previous one.
            int.TryParse(discount.Text, out discVal);
            Settings.Default.Discount = discVal;
            Settings.Default.Save();
            SkaiciuotKaina();
        }

        private void SkaiciuotKaina()
        {
            if (Properties.Settings.Default.PriceKoef == 0)
            {
                finalCostValue.Text = "";
                return;
            }

            // Example: PrimeCost 200 and Discount 15 give 200 × 0.01 × 85 = 170.00; a discount
            // above 100 gives a negative price.
            double price = Settings.Default.PrimeCost * 1d * 0.01 * (100 - Settings.Default.Discount);
            finalCostValue.Text = price.ToString("0.00");
        }

        private void Calculate_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Raising LostFocus on the focused text box lets its lost-focus handling run before
            // the click; focus itself is not moved.
            if (Keyboard.FocusedElement is TextBox)
            {
                Keyboard.FocusedElement.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
            }
        }
    }
}
