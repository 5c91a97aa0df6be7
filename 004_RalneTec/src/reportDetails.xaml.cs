/*
 * A dialog that edits the header fields of a report shown in another window and then re-renders
 * that report. On load, it reads settings.xml from the application folder and the first Table of
 * the Report's FlowDocument to fill the name and offer boxes and the three checkboxes, and takes
 * the price values from application settings. Apply writes the checkbox states and any remembered
 * values back to settings.xml, rewrites fixed cells of that Table, paginates the document into an
 * in-memory XPS package and gives the result to the Report's viewer. Each discount edit is saved
 * to application settings and recomputes the final cost.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.IO;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Printing;
using System.Windows.Threading;
using System.Xml;
using RalneTec.Classes_etc;
using System.Linq;
using Elysium.Controls;
using System.Windows.Documents;
using System.Reflection;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for reportDetails.xaml
    /// </summary>
    public partial class reportDetails : Elysium.Controls.Window
    {
        /// <summary>
        /// The given window must be a Report, because both Window_Loaded and ApplyReport_Click cast
        /// it to one, and that cast throws for any other window.
        /// </summary>
        public reportDetails(System.Windows.Window window)
        {
            InitializeComponent();
            wnd = window;
        }

        System.Windows.Window wnd;

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove only works while the left button is down, so the window is dragged only on
            // a real press.
            if (e.ButtonState == MouseButtonState.Pressed) { DragMove(); }
        }

        
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Nustatinëja reporto reikðmes, atsiþvelgiant á xml settings

            String path = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            // The file is opened with FileShare.None, so no other process can open it meanwhile;
            // it is closed before parsing.
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);

            string xml = new StreamReader(fs).ReadToEnd();
            fs.Close();

            XmlDocument xmlDoc = new XmlDocument();
            // Each XmlDocument indexer returns the first child element of that name or null, so a
            // settings.xml missing root/report/name/remember, offer/remember or showPrice makes
            // the InnerText reads below throw.
            xmlDoc.LoadXml(xml);

            // Table from Report file

            Table table = (Table)((Report)wnd).FlowDocument.Blocks.First();

            // Offer and Name

            Run result = (Run)((Paragraph)table.RowGroups[0].Rows[2].Cells[1].Blocks.FirstBlock).Inlines.FirstInline;
            // The name sits in row 2, cell 1 and the offer in row 1, cell 1. The casts need each
            // cell's first block to be a Paragraph whose first inline is a Run, which is the shape
            // ApplyReport_Click writes.
            reportName.Text = result.Text;

            result = (Run)((Paragraph)table.RowGroups[0].Rows[1].Cells[1].Blocks.FirstBlock).Inlines.FirstInline;
            reportOffer.Text = result.Text;



            // Values from xml
            XmlNode xNodeNameRemember = xmlDoc["root"]["report"]["name"]["remember"];
            XmlNode xNodeOfferRemember = xmlDoc["root"]["report"]["offer"]["remember"];
            XmlNode xNodeShowPrice = xmlDoc["root"]["report"]["showPrice"];

            // Only the exact text "yes" checks a box; "Yes", empty text or anything else leaves it
            // unchecked.
            saveName.IsChecked = xNodeNameRemember.InnerText == "yes" ? true : false;
            saveOffer.IsChecked = xNodeOfferRemember.InnerText == "yes" ? true : false;
            showPrice.IsChecked = xNodeShowPrice.InnerText == "yes" ? true : false;

            // Price
            primeCostValue.Text = RalneTec.Properties.Settings.Default.PrimeCost.ToString("0.00");
            // A PriceKoef of 0 blanks the prime cost box, which matches SkaiciuotKaina blanking
            // the final cost.
            if (RalneTec.Properties.Settings.Default.PriceKoef == 0)
            {
                primeCostValue.Text = "";
            }
            
            discount.Text = RalneTec.Properties.Settings.Default.Discount.ToString();
        }

        private void ApplyReport_Click(object sender, RoutedEventArgs e)
        {
            // Iðsaugo reporto reikðmes, atsiþvelgiant á xml settings
            String path = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None);

            string xml = new StreamReader(fs).ReadToEnd();
            // The stream must be closed here, because the exclusive lock would otherwise make
            // xmlDoc.Save on the same path fail.
            fs.Close();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);


            // Values from xml
            XmlNode xNodeNameValue = xmlDoc["root"]["report"]["name"]["value"];
            XmlNode xNodeOfferValue = xmlDoc["root"]["report"]["offer"]["value"];
            XmlNode xNodeReferenceValue = xmlDoc["root"]["report"]["reference"]["value"];
            XmlNode xNodeNameRemember = xmlDoc["root"]["report"]["name"]["remember"];
            XmlNode xNodeOfferRemember = xmlDoc["root"]["report"]["offer"]["remember"];
            XmlNode xNodeShowPrice = xmlDoc["root"]["report"]["showPrice"];

            if (saveName.IsChecked) 
            {
                xNodeNameValue.InnerText = reportName.Text;
                xNodeNameRemember.InnerText = "yes";
            }
            else
            {
                // When remembering is off, the stored value is emptied as well as the flag being
                // set to "no", so no earlier name is kept.
                xNodeNameValue.InnerText = string.Empty;
                xNodeNameRemember.InnerText = "no";
            }

            if (saveOffer.IsChecked) 
            {
                xNodeOfferValue.InnerText = reportOffer.Text;
                xNodeOfferRemember.InnerText = "yes";
            }
            else 
            {
                xNodeOfferValue.InnerText = string.Empty;
                xNodeOfferRemember.InnerText = "no";
            }

            if (showPrice.IsChecked)
            { 
                xNodeShowPrice.InnerText = "yes";
            }
            else 
            {
                xNodeShowPrice.InnerText = "no";
            }

            xmlDoc.Save(path);

            // Remake MemoryStream
            System.IO.Packaging.Package package = System.IO.Packaging.Package.Open(
                                                    new MemoryStream(),
                                                    FileMode.Create,
                                                    FileAccess.ReadWrite);
            // Every apply uses the same URI, so the package from an earlier apply must leave the
            // PackageStore before the new one is added under it.
            Uri docUri = new Uri("pack://InMemoryDocument.xps");

            try
            {
                System.IO.Packaging.PackageStore.RemovePackage(docUri);
            }
            catch (Exception)
            {
                throw;
            }

            System.IO.Packaging.PackageStore.AddPackage(docUri, package);

            // The XpsDocument is bound to the URI registered above, so parts of the fixed document
            // sequence can be resolved through the PackageStore later.
            XpsDocument doc = new XpsDocument(package, System.IO.Packaging.CompressionOption.Fast, docUri.AbsoluteUri);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);


            // Get Report's FlowDocument
            Report win = (Report)wnd;
            // GetField finds the public instance field FlowDocument on Report, and this object is
            // the one handed to the paginator below.
            FlowDocument flowDoc = (FlowDocument)typeof(Report).GetField("FlowDocument").GetValue(win);

            // Table from Report file
            Table table = (Table)win.FlowDocument.Blocks.First();

            // Offer
            TableCell reset1 = table.RowGroups[0].Rows[1].Cells[1];
            // Clearing a cell and adding a single Paragraph with a single Run keeps the cell shape
            // that Window_Loaded reads back.
            reset1.Blocks.Clear();

            reset1.Blocks.Add(new Paragraph(new Run(reportOffer.Text)));

            // Name
            TableCell reset2 = table.RowGroups[0].Rows[2].Cells[1];
            reset2.Blocks.Clear();

            reset2.Blocks.Add(new Paragraph(new Run(reportName.Text)));

            // Prime cost
            TableCell reset3 = table.RowGroups[0].Rows[0].Cells[5];
            reset3.Blocks.Clear();
            double pCost = Properties.Settings.Default.PrimeCost;
            // With showPrice off, or while PriceKoef is 0 (as the report hides them), the price
            // cells stay cleared, which hides the prices in the printed report.
            bool prices = showPrice.IsChecked && Properties.Settings.Default.PriceKoef != 0;
            if (prices)
                reset3.Blocks.Add(new Paragraph(new Run(pCost.ToString("0.00"))));

            // Discount
            TableCell reset4 = table.RowGroups[0].Rows[1].Cells[5];
            reset4.Blocks.Clear();
            if (prices)
                reset4.Blocks.Add(new Paragraph(new Run(discount.Text)));

            // Final Cost
            TableCell reset5 = table.RowGroups[0].Rows[2].Cells[4];
            reset5.Blocks.Clear();
            // finalCostValue holds whatever SkaiciuotKaina last wrote, and that text is blank when
            // PriceKoef is 0.
            if (prices)
                reset5.Blocks.Add(new Paragraph(new Run(finalCostValue.Text)));


            // Prepare and Save information (paginate, write to file)
            DocumentPaginator paginator = new HeaderedFlowDocumentPaginator(flowDoc);

            // Write lays out the whole FlowDocument in pages through HeaderedFlowDocumentPaginator
            // and stores them in the in-memory package.
            writer.Write(paginator);

            // The viewer now shows the fixed pages built from the edited table, not the live
            // FlowDocument.
            win.docViewer.Document = doc.GetFixedDocumentSequence();
        }

        private void Discount_TextChanged(object sender, TextChangedEventArgs e)
        {
            int koeficientas = Properties.Settings.Default.Discount;

            // TryParse sets koeficientas to 0 when parsing fails, so empty or non-numeric text
            // replaces the stored discount with 0.
            int.TryParse(discount.Text, out koeficientas);
            Properties.Settings.Default.Discount = koeficientas;

            // The setting is saved on every text change, not only when Apply is pressed.
            Properties.Settings.Default.Save();

            SkaiciuotKaina();
        }

        private void PriceFactor_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void SkaiciuotKaina()
        {

            if (Properties.Settings.Default.PriceKoef == 0)
            {
               finalCostValue.Text = "";
                return;
            }
            // The discount is taken as a percentage off the prime cost. For example, PrimeCost 200
            // and Discount 15 give 200 × 0.01 × 85 = 170, shown as "170.00"; a discount above 100
            // gives a negative price.
            double cost = Convert.ToDouble(Properties.Settings.Default.PrimeCost) * 0.01 * (100 - Properties.Settings.Default.Discount);
            finalCostValue.Text = cost.ToString("0.00");
            
        }

        private void Calculate_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Force update TextBoxes value 
            if (Keyboard.FocusedElement is TextBox)
                Keyboard.FocusedElement.RaiseEvent(new RoutedEventArgs(LostFocusEvent));
        }
    }
    }
