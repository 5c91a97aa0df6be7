/*
 * Builds the printable coil selection report. It reads the report header fields from settings.xml
 * next to the executable, takes captions from the application's third merged resource dictionary,
 * and takes figures from fCoilCooler, the Settings defaults and the superheat text box. These are
 * laid out in an A4-sized FlowDocument as a header table, a data table, a design table with the
 * coil sketch, and a details table, with thin rules between them. The document is paginated
 * through HeaderedFlowDocumentPaginator and written into an XPS package that lives only in memory
 * and is registered in PackageStore under a fixed pack URI. The XPS document, paginator and
 * FlowDocument are then handed to a new Report stored in rp, so each call replaces both rp and the
 * window's FlowDocument member.
 */
using CalcCoil.Coils.Freon;
using CalcCoil.Dimensions;
using CalcCoil.States;
using CircuitsSolver;
using Elysium.Controls;
using RalneTec.Classes_etc;
using RalneTec.Properties;
using APsychroChart;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for DorlaniaProduct.xaml
    /// </summary>
    public partial class DorlaniaProduct : Elysium.Controls.Window, INotifyPropertyChanged
    {
        // Set document (Report) - private
        private void SetDocumentDX()
        {
            // Get modified data (name, mail comnt, offer no) from settings
            FileStream stream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read, FileShare.None);
            // Reads the whole settings file as text and closes the stream before parsing. The file
            // was opened with FileShare.None, so any other attempt to open it fails until this
            // close has run. A missing settings.xml makes the FileStream constructor throw, and no
            // report is built.
            string streamText = new StreamReader(stream).ReadToEnd();
            stream.Close();

            XmlDocument xml = new XmlDocument();
            // LoadXml throws XmlException when the settings text is not well-formed XML, so a
            // damaged settings file stops the report here.
            xml.LoadXml(streamText);
            // Each XmlNode indexer returns the first child element with that name, or null when
            // there is none. If any element on one of these four paths is missing, the chain
            // throws NullReferenceException at that point.
            XmlNode name = xml["root"]["report"]["name"]["value"];
            XmlNode notes = xml["root"]["report"]["notes"]["value"];
            XmlNode offer = xml["root"]["report"]["offer"]["value"];
            XmlNode reference = xml["root"]["report"]["reference"]["value"];

            // A blank or whitespace-only name falls back to the current user's login name. Only
            // the in-memory XmlDocument is changed and nothing here writes it back, so
            // settings.xml keeps the blank value and the fallback happens again on every report.
            if (string.IsNullOrWhiteSpace(name.InnerText))
            {
                name.InnerText = Environment.UserName;
            }

            // Get list of lang nodes form app.resources
            ResourceDictionary langSet = Application.Current.Resources.MergedDictionaries[2];

            // Create document
            //---------------------------

            // Create a memory stream to store the XPS document
            Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            // The package sits in a MemoryStream and is never written to disk by this method. The
            // pack URI is the key under which PackageStore holds the package. Because the URI is
            // the same on every call, each new report takes the place of the previous one in the
            // store.
            Uri documentUri = new Uri("pack://InMemoryDocument.xps");

            // Add or replace the document URI in the store
            try
            {
                // PackageStore.AddPackage refuses a URI that is already registered, so any package
                // left by an earlier report is removed before the new one is added.
                PackageStore.RemovePackage(documentUri);
            }
            catch (Exception)
            {
                throw;
            }
            // The package is registered under the same URI string that is given to the XpsDocument
            // on the next line, so that pack URI resolves to this in-memory package.
            PackageStore.AddPackage(documentUri, package);

            // Create an XpsDocument based on the memory stream
            XpsDocument xpsDoc = new XpsDocument(package, System.IO.Packaging.CompressionOption.Fast, documentUri.AbsoluteUri);

            // A writer to enable adding pages to the document
            XpsDocumentWriter xpsWriter = XpsDocument.CreateXpsDocumentWriter(xpsDoc);

            // Create flow document for report
            // ------------------------
            FlowDocument = new FlowDocument() // (Report) - coil selection report
            {
                PageWidth = 793.70078740157477,
                PageHeight = 1122.5196850393702
            };
            // Setting ColumnWidth to the full page width leaves room for one column only; without
            // it a paged FlowDocument can split its text into several narrower columns.
            FlowDocument.ColumnWidth = FlowDocument.PageWidth;
            // Thickness order is left, top, right, bottom: 67.2 units on each side, 78.2 at the
            // top and 47.0 at the bottom. The page set above is 793.70 × 1122.52 units, which is
            // 210 mm × 297 mm at 96 units per inch. That leaves a text area about 793.70 − 134.4 =
            // 659.3 units wide.
            FlowDocument.PagePadding = new Thickness(67.2, 78.2, 67.2, 47.0);


            #region Head table (Report)

            // Create Head table (INPUTS)
            FontFamily font = new FontFamily("Calibri, Times New Roman");
            // One font and one size are shared by all four tables, so changing them here changes
            // the whole report body.
            int fontsize = 12;
            // The header table uses CellSpacing 0, while the other three tables use 5, so its
            // cells sit closer together.
            Table head = new Table()
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = font,
                FontSize = fontsize,
                CellSpacing = 0
            };
            // The seven columns hold label/value pairs: columns 0–1, 2–3 and 4–5 are pairs, and
            // column 6 holds the unit or sign that follows the number in column 5.
            for (int i = 0; i < 7; i++)
            {
                head.Columns.Add(new TableColumn());
            }
            // The fixed widths add up to 85 + 110 + 85 + 200 + 100 + 60 + 40 = 680 units.
            head.Columns[0].Width = new GridLength(85);
            head.Columns[1].Width = new GridLength(110);
            head.Columns[2].Width = new GridLength(85);
            head.Columns[3].Width = new GridLength(200);
            head.Columns[4].Width = new GridLength(100);
            head.Columns[5].Width = new GridLength(60);
            head.Columns[6].Width = new GridLength(40);

            // Tells Document  that  there  is  a  new  body block still.  Its  
            // completely  down to  the  Document  to parse  through  our  body
            // elements and  format  them properly for its type.
            head.RowGroups.Add(new TableRowGroup());
            head.RowGroups[0].Rows.Add(new TableRow());
            // headerRows is reused as the current row for every row of every table in this method,
            // not only for header rows. Each new row is reached as the last row in its group.
            // Cells are then added left to right, so a cell's index matches its column unless a
            // span on an earlier cell shifts it.
            TableRow headerRows = head.RowGroups[0].Rows[head.RowGroups[0].Rows.Count - 1];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repDate"].ToString()))));
            // The cell's Name is set to the resource key of its caption, so the key can be read
            // back from the cell. The same pattern repeats for each captioned cell in the report.
            headerRows.Cells[0].Name = "repDate";
            // ToShortDateString formats today's date with the current culture's short date
            // pattern.
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repReference"].ToString()))));
            headerRows.Cells[2].Name = "repReference";
            // AccountingCode
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(fCoilCooler.FreonResults.AccountingCode))));
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repPrice"].ToString()))));
            headerRows.Cells[4].Name = "repPrice";
            // The prime cost is rounded to two decimals with midpoints going away from zero, so
            // 0.125 shows as 0.13 rather than the banker's 0.12. The number is then formatted with
            // the current culture.
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(Settings.Default.PrimeCost, 2, MidpointRounding.AwayFromZero).ToString()))));
            if (Settings.Default.PriceKoef == 0) // koef1
            {
                // When PriceKoef is 0, the price figure is removed but the empty cell stays, so
                // the euro caption still lands in column 6. Blocks.Clear leaves the cell with no
                // paragraph at all.
                headerRows.Cells[5].Blocks.Clear();
            }
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repEuro"].ToString()))));
            headerRows.Cells[6].Name = "repEuro";


            head.RowGroups[0].Rows.Add(new TableRow());
            headerRows = head.RowGroups[0].Rows[head.RowGroups[0].Rows.Count - 1];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repOffer"].ToString()))));
            headerRows.Cells[0].Name = "repOffer";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(offer.InnerText))));
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repSelectionNo"].ToString()))));
            headerRows.Cells[2].Name = "repSelectionNo";
            string refType = string.Empty;
            // Only the pre-selection and selection levels get a letter prefix. Every other level leaves
            // refType empty, and the reference shows digits only.
            switch (Settings.Default.CalcLevel)
            {
                case (int)CalculationLevel.PreSelection:
                    refType = "p";
                    break;
                case (int)CalculationLevel.Selection:
                    refType = "s";
                    break;
                default:
                    break;
            }

            // The "00000" format pads the number to at least five digits. ReferenceNo 42 at the
            // selection level prints as s00042, and at a level without a prefix as 00042. Numbers
            // above 99999 keep all their digits.
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(refType + Settings.Default.ReferenceNo.ToString("00000")))));
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repDiscount"].ToString()))));
            headerRows.Cells[4].Name = "repDiscount";
            // The discount label, its value and its percent sign are all demi-bold, as are the
            // discounted price cells in the next row.
            headerRows.Cells[4].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(Settings.Default.Discount.ToString()))));
            if (Settings.Default.PriceKoef == 0) // koef1
            {
                // This is the same PriceKoef rule as for the list price: the discount figure is
                // cleared, and its cell stays in place to keep the percent sign in column 6.
                headerRows.Cells[5].Blocks.Clear();
            }
            headerRows.Cells[5].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            headerRows.Cells[6].FontWeight = FontWeights.DemiBold;


            head.RowGroups[0].Rows.Add(new TableRow());
            headerRows = head.RowGroups[0].Rows[head.RowGroups[0].Rows.Count - 1];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repWorkOut"].ToString()))));
            headerRows.Cells[0].Name = "repWorkOut";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(name.InnerText))));
            // This third cell spans columns 2 and 3. The cells added after it in this row, at
            // indexes 3, 4 and 5, therefore land in columns 4, 5 and 6. That is why this row uses
            // smaller indexes than the two rows above for the price caption, price and euro sign.
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells[2].ColumnSpan = 2;
            // The insulation note appears only for the two M1 coil types tested here, and only
            // when isDCF is false. In every other case the spanning cell stays empty.
            if (fCoilCooler.FreonCoilDimensions.CoilType == CoilType.M1_CDE || fCoilCooler.FreonCoilDimensions.CoilType == CoilType.M1_CWT)
            {
                if (!isDCF)
                {
                    headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(langSet["repNoteInsulationCW"].ToString())));
                    headerRows.Cells[2].Name = "repNoteInsulationCW";
                    headerRows.Cells[2].FontStyle = FontStyles.Italic;
                }
            }

            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repPrice"].ToString()))));
            headerRows.Cells[3].Name = "repPrice";
            headerRows.Cells[3].FontWeight = FontWeights.DemiBold;
            // The discounted price is PrimeCost × (100 − Discount) / 100. For example, a prime
            // cost of 1000 with a discount of 15 gives 1000 × 0.01 × 85 = 850. A discount of 100
            // gives 0, and a discount above 100 gives a negative figure.
            double primeCost100 = Settings.Default.PrimeCost * 0.01 * (100 - Settings.Default.Discount);
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(primeCost100, 2, MidpointRounding.AwayFromZero).ToString()))));
            if (Settings.Default.PriceKoef == 0) // koef1
            {
                headerRows.Cells[4].Blocks.Clear();
            }
            headerRows.Cells[4].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repEuro"].ToString()))));
            headerRows.Cells[5].Name = "repEuro";
            headerRows.Cells[5].FontWeight = FontWeights.DemiBold;
            // Prices are shown only when report/showPrice in settings.xml reads "yes" in any
            // letter case; any other text hides them. The three cleared cells are the list price,
            // the discount value and the discounted price, each addressed by its row and its index
            // within the row. The column span makes the last one index 4. Captions and units stay.
            // A missing showPrice element throws NullReferenceException here.
            if (xml["root"]["report"]["showPrice"].InnerText.ToLower() != "yes")
            {
                head.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
                head.RowGroups[0].Rows[1].Cells[5].Blocks.Clear();
                head.RowGroups[0].Rows[2].Cells[4].Blocks.Clear();
            }

            #endregion

            #region Data table  (Report)
            
            // Create DATA table with characteristics
            Table data = new Table() // (Report) - characteristics of coil
            {
                Margin = new Thickness(0, 0, 0, 0),
                FontFamily = font,
                FontSize = fontsize,
                CellSpacing = 5
            };
            // The five columns hold a group label, a row caption, the heating column, the cooling
            // column and a unit column. The widths add up to 640 units, which fits within the text
            // width of about 659.
            for (int i = 0; i < 5; i++)
            {
                data.Columns.Add(new TableColumn());
            }
            data.Columns[0].Width = new GridLength(110);
            data.Columns[1].Width = new GridLength(245);
            data.Columns[2].Width = new GridLength(100);
            data.Columns[3].Width = new GridLength(90);
            data.Columns[4].Width = new GridLength(95);
            data.RowGroups.Add(new TableRowGroup());
            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[0];
            headerRows.FontWeight = FontWeights.DemiBold;
            // Only DCF products print the product type in the first two columns. Otherwise two
            // empty cells take their place, so the heating and cooling headings still fall in
            // columns 2 and 3.
            if (isDCF)
            {
                headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repType"].ToString()))));
                headerRows.Cells[0].Name = "repType";
                headerRows.Cells.Add(new TableCell(new Paragraph(new Run(fCoilCooler.UsageData.ProductName))));
            }
            else
            {
                headerRows.Cells.Add(new TableCell());
                headerRows.Cells.Add(new TableCell());
            }
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repHeating"].ToString()))));
            headerRows.Cells[2].Name = "repHeating";
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repCooling"].ToString()))));
            headerRows.Cells[3].Name = "repCooling";
            headerRows.Cells[3].TextAlignment = TextAlignment.Right;


            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[1];
            headerRows.FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repAir"].ToString()))));
            headerRows.Cells[0].Name = "repAir";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repActCapacity"].ToString()))));
            headerRows.Cells[1].Name = "repActCapacity";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            // The coil capacity is multiplied by 0.001 and rounded to one decimal, then placed in
            // the cooling column. For example, 12345 becomes 12.3 beside the kW caption. The
            // heating column stays empty.
            headerRows.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(0.001 * fCoilCooler.UsageDataFreon.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[3].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repkW"].ToString()))));
            headerRows.Cells[4].Name = "repkW";

            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[2];
            headerRows.Cells.Add(new TableCell());
            // This blank cell spans ten rows: this one and the nine below it. In those later rows,
            // the first cell added lands in column 1. That is why they put the value at index 2
            // and the unit at index 3, while this row and the row above use indexes 3 and 4 for
            // the same cooling and unit columns.
            headerRows.Cells[0].RowSpan = 10;
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells[1].Blocks.Add(new Paragraph(new Run(langSet["repSafetySurfCapacity"].ToString())));
            headerRows.Cells[1].Name = "repSafetySurfCapacity";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            // Reserve surface and reserve capacity share one cell as "surface / capacity", each
            // rounded to one decimal. For example, 10.04 and 5.06 print as "10 / 5.1", because a
            // rounded whole number prints without a decimal part.
            headerRows.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero).ToString() + " / " + Math.Round(fCoilCooler.UsageDataFreon.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero))));
            headerRows.Cells[3].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[3];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repShr"].ToString()))));
            headerRows.Cells[0].Name = "repShr";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            // SHR is rounded to two decimals. The unit cell holds an empty run, so the row still
            // has a final cell like its neighbours.
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(""))));

            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[4];
            headerRows.FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repAirFlowRate"].ToString()))));
            headerRows.Cells[0].Name = "repAirFlowRate";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            // Air flow is rounded to a whole number with midpoints going away from zero, so 2500.5
            // shows as 2501.
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repAirFlowDimens"].ToString()))));
            headerRows.Cells[3].Name = "repAirFlowDimens";

            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[5];
            headerRows.FontWeight = FontWeights.DemiBold;
            // The air flow, inlet temperature and outlet temperature rows are bold as whole rows.
            // The humidity, velocity, pressure drop and condensate rows in this group stay normal
            // weight.
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repInletTemp"].ToString()))));
            headerRows.Cells[0].Name = "repInletTemp";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[6];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repInletRh"].ToString()))));
            headerRows.Cells[0].Name = "repInletRh";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[7];
            headerRows.FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repOutletTemp"].ToString()))));
            headerRows.Cells[0].Name = "repOutletTemp";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[8];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repOutletRh"].ToString()))));
            headerRows.Cells[0].Name = "repOutletRh";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[9];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repActAirVel"].ToString()))));
            headerRows.Cells[0].Name = "repActAirVel";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repVelDimens"].ToString()))));
            headerRows.Cells[3].Name = "repVelDimens";


            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[10];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repPresDropWetDry"].ToString()))));
            headerRows.Cells[0].Name = "repPresDropWetDry";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            // Wet and dry air pressure drops are rounded to whole units and joined as "wet / dry".
            // For example, 87.5 and 64.2 print as "88 / 64".
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.CalculatedAirWetPressureDrop, 0, MidpointRounding.AwayFromZero).ToString() + " / " + Math.Round(fCoilCooler.FreonResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repPascal"].ToString()))));
            headerRows.Cells[3].Name = "repPascal";


            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[11];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repCondWater"].ToString()))));
            headerRows.Cells[0].Name = "repCondWater";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            // Condensate flow is rounded to one decimal, like the other air-side figures except
            // SHR and the whole-number values.
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.CondensateFlowRate, 1, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repCondDimens"].ToString()))));
            headerRows.Cells[3].Name = "repCondDimens";


            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[12];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repRefrigerant"].ToString()))));
            headerRows.Cells[0].Name = "repRefrigerant";
            headerRows.Cells[0].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell());
            // The refrigerant row has no span cell in column 0, so its caption sits in column 0
            // and the refrigerant type in column 1. RefrigerantType is printed with its own
            // ToString.
            headerRows.Cells[1].Blocks.Add(new Paragraph(new Run(fCoilCooler.UsageDataFreon.RefrigerantType.ToString())));


            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[13];
            headerRows.FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell());
            // As in the air group, a blank first cell spanning six rows keeps column 0 empty
            // beside the refrigerant rows and shifts the first cell of the following rows into
            // column 1. This row therefore uses index 3 for the value and index 4 for the unit.
            headerRows.Cells[0].RowSpan = 6;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repEvapPres"].ToString()))));
            headerRows.Cells[1].Name = "repEvapPres";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            // Evaporating pressure and evaporating temperature both come from the Point6ss state
            // of the refrigeration cycle, each rounded to one decimal.
            headerRows.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.RefrCycle.Point6ss.Pressure, 1, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[3].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repEvapPresDim"].ToString()))));
            headerRows.Cells[4].Name = "repEvapPresDim";


            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[14];
            headerRows.FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repEvapTemp"].ToString()))));
            headerRows.Cells[0].Name = "repEvapTemp";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            // The superheat half is parsed from the superHeatValue text box with double.Parse
            // under the current culture. Text there that is not a number throws FormatException
            // and stops the report. The "0.#" format keeps at most one decimal and drops a
            // trailing zero: 6.0 prints as 6 and 5.4 as 5.4. So a temperature of 4.96 with
            // superheat 6 reads "5 / 6".
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.RefrCycle.Point6ss.Temperature, 1, MidpointRounding.AwayFromZero).ToString() + " / " + double.Parse(superHeatValue.Text).ToString("0.#"))));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[15];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repRefrFlowRate"].ToString()))));
            headerRows.Cells[0].Name = "repRefrFlowRate";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            // The refrigerant mass flow is rounded to two decimals, one more than most other
            // figures in this table.
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.FreonMassFlowRate, 2, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repRefrFlowDim"].ToString()))));
            headerRows.Cells[3].Name = "repRefrFlowDim";


            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[16];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repPresDrop"].ToString()))));
            headerRows.Cells[0].Name = "repPresDrop";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            // The refrigerant pressure drop is rounded to one decimal and shown with its own unit
            // caption.
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.CalculatedFreonPressureDrop, 1, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repLiqPDDimens"].ToString()))));
            headerRows.Cells[3].Name = "repLiqPDDimens";

            data.RowGroups[0].Rows.Add(new TableRow());
            headerRows = data.RowGroups[0].Rows[17];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repActFluidVel"].ToString()))));
            headerRows.Cells[0].Name = "repActFluidVel";
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            // The fluid velocity is rounded to two decimals. It reuses the repVelDimens caption
            // from the air velocity row.
            headerRows.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.FluidVelocity, 2, MidpointRounding.AwayFromZero).ToString())));
            headerRows.Cells[2].TextAlignment = TextAlignment.Right;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repVelDimens"].ToString()))));
            headerRows.Cells[3].Name = "repVelDimens";


            #endregion

            #region Design and Type table (DESIGN AND TYPE)

            // Create Coil Design table (DESIGN AND TYPE)
            Table design = new Table() // (Report) - coil design
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = font,
                FontSize = fontsize,
                CellSpacing = 5
            };
            for (int i = 0; i < 5; i++)
            {
                design.Columns.Add(new TableColumn());
            }
            // Five columns are created, but only the first three get widths. Each design row adds
            // three cells, so the last two columns stay empty. The set widths add up to 110 + 90 +
            // 450 = 650.
            design.Columns[0].Width = new GridLength(110);
            design.Columns[1].Width = new GridLength(90);
            design.Columns[2].Width = new GridLength(450);
            design.RowGroups.Add(new TableRowGroup());
            design.RowGroups[0].Rows.Add(new TableRow());
            headerRows = design.RowGroups[0].Rows[0];
            headerRows.FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repSketch"].ToString()))));
            headerRows.Cells[0].Name = "repSketch";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repCoilCode"].ToString()))));
            headerRows.Cells[1].Name = "repCoilCode";
            // The row is bold, but the nomenclature cell is set back to normal weight, so only the
            // captions stand out.
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(fCoilCooler.FreonResults.CoilNomenclature))));
            headerRows.Cells[2].FontWeight = FontWeights.Normal;


            design.RowGroups[0].Rows.Add(new TableRow());
            headerRows = design.RowGroups[0].Rows[1];
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repDistributor"].ToString()))));
            headerRows.Cells[1].Name = "repDistributor";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(fCoilCooler.FreonResults.DistributorCode))));

            
            // An InlineUIContainer inside a centered paragraph lets the sketch, which is a UI
            // element, sit in the flow content between the design and details tables.
            Paragraph AphotoPar = new Paragraph() { Margin = new Thickness(0), TextAlignment = TextAlignment.Center };
            InlineUIContainer AphotoContainer = new InlineUIContainer();
            // KoiloKodasOutside receives the coil's SketchCode and returns the Viewbox placed
            // here. MaxWidth and MaxHeight cap it at 675 × 380 units. A Viewbox stretches its
            // content uniformly by default, so the sketch keeps its proportions while fitting
            // inside that box.
            Viewbox AphotoUI = KoiloKodasOutside(fCoilCooler.FreonCoilDimensions.SketchCode);
            AphotoUI.MaxWidth = 675;
            AphotoUI.MaxHeight = 380;
            AphotoContainer.Child = AphotoUI;
            AphotoPar.Inlines.Add(AphotoContainer);

            Table details = new Table()
            {
                Margin = new Thickness(0),
                FontFamily = font,
                FontSize = fontsize,
                CellSpacing = 5
            };
            for (int i = 0; i < 5; i++)
            {
                details.Columns.Add(new TableColumn());
            }
            // The detail columns hold a caption, a value, a second caption, a right-aligned number
            // and a unit. The widths add up to 640 units.
            details.Columns[0].Width = new GridLength(110);
            details.Columns[1].Width = new GridLength(260);
            details.Columns[2].Width = new GridLength(195);
            details.Columns[3].Width = new GridLength(45);
            details.Columns[4].Width = new GridLength(30);
            details.RowGroups.Add(new TableRowGroup());
            details.RowGroups[0].Rows.Add(new TableRow());
            headerRows = details.RowGroups[0].Rows[details.RowGroups[0].Rows.Count - 1];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repTechnFeatures"].ToString()))));
            headerRows.Cells[0].Name = "repTechnFeatures";
            // The heading spans four of the five columns, so it is the only cell in its row.
            headerRows.Cells[0].ColumnSpan = 4;
            details.RowGroups[0].Rows.Add(new TableRow());
            headerRows = details.RowGroups[0].Rows[details.RowGroups[0].Rows.Count - 1];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repInlet"].ToString()))));
            headerRows.Cells[0].Name = "repInlet";
            // The inlet text is "plain end " plus the connection code, with an inch mark inserted
            // before each underscore and another appended at the end. A code A_B becomes "plain
            // end A″_B″", and a code without underscores gets a single trailing mark.
            string s1 = "plain end " + fCoilCooler.FreonCoilDimensions.InletConnection;
            s1 = s1.Replace("_", "″_");
            s1 += "″";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(s1))));
            headerRows.Cells[1].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repWeight"].ToString()))));
            headerRows.Cells[2].Name = "repWeight";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.CoilWeight, 1, MidpointRounding.AwayFromZero).ToString()))));
            headerRows.Cells[3].TextAlignment = TextAlignment.Right;
            headerRows.Cells[3].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repWeightDimens"].ToString()))));
            headerRows.Cells[4].Name = "repWeightDimens";
            details.RowGroups[0].Rows.Add(new TableRow());
            headerRows = details.RowGroups[0].Rows[details.RowGroups[0].Rows.Count - 1];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repOutlet"].ToString()))));
            headerRows.Cells[0].Name = "repOutlet";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("plain end " + fCoilCooler.FreonCoilDimensions.OutletConnection))));
            headerRows.Cells[1].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repFreonMass"].ToString()))));
            headerRows.Cells[2].Name = "repFreonMass";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.FreonMass, 1, MidpointRounding.AwayFromZero).ToString()))));
            headerRows.Cells[3].TextAlignment = TextAlignment.Right;
            headerRows.Cells[3].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repWeightDimens"].ToString()))));
            headerRows.Cells[4].Name = "repWeightDimens";
            details.RowGroups[0].Rows.Add(new TableRow());
            headerRows = details.RowGroups[0].Rows[details.RowGroups[0].Rows.Count - 1];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repTubesManifold"].ToString()))));
            headerRows.Cells[0].Name = "repTubesManifold";
            // The tube, fin and frame materials on these rows are fixed strings, not values read
            // from the coil data.
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("Cu"))));
            headerRows.Cells[1].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repIntVolume"].ToString()))));
            headerRows.Cells[2].Name = "repIntVolume";
            // CoilInternalVolume is added up with LINQ Sum before rounding to one decimal; an
            // empty collection sums to 0.
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.CoilInternalVolume.Sum(), 1, MidpointRounding.AwayFromZero).ToString()))));
            headerRows.Cells[3].TextAlignment = TextAlignment.Right;
            headerRows.Cells[3].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repIntVolumeDimens"].ToString()))));
            headerRows.Cells[4].Name = "repIntVolumeDimens";
            details.RowGroups[0].Rows.Add(new TableRow());
            headerRows = details.RowGroups[0].Rows[details.RowGroups[0].Rows.Count - 1];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repFines"].ToString()))));
            headerRows.Cells[0].Name = "repFines";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
            headerRows.Cells[1].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repExchSurface"].ToString()))));
            headerRows.Cells[2].Name = "repExchSurface";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(fCoilCooler.FreonCoilDimensions.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            headerRows.Cells[3].TextAlignment = TextAlignment.Right;
            headerRows.Cells[3].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repExchSurfaceDimens"].ToString()))));
            headerRows.Cells[4].Name = "repExchSurfaceDimens";
            details.RowGroups[0].Rows.Add(new TableRow());
            headerRows = details.RowGroups[0].Rows[details.RowGroups[0].Rows.Count - 1];
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repFrame"].ToString()))));
            headerRows.Cells[0].Name = "repFrame";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("FeZn"))));
            headerRows.Cells[1].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repMaxAllPress"].ToString()))));
            headerRows.Cells[2].Name = "repMaxAllPress";
            // The maximum allowed pressure and the min / max temperatures are printed with their
            // default ToString and no rounding, unlike the other figures in this table.
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(fCoilCooler.UsageData.MaxAllowedPressure.ToString()))));
            headerRows.Cells[3].TextAlignment = TextAlignment.Right;
            headerRows.Cells[3].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repMaxAllPressDimens"].ToString()))));
            headerRows.Cells[4].Name = "repMaxAllPressDimens";
            details.RowGroups[0].Rows.Add(new TableRow());
            headerRows = details.RowGroups[0].Rows[details.RowGroups[0].Rows.Count - 1];
            // The last row leaves the two left columns empty, and only the temperature limits fill
            // its right side.
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell());
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(langSet["repMinMaxTemp"].ToString()))));
            headerRows.Cells[2].Name = "repMinMaxTemp";
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run(fCoilCooler.UsageData.MinAllowedTemperature.ToString() + " / " + fCoilCooler.UsageData.MaxAllowedTemperature.ToString()))));
            headerRows.Cells[3].TextAlignment = TextAlignment.Right;
            headerRows.Cells[3].FontWeight = FontWeights.DemiBold;
            headerRows.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            #endregion

            // line2, line3 and line4 are separator rules. Each is an empty paragraph with a 1-unit
            // font and a 0.5 bottom border, so it draws a thin horizontal line with small margins.
            // Three separate objects are needed because a block can sit in only one place in a
            // document.
            Paragraph line2 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };
            Paragraph line3 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };
            Paragraph line4 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1
            };

            // Blocks are added in page order: header table, rule, data table, rule, design table,
            // sketch, rule, details table. Changing the order of these calls changes the order on
            // the printed page.
            FlowDocument.Blocks.Add(head);
            FlowDocument.Blocks.Add(line2);
            FlowDocument.Blocks.Add(data);
            FlowDocument.Blocks.Add(line3);
            FlowDocument.Blocks.Add(design);
            FlowDocument.Blocks.Add(AphotoPar);
            FlowDocument.Blocks.Add(line4);
            FlowDocument.Blocks.Add(details);

            // document paginator
            //------------------------------
            DocumentPaginator paginatorSource = new HeaderedFlowDocumentPaginator(FlowDocument);
            // Write takes the pages from the paginator and stores them in the in-memory XPS
            // package registered above. Any change to FlowDocument after this point does not reach
            // the XPS content already written.
            xpsWriter.Write(paginatorSource);
            // The XPS document, paginator, FlowDocument and this window are passed to a new Report
            // and kept in rp, replacing any earlier report from a previous call.
            rp = new Report(xpsDoc, paginatorSource, FlowDocument, this); // (Report) - report for print and PDF save

        }
    }
}
