/*
 * Builds a printable coil selection report as a WPF FlowDocument, writes it into an XPS package
 * held only in memory, and hands both on to a Report object. SetDocumentChangeOver first reads
 * header values from settings.xml in the application base directory, then builds four tables whose
 * labels come from the third merged resource dictionary and whose figures come from the
 * wCoilSupply and wCoilExhaust calculation objects and from application settings. The tables,
 * three thin rule paragraphs and a coil sketch are added to the FlowDocument property in page
 * order and paginated by HeaderedFlowDocumentPaginator; that one paginator object is both written
 * to XPS and passed to Report. The package is registered in the process-wide PackageStore under a
 * constant pack Uri, which is removed before it is added again, so repeated calls reuse the same
 * name.
 */
using Elysium.Controls;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Resources;
using CircuitsSolver;
using System.Windows.Xps.Serialization;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Windows.Markup;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Xml;
using System.Windows.Annotations.Storage;
using CalcCoil.Dimensions;
using CalcCoil.States;
using System.Windows.Annotations;
using System.Windows.Documents.Serialization;
using System.Printing;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for DorlaniaProduct.xaml
    /// </summary>
    public partial class DorlaniaProduct : Elysium.Controls.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Rebuilds the whole report on each call and replaces both the FlowDocument property and
        /// rp. Every value cell reads wCoilSupply, wCoilExhaust, isDCW, isDHCW and fluidTypeValue
        /// directly with no null checks, so those must hold finished results before the call. The
        /// body runs in straight-line order: settings, package setup, header table, responses
        /// table, coil code and sketch, technical features, then assembly, pagination and writing.
        /// </summary>
        private void SetDocumentChangeOver()
        {
            // FileShare.None opens the file exclusively, so the open throws IOException if any
            // other handle has settings.xml open, and FileNotFoundException if the file is absent
            // beside the executable.
            FileStream fileStream = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read, FileShare.None);
            // The StreamReader detects the encoding from a byte order mark and otherwise reads
            // UTF-8; the whole file is read into one string before parsing.
            string settingsXml = new StreamReader(fileStream).ReadToEnd();
            // Closing the FileStream releases the exclusive share on settings.xml before any XML
            // work starts.
            fileStream.Close();

            XmlDocument doc = new XmlDocument();
            // LoadXml throws XmlException on malformed content, so a broken settings file stops
            // the method before any package or document is created.
            doc.LoadXml(settingsXml);

            // Each string indexer returns the first child element with that name, or null. If any
            // step of root/report/name/value is missing, the next indexer is called on null and a
            // NullReferenceException is thrown on this line. The same holds for the other three
            // paths.
            XmlNode ownerNode = doc["root"]["report"]["name"]["value"];
            XmlNode notesNode = doc["root"]["report"]["notes"]["value"];
            XmlNode offerNode = doc["root"]["report"]["offer"]["value"];
            XmlNode referenceNode = doc["root"]["report"]["reference"]["value"];

            // An empty or whitespace owner falls back to the Windows logon name. The change is
            // made only in the in-memory XmlDocument, and nothing in this method writes it back to
            // settings.xml.
            if (string.IsNullOrWhiteSpace(ownerNode.InnerText))
            {
                ownerNode.InnerText = Environment.UserName;
            }

            // Index 2 is positional. Every label in the report comes from whichever dictionary is
            // third in MergedDictionaries, so reordering the merged dictionaries changes the
            // labels, and having fewer than three throws ArgumentOutOfRangeException.
            ResourceDictionary resourceStrings = Application.Current.Resources.MergedDictionaries[2];

            // The package is backed by a new MemoryStream that nothing else references, so the XPS
            // content exists only through this package object.
            System.IO.Packaging.Package InMemoryPackage = System.IO.Packaging.Package.Open(
                new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);

            // Create a unique Uri for this demonstration.
            System.Uri InMemoryPackageUri = new Uri("pack://InMemoryDocument.xps");

            // PackageStore is shared by the whole process, and AddPackage throws when the Uri is
            // already registered. Removing first is what lets this method run a second time with
            // the same pack Uri.
            try
            {
                // Make sure the Uri isn't in use.
                System.IO.Packaging.PackageStore.RemovePackage(InMemoryPackageUri);
            }
            catch (Exception)
            {

                throw;
            }


            // Add the package to the collection of available 
            // packages in PackageStore.
            System.IO.Packaging.PackageStore.AddPackage(InMemoryPackageUri,
                         InMemoryPackage);

            // Open the XPS In-Memory package we just created.
            XpsDocument xpsInMemoryDocument = new XpsDocument(
                        InMemoryPackage, System.IO.Packaging.CompressionOption.Fast, InMemoryPackageUri.AbsoluteUri);

            // Create a writer for the XPS In-Memory document
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(xpsInMemoryDocument);

            // Create the flow document for the report
            FlowDocument = new FlowDocument() { PageWidth = 210 / 25.4 * 96, PageHeight = 297 / 25.4 * 96 };

            // PageWidth and PageHeight convert millimetres to 96-per-inch units: 210 / 25.4 * 96 ≈
            // 793.7 and 297 / 25.4 * 96 ≈ 1122.5. Setting ColumnWidth to the full page width keeps
            // the paginated document in a single column instead of FlowDocument's automatic
            // multi-column layout.
            FlowDocument.ColumnWidth = FlowDocument.PageWidth;
            // The left and right padding of 67.2 each leave 793.7 − 134.4 ≈ 659.3 units of text
            // width for the tables below.
            FlowDocument.PagePadding = new Thickness(67.2, 78.2, 67.2, 47);

            System.Windows.Media.FontFamily fontCalibri;

            int fontSize = 12;
            // A comma-separated family name is a fallback chain: Times New Roman is used for
            // glyphs, or on machines, where Calibri is not available.
            fontCalibri = new FontFamily("Calibri, Times New Roman");

            // This header table holds three rows of seven columns laid out as label/value pairs.
            // CellSpacing 0 keeps the pairs flush.
            Table reportTable = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = fontCalibri,
                FontSize = fontSize,
                CellSpacing = 0,
            };

            // The columns must exist before the Width assignments below index them. Indexes 0–6
            // assume exactly seven columns.
            for (int i = 0; i < 7; i++)
            {
                reportTable.Columns.Add(new TableColumn());
            }

            // The column widths total 680 (85+110+85+200+100+60+40).
            reportTable.Columns[0].Width = new GridLength(85);
            reportTable.Columns[1].Width = new GridLength(110);
            reportTable.Columns[2].Width = new GridLength(85);
            reportTable.Columns[3].Width = new GridLength(200);
            reportTable.Columns[4].Width = new GridLength(100);
            reportTable.Columns[5].Width = new GridLength(60);
            reportTable.Columns[6].Width = new GridLength(40);

            // A single row group holds all three header rows. Later code reaches cells as
            // Rows[r].Cells[n], so the order of the Cells.Add calls determines every index used in
            // the showPrice check.
            reportTable.RowGroups.Add(new TableRowGroup());
            reportTable.RowGroups[0].Rows.Add(new TableRow());

            // Taking the last row means this line always targets the row just added, which here is
            // row 0.
            TableRow row = reportTable.RowGroups[0].Rows[reportTable.RowGroups[0].Rows.Count - 1];

            // Label cells take their text from the resource dictionary by key and also get that
            // key as their Name. The ResourceDictionary indexer returns null for an unknown key,
            // so a missing key makes ToString throw NullReferenceException.
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repDate"].ToString()))));
            row.Cells[0].Name = "repDate";

            // The date is today's date in the current culture's short date format, not a date
            // stored with the calculation.
            row.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repReference"].ToString()))));
            row.Cells[2].Name = "repReference";

            // The reference value is the supply coil's AccountingCode, shown as stored.
            row.Cells.Add(new TableCell(new Paragraph(new Run(wCoilSupply.WaterResults.AccountingCode))));
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repPrice"].ToString()))));
            row.Cells[4].Name = "repPrice";

            // PrimeCost is rounded to two places, with halves going away from zero, and formatted
            // in the current culture; for example 10.125 prints as 10.13.
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(Properties.Settings.Default.PrimeCost, 2, MidpointRounding.AwayFromZero).ToString()))));

            // With PriceKoef at zero the price cell is emptied but kept, so the currency label
            // stays at index 6 and the index-based clearing further down still finds Cells[5].
            if (Properties.Settings.Default.PriceKoef == 0)
            {
                row.Cells[5].Blocks.Clear();
            }

            // The currency label has its own cell after the value, so hiding a price never removes
            // the unit text.
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repEuro"].ToString()))));
            row.Cells[6].Name = "repEuro";
                        
            // Row 1 holds the offer text from settings.xml, the selection number and the discount.
            reportTable.RowGroups[0].Rows.Add(new TableRow());
            row = reportTable.RowGroups[0].Rows[reportTable.RowGroups[0].Rows.Count - 1];
            
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repOffer"].ToString()))));
            row.Cells[0].Name = "repOffer";

            // The offer text is printed exactly as stored in settings.xml, and is empty if that
            // value is blank.
            row.Cells.Add(new TableCell(new Paragraph(new Run(offerNode.InnerText))));

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repSelectionNo"].ToString()))));
            row.Cells[2].Name = "repSelectionNo";

            string typeOfReference = string.Empty;

            // The selection number is prefixed "p" for pre-selection and "s" for selection; any
            // other level gets no prefix. ReferenceNo is zero-padded to five digits, so 42 in
            // pre-selection prints as "p00042". Numbers above 99999 print in full.
            switch ((CalcCoil.States.CalculationLevel)Properties.Settings.Default.CalcLevel)
            {
                case CalculationLevel.PreSelection:
                    typeOfReference = "p";
                    break;
                case CalculationLevel.Selection:
                    typeOfReference = "s";
                    break;
                // CalcLevel is an integer setting cast to the enum. Any value matching neither
                // case, including numbers outside the enum's defined members, leaves
                // typeOfReference empty.
                default:
                    break;
            }

            row.Cells.Add(new TableCell(new Paragraph(new Run(typeOfReference + Properties.Settings.Default.ReferenceNo.ToString("00000")))));

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repDiscount"].ToString()))));
            row.Cells[4].Name = "repDiscount";
            row.Cells[4].FontWeight = FontWeights.DemiBold;
            
            // Discount is printed with the default ToString and no rounding, unlike the prices,
            // which are rounded to two places.
            row.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.Discount.ToString()))));

            // The same PriceKoef rule as row 0 applies: the discount value is blanked but its cell
            // stays, keeping the [%] unit at index 6.
            if (Properties.Settings.Default.PriceKoef == 0)
            {
                row.Cells[5].Blocks.Clear();
            }

            row.Cells[5].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            row.Cells[6].FontWeight = FontWeights.DemiBold;

            // Row 2 holds the author, an optional insulation note and the discounted price.
            reportTable.RowGroups[0].Rows.Add(new TableRow());
            row = reportTable.RowGroups[0].Rows[reportTable.RowGroups[0].Rows.Count - 1];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repWorkOut"].ToString()))));
            row.Cells[0].Name = "repWorkOut";

            // The author is the settings.xml name, or the Windows logon name substituted earlier.
            row.Cells.Add(new TableCell(new Paragraph(new Run(ownerNode.InnerText))));
            row.Cells.Add(new TableCell());
            // This empty cell spans columns 2 and 3, so row 2 has only six cells. The price label
            // is Cells[3] and the price value is Cells[4], which is why the showPrice check clears
            // Cells[4] here but Cells[5] in rows 0 and 1.
            row.Cells[2].ColumnSpan = 2;     
            
            // The italic insulation note is added only for the two M1 coil types when isDCW is
            // false. In every other case the spanning cell stays empty.
            if (wCoilSupply.WaterCoilDimensions.CoilType == CoilType.M1_CDE ||
                wCoilSupply.WaterCoilDimensions.CoilType == CoilType.M1_CWT)
            {
                if (!isDCW)
                {
                    row.Cells[2].Blocks.Add(new Paragraph(new Run(resourceStrings["repNoteInsulationCW"].ToString())));
                    row.Cells[2].Name = "repNoteInsulationCW";
                    row.Cells[2].FontStyle = FontStyles.Italic;
                }
            }

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repPrice"].ToString()))));
            row.Cells[3].Name = "repPrice";
            row.Cells[3].FontWeight = FontWeights.DemiBold;

            // Discount is treated as a percentage. For example, PrimeCost 200 with Discount 15
            // gives 200 * 0.01 * 85 = 170. Discount 0 leaves the price unchanged, and a Discount
            // above 100 yields a negative value.
            double realPrice = Properties.Settings.Default.PrimeCost * 0.01 * (100 - Properties.Settings.Default.Discount);

            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(realPrice, 2, MidpointRounding.AwayFromZero).ToString()))));

            // A zero PriceKoef blanks the discounted price as well, while the label and currency
            // cells stay.
            if (Properties.Settings.Default.PriceKoef == 0)
            {
                row.Cells[4].Blocks.Clear();
            }

            row.Cells[4].FontWeight = FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repEuro"].ToString()))));
            row.Cells[5].Name = "repEuro";
            row.Cells[5].FontWeight = FontWeights.DemiBold;

            // The test lowercases showPrice and compares it with "yes". Any other text, including
            // an empty value, blanks all three price values but keeps their labels and currency
            // cells. A missing showPrice element throws NullReferenceException.
            if (doc["root"]["report"]["showPrice"].InnerText.ToLower() != "yes")
            {
                reportTable.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
                reportTable.RowGroups[0].Rows[1].Cells[5].Blocks.Clear();
                reportTable.RowGroups[0].Rows[2].Cells[4].Blocks.Clear();
            }

            // The responses table has five columns: row label, sub-label, a heating column filled
            // from wCoilExhaust, a cooling column filled from wCoilSupply, and a unit. CellSpacing
            // 5 separates the cells.
            Table responsesTable = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = fontCalibri,
                FontSize = fontSize,
                CellSpacing = 5,
            };

            for (int i = 0; i < 5; i++)
            {
                responsesTable.Columns.Add(new TableColumn());
            }

            // The widths total 640 (110+245+100+90+95), plus cell spacing.
            responsesTable.Columns[0].Width = new GridLength(110);
            responsesTable.Columns[1].Width = new GridLength(245);
            responsesTable.Columns[2].Width = new GridLength(100);
            responsesTable.Columns[3].Width = new GridLength(90);
            responsesTable.Columns[4].Width = new GridLength(95);

            responsesTable.RowGroups.Add(new TableRowGroup());

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[0];
            row.FontWeight = System.Windows.FontWeights.DemiBold;

            // The product name appears only when isDHCW or isDCW is set.
            if (isDHCW || isDCW)
            {
                row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repType"].ToString()))));
                row.Cells[0].Name = "repType";

                row.Cells.Add(new TableCell(new Paragraph(new Run(wCoilSupply.UsageData.ProductName))));
            }
            else
            {
                // The two empty cells keep the Heating and Cooling labels in columns 2 and 3 when
                // no product name is shown.
                row.Cells.Add(new TableCell());
                row.Cells.Add(new TableCell());
            }
            
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repHeating"].ToString()))));
            row.Cells[2].Name = "repHeating";
            row.Cells[2].TextAlignment = TextAlignment.Right;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repCooling"].ToString()))));
            row.Cells[3].Name = "repCooling";
            row.Cells[3].TextAlignment = TextAlignment.Right;

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[1];
            row.FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repAir"].ToString()))));
            row.Cells[0].Name = "repAir";
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repActCapacity"].ToString()))));
            row.Cells[1].Name = "repActCapacity";
            row.Cells.Add(new TableCell());
            // Capacity is scaled by 0.001 to match the repkW unit cell and rounded to one place;
            // for example 12345 prints as 12.3. The heating column uses the exhaust coil and the
            // cooling column uses the supply coil.
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(0.001 * wCoilExhaust.UsageDataWater.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(0.001 * wCoilSupply.UsageDataWater.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repkW"].ToString()))));
            row.Cells[4].Name = "repkW";

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[2];

            // Row 2 is the first row of the air block.
            row.Cells.Add(new TableCell());
            // This blank cell covers column 0 for rows 2 through 11. Until row 12, each row's
            // first added cell therefore lands in column 1, so Cells[0] in those rows appears
            // under the sub-label column and Cells[1] and Cells[2] appear under Heating and
            // Cooling.
            row.Cells[0].RowSpan = 10;

            row.Cells.Add(new TableCell());

            row.Cells[1].Blocks.Add(new Paragraph(new Run(resourceStrings["repSafetySurfCapacity"].ToString())));
            row.Cells[1].Name = "repSafetySurfCapacity";

            row.Cells.Add(new TableCell());
            // The reserve surface and reserve capacity, each rounded to one place, are joined as
            // "surface / capacity", for example "12.5 / 8.3".
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.UsageDataWater.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero).ToString() + " / " + Math.Round(wCoilExhaust.UsageDataWater.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;

            row.Cells.Add(new TableCell());
            row.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero).ToString() + " / " + Math.Round(wCoilSupply.UsageDataWater.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[3].TextAlignment = TextAlignment.Right;

            row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[3];

            // Because column 0 is occupied by the spanning cell, this label renders in column 1
            // and the two SHR values land under Heating and Cooling.
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repShr"].ToString()))));
            row.Cells[0].Name = "repShr";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.UsageDataWater.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            // SHR has no unit, so an empty Run fills the unit column and keeps the row's cell
            // count in step with the others.
            row.Cells.Add(new TableCell(new Paragraph(new Run(""))));

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[4];
            row.FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repAirFlowRate"].ToString()))));
            row.Cells[0].Name = "repAirFlowRate";
            row.Cells.Add(new TableCell());
            // Air flow rates are rounded to whole numbers.
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.UsageDataWater.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repAirFlowDimens"].ToString()))));
            row.Cells[3].Name = "repAirFlowDimens";

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[5];
            row.FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repInletTemp"].ToString()))));
            row.Cells[0].Name = "repInletTemp";
            row.Cells.Add(new TableCell());
            // Inlet air conditions come from each coil's InputData, rounded to one place.
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[6];
            
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repInletRh"].ToString()))));
            row.Cells[0].Name = "repInletRh";
            row.Cells.Add(new TableCell());
            // The humidity rows keep normal weight, while the temperature and flow rows above set
            // the whole row to DemiBold.
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[7];
            row.FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repOutletTemp"].ToString()))));
            row.Cells[0].Name = "repOutletTemp";
            row.Cells.Add(new TableCell());
            // Outlet air conditions are read from InputData.AirParametersOut, in the same
            // heating/cooling order.
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[8];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repOutletRh"].ToString()))));
            row.Cells[0].Name = "repOutletRh";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[9];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repActAirVel"].ToString()))));
            row.Cells[0].Name = "repActAirVel";
            row.Cells.Add(new TableCell());
            // Air velocity comes from each coil's WaterResults and is rounded to one place.
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.WaterResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repVelDimens"].ToString()))));
            row.Cells[3].Name = "repVelDimens";

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[10];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repPresDropWetDry"].ToString()))));
            row.Cells[0].Name = "repPresDropWetDry";
            row.Cells.Add(new TableCell());
            // The heating column shows only the exhaust coil's dry pressure drop, rounded to a
            // whole number.
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.WaterResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            // The cooling column joins the supply coil's wet and dry pressure drops as "wet /
            // dry", for example "85 / 70".
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.CalculatedAirWetPressureDrop, 0, MidpointRounding.AwayFromZero).ToString() + " / " + Math.Round(wCoilSupply.WaterResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repPascal"].ToString()))));
            row.Cells[3].Name = "repPascal";

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[11];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repCondWater"].ToString()))));
            row.Cells[0].Name = "repCondWater";
            row.Cells.Add(new TableCell());
            // The heating column always shows the literal 0. Only the supply coil's
            // CondensateFlowRate is read.
            row.Cells[1].Blocks.Add(new Paragraph(new Run("0")));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.CondensateFlowRate, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repCondDimens"].ToString()))));
            row.Cells[3].Name = "repCondDimens";

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[12];

            // Row 12 is past the ten-row span that began at row 2, so its cells start again at
            // column 0 and this label sits in the first column.
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repFluid"].ToString()))));
            row.Cells[0].Name = "repFluid";
            row.Cells[0].FontWeight = FontWeights.DemiBold;

            // Both strings stay empty when SelectedIndex is outside 0–8, including −1 when nothing
            // is selected, and the fluid cells then show nothing.
            string fluidName = string.Empty;
            string glycolConc = string.Empty;

            row.Cells.Add(new TableCell());

            // Index 0 prints the constant "100" as the concentration. Volume-based choices (1, 3,
            // 7) read GlycolVolRatio, and mass-based choices (2, 4, 5, 6, 8) read GlycolMassRatio,
            // each rounded to one place.
            if (fluidTypeValue.SelectedIndex == 0)
            {
                fluidName = resourceStrings["repWater"].ToString();
                // Cells[1].Name is set only where the fluid name comes from the resource
                // dictionary; indexes 5–8 use literal text and leave the cell unnamed.
                row.Cells[1].Name = "repWater";
                glycolConc = "100";
            }
            else if (fluidTypeValue.SelectedIndex == 1)
            {
                fluidName = resourceStrings["repWaterEGVol"].ToString();
                row.Cells[1].Name = "repWaterEGVol";
                glycolConc = Math.Round(wCoilExhaust.UsageDataWater.GlycolVolRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 2)
            {
                fluidName = resourceStrings["repWaterEGMass"].ToString();
                row.Cells[1].Name = "repWaterEGMass";
                glycolConc = Math.Round(wCoilExhaust.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 3)
            {
                fluidName = resourceStrings["repWaterPGVol"].ToString();
                row.Cells[1].Name = "repWaterPGVol";
                glycolConc = Math.Round(wCoilExhaust.UsageDataWater.GlycolVolRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 4)
            {
                fluidName = resourceStrings["repWaterPGMass"].ToString();
                row.Cells[1].Name = "repWaterPGMass";
                glycolConc = Math.Round(wCoilExhaust.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 5)
            {
                // Indexes 5 and 6 print literal product names rather than resource strings, and
                // read the mass ratio.
                fluidName = "HyCool 30";
                glycolConc = Math.Round(wCoilExhaust.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 6)
            {
                fluidName = "Freezium -60°C";
                glycolConc = Math.Round(wCoilExhaust.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 7)
            {
                // The '\xA0' characters are no-break spaces, so the ethanol description cannot
                // wrap between words inside the narrow cell.
                fluidName = "Water" + '\xA0' + "+" + '\xA0' + "ethanol" + '\xA0' + "by" + '\xA0' + "volume";
                glycolConc = Math.Round(wCoilExhaust.UsageDataWater.GlycolVolRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 8)
            {
                fluidName = "Water" + '\xA0' + "+" + '\xA0' + "ethanol" + '\xA0' + "by" + '\xA0' + "mass";
                glycolConc = Math.Round(wCoilExhaust.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }

            // Both concentration cells take glycolConc, which is read from wCoilExhaust, so the
            // heating and cooling columns always show the same figure.
            row.Cells[1].Blocks.Add(new Paragraph(new Run(fluidName)));

            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(glycolConc)));
            row.Cells[2].TextAlignment = TextAlignment.Right;

            row.Cells.Add(new TableCell());
            row.Cells[3].Blocks.Add(new Paragraph(new Run(glycolConc)));
            row.Cells[3].TextAlignment = TextAlignment.Right;

            row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            
            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            // Row 13 starts the fluid block of the table.
            row = responsesTable.RowGroups[0].Rows[13];
            row.FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell());
            // This blank cell occupies column 0 of the following rows in the same way, so rows
            // 14–17 add four cells each, and their Cells[0] labels render in column 1 under this
            // row's inlet-temperature sub-label.
            row.Cells[0].RowSpan = 6;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repInletTemp"].ToString()))));
            row.Cells[1].Name = "repInletTemp";
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.InputData.WaterParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.WaterParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[14];
            row.FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repOutletTemp"].ToString()))));
            // This label appears in column 1 because column 0 is covered by the span from row 13.
            row.Cells[0].Name = "repOutletTemp";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.InputData.WaterParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.WaterParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[15];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repLiqFlowRate"].ToString()))));
            row.Cells[0].Name = "repLiqFlowRate";
            row.Cells.Add(new TableCell());
            // Liquid flow rates are rounded to whole numbers.
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.UsageDataWater.FluidVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.FluidVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repLiqFlowDimens"].ToString()))));
            row.Cells[3].Name = "repLiqFlowDimens";
                        
            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[16];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repPresDrop"].ToString()))));
            row.Cells[0].Name = "repPresDrop";
            row.Cells.Add(new TableCell());
            // Liquid pressure drops are rounded to one place.
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.WaterResults.CalculatedWaterPressureDrop, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.CalculatedWaterPressureDrop, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repLiqPDDimens"].ToString()))));
            row.Cells[3].Name = "repLiqPDDimens";

            responsesTable.RowGroups[0].Rows.Add(new TableRow());
            row = responsesTable.RowGroups[0].Rows[17];
            
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repActFluidVel"].ToString()))));
            row.Cells[0].Name = "repActFluidVel";
            row.Cells.Add(new TableCell());
            row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilExhaust.WaterResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[1].TextAlignment = TextAlignment.Right;

            // Fluid velocities below 0.5 are drawn in red. The test uses the unrounded value, so
            // 0.46 prints as 0.5 yet is still red, while 0.5 itself stays black.
            if (wCoilExhaust.WaterResults.FluidVelocity < 0.5)
            {
                row.Cells[1].Foreground = System.Windows.Media.Brushes.Red;
            }

            row.Cells.Add(new TableCell());
            row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            row.Cells[2].TextAlignment = TextAlignment.Right;

            if (wCoilSupply.WaterResults.FluidVelocity < 0.5)
            {
                row.Cells[2].Foreground = System.Windows.Media.Brushes.Red;
            }

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repVelDimens"].ToString()))));
            row.Cells[3].Name = "repVelDimens";
                        
            // The nomenclature table has three columns: the sketch label, the coil code label and
            // the coil code text.
            Table nomenclatureTable = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = fontCalibri,
                FontSize = fontSize,
                CellSpacing = 5,
            };

            for (int i = 0; i < 3; i++)
            {
                nomenclatureTable.Columns.Add(new TableColumn());
            }

            // The widths total 650 (110+90+450).
            nomenclatureTable.Columns[0].Width = new GridLength(110);
            nomenclatureTable.Columns[1].Width = new GridLength(90);
            nomenclatureTable.Columns[2].Width = new GridLength(450);

            nomenclatureTable.RowGroups.Add(new TableRowGroup());
            nomenclatureTable.RowGroups[0].Rows.Add(new TableRow());
            row = nomenclatureTable.RowGroups[0].Rows[0];
            row.FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repSketch"].ToString()))));
            row.Cells[0].Name = "repSketch";
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repCoilCode"].ToString()))));
            row.Cells[1].Name = "repCoilCode";
            // The coil code comes from the supply coil's results and is reset to normal weight
            // inside an otherwise DemiBold row.
            row.Cells.Add(new TableCell(new Paragraph(new Run(wCoilSupply.WaterResults.CoilNomenclature))));
            row.Cells[2].FontWeight = System.Windows.FontWeights.Normal;

            Paragraph paraCoil = new Paragraph()
            {
                Margin = new Thickness(0),
                TextAlignment = TextAlignment.Center,
            };

            // InlineUIContainer lets a UI element sit inside flow content. The paragraph centres
            // it between the tables.
            InlineUIContainer sketchContainer = new InlineUIContainer();
            // The sketch is built from the exhaust coil's SketchCode. MaxWidth 675 and MaxHeight
            // 380 cap the Viewbox, which scales its content to fit within those limits.
            Viewbox coilView = KoiloKodasOutside(wCoilExhaust.WaterCoilDimensions.SketchCode);
            coilView.MaxWidth = 675;
            coilView.MaxHeight = 380;
            sketchContainer.Child = coilView;
            paraCoil.Inlines.Add(sketchContainer);
                                    
            // The technical-features table has five columns: label, value, second label,
            // right-aligned value and unit.
            Table nomenclatureTable2 = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = fontCalibri,
                FontSize = fontSize,
                CellSpacing = 5,
            };

            for (int i = 0; i < 5; i++)
            {
                nomenclatureTable2.Columns.Add(new TableColumn());
            }

            // The widths total 640 (110+260+195+45+30).
            nomenclatureTable2.Columns[0].Width = new GridLength(110);
            nomenclatureTable2.Columns[1].Width = new GridLength(260);
            nomenclatureTable2.Columns[2].Width = new GridLength(195);
            nomenclatureTable2.Columns[3].Width = new GridLength(45);
            nomenclatureTable2.Columns[4].Width = new GridLength(30);

            nomenclatureTable2.RowGroups.Add(new TableRowGroup());

            nomenclatureTable2.RowGroups[0].Rows.Add(new TableRow());
            row = nomenclatureTable2.RowGroups[0].Rows[nomenclatureTable2.RowGroups[0].Rows.Count - 1];

            // The section title spans all five columns, so this row holds a single cell.
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repTechnFeatures"].ToString()))));
            row.Cells[0].Name = "repTechnFeatures";
            row.Cells[0].ColumnSpan = 5;

            nomenclatureTable2.RowGroups[0].Rows.Add(new TableRow());
            row = nomenclatureTable2.RowGroups[0].Rows[nomenclatureTable2.RowGroups[0].Rows.Count - 1];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repInlet"].ToString()))));
            row.Cells[0].Name = "repInlet";

            // The connection text is built by string concatenation; a null InletConnection leaves
            // only the leading "pipe thread EN10226 " text.
            string inletConn = "pipe thread EN10226 " + wCoilExhaust.CoilDimensions.InletConnection;
            row.Cells.Add(new TableCell(new Paragraph(new Run(inletConn))));
            row.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repWeight"].ToString()))));
            row.Cells[2].Name = "repWeight";
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(wCoilExhaust.WaterResults.CoilWeight, 1, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repWeightDimens"].ToString()))));
            row.Cells[4].Name = "repWeightDimens";

            nomenclatureTable2.RowGroups[0].Rows.Add(new TableRow());
            row = nomenclatureTable2.RowGroups[0].Rows[nomenclatureTable2.RowGroups[0].Rows.Count - 1];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repOutlet"].ToString()))));
            row.Cells[0].Name = "repOutlet";
            // The outlet connection is built the same way from OutletConnection.
            string outletConn = "pipe thread EN10226 " + wCoilExhaust.CoilDimensions.OutletConnection;

            row.Cells.Add(new TableCell(new Paragraph(new Run(outletConn))));
            row.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repIntVolume"].ToString()))));
            row.Cells[2].Name = "repIntVolume";
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(wCoilExhaust.WaterResults.CoilInternalVolume, 1, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repIntVolumeDimens"].ToString()))));
            row.Cells[4].Name = "repIntVolumeDimens";

            nomenclatureTable2.RowGroups[0].Rows.Add(new TableRow());
            row = nomenclatureTable2.RowGroups[0].Rows[nomenclatureTable2.RowGroups[0].Rows.Count - 1];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repTubesManifold"].ToString()))));
            row.Cells[0].Name = "repTubesManifold";
            // The tube and manifold material is literal text and is not read from coil data.
            row.Cells.Add(new TableCell(new Paragraph(new Run("Cu"))));
            row.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repExchSurface"].ToString()))));
            row.Cells[2].Name = "repExchSurface";
            row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(wCoilExhaust.WaterCoilDimensions.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repExchSurfaceDimens"].ToString()))));
            row.Cells[4].Name = "repExchSurfaceDimens";

            nomenclatureTable2.RowGroups[0].Rows.Add(new TableRow());
            row = nomenclatureTable2.RowGroups[0].Rows[nomenclatureTable2.RowGroups[0].Rows.Count - 1];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repFines"].ToString()))));
            row.Cells[0].Name = "repFines";
            // A coil with zero fins per coil prints "-" instead of the fin material "Al".
            if (wCoilExhaust.WaterCoilDimensions.FinsNumberPerCoil == 0)
            {
                row.Cells.Add(new TableCell(new Paragraph(new Run("-"))));
            }
            else
            {
                row.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
            }
            row.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repMaxAllPress"].ToString()))));
            row.Cells[2].Name = "repMaxAllPress";
            // MaxAllowedPressure is printed with the default ToString and no rounding.
            row.Cells.Add(new TableCell(new Paragraph(new Run(wCoilExhaust.UsageData.MaxAllowedPressure.ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repMaxAllPressDimens"].ToString()))));
            row.Cells[4].Name = "repMaxAllPressDimens";

            nomenclatureTable2.RowGroups[0].Rows.Add(new TableRow());
            row = nomenclatureTable2.RowGroups[0].Rows[nomenclatureTable2.RowGroups[0].Rows.Count - 1];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repFrame"].ToString()))));
            row.Cells[0].Name = "repFrame";
            row.Cells.Add(new TableCell(new Paragraph(new Run("FeZn"))));
            row.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repMinMaxTemp"].ToString()))));
            row.Cells[2].Name = "repMinMaxTemp";
            // The minimum and maximum allowed temperatures are joined as "min / max" with default
            // formatting.
            row.Cells.Add(new TableCell(new Paragraph(new Run(wCoilExhaust.UsageData.MinAllowedTemperature.ToString() + " / " + wCoilExhaust.UsageData.MaxAllowedTemperature.ToString()))));
            row.Cells[3].TextAlignment = TextAlignment.Right;
            row.Cells[3].FontWeight = System.Windows.FontWeights.DemiBold;
            row.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            nomenclatureTable2.RowGroups[0].Rows.Add(new TableRow());
            row = nomenclatureTable2.RowGroups[0].Rows[nomenclatureTable2.RowGroups[0].Rows.Count - 1];

            row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repConnections2"].ToString()))));
            row.Cells[0].Name = "repConnections2";

            // A ConnectionSize below 2.5 selects the brass label, and 2.5 or above selects steel;
            // for example 2.0 gives repBrass and 2.5 gives repSteel.
            if (wCoilExhaust.WaterCoilDimensions.ConnectionSize < 2.5)
            {
                row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repBrass"].ToString()))));
                row.Cells[1].Name = "repBrass";
            }
            else
            {
                row.Cells.Add(new TableCell(new Paragraph(new Run(resourceStrings["repSteel"].ToString()))));
                row.Cells[1].Name = "repSteel";
            }

            row.Cells[1].FontWeight = System.Windows.FontWeights.DemiBold;

            // Each rule is an empty paragraph with only a 0.5 bottom border and font size 1, so it
            // draws a thin horizontal line that takes little height. Three separate instances are
            // needed because a block can belong to only one collection, and adding the same
            // paragraph twice would throw.
            Paragraph hR1 = new System.Windows.Documents.Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new System.Windows.Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1,
            };

            Paragraph hR2 = new System.Windows.Documents.Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new System.Windows.Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1,
            };

            Paragraph hR3 = new System.Windows.Documents.Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new System.Windows.Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1,
            };

            // The order of the Blocks.Add calls sets the page order: header table, rule,
            // responses, rule, coil code, sketch, rule, technical features.
            FlowDocument.Blocks.Add(reportTable);
            FlowDocument.Blocks.Add(hR1);
            FlowDocument.Blocks.Add(responsesTable);
            FlowDocument.Blocks.Add(hR2);
            FlowDocument.Blocks.Add(nomenclatureTable);
            FlowDocument.Blocks.Add(paraCoil);
            FlowDocument.Blocks.Add(hR3);
            FlowDocument.Blocks.Add(nomenclatureTable2);

            // The paginator wraps the finished FlowDocument, so all blocks must be added before
            // this line.
            DocumentPaginator paginator = new RalneTec.Classes_etc.HeaderedFlowDocumentPaginator(FlowDocument);

            // Write lays out and serializes every page synchronously into the in-memory package;
            // changes made to FlowDocument after this call do not reach the XPS content.
            writer.Write(paginator);

            // Create the document viewer to display the report
            rp = new Report(xpsInMemoryDocument, paginator, FlowDocument, this);
        }
    }
}
