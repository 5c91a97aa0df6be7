/*
 * Builds a printable report as a single-column A4 FlowDocument and writes it into an in-memory XPS
 * package. Values from fCoilHeater and fCoilCooler appear in two side-by-side columns. Report
 * metadata comes from settings.xml in the application's base directory, label text from the third
 * merged resource dictionary, and prices and numbering from the application settings. Four tables,
 * a sketch paragraph and three thin rule paragraphs are built first, then added to the document in
 * a fixed order. The paginated result is written to the XPS package, and a Report holding that
 * package, the paginator, the document and this window is stored in rp.
 */
using CalcCoil.Dimensions;
using CalcCoil.States;
using Elysium.Controls;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Runtime.InteropServices;
using RalneTec.Classes_etc;
using System.Windows.Documents.Serialization;
using System.Windows.Xps.Serialization;
using System.Windows.Threading;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for DorlaniaProduct.xaml
    /// </summary>
    public partial class DorlaniaProduct : Elysium.Controls.Window, INotifyPropertyChanged
    {

        /// <summary>
        /// Builds the report document
        /// </summary>
        private void SetDocumentReversible()
        {
            #region Load xml document and prepare document parameters

            // Opens settings.xml with FileShare.None, so the open fails with an IOException while
            // any other handle has the file open. A missing file also throws, and nothing in this
            // method catches either case. The path is a plain concatenation, so it relies on
            // BaseDirectory ending in a separator.
            FileStream f = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read, FileShare.None);
            // The whole file is read as one string and the stream is closed before parsing, so the
            // file stays open only for the read.
            String xmlString = new StreamReader(f).ReadToEnd();
            f.Close();
            XmlDocument doc = new XmlDocument();
            // Malformed XML throws here from LoadXml, before any part of the report has been
            // built.
            doc.LoadXml(xmlString);
            // Each XmlNode indexer returns the first child element with that name, or null when
            // there is none. The file must therefore contain root/report/name/value and the three
            // sibling paths below. A missing level ends in a NullReferenceException, either at the
            // next indexer or when InnerText is first read.
            XmlNode repName = doc["root"]["report"]["name"]["value"];
            XmlNode repNotes = doc["root"]["report"]["notes"]["value"];
            XmlNode repOffer = doc["root"]["report"]["offer"]["value"];
            XmlNode repReference = doc["root"]["report"]["reference"]["value"];

            // A blank or whitespace-only name falls back to the user name of the running process.
            // The change is made only in the in-memory XmlDocument, and that value is what the
            // author row shows further down.
            if (string.IsNullOrWhiteSpace(repName.InnerText))
            {
                repName.InnerText = Environment.UserName;
            }
            #endregion

            #region Old XPS document creation

            // Every label and unit string is looked up by key in the third merged dictionary of
            // the application resources, so the order of MergedDictionaries matters. A missing key
            // makes the indexer return null, and the ToString call that follows then throws.
            ResourceDictionary dict = Application.Current.Resources.MergedDictionaries[2];

            // The XPS package lives only in a MemoryStream; this method writes nothing to disk.
            Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            // The URI is fixed, so every call registers its package under the same key in the
            // process-wide PackageStore.
            Uri documentUri = new Uri("pack://InMemoryDocument.xps");
            try
            {
                // Removes whatever package is registered under this URI, such as one from an
                // earlier call, because AddPackage refuses a URI that is already in the store. Any
                // exception is rethrown unchanged.
                PackageStore.RemovePackage(documentUri);
            }
            catch (Exception)
            {
                throw;
            }
            PackageStore.AddPackage(documentUri, package);
            // Parts written into the package use fast compression. The third argument ties the
            // document to the URI registered above.
            XpsDocument xpsDoc = new XpsDocument(package, CompressionOption.Fast, documentUri.AbsoluteUri);
            // The writer is created here but used only at the end, once the FlowDocument is
            // complete.
            XpsDocumentWriter xw = XpsDocument.CreateXpsDocumentWriter(xpsDoc);

            #region Prepare document size

            // Page size is given in device-independent units of 1/96 inch. 793.70 = 210 mm / 25.4
            // * 96 and 1122.52 = 297 mm / 25.4 * 96, which is an A4 portrait page. Each call
            // replaces FlowDocument with a new instance.
            FlowDocument = new FlowDocument()
            {
                PageWidth = 793.7007874015748,
                PageHeight = 1122.51968503937
            };
            // A column width equal to the full page width stops the flow document from splitting
            // content into several columns, so every table runs across the whole text area.
            FlowDocument.ColumnWidth = FlowDocument.PageWidth;
            // Padding is given as left, top, right, bottom in the same units. 67.2 on each side
            // leaves 793.70 - 134.4 = 659.3 units of text width, with 78.2 above and 47 below.
            FlowDocument.PagePadding = new Thickness(67.19999999999999, 78.2, 67.19999999999999, 47);

            #endregion

            #region First table with info + note seperator 1
            // The family string is a fallback list: Calibri where it is installed, Times New Roman
            // otherwise. All four tables share this family and the 12-unit size.
            FontFamily f_family = new FontFamily("Calibri, Times New Roman");
            int size = 12;

            // First table: a header block with date, reference, prices, offer, selection number,
            // discount and author, laid out in seven fixed-width columns with no cell spacing.
            var t = new Table()
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = f_family,
                FontSize = size,
                CellSpacing = 0
            };
            // Columns must exist before their widths are set by index below.
            for (int i = 0; i < 7; ++i)
            {
                t.Columns.Add(new TableColumn());
            }
            // A GridLength built from a plain number is an absolute width in device-independent
            // units; these seven columns add up to 680.
            t.Columns[0].Width = new System.Windows.GridLength(85);
            t.Columns[1].Width = new System.Windows.GridLength(110);
            t.Columns[2].Width = new System.Windows.GridLength(85);
            t.Columns[3].Width = new System.Windows.GridLength(200);
            t.Columns[4].Width = new System.Windows.GridLength(100);
            t.Columns[5].Width = new System.Windows.GridLength(60);
            t.Columns[6].Width = new System.Windows.GridLength(40);


            // Each table uses a single row group, so every row below is reached through
            // RowGroups[0].
            t.RowGroups.Add(new TableRowGroup());
            t.RowGroups[0].Rows.Add(new TableRow());
            // Every row is filled through currentRow, which points at the row just appended, so
            // the cell indices that follow count from zero within that row.
            TableRow currentRow = t.RowGroups[0].Rows[t.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repDate"].ToString()))));
            // Label cells get a Name equal to the resource key their text came from. The same
            // pattern repeats in all four tables.
            currentRow.Cells[0].Name = "repDate";
            // Today's date in the short date format of the current culture.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repReference"].ToString()))));
            currentRow.Cells[2].Name = "repReference";
            // The value next to the reference label is the heater's AccountingCode.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(fCoilHeater.FreonResults.AccountingCode))));
            //Filling with info

            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPrice"].ToString()))));
            // Rows 0 and 1 each end with a label, a value and a unit in the last three columns, so
            // the value cells sit at index 5.
            currentRow.Cells[4].Name = "repPrice";
            // Prime cost is rounded to two decimals with midpoints away from zero, so 10.125
            // prints as 10.13, where banker's rounding would give 10.12. The number uses the
            // current culture's decimal separator.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(Properties.Settings.Default.PrimeCost, 2, MidpointRounding.AwayFromZero).ToString()))));
            // With a zero PriceKoef setting the value cell is emptied rather than removed. The
            // currency label therefore stays in the last column and the row keeps seven cells.
            if (Properties.Settings.Default.PriceKoef == 0)
            {
                currentRow.Cells[5].Blocks.Clear();
            }
            //Filling with info
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repEuro"].ToString()))));
            currentRow.Cells[6].Name = "repEuro";



            t.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t.RowGroups[0].Rows[t.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOffer"].ToString()))));
            // Second row: the offer text taken from settings.xml, the selection number, and the
            // discount.
            currentRow.Cells[0].Name = "repOffer";
            //Filling with info
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(repOffer.InnerText))));
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repSelectionNo"].ToString()))));
            currentRow.Cells[2].Name = "repSelectionNo";
            string p = string.Empty;
            // The stored integer CalcLevel is cast to CalculationLevel to choose a one-letter
            // prefix. Any level other than PreSelection or Selection leaves the prefix empty.
            switch ((CalcCoil.States.CalculationLevel)Properties.Settings.Default.CalcLevel)
            {
                case CalculationLevel.PreSelection:
                    p = "p";
                    break;
                case CalculationLevel.Selection:
                    p = "s";
                    break;
            }

            // ReferenceNo is zero-padded to at least five digits. Selection with 42 gives
            // "s00042"; PreSelection with 123456 gives "p123456", because the format never
            // truncates.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(p + Properties.Settings.Default.ReferenceNo.ToString("00000")))));
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repDiscount"].ToString()))));
            currentRow.Cells[4].Name = "repDiscount";
            // The discount label, value and unit are bold, while the other cells in this row keep
            // the table's normal weight.
            currentRow.Cells[4].FontWeight = FontWeights.DemiBold;
            //%
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.Discount.ToString()))));
            // The discount is printed as stored, without rounding. Like the prime cost, it is
            // emptied when PriceKoef is zero.
            if (Properties.Settings.Default.PriceKoef == 0)
            {
                currentRow.Cells[5].Blocks.Clear();
            }

            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;
            // The percent unit stays visible even when the discount value has been cleared.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            currentRow.Cells[6].FontWeight = FontWeights.DemiBold;

            // Third row: the author name, an optional note, and the discounted price.
            t.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t.RowGroups[0].Rows[t.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repWorkOut"].ToString()))));
            currentRow.Cells[0].Name = "repWorkOut";
            //Filling with info
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(repName.InnerText))));
            // The empty cell after the author spans two columns, so every later cell index in this
            // row sits one column to the right: Cells[3] falls in column 4, Cells[4] in column 5
            // and Cells[5] in column 6.
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].ColumnSpan = 2;

            // The insulation note is written only for coil types M1_CDE and M1_CWT, and only when
            // isDCF is false. In every other case the spanning cell stays empty.
            if (fCoilHeater.FreonCoilDimensions.CoilType == CoilType.M1_CDE || fCoilHeater.FreonCoilDimensions.CoilType == CoilType.M1_CWT)
            {
                if (!isDCF)
                {
                    currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(dict["repNoteInsulationCW"].ToString())));
                    currentRow.Cells[2].Name = "repNoteInsulationCW";
                    currentRow.Cells[2].FontStyle = FontStyles.Italic;
                }
            }
            //Filling with info
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPrice"].ToString()))));
            // Because of the span, this price label lands in the same column as the discount label
            // above it, and its value lines up under the discount value.
            currentRow.Cells[3].Name = "repPrice";
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            // The discount is applied as a percentage: PrimeCost 2000 with Discount 15 gives 2000
            // * 0.01 * 85 = 1700. A discount of 100 gives 0, and one above 100 gives a negative
            // price.
            double discountBasedPrice = Properties.Settings.Default.PrimeCost * 0.01 * (100 - Properties.Settings.Default.Discount);
            // Rounded to two decimals the same way as the prime cost, then emptied below when
            // PriceKoef is zero.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(discountBasedPrice, 2, MidpointRounding.AwayFromZero).ToString()))));
            if (Properties.Settings.Default.PriceKoef == 0)
            {
                currentRow.Cells[4].Blocks.Clear();
            }
            currentRow.Cells[4].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repEuro"].ToString()))));
            currentRow.Cells[5].Name = "repEuro";
            currentRow.Cells[5].FontWeight = FontWeights.DemiBold;
            // showPrice is lower-cased before the comparison, so "Yes" and "YES" both keep the
            // prices. Any other text clears the three price values while their labels and units
            // stay. A missing showPrice element throws when InnerText is read.
            if (doc["root"]["report"]["showPrice"].InnerText.ToLower() != "yes")
            {
                // These indices point at the value cells: the prime cost in row 0, the discount in
                // row 1, and, because of the column span, the discounted price at Cells[4] in row
                // 2.
                t.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
                t.RowGroups[0].Rows[1].Cells[5].Blocks.Clear();
                t.RowGroups[0].Rows[2].Cells[4].Blocks.Clear();
            }
            #endregion

            #region Second table seperator 2
            // Second table: performance data with one value column per coil, followed by a unit
            // column, and five units of spacing between cells.
            var t2 = new Table()
            {
                Margin = new Thickness(0),
                FontFamily = f_family,
                FontSize = size,
                CellSpacing = 5
            };
            for (int i = 0; i < 5; ++i)
            {
                t2.Columns.Add(new TableColumn());
            }
            // These widths total 640, which fits within the 659.3 units of text width.
            t2.Columns[0].Width = new System.Windows.GridLength(110);
            t2.Columns[1].Width = new System.Windows.GridLength(245);
            t2.Columns[2].Width = new System.Windows.GridLength(100);
            t2.Columns[3].Width = new System.Windows.GridLength(90);
            t2.Columns[4].Width = new System.Windows.GridLength(95);


            // Rows in this table are addressed by fixed index rather than by count, so the index
            // used after each Add must match the number of rows already added.
            t2.RowGroups.Add(new TableRowGroup());
            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[0];
            // Row 0 is the heading row. FontWeight set on a row applies to all of its cells.
            currentRow.FontWeight = FontWeights.DemiBold;
            //h1
            if (isDCF)
            {
                // With isDCF the first two cells show a type label and the cooler's product name.
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repType"].ToString()))));
                currentRow.Cells[0].Name = "repType";
                currentRow.Cells.Add(new TableCell(new Paragraph(new Run(fCoilCooler.UsageData.ProductName))));
            }
            else
            {
                // Without isDCF, two empty cells are still added so the two headings that follow
                // stay in columns 2 and 3.
                currentRow.Cells.Add(new TableCell());
                currentRow.Cells.Add(new TableCell());
            }

            //h2            
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repHeating"].ToString()))));
            currentRow.Cells[2].Name = "repHeating";
            // The headings and the value cells under them are right-aligned so the numbers line up
            // beneath the heading text.
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            //h3
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCooling"].ToString()))));
            currentRow.Cells[3].Name = "repCooling";
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;


            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[1];
            currentRow.FontWeight = FontWeights.DemiBold;
            //h-1
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repAir"].ToString()))));
            currentRow.Cells[0].Name = "repAir";
            // In this row column 0 holds its own label and the capacity label sits in column 1. No
            // row span is in effect yet.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repActCapacity"].ToString()))));
            currentRow.Cells[1].Name = "repActCapacity";
            currentRow.Cells.Add(new TableCell());
            // CoilCapacity is scaled by 0.001 and rounded to one decimal, so 12345 becomes 12.3.
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(0.001 * fCoilHeater.UsageDataFreon.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[3].Blocks.Add(new Paragraph(new Run((Math.Round(0.001 * fCoilCooler.UsageDataFreon.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repkW"].ToString()))));
            currentRow.Cells[4].Name = "repkW";

            // Rows 2 to 11 share one layout, set up by the spanning cell added next.
            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[2];
            //h-2
            currentRow.Cells.Add(new TableCell());
            // This empty cell covers column 0 for rows 2 through 11. In rows 3 to 11 the first
            // added cell therefore lands in column 1, giving each of those rows four cells: label
            // at Cells[0], heater value at Cells[1], cooler value at Cells[2] and unit at
            // Cells[3].
            currentRow.Cells[0].RowSpan = 10;
            currentRow.Cells.Add(new TableCell());
            // Row 2 itself carries the spanning cell, so its label, values and unit sit at
            // Cells[1] to Cells[4].
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(dict["repSafetySurfCapacity"].ToString())));
            currentRow.Cells[1].Name = "repSafetySurfCapacity";
            currentRow.Cells.Add(new TableCell());
            // Two values share one cell as "surface / capacity", each rounded to one decimal, for
            // example "12.3 / 8.5".
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilHeater.UsageDataFreon.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero).ToString()
                + " / " + Math.Round(fCoilHeater.UsageDataFreon.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero).ToString()
                + " / " + Math.Round(fCoilCooler.UsageDataFreon.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[3];
            //h1
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repShr"].ToString()))));
            currentRow.Cells[0].Name = "repShr";
            currentRow.Cells.Add(new TableCell());
            // SHR is shown with two decimals, unlike the one-decimal values in most other rows.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilHeater.UsageDataFreon.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            // An empty unit cell keeps this row at four cells like its neighbours.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[4];
            currentRow.FontWeight = FontWeights.DemiBold;
            //h1
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repAirFlowRate"].ToString()))));
            currentRow.Cells[0].Name = "repAirFlowRate";
            currentRow.Cells.Add(new TableCell());
            // Airflow is rounded to a whole number.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilHeater.UsageDataFreon.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilCooler.UsageDataFreon.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run((dict["repAirFlowDimens"].ToString())))));
            currentRow.Cells[3].Name = "repAirFlowDimens";

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[5];
            currentRow.FontWeight = FontWeights.DemiBold;
            //h1
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repInletTemp"].ToString()))));
            currentRow.Cells[0].Name = "repInletTemp";
            currentRow.Cells.Add(new TableCell());
            // Inlet and outlet air states come from each coil's InputData rather than from its
            // results, and are rounded to one decimal.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilHeater.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilCooler.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[°C]")))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[6];
            //h1
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repInletRh"].ToString()))));
            currentRow.Cells[0].Name = "repInletRh";
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilHeater.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilCooler.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[%]")))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[7];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOutletTemp"].ToString()))));
            currentRow.Cells[0].Name = "repOutletTemp";
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilHeater.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilCooler.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[°C]")))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[8];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOutletRh"].ToString()))));
            currentRow.Cells[0].Name = "repOutletRh";
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilHeater.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilCooler.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(("[%]")))));


            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[9];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repActAirVel"].ToString()))));
            currentRow.Cells[0].Name = "repActAirVel";
            currentRow.Cells.Add(new TableCell());
            // Air velocity is read from each coil's FreonResults.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilHeater.FreonResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilCooler.FreonResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repVelDimens"].ToString()))));
            currentRow.Cells[3].Name = "repVelDimens";

            t2.RowGroups[0].Rows.Add(new TableRow());
            // Rows 10 and 11 combine several figures or fixed text in the value cells instead of
            // one rounded number per coil.
            currentRow = t2.RowGroups[0].Rows[10];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPresDropWetDry"].ToString()))));
            currentRow.Cells[0].Name = "repPresDropWetDry";
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run((Math.Round(fCoilHeater.FreonResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            // The heater column shows only the dry pressure drop. The cooler column shows "wet /
            // dry". Both are rounded to whole numbers.
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.CalculatedAirWetPressureDrop, 0, MidpointRounding.AwayFromZero).ToString() + " / "
                + Math.Round(fCoilCooler.FreonResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repPascal"].ToString()))));
            currentRow.Cells[3].Name = "repPascal";

            //Row 11
            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[11];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCondWater"].ToString()))));
            currentRow.Cells[0].Name = "repCondWater";
            currentRow.Cells.Add(new TableCell());
            // The heater's condensate value is the fixed text "0", not a figure read from
            // fCoilHeater.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run("0")));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            // Cooler condensate flow, rounded to one decimal.
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.CondensateFlowRate, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCondDimens"].ToString()))));
            currentRow.Cells[3].Name = "repCondDimens";


            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[12];
            //h1
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repRefrigerant"].ToString()))));
            // Row 12 lies outside the first span, so its label returns to column 0 and the
            // cooler's RefrigerantType follows in column 1. The row has no other cells.
            currentRow.Cells[0].Name = "repRefrigerant";
            currentRow.Cells[0].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(fCoilCooler.UsageDataFreon.RefrigerantType.ToString())));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[13];
            currentRow.FontWeight = FontWeights.DemiBold;
            //h-1
            currentRow.Cells.Add(new TableCell());
            // A second empty spanning cell takes column 0 from this row onward, which moves the
            // labels of the following rows back into column 1. This row itself has five cells,
            // with its label at Cells[1].
            currentRow.Cells[0].RowSpan = 6;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCondEvapPres"].ToString()))));
            currentRow.Cells[1].Name = "repCondEvapPres";
            currentRow.Cells.Add(new TableCell());
            // The heater column shows the pressure at RefrCycle.Point3ss, and the cooler column
            // shows the pressure at Point6ss.
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilHeater.UsageDataFreon.RefrCycle.Point3ss.Pressure, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.RefrCycle.Point6ss.Pressure, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repEvapPresDim"].ToString()))));
            currentRow.Cells[4].Name = "repEvapPresDim";

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[14];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCondTemp"].ToString()))));
            currentRow.Cells[0].Name = "repCondTemp";
            currentRow.Cells.Add(new TableCell());
            // The Point3ss temperature is joined with the heating sub-cooling box value.
            // double.Parse uses the current culture and throws on empty or non-numeric text. "0.#"
            // keeps at most one decimal, so 5 prints as "5" and 4.56 as "4.6".
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilHeater.UsageDataFreon.RefrCycle.Point3ss.Temperature, 1, MidpointRounding.AwayFromZero).ToString() + " / "
                + double.Parse(subCoolValueHeating.Text).ToString("0.#")
                )));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            // The cooler side uses its own Point3ss temperature with the subCoolValue box,
            // formatted the same way.
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.RefrCycle.Point3ss.Temperature, 1, MidpointRounding.AwayFromZero).ToString() + " / "
                   + double.Parse(subCoolValue.Text).ToString("0.#")
                )));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[15];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repEvapTemp"].ToString()))));
            currentRow.Cells[0].Name = "repEvapTemp";
            // The heater column of this row is left empty. Only the cooler gets a value: its
            // Point6ss temperature together with the superheat box value.
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.RefrCycle.Point6ss.Temperature, 1, MidpointRounding.AwayFromZero).ToString() + " / "
                + double.Parse(superHeatValue.Text).ToString("0.#")
                )));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[16];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repRefrFlowRate"].ToString()))));
            currentRow.Cells[0].Name = "repRefrFlowRate";
            currentRow.Cells.Add(new TableCell());
            // Refrigerant mass flow is shown with two decimals.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilHeater.UsageDataFreon.FreonMassFlowRate, 2, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.UsageDataFreon.FreonMassFlowRate, 2, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repRefrFlowDim"].ToString()))));
            currentRow.Cells[3].Name = "repRefrFlowDim";

            t2.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t2.RowGroups[0].Rows[17];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repActFluidVel"].ToString()))));
            currentRow.Cells[0].Name = "repActFluidVel";
            currentRow.Cells.Add(new TableCell());
            // Fluid velocity per coil, one decimal, reusing the velocity unit key from the air
            // velocity row.
            currentRow.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilHeater.FreonResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[1].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            currentRow.Cells[2].TextAlignment = TextAlignment.Right;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repVelDimens"].ToString()))));
            currentRow.Cells[3].Name = "repVelDimens";

            #endregion

            #region Thrid + fourth table seperator 3 + seperator 4
            // Third table: the sketch label in the first column, and the coil code and distributor
            // code as label and value pairs in the other two.
            var t3 = new Table()
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = f_family,
                FontSize = size,
                CellSpacing = 5
            };
            for (int i = 0; i < 3; ++i)
            {
                t3.Columns.Add(new TableColumn());
            }

            // The three widths total 650.
            t3.Columns[0].Width = new System.Windows.GridLength(110);
            t3.Columns[1].Width = new System.Windows.GridLength(90);
            t3.Columns[2].Width = new System.Windows.GridLength(450);

            t3.RowGroups.Add(new TableRowGroup());

            t3.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t3.RowGroups[0].Rows[0];
            currentRow.FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repSketch"].ToString()))));
            currentRow.Cells[0].Name = "repSketch";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repCoilCode"].ToString()))));
            currentRow.Cells[1].Name = "repCoilCode";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(fCoilCooler.FreonResults.CoilNomenclature))));
            // The row is bold, but the code text itself is set back to normal weight.
            currentRow.Cells[2].FontWeight = FontWeights.Normal;

            t3.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t3.RowGroups[0].Rows[1];
            // An empty first cell keeps the distributor label directly under the coil code label.
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repDistributor"].ToString()))));
            currentRow.Cells[1].Name = "repDistributor";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(fCoilCooler.FreonResults.DistributorCode))));

            // The sketch goes into its own centred paragraph, added to the document directly after
            // the third table.
            Paragraph imgParagraph = new Paragraph();
            imgParagraph.Margin = new Thickness(0);
            imgParagraph.TextAlignment = TextAlignment.Center;
            var inlineUiContainer = new InlineUIContainer();
            // KoiloKodasOutside is given the cooler's SketchCode. Its result is hosted inline as
            // the container's child element.
            var viewBox = KoiloKodasOutside(fCoilCooler.FreonCoilDimensions.SketchCode);
            // These limits cap the sketch at 675 by 380 units.
            viewBox.MaxWidth = 675;
            viewBox.MaxHeight = 380;
            inlineUiContainer.Child = viewBox;
            imgParagraph.Inlines.Add(inlineUiContainer);

            #endregion

            #region Fithth table seperator 5

            // Fourth table: materials and physical data of the cooler, as two label and value
            // pairs per row, with units in the last column.
            var t4 = new Table()
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = f_family,
                FontSize = size,
                CellSpacing = 5
            };
            for (int i = 0; i < 5; ++i)
            {
                t4.Columns.Add(new TableColumn());
            }

            t4.Columns[0].Width = new System.Windows.GridLength(110);
            t4.Columns[1].Width = new System.Windows.GridLength(260);
            t4.Columns[2].Width = new System.Windows.GridLength(195);
            t4.Columns[3].Width = new System.Windows.GridLength(45);
            t4.Columns[4].Width = new System.Windows.GridLength(30);
            t4.RowGroups.Add(new TableRowGroup());

            t4.RowGroups[0].Rows.Add(new TableRow());
            // This table goes back to reaching the last row by count, so rows can be added or
            // moved without renumbering.
            currentRow = t4.RowGroups[0].Rows[t4.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repTechnFeatures"].ToString()))));
            currentRow.Cells[0].Name = "repTechnFeatures";
            // The heading spans four of the five columns.
            currentRow.Cells[0].ColumnSpan = 4;

            t4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t4.RowGroups[0].Rows[t4.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repInlet"].ToString()))));
            currentRow.Cells[0].Name = "repInlet";
            //Filling with info
            string textTmp;
            textTmp = "plain end " + fCoilCooler.FreonCoilDimensions.InletConnection;
            // A double prime mark is inserted before each underscore in the inlet text, and one
            // more is appended on the next line. An inlet of "1_2" thus becomes "plain end 1″_2″".
            textTmp = textTmp.Replace("_", "″" + "_");
            textTmp = textTmp + "″";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(textTmp))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repWeight"].ToString()))));
            currentRow.Cells[2].Name = "repWeight";
            // Coil weight, rounded to one decimal and right-aligned against its unit.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.CoilWeight, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repWeightDimens"].ToString()))));
            currentRow.Cells[4].Name = "repWeightDimens";

            t4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t4.RowGroups[0].Rows[t4.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repOutlet"].ToString()))));
            currentRow.Cells[0].Name = "repOutlet";
            //Filling with info
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("plain end " + fCoilCooler.FreonCoilDimensions.OutletConnection))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repFreonMass"].ToString()))));
            currentRow.Cells[2].Name = "repFreonMass";
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.FreonMass, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repWeightDimens"].ToString()))));
            currentRow.Cells[4].Name = "repWeightDimens";

            t4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t4.RowGroups[0].Rows[t4.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repTubesManifold"].ToString()))));
            currentRow.Cells[0].Name = "repTubesManifold";
            //Filling with info
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("Cu"))));
            // Tube material is fixed text rather than coil data. The fin and frame materials below
            // work the same way.
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repIntVolume"].ToString()))));
            currentRow.Cells[2].Name = "repIntVolume";
            // CoilInternalVolume is summed with LINQ before rounding; an empty sequence gives 0.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(fCoilCooler.FreonResults.CoilInternalVolume.Sum(), 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repIntVolumeDimens"].ToString()))));
            currentRow.Cells[4].Name = "repIntVolumeDimens";

            t4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t4.RowGroups[0].Rows[t4.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repFines"].ToString()))));
            currentRow.Cells[0].Name = "repFines";
            //Filling with info
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repExchSurface"].ToString()))));
            currentRow.Cells[2].Name = "repExchSurface";
            // Total surface area comes from the cooler's FreonCoilDimensions, rounded to one
            // decimal.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(fCoilCooler.FreonCoilDimensions.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repExchSurfaceDimens"].ToString()))));
            currentRow.Cells[4].Name = "repExchSurfaceDimens";

            t4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t4.RowGroups[0].Rows[t4.RowGroups[0].Rows.Count - 1];
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repFrame"].ToString()))));
            currentRow.Cells[0].Name = "repFrame";
            //Filling with info
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("FeZn"))));
            currentRow.Cells[1].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repMaxAllPress"].ToString()))));
            currentRow.Cells[2].Name = "repMaxAllPress";
            // MaxAllowedPressure is printed with its default ToString, without rounding.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(fCoilCooler.UsageData.MaxAllowedPressure.ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repMaxAllPressDimens"].ToString()))));
            currentRow.Cells[4].Name = "repMaxAllPressDimens";

            t4.RowGroups[0].Rows.Add(new TableRow());
            currentRow = t4.RowGroups[0].Rows[t4.RowGroups[0].Rows.Count - 1];
            // Two empty cells push the temperature range into the right-hand label and value
            // columns.
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell());
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(dict["repMinMaxTemp"].ToString()))));
            currentRow.Cells[2].Name = "repMinMaxTemp";
            // Printed as "min / max" with default number formatting.
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run(
                fCoilCooler.UsageData.MinAllowedTemperature.ToString()
                + " / "
                + fCoilCooler.UsageData.MaxAllowedTemperature.ToString()))));
            currentRow.Cells[3].TextAlignment = TextAlignment.Right;
            currentRow.Cells[3].FontWeight = FontWeights.DemiBold;
            currentRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            #endregion

            #region Seperator 2 - 6 Creation
            // Each rule is an empty paragraph with only a 0.5-unit bottom border and a font size
            // of 1, so it draws as a thin horizontal line with 2 units of margin above and below.
            // Three separate instances are needed because a block can belong to only one parent
            // collection.
            Paragraph seperator2 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1

            };
            Paragraph seperator6 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1

            };
            Paragraph seperator7 = new Paragraph()
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1

            };
            #endregion

            #region Add to document

            // Blocks are appended in reading order: header table, rule, performance table, rule,
            // codes table, sketch, rule, technical table.
            FlowDocument.Blocks.Add(t);
            FlowDocument.Blocks.Add(seperator2);
            FlowDocument.Blocks.Add(t2);
            FlowDocument.Blocks.Add(seperator6);
            FlowDocument.Blocks.Add(t3);
            FlowDocument.Blocks.Add(imgParagraph);
            FlowDocument.Blocks.Add(seperator7);
            FlowDocument.Blocks.Add(t4);

            #endregion

            #region Flow Paginator

            // The paginator is built from the finished FlowDocument, so every block must already
            // be added at this point.
            DocumentPaginator documentPaginator = new HeaderedFlowDocumentPaginator(FlowDocument);
            // Writing lays out the pages and stores them in the in-memory XPS package registered
            // above.
            xw.Write(documentPaginator);

            // rp receives the XPS document together with the paginator, the flow document and this
            // window.
            rp = new Report(xpsDoc, documentPaginator, FlowDocument, this);
            #endregion
            #endregion
        }
    }
}
