/*
 * Builds the printable result report for a run-around system of two water coils, a supply coil and
 * an exhaust coil, and writes it into an in-memory XPS package. SetDocument reads report fields
 * from settings.xml next to the executable. It takes label texts from the third merged application
 * resource dictionary. It takes numbers from coilSupply, coilExhaust, RunAroundSystem and the
 * stored application settings. It assembles the tables, two coil sketches, three rule lines and a
 * page break into the FlowDocument member in a fixed order, paginates that with
 * HeaderedFlowDocumentPaginator, writes the pages with an XPS writer and keeps the result in rp as
 * a Report. Both coil objects must hold finished calculation results before the call, because
 * every value is read directly from them.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using Elysium.Controls;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.IO.Packaging;
using System.Xml;
using CalcCoil;
using CalcCoil.States;
using RalneTec.Classes_etc;
using CalcCoil.Dimensions;

namespace RalneTec
{
    public partial class RunAround : Elysium.Controls.Window
    {
        /// <summary>
        /// Procedura przygotowywania zestawienia wynikowego
        /// </summary>
        private void SetDocument()
        {

            //Create a FileStream with mode FileMode.Open. 
            FileStream fsSource = new FileStream(System.AppDomain.CurrentDomain.BaseDirectory + "settings.xml",
                FileMode.Open, FileAccess.Read, FileShare.None);

            // Read the source file into a byte string.
            string settingsXml = new StreamReader(fsSource).ReadToEnd();
            // The whole file is read into a string and the stream closed before any parsing.
            // FileShare.None asks for exclusive access, so opening fails while another handle to
            // settings.xml is open, and any IO error leaves SetDocument as an exception.
            fsSource.Close();

            //wyodrębnienie parametrów raportu
            XmlDocument xmlFile = new XmlDocument();
            // With XmlResolver set to null, LoadXml does not fetch external resources such as DTDs
            // referenced by the settings text.
            xmlFile.XmlResolver = null;
            xmlFile.LoadXml(settingsXml);
            // The chained XmlNode indexers return null for a missing child element. A settings.xml
            // without root/report/name/value, or without the notes, offer or reference paths
            // below, therefore ends in a NullReferenceException inside these chains.
            XmlNode xmlReportName = xmlFile["root"]["report"]["name"]["value"];
            XmlNode xmlReportUwagi = xmlFile["root"]["report"]["notes"]["value"];
            XmlNode xmlReportOffer = xmlFile["root"]["report"]["offer"]["value"];
            XmlNode xmlReportReference = xmlFile["root"]["report"]["reference"]["value"];

            // The substitution changes only the in-memory XmlDocument, which is never saved here.
            // settings.xml on disk keeps its blank value, so the user name is substituted again on
            // every run.
            if (string.IsNullOrWhiteSpace(xmlReportName.InnerText)) xmlReportName.InnerText = Environment.UserName; // dodane bo zdarza się że string jest pusty przez co wystepuje exception

            //ładowanie ustawień raportu
            ResourceDictionary resourceRapport = Application.Current.Resources.MergedDictionaries[2];

            // Writing the FixedDocumentSequence that will later be printed
            Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            // The fixed pack URI names the package in the process-wide PackageStore, and the
            // XpsDocument below is opened through this same URI.
            Uri documentUri = new Uri("pack://InMemoryDocument.xps");
            try
            {
                // PackageStore.AddPackage rejects a URI that is already registered. The package
                // left by the previous report is removed first, so SetDocument can run again for
                // each new report.
                PackageStore.RemovePackage(documentUri);
            }
            catch (Exception)
            {
                throw;
            }

            // Registers the fresh MemoryStream-backed package under the URI, so the XPS parts
            // written into it can be resolved by pack URI.
            PackageStore.AddPackage(documentUri, package);

            // Fast compression favours write speed over package size. The document and its writer
            // are created now, but nothing is written until the whole FlowDocument is assembled at
            // the end.
            XpsDocument xpsDocument = new XpsDocument(package, CompressionOption.Fast, documentUri.AbsoluteUri);
            // The writer is bound to this XpsDocument; its single Write call comes after all
            // blocks are added.
            XpsDocumentWriter xw = XpsDocument.CreateXpsDocumentWriter(xpsDocument);

            //tworzenie dokumentu i parametrów strony
            FlowDocument = new FlowDocument
            {
                PageWidth = 21 / 2.54 * 96,     // portrait
                PageHeight = 29.7 / 2.54 * 96,  // portrait
            };
            // The page is A4 converted from centimetres to device-independent pixels at 96 per
            // inch: 21 / 2.54 * 96 ≈ 793.7 wide and 29.7 / 2.54 * 96 ≈ 1122.5 high. A ColumnWidth
            // equal to the page width keeps the flow layout to a single column.
            FlowDocument.ColumnWidth = FlowDocument.PageWidth;
            // The left and right padding are 0.7 inch each, 0.7 * 96 = 67.2 pixels, which leaves
            // about 659 pixels of text width. The top value of 78.2 and the bottom value of 40 are
            // plain pixels.
            FlowDocument.PagePadding = new Thickness(0.7 * 96, 78.2, 0.7 * 96, 40);

            ////Wstawienie ogólnej tabelki ahuX (7 kolumna)
            Table mainTable = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = new System.Windows.Media.FontFamily("Calibri, Times New Roman"),
                FontSize = 12,
                CellSpacing = 0
            };
            // The header table has seven columns. Rows 0 and 1 put label/value pairs in columns 0
            // to 3, and a price label, amount and unit in columns 4 to 6.
            for (int i = 0; i < 7; i++)
                mainTable.Columns.Add(new TableColumn());

            // The widths are fixed pixel GridLengths that add up to 85+110+85+200+100+60+40 = 680.
            mainTable.Columns[0].Width = new GridLength(85);
            mainTable.Columns[1].Width = new GridLength(110);
            mainTable.Columns[2].Width = new GridLength(85);
            mainTable.Columns[3].Width = new GridLength(200);
            mainTable.Columns[4].Width = new GridLength(100);
            mainTable.Columns[5].Width = new GridLength(60);
            mainTable.Columns[6].Width = new GridLength(40);

            // Every header row goes into this single row group, so RowGroups[0] below always
            // refers to it.
            mainTable.RowGroups.Add(new TableRowGroup());

            //dodanie wiersza
            mainTable.RowGroups[0].Rows.Add(new TableRow());
            // Rows[Count - 1] picks the row that was just added; the header rows repeat this
            // pattern.
            TableRow tableRow = mainTable.RowGroups[0].Rows[mainTable.RowGroups[0].Rows.Count - 1];

            //tworzenie komórek wiersza

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repDate"].ToString()))));
            // Label cells are named after the resource key their text came from. Names repeat
            // across rows and tables; for example, repPrice and repEuro appear in both row 0 and
            // row 2.
            tableRow.Cells[0].Name = "repDate";
            // This is today's date in the current culture's short format, not a date stored with
            // the calculation.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repReference"].ToString()))));
            tableRow.Cells[2].Name = "repReference";

            // The value beside the reference label is the exhaust coil's AccountingCode.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(coilExhaust.WaterResults.AccountingCode))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repPrice"].ToString()))));
            tableRow.Cells[4].Name = "repPrice";
            // The prime cost comes from the application settings. It is rounded to two decimals
            // with midpoints away from zero and printed in the current culture's number format.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(RalneTec.Properties.Settings.Default.PrimeCost, 2, MidpointRounding.AwayFromZero).ToString()))));
            // A PriceKoef of zero empties the cell but keeps it, so the following cells keep their
            // column positions. The same test hides the discount in row 1 and the net price in row
            // 2.
            if (RalneTec.Properties.Settings.Default.PriceKoef == 0)
                tableRow.Cells[5].Blocks.Clear();

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repEuro"].ToString()))));
            tableRow.Cells[6].Name = "repEuro";

            #region rapors adiition 

            //dodanie wiersza
            mainTable.RowGroups[0].Rows.Add(new TableRow());
            // Row 1 reuses the tableRow variable. After each new row is added, earlier rows can be
            // reached only through Rows[index].
            tableRow = mainTable.RowGroups[0].Rows[mainTable.RowGroups[0].Rows.Count - 1];

            //tworzenie komórek wiersza

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repOffer"].ToString()))));
            tableRow.Cells[0].Name = "repOffer";
            // The offer text is copied unchanged from settings.xml and may be empty.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(xmlReportOffer.InnerText))));
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repSelectionNo"].ToString()))));
            tableRow.Cells[2].Name = "repSelectionNo";

            string mark = String.Empty;
            // CalcLevel is stored as an int and compared with CalculationLevel values. Any level
            // other than PreSelection or Selection leaves the prefix empty, so only the padded
            // number is shown.
            switch (RalneTec.Properties.Settings.Default.CalcLevel)
            {
                case (int)CalculationLevel.PreSelection:
                    mark = "p";
                    break;
                case (int)CalculationLevel.Selection:
                    mark = "s";
                    break;
            }
            // The reference number is zero-padded to five digits, e.g. 42 with the pre-selection level
            // becomes "p00042".
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(mark + RalneTec.Properties.Settings.Default.ReferenceNo.ToString("00000")))));

            // The discount label, value and [%] unit in row 1 are DemiBold, unlike the prime-cost
            // cells in row 0.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repDiscount"].ToString()))));
            tableRow.Cells[4].Name = "repDiscount";
            tableRow.Cells[4].FontWeight = FontWeights.DemiBold;

            // Discount is printed as stored, without rounding.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(RalneTec.Properties.Settings.Default.Discount.ToString()))));
            if (RalneTec.Properties.Settings.Default.PriceKoef == 0)
                tableRow.Cells[5].Blocks.Clear();
            tableRow.Cells[5].FontWeight = FontWeights.DemiBold;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            tableRow.Cells[6].FontWeight = FontWeights.DemiBold;

            //dodanie wiersza
            mainTable.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTable.RowGroups[0].Rows[mainTable.RowGroups[0].Rows.Count - 1];

            //tworzenie komórek wiersza

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repWorkOut"].ToString()))));
            tableRow.Cells[0].Name = "repWorkOut";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(xmlReportName.InnerText))));
            tableRow.Cells.Add(new TableCell());
            // The warning cell spans columns 2 and 3. The price cells added next therefore have
            // Cells indices 3, 4 and 5 but sit in columns 4, 5 and 6, and row 2 ends with six
            // cells instead of seven.
            tableRow.Cells[2].ColumnSpan = 2;
            // Only a supply coil with flanges fills the warning. Without flanges the spanning cell
            // stays empty but still occupies its two columns, so the price cells keep their
            // places.
            if(coilSupply.UsageData.UseFlanges)
            {
                tableRow.Cells[2].Blocks.Add(
                    new Paragraph(new Run(
                        resourceRapport["warnSealing"].ToString())));
                tableRow.Cells[2].Name = "warnSealing";
                tableRow.Cells[2].FontStyle = FontStyles.Italic;
            }



            // Row 2 has a second repPrice and repEuro label pair, this time for the net price, and
            // all three of its price cells are DemiBold.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repPrice"].ToString()))));
            tableRow.Cells[3].Name = "repPrice";
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            // The net price applies the discount percentage to the prime cost. For example,
            // PrimeCost 1200 and Discount 15 give 1200 * 0.01 * 85 = 1020.
            double priceSum = RalneTec.Properties.Settings.Default.PrimeCost
                * 0.01 * (100 - RalneTec.Properties.Settings.Default.Discount);
            // The net price is rounded to two decimals with midpoints away from zero, so 1020.456
            // prints as 1020.46.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(priceSum, 2, MidpointRounding.AwayFromZero).ToString()))));
            if (RalneTec.Properties.Settings.Default.PriceKoef == 0)
                tableRow.Cells[4].Blocks.Clear();
            tableRow.Cells[4].FontWeight = FontWeights.DemiBold;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repEuro"].ToString()))));
            tableRow.Cells[5].Name = "repEuro";
            tableRow.Cells[5].FontWeight = FontWeights.DemiBold;

            // showPrice is compared case-insensitively with "yes", so "Yes" and "YES" also show
            // prices and any other text hides them. If the showPrice element is missing, the
            // indexer returns null and InnerText throws.
            if (xmlFile["root"]["report"]["showPrice"].InnerText.ToLower() != "yes")
            {
                // Cells[5] in rows 0 and 1 hold the prime cost and the discount. Because of the
                // two-column span, the net price in row 2 is Cells[4]. Any change to the cell
                // order above must be matched here.
                mainTable.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
                mainTable.RowGroups[0].Rows[1].Cells[5].Blocks.Clear();
                mainTable.RowGroups[0].Rows[2].Cells[4].Blocks.Clear();
            }
            #endregion

            ////Wstawienie ogólnej tabelki ahuX
            Table mainTableSignals = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = new System.Windows.Media.FontFamily("Calibri, Times New Roman"),
                FontSize = 12,
                CellSpacing = 5
            };
            // The results table has five columns: group caption, quantity label, supply value,
            // exhaust value and unit. Their widths add up to 110+245+100+90+95 = 640 pixels.
            for (int i = 0; i < 5; i++)
                mainTableSignals.Columns.Add(new TableColumn());

            mainTableSignals.Columns[0].Width = new GridLength(110);
            mainTableSignals.Columns[1].Width = new GridLength(245);
            mainTableSignals.Columns[2].Width = new GridLength(100);
            mainTableSignals.Columns[3].Width = new GridLength(90);
            mainTableSignals.Columns[4].Width = new GridLength(95);

            // From here on, rows are addressed by fixed index, Rows[0] to Rows[20]. Each index
            // must match the order in which its row is added.
            mainTableSignals.RowGroups.Add(new TableRowGroup());

            ////dodawanie nagłówka
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            // DemiBold is set on the row, so every cell in the header inherits it.
            tableRow = mainTableSignals.RowGroups[0].Rows[0];
            tableRow.FontWeight = FontWeights.DemiBold;

            tableRow.Cells.Add(new TableCell());
            // The empty header cell covers the caption and label columns. This puts repHeating
            // over the supply values in column 2 and repCooling over the exhaust values in column
            // 3.
            tableRow.Cells[0].ColumnSpan = 2;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repHeating"].ToString()))));
            tableRow.Cells[1].Name = "repHeating";
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repCooling"].ToString()))));
            tableRow.Cells[2].Name = "repCooling";
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTableSignals.RowGroups[0].Rows[1];
            tableRow.FontWeight = FontWeights.DemiBold;

            ////tworzenie wierza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repAir"].ToString()))));
            // No spanning cell reaches row 1, so its five cells fill columns 0 to 4 directly, with
            // repAir in the caption column.
            tableRow.Cells[0].Name = "repAir";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repActCapacity"].ToString()))));
            tableRow.Cells[1].Name = "repActCapacity";
            tableRow.Cells.Add(new TableCell());
            // Only the supply coil's capacity is shown. It is scaled by 0.001 and rounded to one
            // decimal, so a CoilCapacity of 15432 becomes 15.432 and prints as 15.4. The exhaust
            // column gets an empty run.
            tableRow.Cells[2].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(
                        0.001 * coilSupply.UsageDataWater.CoilCapacity,
                        1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[3].Blocks.Add(new
                    Paragraph(new Run(
                        "")));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repkW"].ToString()))));
            tableRow.Cells[4].Name = "repkW";

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            // Row 2 is the safety-reserve row, which is filled only for hygienic geometries.
            tableRow = mainTableSignals.RowGroups[0].Rows[2];

            //Dodanie kolumny zmiennej
            tableRow.Cells.Add(new TableCell());
            // This empty cell spans rows 2 to 11 in column 0. In rows 3 to 11, the cell at index 0
            // therefore lands in column 1, and each of those rows needs only four cells.
            tableRow.Cells[0].RowSpan = 10;

            //sprawdzenie czy geometria wymiennika jest typu "Hygienic"
            if ((coilSupply.WaterCoilDimensions.GeometryData.GeometryType == GeometryType.Hygienic6mm ||
                coilSupply.WaterCoilDimensions.GeometryData.GeometryType == GeometryType.Hygienic6mmSlim ||
                coilExhaust.WaterCoilDimensions.GeometryData.GeometryType == GeometryType.Hygienic6mm ||
                coilExhaust.WaterCoilDimensions.GeometryData.GeometryType == GeometryType.Hygienic6mmSlim
                ))
            {
                // The row is filled when either coil uses a Hygienic6mm or Hygienic6mmSlim
                // geometry. Otherwise it keeps only its spanning cell and its font size drops to
                // 0.1, so it takes almost no height. The row is added in both cases because the
                // span and the fixed row indices count on it.
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells[1].Blocks.Add(new Paragraph(new Run(resourceRapport["repSafetySurfCapacity"].ToString())));
                tableRow.Cells[1].Name = "repSafetySurfCapacity";

                tableRow.Cells.Add(new TableCell());
                // Each coil's value is reserve surface and reserve capacity, each rounded to one
                // decimal and joined by " / ". For example, 12.34 and 8.0 give "12.3 / 8", because
                // the default number format drops a trailing zero.
                tableRow.Cells[2].Blocks.Add(new
                        Paragraph(new Run(
                            Math.Round(
                            coilSupply.UsageDataWater.CalculatedReserveSurface,
                            1, MidpointRounding.AwayFromZero).ToString() + " / " +
                            Math.Round(
                            coilSupply.UsageDataWater.CalculatedReserveCapacity,
                            1, MidpointRounding.AwayFromZero).ToString())));
                tableRow.Cells[2].TextAlignment = TextAlignment.Right;
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells[3].Blocks.Add(new
                        Paragraph(new Run(
                            Math.Round(
                            coilExhaust.UsageDataWater.CalculatedReserveSurface,
                            1, MidpointRounding.AwayFromZero).ToString() + " / " +
                            Math.Round(
                            coilExhaust.UsageDataWater.CalculatedReserveCapacity,
                            1, MidpointRounding.AwayFromZero).ToString())));
                tableRow.Cells[3].TextAlignment = TextAlignment.Right;
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
            }
            else tableRow.FontSize = 0.1;

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTableSignals.RowGroups[0].Rows[3];

            // The SHR values of both coils are rounded to two decimals, so 0.876 prints as 0.88.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repShr"].ToString()))));
            tableRow.Cells[0].Name = "repShr";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(coilSupply.UsageDataWater.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(coilExhaust.UsageDataWater.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            // The unit column of the SHR row holds an empty run.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            // Only the rows for the main quantities, such as air flow rate and inlet and outlet
            // temperatures, are set DemiBold.
            tableRow = mainTableSignals.RowGroups[0].Rows[4];
            tableRow.FontWeight = FontWeights.DemiBold;

            //tworzenie wierza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repAirFlowRate"].ToString()))));
            // Air volume flow rates are rounded to whole numbers with midpoints away from zero, so
            // 2500.5 prints as 2501.
            tableRow.Cells[0].Name = "repAirFlowRate";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(coilSupply.UsageDataWater.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(coilExhaust.UsageDataWater.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repAirFlowDimens"].ToString()))));
            tableRow.Cells[3].Name = "repAirFlowDimens";

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            // Rows 5 to 8 follow one pattern: air inlet temperature, inlet humidity, outlet
            // temperature and outlet humidity. Each is taken from InputData of both coils and
            // rounded to one decimal.
            tableRow = mainTableSignals.RowGroups[0].Rows[5];
            tableRow.FontWeight = FontWeights.DemiBold;

            ////tworzenie wierza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repInletTemp"].ToString()))));
            tableRow.Cells[0].Name = "repInletTemp";
            tableRow.Cells.Add(new TableCell());
            // Temperature and humidity values are nullable and are read through Value, so they must
            // be set before the report is built or Value throws.
            tableRow.Cells[1].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(coilSupply.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(coilExhaust.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTableSignals.RowGroups[0].Rows[6];

            ////tworzenie wierza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repInletRh"].ToString()))));
            tableRow.Cells[0].Name = "repInletRh";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                    Paragraph(new Run(
                     Math.Round(coilSupply.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(coilExhaust.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTableSignals.RowGroups[0].Rows[7];
            tableRow.FontWeight = FontWeights.DemiBold;

            ////tworzenie wierza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repOutletTemp"].ToString()))));
            tableRow.Cells[0].Name = "repOutletTemp";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(coilSupply.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(coilExhaust.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTableSignals.RowGroups[0].Rows[8];

            ////tworzenie wierza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repOutletRh"].ToString()))));
            tableRow.Cells[0].Name = "repOutletRh";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                    Paragraph(new Run(
                       Math.Round(coilSupply.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(coilExhaust.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTableSignals.RowGroups[0].Rows[9];

            //tworzenie wierza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repActAirVel"].ToString()))));
            // Air velocities come from WaterResults rather than InputData and are rounded to one
            // decimal.
            tableRow.Cells[0].Name = "repActAirVel";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                    Paragraph(new Run(
                        Math.Round(coilSupply.WaterResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                    Paragraph(new Run(
                       Math.Round(coilExhaust.WaterResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repVelDimens"].ToString()))));
            tableRow.Cells[3].Name = "repVelDimens";

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            // Row 10 keeps normal weight, so the air pressure drops are not bold.
            tableRow = mainTableSignals.RowGroups[0].Rows[10];

            //tworzenie komórek wiersza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repPresDropWetDry"].ToString()))));
            // The supply column shows only the dry air pressure drop, while the exhaust cell shows
            // wet / dry, such as "123 / 98". All these drops are rounded to whole units.
            tableRow.Cells[0].Name = "repPresDropWetDry";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                     Paragraph(new Run(
                        Math.Round(
                        coilSupply.WaterResults.CalculatedAirDryPressureDrop,
                        0, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                        Paragraph(new Run(
                            Math.Round(
                            coilExhaust.WaterResults.CalculatedAirWetPressureDrop,0, MidpointRounding.AwayFromZero).ToString() +
                            " / " +
                            Math.Round(
                            coilExhaust.WaterResults.CalculatedAirDryPressureDrop,
                            0, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repPascal"].ToString()))));
            tableRow.Cells[3].Name = "repPascal";

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTableSignals.RowGroups[0].Rows[11];

            //tworzenie komórek wiersza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repCondWater"].ToString()))));
            tableRow.Cells[0].Name = "repCondWater";
            tableRow.Cells.Add(new TableCell());
            // Supply condensate is the fixed text "0"; only the exhaust coil's CondensateFlowRate
            // is read into the table.
            tableRow.Cells[1].Blocks.Add(new
                     Paragraph(new Run("0")));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                        Paragraph(new Run(
                        Math.Round(coilExhaust.UsageDataWater.CondensateFlowRate,
                            1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repCondDimens"].ToString()))));
            tableRow.Cells[3].Name = "repCondDimens";

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            // Row 12 lies below the span that ended at row 11, so its first cell is in column 0
            // again and the fluid row has five cells.
            tableRow = mainTableSignals.RowGroups[0].Rows[12];

            //tworzenie komórek wiersza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repFluid"].ToString()))));
            // Only the fluid caption cell is DemiBold; the rest of the row keeps normal weight.
            tableRow.Cells[0].Name = "repFluid";
            tableRow.Cells[0].FontWeight = FontWeights.DemiBold;

            // strFluid holds the fluid name for column 1, and strRep holds the concentration shown
            // in both value columns. Both stay empty when no branch matches the selected index.
            String strFluid = String.Empty;
            String strRep = String.Empty;

            tableRow.Cells.Add(new TableCell());
            // fluidTypeValue.SelectedIndex chooses the fluid text and the concentration. Indices 0
            // and 2 report GlycolVolRatio, and indices 1, 3, 4 and 5 report GlycolMassRatio. An
            // index of -1 or any index above 5 leaves both strings empty.
            if (fluidTypeValue.SelectedIndex == 0)   // Ethyleneglycol by volume
            {
                strFluid = resourceRapport["repWaterEGVol"].ToString();
                tableRow.Cells[1].Name = "repWaterEGVol";
                strRep =
                    Math.Round(coilSupply.UsageDataWater.GlycolVolRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }

            if (fluidTypeValue.SelectedIndex == 1)   // Ethyleneglycol by mass
            {
                strFluid = resourceRapport["repWaterEGMass"].ToString();
                tableRow.Cells[1].Name = "repWaterEGMass";
                strRep =
                    Math.Round(coilSupply.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            if (fluidTypeValue.SelectedIndex == 2)   // Propyleneglycol by volume
            {
                strFluid = resourceRapport["repWaterPGVol"].ToString();
                tableRow.Cells[1].Name = "repWaterPGVol";
                strRep =
                    Math.Round(coilSupply.UsageDataWater.GlycolVolRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }

            // Indices 4 and 5 are else branches of this test. At most one of the separate if tests
            // above matches any index, so the result is the same as a single chain. Only indices 0
            // to 3 set a Name on the cell.
            if (fluidTypeValue.SelectedIndex == 3)   // Propyleneglycol by mass
            {
                strFluid = resourceRapport["repWaterPGMass"].ToString();
                tableRow.Cells[1].Name = "repWaterPGMass";
                strRep =
                    Math.Round(coilSupply.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 4)
            {
                // For indices 4 and 5 the fluid name is fixed text rather than a resource lookup.
                strFluid = "Hycool 30";
                strRep =
                    Math.Round(coilSupply.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }
            else if (fluidTypeValue.SelectedIndex == 5)
            {
                strFluid = "Freezium -60°C";
                strRep =
                    Math.Round(coilSupply.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
            }

            // The concentration in both value columns is taken from coilSupply alone, so supply
            // and exhaust always show the same number.
            tableRow.Cells[1].Blocks.Add(new
                     Paragraph(new Run(strFluid)));
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                     Paragraph(new Run(strRep)));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[3].Blocks.Add(new
                     Paragraph(new Run(strRep)));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            // Row 13 starts the fluid block. Its empty first cell spans rows 13 to 20 in column 0,
            // so rows 14 to 20 begin at column 1 and their Cells indices are shifted down by one.
            tableRow = mainTableSignals.RowGroups[0].Rows[13];
            tableRow.FontWeight = FontWeights.DemiBold;

            ////tworzenie wierza
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[0].RowSpan = 8;
            // The water inlet row reuses the repInletTemp key and cell Name that the air inlet row
            // already uses.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repInletTemp"].ToString()))));
            tableRow.Cells[1].Name = "repInletTemp";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                     Paragraph(new Run(
                        Math.Round(coilSupply.InputData.WaterParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[3].Blocks.Add(new
                     Paragraph(new Run(
                        Math.Round(coilExhaust.InputData.WaterParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTableSignals.RowGroups[0].Rows[14];
            tableRow.FontWeight = FontWeights.DemiBold;

            //tworzenie komórek wiersza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repOutletTemp"].ToString()))));
            tableRow.Cells[0].Name = "repOutletTemp";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                     Paragraph(new Run(
                        Math.Round(coilSupply.InputData.WaterParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                     Paragraph(new Run(
                        Math.Round(coilExhaust.InputData.WaterParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTableSignals.RowGroups[0].Rows[15];

            //tworzenie komórek wiersza
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repLiqFlowRate"].ToString()))));
            // Fluid volume flow rates are rounded to whole numbers with midpoints away from zero,
            // so 1234.5 prints as 1235.
            tableRow.Cells[0].Name = "repLiqFlowRate";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                     Paragraph(new Run(
                        Math.Round(coilSupply.UsageDataWater.FluidVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                     Paragraph(new Run(
                         Math.Round(coilExhaust.UsageDataWater.FluidVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repLiqFlowDimens"].ToString()))));
            tableRow.Cells[3].Name = "repLiqFlowDimens";

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            // Water-side pressure drops keep one decimal, unlike the whole-number air-side drops.
            tableRow = mainTableSignals.RowGroups[0].Rows[16];

            //tworzenie komórek wiersza   
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repPresDrop"].ToString()))));
            tableRow.Cells[0].Name = "repPresDrop";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                     Paragraph(new Run(
                        Math.Round(coilSupply.WaterResults.CalculatedWaterPressureDrop, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                     Paragraph(new Run(
                         Math.Round(coilExhaust.WaterResults.CalculatedWaterPressureDrop, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repLiqPDDimens"].ToString()))));
            tableRow.Cells[3].Name = "repLiqPDDimens";

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTableSignals.RowGroups[0].Rows[17];

            ////tworzenie wierza   
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repActFluidVel"].ToString()))));
            tableRow.Cells[0].Name = "repActFluidVel";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                     Paragraph(new Run(
                        Math.Round(coilSupply.WaterResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            // A fluid velocity below 0.5 turns that coil's cell red. The test uses the unrounded
            // value, so 0.46 prints as 0.5 but is still red.
            if (coilSupply.WaterResults.FluidVelocity < 0.5)
                tableRow.Cells[1].Foreground = new SolidColorBrush(Colors.Red);

            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[2].Blocks.Add(new
                     Paragraph(new Run(
                         Math.Round(coilExhaust.WaterResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[2].TextAlignment = TextAlignment.Right;
            if (coilExhaust.WaterResults.FluidVelocity < 0.5)
                tableRow.Cells[2].Foreground = new SolidColorBrush(Colors.Red);

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repVelDimens"].ToString()))));
            tableRow.Cells[3].Name = "repVelDimens";

            //  =========================  dodanie sprawności temperaturowej dla ecodesignu
            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            // Rows 18 to 20 show system-wide figures from RunAroundSystem in the supply column
            // only. An empty cell fills the exhaust column before the unit.
            tableRow = mainTableSignals.RowGroups[0].Rows[18];

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["tempEfficiency308rep"].ToString())))); //temperature efficiency Ecodesign
            tableRow.Cells[0].Name = "tempEfficiency308rep";
            tableRow.Cells.Add(new TableCell());
            // The figure is rounded to one decimal with midpoints away from zero, so an
            // EfficiencyEcodesign of 67.25 prints as 67.3.
            tableRow.Cells[1].Blocks.Add(new
                     Paragraph(new Run(
                        Math.Round(RunAroundSystem.EfficiencyEcodesign, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            //  =========================  dodanie sprawności temperaturowej dla ecodesignu

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            tableRow = mainTableSignals.RowGroups[0].Rows[19];

            // This row shows RunAroundSystem.Efficiency, which is kept separate from the Ecodesign
            // figure in the row above.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["tempEfficiencyAtWPrep"].ToString())))); //temperature efficiency at worst point
            tableRow.Cells[0].Name = "tempEfficiencyAtWPrep";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                     Paragraph(new Run(
                        Math.Round(RunAroundSystem.Efficiency, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));

            //dodanie wiersza
            mainTableSignals.RowGroups[0].Rows.Add(new TableRow());
            // Effectiveness, rounded to one decimal, is the last row of the fluid block that
            // started at row 13.
            tableRow = mainTableSignals.RowGroups[0].Rows[20];

            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["effectiveness"].ToString()))));
            tableRow.Cells[0].Name = "effectiveness";
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells[1].Blocks.Add(new
                     Paragraph(new Run(
                        Math.Round(RunAroundSystem.Effectiveness, 1, MidpointRounding.AwayFromZero).ToString())));
            tableRow.Cells[1].TextAlignment = TextAlignment.Right;
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));


            //Dodanie poziomej linii na akapitach do tej pory stworzonych

            ////tworzenie akapitów
            Paragraph pLine = new Paragraph
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1,
            };
            // Three separate rule paragraphs are needed because a WPF block can have only one
            // parent and can be inserted only once. Each draws a 0.5-pixel bottom border, and
            // FontSize 1 keeps the empty paragraph almost flat.
            Paragraph pLine1 = new Paragraph
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1,
            };
            Paragraph pLine2 = new Paragraph
            {
                Margin = new Thickness(0, 2, 0, 2),
                Padding = new Thickness(0),
                BorderThickness = new Thickness(0, 0, 0, 0.5),
                BorderBrush = Brushes.Black,
                FontSize = 1,
            };
            ////utworzenie sekcji
            FlowDocument.Blocks.Add(mainTable);
            // The first part of the document is, in order, the header table, a rule, the results
            // table and a second rule.
            FlowDocument.Blocks.Add(pLine);
            FlowDocument.Blocks.Add(mainTableSignals);
            FlowDocument.Blocks.Add(pLine1);           

            //Create the supply coil geometry table                    
            Table supplyCoilGeomertyTable = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = new System.Windows.Media.FontFamily("Calibri, Times New Roman"),
                FontSize = 12,
                CellSpacing = 5
            };

            // Both geometry tables use three columns of 110, 90 and 450 pixels, holding the sketch
            // caption, the coil-code label and the coil nomenclature.
            for (int i = 0; i < 3; i++)
                supplyCoilGeomertyTable.Columns.Add(new TableColumn());

            supplyCoilGeomertyTable.Columns[0].Width = new GridLength(110);
            supplyCoilGeomertyTable.Columns[1].Width = new GridLength(90);
            supplyCoilGeomertyTable.Columns[2].Width = new GridLength(450);

            supplyCoilGeomertyTable.RowGroups.Add(new TableRowGroup());

            ////dodawanie wiersza z naglowkami Sketch n CoilCode
            supplyCoilGeomertyTable.RowGroups[0].Rows.Add(new TableRow());
            // The caption row is DemiBold at row level, and the nomenclature cell is switched back
            // to normal weight.
            tableRow = supplyCoilGeomertyTable.RowGroups[0].Rows[0];
            tableRow.FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repSketchSupply"].ToString()))));
            tableRow.Cells[0].Name = "repSketchSupply";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repCoilCode"].ToString()))));

            tableRow.Cells[1].Name = "repCoilCode";
            // The third column of the caption row holds the supply coil's CoilNomenclature.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(coilSupply.WaterResults.CoilNomenclature))));
            tableRow.Cells[2].FontWeight = FontWeights.Normal;
            //Rysunek
            Paragraph p0 = new Paragraph
            {
                Margin = new Thickness(0),
                TextAlignment = TextAlignment.Center
            };

            InlineUIContainer inl0 = new InlineUIContainer();
            // KoiloKodasOutside returns a Viewbox for the given sketch code; true is passed for
            // the supply coil and false for the exhaust coil. The size caps keep the drawing
            // within 675 by 450 pixels.
            Viewbox viewbox = KoiloKodasOutside(coilSupply.WaterCoilDimensions.SketchCode, true);
            viewbox.MaxWidth = 675;
            viewbox.MaxHeight = 450;
            inl0.Child = viewbox;

            // The InlineUIContainer lets the Viewbox, a UI element, sit inside the centred
            // paragraph.
            p0.Inlines.Add(inl0);

            // Page Break
            Section page_break = new Section();
            // BreakPageBefore starts a new page before this section, so the exhaust geometry table
            // and sketch open the next page. The empty paragraph gives the section some content to
            // lay out.
            page_break.BreakPageBefore = true;
            page_break.Blocks.Add(new Paragraph());
            //Tworzenie tabeli geometrii wymiennika
            Table coilGeomertyExhaustTable = new Table
            {
                Margin = new Thickness(0, 30, 0, 0),
                FontFamily = new System.Windows.Media.FontFamily("Calibri, Times New Roman"),
                FontSize = 12,
                CellSpacing = 5
            };

            // The exhaust geometry table has the same three columns as the supply table but a
            // 30-pixel top margin.
            for (int i = 0; i < 3; i++)
                coilGeomertyExhaustTable.Columns.Add(new TableColumn());

            coilGeomertyExhaustTable.Columns[0].Width = new GridLength(110);
            coilGeomertyExhaustTable.Columns[1].Width = new GridLength(90);
            coilGeomertyExhaustTable.Columns[2].Width = new GridLength(450);

            coilGeomertyExhaustTable.RowGroups.Add(new TableRowGroup());

            ////dodawanie wiersza z naglowkami Sketch n CoilCode
            coilGeomertyExhaustTable.RowGroups[0].Rows.Add(new TableRow());
            tableRow = coilGeomertyExhaustTable.RowGroups[0].Rows[0];
            tableRow.FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repSketchExhaust"].ToString()))));
            tableRow.Cells[0].Name = "repSketchExhaust";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repCoilCode"].ToString()))));
            tableRow.Cells[1].Name = "repCoilCode";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run( coilExhaust.WaterResults.CoilNomenclature))));
            tableRow.Cells[2].FontWeight = FontWeights.Normal;
            //Rysunek
            Paragraph p1 = new Paragraph
            {
                Margin = new Thickness(0),
                TextAlignment = TextAlignment.Center
            };

            // A new container and a new Viewbox are made for the exhaust sketch, because one UI
            // element can belong to only one container.
            InlineUIContainer inl1 = new InlineUIContainer();
            Viewbox viewbox1 = KoiloKodasOutside(coilExhaust.WaterCoilDimensions.SketchCode, false);
            viewbox1.MaxWidth = 675;
            viewbox1.MaxHeight = 450;

            inl1.Child = viewbox1;
            p1.Inlines.Add(inl1);

            //Tworzenie tabeli technology features - 1st rows
            Table techTabSup = new Table
            {
                Margin = new Thickness(0, 5, 0, 0),
                FontFamily = new System.Windows.Media.FontFamily("Calibri, Times New Roman"),
                FontSize = 12,
                CellSpacing = 5,
            };
            // The technical-features table has five columns that add up to 110+185+270+45+30 = 640
            // pixels. Columns 0 and 1 list materials and connections; columns 2 to 4 hold per-coil
            // weights, volumes, surfaces, pressures and temperature limits with their units.
            for (int i = 0; i < 5; i++)
                techTabSup.Columns.Add(new TableColumn());

            techTabSup.Columns[0].Width = new GridLength(110);
            techTabSup.Columns[1].Width = new GridLength(185);
            techTabSup.Columns[2].Width = new GridLength(270);
            techTabSup.Columns[3].Width = new GridLength(45);
            techTabSup.Columns[4].Width = new GridLength(30);


            ////dodanie RowGroups
            techTabSup.RowGroups.Add(new TableRowGroup());

            // Here each row is picked with Rows[Count - 1] instead of a fixed index.
            techTabSup.RowGroups[0].Rows.Add(new TableRow());
            tableRow = techTabSup.RowGroups[0].Rows[techTabSup.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repTechnFeatures"].ToString()))));
            tableRow.Cells[0].Name = "repTechnFeatures";
            // The title cell spans all five columns.
            tableRow.Cells[0].ColumnSpan = 5;

            ////dodanie wiersza 1 z tubes
            techTabSup.RowGroups[0].Rows.Add(new TableRow());
            tableRow = techTabSup.RowGroups[0].Rows[techTabSup.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repInlet"].ToString()))));
            tableRow.Cells[0].Name = "repInlet";
            // The connection text adds a fixed thread-standard prefix to the supply coil's
            // InletConnection. The outlet row below also uses only the supply coil's connection.
            string strConnection= "pipe thread EN10226 " + coilSupply.CoilDimensions.InletConnection;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(strConnection))));
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repWeightSup"].ToString()))));
            tableRow.Cells[2].Name = "repWeightSup";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(
                Math.Round(coilSupply.WaterResults.CoilWeight, 1, MidpointRounding.AwayFromZero).ToString()))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repWeightDimens"].ToString()))));
            tableRow.Cells[4].Name = "repWeightDimens";

            //dodanie wiersza 2 z tubes
            techTabSup.RowGroups[0].Rows.Add(new TableRow());
            tableRow = techTabSup.RowGroups[0].Rows[techTabSup.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repOutlet"].ToString()))));
            tableRow.Cells[0].Name = "repOutlet";
            strConnection =  "pipe thread EN10226 " + coilSupply.CoilDimensions.OutletConnection;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(strConnection))));
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repWeightExh"].ToString()))));
            tableRow.Cells[2].Name = "repWeightExh";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(
                Math.Round(coilExhaust.WaterResults.CoilWeight, 1, MidpointRounding.AwayFromZero).ToString()))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repWeightDimens"].ToString()))));
            tableRow.Cells[4].Name = "repWeightDimens";

            //dodanie wiersza 1 z tubes
            techTabSup.RowGroups[0].Rows.Add(new TableRow());
            // Rows 3 to 5 pair the fixed material texts Cu, Al and FeZn with the internal volume
            // and exchange surface of both coils, each rounded to one decimal.
            tableRow = techTabSup.RowGroups[0].Rows[techTabSup.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repTubesManifold"].ToString()))));
            tableRow.Cells[0].Name = "repTubesManifold";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("Cu"))));
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repIntVolumeSup"].ToString()))));
            tableRow.Cells[2].Name = "repIntVolumeSup";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(
                Math.Round(coilSupply.WaterResults.CoilInternalVolume, 1, MidpointRounding.AwayFromZero).ToString()))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repIntVolumeDimens"].ToString()))));
            tableRow.Cells[4].Name = "repIntVolumeDimens";

            //dodanie wiersza 2 z tubes
            techTabSup.RowGroups[0].Rows.Add(new TableRow());
            tableRow = techTabSup.RowGroups[0].Rows[techTabSup.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repFines"].ToString()))));
            tableRow.Cells[0].Name = "repFines";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repIntVolumeExh"].ToString()))));
            tableRow.Cells[2].Name = "repIntVolumeExh";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(
                Math.Round(coilExhaust.WaterResults.CoilInternalVolume, 1, MidpointRounding.AwayFromZero).ToString()))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repIntVolumeDimens"].ToString()))));
            tableRow.Cells[4].Name = "repIntVolumeDimens";

            //dodanie wiersza 1 z tubes
            techTabSup.RowGroups[0].Rows.Add(new TableRow());
            tableRow = techTabSup.RowGroups[0].Rows[techTabSup.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repFrame"].ToString()))));
            tableRow.Cells[0].Name = "repFrame";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("FeZn"))));
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repExchSurfaceSup"].ToString()))));
            tableRow.Cells[2].Name = "repExchSurfaceSup";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(
                Math.Round(coilSupply.WaterCoilDimensions.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repExchSurfaceDimens"].ToString()))));
            tableRow.Cells[4].Name = "repExchSurfaceDimens";

            //dodanie wiersza 2 z tubes
            techTabSup.RowGroups[0].Rows.Add(new TableRow());
            tableRow = techTabSup.RowGroups[0].Rows[techTabSup.RowGroups[0].Rows.Count - 1];
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repConnections2"].ToString()))));
            tableRow.Cells[0].Name = "repConnections2";
            // A supply ConnectionSize below 2.5 selects the brass label, and 2.5 or more selects
            // steel. The exhaust coil's size is not checked.
            if (coilSupply.WaterCoilDimensions.ConnectionSize < 2.5)
            {
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repBrass"].ToString()))));
                tableRow.Cells[1].Name = "repBrass";
            }
            else
            {
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repSteel"].ToString()))));
                tableRow.Cells[1].Name = "repSteel";
            }
            tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repExchSurfaceExh"].ToString()))));
            tableRow.Cells[2].Name = "repExchSurfaceExh";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(
                Math.Round(coilExhaust.WaterCoilDimensions.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repExchSurfaceDimens"].ToString()))));
            tableRow.Cells[4].Name = "repExchSurfaceDimens";

            //dodanie wiersza 1 z tubes
            techTabSup.RowGroups[0].Rows.Add(new TableRow());
            tableRow = techTabSup.RowGroups[0].Rows[techTabSup.RowGroups[0].Rows.Count - 1];

            // With flanges, the first two cells hold a label and the flange value. Without
            // flanges, two empty cells keep the pressure label and value in columns 2 and 3.
            if (coilSupply.UsageData.UseFlanges)
            {
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("repFlangesSupply"))));
                tableRow.Cells[0].Name = "repFlangesSupply";
                // The flange value is printed through its own ToString.
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(coilSupply.CoilDimensions.Flange.ToString()))));
                tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            }
            else
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell());
            }
            // MaxAllowedPressure is printed as stored, without rounding, in the current culture's
            // number format.
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repMaxAllPressSupply"].ToString()))));
            tableRow.Cells[2].Name = "repMaxAllPressSupply";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(
                coilSupply.UsageData.MaxAllowedPressure.ToString()))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repMaxAllPressDimens"].ToString()))));
            tableRow.Cells[4].Name = "repMaxAllPressDimens";

            //dodanie wiersza 2 z tubes
            techTabSup.RowGroups[0].Rows.Add(new TableRow());
            tableRow = techTabSup.RowGroups[0].Rows[techTabSup.RowGroups[0].Rows.Count - 1];

            // The same flange test is made for the exhaust coil, independently of the supply
            // coil's setting.
            if (coilExhaust.UsageData.UseFlanges)
            {
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run("repFlangesExhaust"))));
                tableRow.Cells[0].Name = "repFlangesExhaust";
                tableRow.Cells.Add(new TableCell(new Paragraph(new Run(coilExhaust.CoilDimensions.Flange.ToString()))));
                tableRow.Cells[1].FontWeight = FontWeights.DemiBold;
            }
            else
            {
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell());
            }
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repMaxAllPressExhaust"].ToString()))));
            tableRow.Cells[2].Name = "repMaxAllPressExhaust";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(
                coilExhaust.UsageData.MaxAllowedPressure.ToString()))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repMaxAllPressDimens"].ToString()))));
            tableRow.Cells[4].Name = "repMaxAllPressDimens";

            //dodanie wiersza temps
            techTabSup.RowGroups[0].Rows.Add(new TableRow());
            tableRow = techTabSup.RowGroups[0].Rows[techTabSup.RowGroups[0].Rows.Count - 1];

                // Two empty cells move the temperature-limit label into column 2. The value joins
                // the minimum and maximum allowed temperatures with " / ", so -20 and 100 give
                // "-20 / 100".
                tableRow.Cells.Add(new TableCell());
                tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repMinMaxTempSupply"].ToString()))));
            tableRow.Cells[2].Name = "repMinMaxTempSupply";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(
                coilSupply.UsageData.MinAllowedTemperature.ToString() + " / " +
                coilSupply.UsageData.MaxAllowedTemperature.ToString()))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));

            //dodanie wiersza temps
            techTabSup.RowGroups[0].Rows.Add(new TableRow());
            tableRow = techTabSup.RowGroups[0].Rows[techTabSup.RowGroups[0].Rows.Count - 1];

            // The exhaust coil's limits use the same layout as the supply row above.
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell());
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(resourceRapport["repMinMaxTempExhaust"].ToString()))));
            tableRow.Cells[2].Name = "repMinMaxTempExhaust";
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(
                coilExhaust.UsageData.MinAllowedTemperature.ToString() + " / " +
                coilExhaust.UsageData.MaxAllowedTemperature.ToString()))));
            tableRow.Cells[3].TextAlignment = TextAlignment.Right;
            tableRow.Cells[3].FontWeight = FontWeights.DemiBold;
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));


            //Add blocks-tables-sections to main FlowDocument

            FlowDocument.Blocks.Add(supplyCoilGeomertyTable);
            // After the results section come the supply geometry table and sketch, the page break,
            // the exhaust geometry table and sketch, a rule, and the technical-features table.
            FlowDocument.Blocks.Add(p0);
            // The page break must stay between the supply sketch and the exhaust table for the
            // exhaust coil to start on a page of its own.
            FlowDocument.Blocks.Add(page_break);
            FlowDocument.Blocks.Add(coilGeomertyExhaustTable);
            FlowDocument.Blocks.Add(p1);
            FlowDocument.Blocks.Add(pLine2);
            FlowDocument.Blocks.Add(techTabSup);

            //Paginator
            DocumentPaginator paginator = new RalneTec.Classes_etc.HeaderedFlowDocumentPaginator(FlowDocument);

            // Write lays out the pages through the paginator and stores them in the XPS package
            // registered above. The call is synchronous, so the package is filled when SetDocument
            // returns.
            xw.Write(paginator);

            // rp gets the XPS document, the paginator, the FlowDocument and this window together,
            // and replaces any Report the field held before.
            rp = new Report(xpsDocument, paginator, FlowDocument, this);
        }

    }
}
