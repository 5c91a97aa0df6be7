/*
 * Builds a printable A4 report for the selected water coil as a WPF FlowDocument and writes it
 * through a HeaderedFlowDocumentPaginator into an XPS package that exists only in memory.
 * SetDocumentWater first reads report metadata from settings.xml next to the executable and takes
 * display labels from the third merged application resource dictionary. It then fills four tables
 * in order: quote parameters and prices, air and fluid performance, coil code with sketch, and
 * technical features. Calculated values come from wCoilSupply, and whether that object is a water
 * heater decides if each value goes in the heating column or the cooling column. The finished XPS
 * document, paginator, FlowDocument and window are handed to a new Report stored in rp.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using RalneTec.Classes_etc;
using CalcCoil;
using CalcCoil.Dimensions;
using CalcCoil.States;
using CircuitsSolver;
namespace RalneTec
{
	/// <summary>
	/// Interaction logic for DorlaniaProduct.xaml
	/// </summary>
	public partial class DorlaniaProduct : Elysium.Controls.Window, INotifyPropertyChanged, System.Windows.Markup.IComponentConnector
	{
		/// <summary>
		/// Reads wCoilSupply's results, the isDCW, isDH, isDHCW and isSVK flags and
		/// fluidTypeValue's selection without checking them, so these must already be set. Each
		/// call replaces FlowDocument and rp with new objects and re-registers the in-memory
		/// package under the same URI.
		/// </summary>
		private void SetDocumentWater()
		{
			// Opens with FileShare.None, so the read fails with an IOException while another
			// handle has settings.xml open. The path is the base directory plus the file name,
			// which relies on BaseDirectory ending in a separator.
			System.IO.FileStream fileStream = new System.IO.FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
			string xml = new System.IO.StreamReader(fileStream).ReadToEnd();
			fileStream.Close();
			System.Xml.XmlDocument xdoc = new System.Xml.XmlDocument();
			xdoc.LoadXml(xml);
			// Each XmlNode indexer returns null when that child element is absent. settings.xml
			// must therefore contain root/report with name, notes, offer and reference elements,
			// each holding a value element, or the chain throws a NullReferenceException.
			System.Xml.XmlNode xNodeName = xdoc["root"]["report"]["name"]["value"];
			System.Xml.XmlNode xNoteName = xdoc["root"]["report"]["notes"]["value"];
			System.Xml.XmlNode xNodeOffer = xdoc["root"]["report"]["offer"]["value"];
			System.Xml.XmlNode xNodeReference = xdoc["root"]["report"]["reference"]["value"];
			// A blank or whitespace-only author name is replaced by the current Windows user name.
			// Only the in-memory XmlDocument changes, because nothing here saves it back to
			// settings.xml.
			if (string.IsNullOrWhiteSpace(xNodeName.InnerText))
			{
				xNodeName.InnerText = Environment.UserName;
			}
			// Every label in the report is looked up by key in the third merged dictionary, so at
			// least three merged dictionaries must be loaded. Cells showing a label are given that
			// same key as their Name.
			ResourceDictionary dParams = Application.Current.Resources.MergedDictionaries[2];
			// Compares the runtime type's simple name, so only an object whose exact class is
			// WaterHeater sets the flag; a subclass has a different name and takes the non-heater
			// branches. The flag decides, row by row, which column receives each value.
			bool isWH = wCoilSupply.GetType().Name == "WaterHeater";
			// The package is backed by a MemoryStream, so the XPS output is never written to disk
			// here.
			System.IO.Packaging.Package container = System.IO.Packaging.Package.Open(new System.IO.MemoryStream(), System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
			Uri uri = new Uri("pack://InMemoryDocument.xps");
			try
			{
				// PackageStore.AddPackage rejects a URI that is already registered. The package
				// left from an earlier report under the same pack URI is therefore removed first,
				// which lets this method run more than once.
				System.IO.Packaging.PackageStore.RemovePackage(uri);
			}
			catch (Exception)
			{
				throw;
			}
			System.IO.Packaging.PackageStore.AddPackage(uri, container);
			// uri.AbsoluteUri is passed so the XPS document is addressed by the same pack URI the
			// package was registered under.
			System.Windows.Xps.Packaging.XpsDocument xpsd = new System.Windows.Xps.Packaging.XpsDocument(container, System.IO.Packaging.CompressionOption.Fast, uri.AbsoluteUri);
			System.Windows.Xps.XpsDocumentWriter xpsdrw = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(xpsd);
			// 793.70 × 1122.52 device-independent units is 210 × 297 mm at 96 units per inch (210
			// / 25.4 × 96 ≈ 793.7), which is A4 portrait.
			FlowDocument = new FlowDocument
			{
				PageWidth = 793.7007874015748,
				PageHeight = 1122.51968503937
			};
			// Setting the column width to the full page width keeps the layout to one column. With
			// the default column width, a wide page is split into several columns.
			FlowDocument.ColumnWidth = FlowDocument.PageWidth;
			FlowDocument.PagePadding = new Thickness(67.19999999999999, 78.2, 67.19999999999999, 47.0);
			FontFamily fontFamily = new FontFamily("Calibri, Times New Roman");
			int fontSize = 12;
			// Header table with seven columns and three rows of label/value pairs. CellSpacing 0
			// packs it tighter than the other tables, which use 5.
			Table tabParams = new Table
			{
				Margin = new Thickness(0.0, 5.0, 0.0, 0.0),
				FontFamily = fontFamily,
				FontSize = (double)fontSize,
				CellSpacing = 0.0
			};
			for (int i = 0; i < 7; i++)
			{
				tabParams.Columns.Add(new TableColumn());
			}
			// Widths are in device-independent units. Cells are added left to right, so a cell's
			// index equals its column until a ColumnSpan or RowSpan shifts the cells that follow.
			tabParams.Columns[0].Width = new GridLength(85.0);
			tabParams.Columns[1].Width = new GridLength(110.0);
			tabParams.Columns[2].Width = new GridLength(85.0);
			tabParams.Columns[3].Width = new GridLength(200.0);
			tabParams.Columns[4].Width = new GridLength(100.0);
			tabParams.Columns[5].Width = new GridLength(60.0);
			tabParams.Columns[6].Width = new GridLength(40.0);
			tabParams.RowGroups.Add(new TableRowGroup());
			tabParams.RowGroups[0].Rows.Add(new TableRow());
			// A row is appended and then fetched back as the last row; later rows use the same
			// pattern or a fixed index.
			TableRow row = tabParams.RowGroups[0].Rows[tabParams.RowGroups[0].Rows.Count - 1];
			// First header row: date, reference, prime cost and currency label.
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repDate"].ToString()))));
			row.Cells[0].Name = "repDate";
			// Today's date in the current culture's short date pattern.
			row.Cells.Add(new TableCell(new Paragraph(new Run(DateTime.Today.ToShortDateString()))));
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repReference"].ToString()))));
			row.Cells[2].Name = "repReference";
			// The accounting code from the calculation results fills the reference value.
			row.Cells.Add(new TableCell(new Paragraph(new Run(wCoilSupply.WaterResults.AccountingCode))));
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repPrice"].ToString()))));
			row.Cells[4].Name = "repPrice";
			// Prime cost is rounded to two places with midpoints away from zero. Plain double
			// ToString drops trailing zeros, so 1234.50 prints as 1234.5.
			row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(Properties.Settings.Default.PrimeCost, 2, MidpointRounding.AwayFromZero).ToString()))));
			// A PriceKoef of exactly 0 empties the price cell but keeps the cell, so the row's
			// column positions do not change. The same test blanks the discount and the discounted
			// price below.
			if (Properties.Settings.Default.PriceKoef == 0.0)
			{
				row.Cells[5].Blocks.Clear();
			}
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repEuro"].ToString()))));
			row.Cells[6].Name = "repEuro";
			tabParams.RowGroups[0].Rows.Add(new TableRow());
			row = tabParams.RowGroups[0].Rows[tabParams.RowGroups[0].Rows.Count - 1];
			// Second header row: offer number from settings.xml, selection number and discount.
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repOffer"].ToString()))));
			row.Cells[0].Name = "repOffer";
			row.Cells.Add(new TableCell(new Paragraph(new Run(xNodeOffer.InnerText))));
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repSelectionNo"].ToString()))));
			row.Cells[2].Name = "repSelectionNo";
			// The selection number is a level prefix followed by the reference number padded to
			// five digits. Selection with ReferenceNo 42 gives s00042, PreSelection gives p00042,
			// and any other level gives just 00042. Numbers longer than five digits print in full.
			string str = string.Empty;
			switch ((CalculationLevel)Properties.Settings.Default.CalcLevel)
			{
				case CalculationLevel.PreSelection:
					str = "p";
					break;
				case CalculationLevel.Selection:
					str = "s";
					break;
			}
			row.Cells.Add(new TableCell(new Paragraph(new Run(str + Properties.Settings.Default.ReferenceNo.ToString("00000")))));
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repDiscount"].ToString()))));
			row.Cells[4].Name = "repDiscount";
			row.Cells[4].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(Properties.Settings.Default.Discount.ToString()))));
			if (Properties.Settings.Default.PriceKoef == 0.0)
			{
				row.Cells[5].Blocks.Clear();
			}
			row.Cells[5].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
			row.Cells[6].FontWeight = FontWeights.DemiBold;
			tabParams.RowGroups[0].Rows.Add(new TableRow());
			row = tabParams.RowGroups[0].Rows[tabParams.RowGroups[0].Rows.Count - 1];
			// Third header row: author, an optional insulation note spanning two columns, and the
			// discounted price.
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repWorkOut"].ToString()))));
			row.Cells[0].Name = "repWorkOut";
			row.Cells.Add(new TableCell(new Paragraph(new Run(xNodeName.InnerText))));
			// This cell spans columns 2 and 3, so the cells added after it at indexes 3, 4 and 5
			// sit in columns 4, 5 and 6. The showPrice block below relies on index 4 being the
			// discounted price.
			row.Cells.Add(new TableCell());
			row.Cells[2].ColumnSpan = 2;
			// The insulation note appears only for M1_CDE or M1_CWT coils, and only when the
			// supply is neither a water heater nor flagged isDCW. Otherwise the spanning cell
			// stays empty.
			if (wCoilSupply.CoilDimensions.CoilType == CoilType.M1_CDE || wCoilSupply.CoilDimensions.CoilType == CoilType.M1_CWT)
			{
				if (!isWH && !isDCW)
				{
					row.Cells[2].Blocks.Add(new Paragraph(new Run(dParams["repNoteInsulationCW"].ToString())));
					row.Cells[2].Name = "repNoteInsulationCW";
					row.Cells[2].FontStyle = FontStyles.Italic;
				}
			}
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repPrice"].ToString()))));
			row.Cells[3].Name = "repPrice";
			row.Cells[3].FontWeight = FontWeights.DemiBold;
			// Discounted price = PrimeCost × (100 − Discount) / 100. For example, PrimeCost 1234.5
			// with Discount 10 gives 1111.05. A Discount above 100 gives a negative price.
			double discPrice = Properties.Settings.Default.PrimeCost * 0.01 * (100 - Properties.Settings.Default.Discount);
			row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(discPrice, 2, MidpointRounding.AwayFromZero).ToString()))));
			if (Properties.Settings.Default.PriceKoef == 0.0)
			{
				row.Cells[4].Blocks.Clear();
			}
			row.Cells[4].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repEuro"].ToString()))));
			row.Cells[5].Name = "repEuro";
			row.Cells[5].FontWeight = FontWeights.DemiBold;
			// Unless showPrice reads yes in any letter case, the three price figures are blanked
			// after the rows are built. Prime cost and discount are index 5 in rows one and two,
			// and the discounted price is index 4 in row three because of the column span. A
			// missing showPrice element makes this lookup throw.
			if (xdoc["root"]["report"]["showPrice"].InnerText.ToLower() != "yes")
			{
				tabParams.RowGroups[0].Rows[0].Cells[5].Blocks.Clear();
				tabParams.RowGroups[0].Rows[1].Cells[5].Blocks.Clear();
				tabParams.RowGroups[0].Rows[2].Cells[4].Blocks.Clear();
			}
			// Performance table: column 0 holds section headings, column 1 labels, column 2
			// heating values, column 3 cooling values and column 4 units.
			Table tabWater = new Table
			{
				Margin = new Thickness(0.0, 5.0, 0.0, 0.0),
				FontFamily = fontFamily,
				FontSize = (double)fontSize,
				CellSpacing = 5.0
			};
			for (int j = 0; j < 5; j++)
			{
				tabWater.Columns.Add(new TableColumn());
			}
			tabWater.Columns[0].Width = new GridLength(110.0);
			tabWater.Columns[1].Width = new GridLength(245.0);
			tabWater.Columns[2].Width = new GridLength(100.0);
			tabWater.Columns[3].Width = new GridLength(90.0);
			tabWater.Columns[4].Width = new GridLength(95.0);
			tabWater.RowGroups.Add(new TableRowGroup());
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[0];
			row.FontWeight = FontWeights.DemiBold;
			// Only the listed product variants show a type label and product name in the heading
			// row. The else branch adds two empty cells so the heating and cooling headings still
			// land in columns 2 and 3.
			if (isDH || isDHCW || isSVK || isDCW)
			{
				row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repType"].ToString()))));
				row.Cells[0].Name = "repType";
				row.Cells.Add(new TableCell(new Paragraph(new Run(wCoilSupply.UsageData.ProductName))));
			}
			else
			{
				row.Cells.Add(new TableCell());
				row.Cells.Add(new TableCell());
			}
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repHeating"].ToString()))));
			row.Cells[2].Name = "repHeating";
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repCooling"].ToString()))));
			row.Cells[3].Name = "repCooling";
			row.Cells[3].TextAlignment = TextAlignment.Right;
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[1];
			row.FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repAir"].ToString()))));
			row.Cells[0].Name = "repAir";
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repActCapacity"].ToString()))));
			row.Cells[1].Name = "repActCapacity";
			row.Cells.Add(new TableCell());
			// Each value goes into exactly one of the two value columns: column 2 for a water
			// heater, column 3 otherwise. The other cell is still added, left empty, so the cell
			// count stays fixed. The same pattern repeats in every value row below.
			if (isWH)
			{
				// CoilCapacity is scaled by 1E-3 to match the repkW unit label and rounded to one
				// place. For example, 12345 becomes 12.3.
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(1E-3 * wCoilSupply.UsageDataWater.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(1E-3 * wCoilSupply.UsageDataWater.CoilCapacity, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repkW"].ToString()))));
			row.Cells[4].Name = "repkW";
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[2];
			// This empty cell spans ten rows (rows 2 to 11) and keeps column 0 blank under the air
			// heading. In each of the next nine rows, cell 0 therefore sits in column 1, so the
			// heating value is index 1 and the cooling value is index 2.
			row.Cells.Add(new TableCell());
			row.Cells[0].RowSpan = 10;
			row.Cells.Add(new TableCell());
			row.Cells[1].Blocks.Add(new Paragraph(new Run(dParams["repSafetySurfCapacity"].ToString())));
			row.Cells[1].Name = "repSafetySurfCapacity";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				// Reserve surface and reserve capacity share one cell as "surface / capacity",
				// each rounded to one place. String concatenation drops a trailing .0, so 12.3 and
				// 8.04 print as 12.3 / 8.
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero) + " / " + Math.Round(wCoilSupply.UsageDataWater.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero))));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.CalculatedReserveSurface, 1, MidpointRounding.AwayFromZero) + " / " + Math.Round(wCoilSupply.UsageDataWater.CalculatedReserveCapacity, 1, MidpointRounding.AwayFromZero))));
			}
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[3];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repShr"].ToString()))));
			row.Cells[0].Name = "repShr";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.CoilSHR, 2, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			// An empty unit text keeps the SHR row's cell count equal to its neighbours'.
			row.Cells.Add(new TableCell(new Paragraph(new Run(""))));
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[4];
			row.FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repAirFlowRate"].ToString()))));
			row.Cells[0].Name = "repAirFlowRate";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				// Air flow rate is rounded to whole units.
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.AirVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repAirFlowDimens"].ToString()))));
			row.Cells[3].Name = "repAirFlowDimens";
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			// Demi-bold rows (capacity, flow rate, inlet and outlet temperature) mark the main
			// figures; the humidity and other rows stay normal weight.
			row = tabWater.RowGroups[0].Rows[5];
			row.FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repInletTemp"].ToString()))));
			row.Cells[0].Name = "repInletTemp";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				// Air inlet and outlet values are read from the input parameters' Value and
				// rounded to one place.
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[6];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repInletRh"].ToString()))));
			row.Cells[0].Name = "repInletRh";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersIn.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[7];
			row.FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repOutletTemp"].ToString()))));
			row.Cells[0].Name = "repOutletTemp";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[8];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repOutletRh"].ToString()))));
			row.Cells[0].Name = "repOutletRh";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.AirParametersOut.RelHumidity.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[9];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repActAirVel"].ToString()))));
			row.Cells[0].Name = "repActAirVel";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.AirVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repVelDimens"].ToString()))));
			row.Cells[3].Name = "repVelDimens";
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[10];
			// A heater gets the plain pressure-drop label and only the dry value. Other coils get
			// the wet/dry label and both values as "wet / dry", for example 120 / 95.
			if (isWH)
			{
				row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repPresDrop"].ToString()))));
				row.Cells[0].Name = "repPresDrop";
			}
			else
			{
				row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repPresDropWetDry"].ToString()))));
				row.Cells[0].Name = "repPresDropWetDry";
			}
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.CalculatedAirWetPressureDrop, 0, MidpointRounding.AwayFromZero) + " / " + Math.Round(wCoilSupply.WaterResults.CalculatedAirDryPressureDrop, 0, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repPascal"].ToString()))));
			row.Cells[3].Name = "repPascal";
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[11];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repCondWater"].ToString()))));
			row.Cells[0].Name = "repCondWater";
			row.Cells.Add(new TableCell());
			// A heater's condensate is printed as a literal 0 rather than read from the results.
			if (isWH)
			{
				row.Cells[1].Blocks.Add(new Paragraph(new Run("0")));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.CondensateFlowRate, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repCondDimens"].ToString()))));
			row.Cells[3].Name = "repCondDimens";
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			// Row 12 is the first row past the ten-row span, so its cell 0 is back in column 0 and
			// the heating and cooling values return to indexes 2 and 3.
			row = tabWater.RowGroups[0].Rows[12];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repFluid"].ToString()))));
			row.Cells[0].Name = "repFluid";
			row.Cells[0].FontWeight = FontWeights.DemiBold;
			string fluidName = string.Empty;
			string glycolConc = string.Empty;
			row.Cells.Add(new TableCell());
			// The fluid selection index picks the printed fluid name and which ratio is shown.
			// Index 0 is plain water with 100; 1, 3 and 7 show GlycolVolRatio; 2, 4, 5, 6 and 8
			// show GlycolMassRatio. Indexes 5 to 8 use fixed text and leave the cell unnamed. Any
			// other index, including −1 when nothing is selected, leaves both name and
			// concentration empty.
			if (fluidTypeValue.SelectedIndex == 0)
			{
				fluidName = dParams["repWater"].ToString();
				row.Cells[1].Name = "repWater";
				glycolConc = "100";
			}
			else if (fluidTypeValue.SelectedIndex == 1)
			{
				fluidName = dParams["repWaterEGVol"].ToString();
				row.Cells[1].Name = "repWaterEGVol";
				glycolConc = Math.Round(wCoilSupply.UsageDataWater.GlycolVolRatio, 1, MidpointRounding.AwayFromZero).ToString();
			}
			else if (fluidTypeValue.SelectedIndex == 2)
			{
				fluidName = dParams["repWaterEGMass"].ToString();
				row.Cells[1].Name = "repWaterEGMass";
				glycolConc = Math.Round(wCoilSupply.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
			}
			else if (fluidTypeValue.SelectedIndex == 3)
			{
				fluidName = dParams["repWaterPGVol"].ToString();
				row.Cells[1].Name = "repWaterPGVol";
				glycolConc = Math.Round(wCoilSupply.UsageDataWater.GlycolVolRatio, 1, MidpointRounding.AwayFromZero).ToString();
			}
			else if (fluidTypeValue.SelectedIndex == 4)
			{
				fluidName = dParams["repWaterPGMass"].ToString();
				row.Cells[1].Name = "repWaterPGMass";
				glycolConc = Math.Round(wCoilSupply.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
			}
			else if (fluidTypeValue.SelectedIndex == 5)
			{
				fluidName = "HyCool 30";
				glycolConc = Math.Round(wCoilSupply.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
			}
			else if (fluidTypeValue.SelectedIndex == 6)
			{
				fluidName = "Freezium -60°C";
				glycolConc = Math.Round(wCoilSupply.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
			}
			else if (fluidTypeValue.SelectedIndex == 7)
			{
				// Non-breaking spaces keep this fluid name from wrapping inside its cell.
				fluidName = "Water\u00a0+\u00a0ethanol\u00a0by\u00a0volume";
				glycolConc = Math.Round(wCoilSupply.UsageDataWater.GlycolVolRatio, 1, MidpointRounding.AwayFromZero).ToString();
			}
			else if (fluidTypeValue.SelectedIndex == 8)
			{
				fluidName = "Water\u00a0+\u00a0ethanol\u00a0by\u00a0mass";
				glycolConc = Math.Round(wCoilSupply.UsageDataWater.GlycolMassRatio, 1, MidpointRounding.AwayFromZero).ToString();
			}
			row.Cells[1].Blocks.Add(new Paragraph(new Run(fluidName)));
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(glycolConc)));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[3].Blocks.Add(new Paragraph(new Run(glycolConc)));
			}
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[%]"))));
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			// This empty cell spans the fluid rows under the fluid heading. In the rows after this
			// one, cell 0 again starts in column 1, so heating and cooling values use indexes 1
			// and 2.
			row = tabWater.RowGroups[0].Rows[13];
			row.FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell());
			row.Cells[0].RowSpan = 6;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repInletTemp"].ToString()))));
			row.Cells[1].Name = "repInletTemp";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.WaterParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[3].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.WaterParametersIn.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[14];
			row.FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repOutletTemp"].ToString()))));
			row.Cells[0].Name = "repOutletTemp";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.WaterParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.InputData.WaterParametersOut.Temperature.Value, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[15];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repLiqFlowRate"].ToString()))));
			row.Cells[0].Name = "repLiqFlowRate";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				// Fluid flow rate is rounded to whole units.
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.FluidVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.UsageDataWater.FluidVolFlowrate, 0, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repLiqFlowDimens"].ToString()))));
			row.Cells[3].Name = "repLiqFlowDimens";
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[16];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repPresDrop"].ToString()))));
			row.Cells[0].Name = "repPresDrop";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				// Fluid pressure drop is rounded to one place, unlike the whole-unit air pressure
				// drop.
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.CalculatedWaterPressureDrop, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[1].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.CalculatedWaterPressureDrop, 1, MidpointRounding.AwayFromZero).ToString())));
			}
			row.Cells[2].TextAlignment = TextAlignment.Right;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repLiqPDDimens"].ToString()))));
			row.Cells[3].Name = "repLiqPDDimens";
			tabWater.RowGroups[0].Rows.Add(new TableRow());
			row = tabWater.RowGroups[0].Rows[17];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repActFluidVel"].ToString()))));
			row.Cells[0].Name = "repActFluidVel";
			row.Cells.Add(new TableCell());
			if (isWH)
			{
				row.Cells[1].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
				row.Cells[1].TextAlignment = TextAlignment.Right;
				// Fluid velocities below 0.5 are printed in red, and exactly 0.5 stays black. The
				// test uses the unrounded value, so 0.46 prints as 0.5 but is still red.
				if (wCoilSupply.WaterResults.FluidVelocity < 0.5)
				{
					row.Cells[1].Foreground = Brushes.Red;
				}
			}
			row.Cells.Add(new TableCell());
			if (!isWH)
			{
				row.Cells[2].Blocks.Add(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.FluidVelocity, 1, MidpointRounding.AwayFromZero).ToString())));
				row.Cells[2].TextAlignment = TextAlignment.Right;
				if (wCoilSupply.WaterResults.FluidVelocity < 0.5)
				{
					row.Cells[2].Foreground = Brushes.Red;
				}
			}
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repVelDimens"].ToString()))));
			row.Cells[3].Name = "repVelDimens";
			// Sketch heading row: sketch label, coil-code label and the coil nomenclature, set to
			// normal weight inside the demi-bold row.
			Table tabSketch = new Table
			{
				Margin = new Thickness(0.0, 5.0, 0.0, 0.0),
				FontFamily = fontFamily,
				FontSize = (double)fontSize,
				CellSpacing = 5.0
			};
			for (int k = 0; k < 3; k++)
			{
				tabSketch.Columns.Add(new TableColumn());
			}
			tabSketch.Columns[0].Width = new GridLength(110.0);
			tabSketch.Columns[1].Width = new GridLength(90.0);
			tabSketch.Columns[2].Width = new GridLength(450.0);
			tabSketch.RowGroups.Add(new TableRowGroup());
			tabSketch.RowGroups[0].Rows.Add(new TableRow());
			row = tabSketch.RowGroups[0].Rows[0];
			row.FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repSketch"].ToString()))));
			row.Cells[0].Name = "repSketch";
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repCoilCode"].ToString()))));
			row.Cells[1].Name = "repCoilCode";
			row.Cells.Add(new TableCell(new Paragraph(new Run(wCoilSupply.WaterResults.CoilNomenclature))));
			row.Cells[2].FontWeight = FontWeights.Normal;
			Paragraph pSketch = new Paragraph
			{
				Margin = new Thickness(0.0),
				TextAlignment = TextAlignment.Center
			};
			// The sketch is a Viewbox from KoiloKodasOutside placed inline in a centred paragraph.
			// The maximum size lets the Viewbox scale the drawing down to fit within 675 × 380
			// units.
			InlineUIContainer uiSketch = new InlineUIContainer();
			Viewbox vb = KoiloKodasOutside(wCoilSupply.WaterCoilDimensions.SketchCode);
			vb.MaxWidth = 675.0;
			vb.MaxHeight = 380.0;
			uiSketch.Child = vb;
			pSketch.Inlines.Add(uiSketch);
			// Technical features table: a heading row spanning all five columns, then rows that
			// pair a material or connection on the left with a property label, value and unit on
			// the right.
			Table tabTech = new Table
			{
				Margin = new Thickness(0.0),
				FontFamily = fontFamily,
				FontSize = (double)fontSize,
				CellSpacing = 5.0
			};
			for (int l = 0; l < 5; l++)
			{
				tabTech.Columns.Add(new TableColumn());
			}
			tabTech.Columns[0].Width = new GridLength(110.0);
			tabTech.Columns[1].Width = new GridLength(260.0);
			tabTech.Columns[2].Width = new GridLength(195.0);
			tabTech.Columns[3].Width = new GridLength(45.0);
			tabTech.Columns[4].Width = new GridLength(30.0);
			tabTech.RowGroups.Add(new TableRowGroup());
			tabTech.RowGroups[0].Rows.Add(new TableRow());
			row = tabTech.RowGroups[0].Rows[tabTech.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repTechnFeatures"].ToString()))));
			row.Cells[0].Name = "repTechnFeatures";
			row.Cells[0].ColumnSpan = 5;
			tabTech.RowGroups[0].Rows.Add(new TableRow());
			row = tabTech.RowGroups[0].Rows[tabTech.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repInlet"].ToString()))));
			row.Cells[0].Name = "repInlet";
			// Inlet and outlet are printed as the EN 10226 thread prefix followed by the
			// connection text from the coil dimensions.
			row.Cells.Add(new TableCell(new Paragraph(new Run("pipe thread EN10226 " + wCoilSupply.CoilDimensions.InletConnection))));
			row.Cells[1].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repWeight"].ToString()))));
			row.Cells[2].Name = "repWeight";
			// Coil weight and internal volume are rounded to one place.
			row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.CoilWeight, 1, MidpointRounding.AwayFromZero).ToString()))));
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells[3].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repWeightDimens"].ToString()))));
			row.Cells[4].Name = "repWeightDimens";
			tabTech.RowGroups[0].Rows.Add(new TableRow());
			row = tabTech.RowGroups[0].Rows[tabTech.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repOutlet"].ToString()))));
			row.Cells[0].Name = "repOutlet";
			row.Cells.Add(new TableCell(new Paragraph(new Run("pipe thread EN10226 " + wCoilSupply.CoilDimensions.OutletConnection))));
			row.Cells[1].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repIntVolume"].ToString()))));
			row.Cells[2].Name = "repIntVolume";
			row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(wCoilSupply.WaterResults.CoilInternalVolume, 1, MidpointRounding.AwayFromZero).ToString()))));
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells[3].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repIntVolumeDimens"].ToString()))));
			row.Cells[4].Name = "repIntVolumeDimens";
			tabTech.RowGroups[0].Rows.Add(new TableRow());
			row = tabTech.RowGroups[0].Rows[tabTech.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repTubesManifold"].ToString()))));
			row.Cells[0].Name = "repTubesManifold";
			row.Cells.Add(new TableCell(new Paragraph(new Run("Cu"))));
			row.Cells[1].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repExchSurface"].ToString()))));
			row.Cells[2].Name = "repExchSurface";
			row.Cells.Add(new TableCell(new Paragraph(new Run(Math.Round(wCoilSupply.WaterCoilDimensions.TotalSurfaceArea, 1, MidpointRounding.AwayFromZero).ToString()))));
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells[3].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repExchSurfaceDimens"].ToString()))));
			row.Cells[4].Name = "repExchSurfaceDimens";
			tabTech.RowGroups[0].Rows.Add(new TableRow());
			row = tabTech.RowGroups[0].Rows[tabTech.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repFines"].ToString()))));
			row.Cells[0].Name = "repFines";
			// A coil with zero fins per coil shows a dash instead of the Al fin material.
			if (wCoilSupply.WaterCoilDimensions.FinsNumberPerCoil == 0)
			{
				row.Cells.Add(new TableCell(new Paragraph(new Run("-"))));
			}
			else
			{
				row.Cells.Add(new TableCell(new Paragraph(new Run("Al"))));
			}
			row.Cells[1].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repMaxAllPress"].ToString()))));
			row.Cells[2].Name = "repMaxAllPress";
			row.Cells.Add(new TableCell(new Paragraph(new Run(wCoilSupply.UsageData.MaxAllowedPressure.ToString()))));
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells[3].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repMaxAllPressDimens"].ToString()))));
			row.Cells[4].Name = "repMaxAllPressDimens";
			tabTech.RowGroups[0].Rows.Add(new TableRow());
			row = tabTech.RowGroups[0].Rows[tabTech.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repFrame"].ToString()))));
			row.Cells[0].Name = "repFrame";
			row.Cells.Add(new TableCell(new Paragraph(new Run("FeZn"))));
			row.Cells[1].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repMinMaxTemp"].ToString()))));
			row.Cells[2].Name = "repMinMaxTemp";
			// Minimum and maximum allowed temperatures are printed unrounded as "min / max".
			row.Cells.Add(new TableCell(new Paragraph(new Run(wCoilSupply.UsageData.MinAllowedTemperature.ToString() + " / " + wCoilSupply.UsageData.MaxAllowedTemperature.ToString()))));
			row.Cells[3].TextAlignment = TextAlignment.Right;
			row.Cells[3].FontWeight = FontWeights.DemiBold;
			row.Cells.Add(new TableCell(new Paragraph(new Run("[°C]"))));
			tabTech.RowGroups[0].Rows.Add(new TableRow());
			row = tabTech.RowGroups[0].Rows[tabTech.RowGroups[0].Rows.Count - 1];
			row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repConnections2"].ToString()))));
			row.Cells[0].Name = "repConnections2";
			// Connections smaller than 2.5 print the brass label; 2.5 and above print the steel
			// label.
			if (wCoilSupply.WaterCoilDimensions.ConnectionSize < 2.5)
			{
				row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repBrass"].ToString()))));
				row.Cells[1].Name = "repBrass";
			}
			else
			{
				row.Cells.Add(new TableCell(new Paragraph(new Run(dParams["repSteel"].ToString()))));
				row.Cells[1].Name = "repSteel";
			}
			row.Cells[1].FontWeight = FontWeights.DemiBold;
			// Three separate rule paragraphs are needed because a Block can belong to only one
			// parent collection. Each draws only a 0.5-unit bottom border, and FontSize 1 keeps
			// the empty paragraph's line nearly zero height.
			Paragraph horLine = new Paragraph
			{
				Margin = new Thickness(0.0, 2.0, 0.0, 2.0),
				Padding = new Thickness(0.0),
				BorderThickness = new Thickness(0.0, 0.0, 0.0, 0.5),
				BorderBrush = Brushes.Black,
				FontSize = 1.0
			};
			Paragraph horLine1 = new Paragraph
			{
				Margin = new Thickness(0.0, 2.0, 0.0, 2.0),
				Padding = new Thickness(0.0),
				BorderThickness = new Thickness(0.0, 0.0, 0.0, 0.5),
				BorderBrush = Brushes.Black,
				FontSize = 1.0
			};
			Paragraph horLine2 = new Paragraph
			{
				Margin = new Thickness(0.0, 2.0, 0.0, 2.0),
				Padding = new Thickness(0.0),
				BorderThickness = new Thickness(0.0, 0.0, 0.0, 0.5),
				BorderBrush = Brushes.Black,
				FontSize = 1.0
			};
			// The order of these blocks is the report's reading order: parameters, rule,
			// performance, rule, sketch heading, sketch, rule, technical features.
			FlowDocument.Blocks.Add(tabParams);
			FlowDocument.Blocks.Add(horLine);
			FlowDocument.Blocks.Add(tabWater);
			FlowDocument.Blocks.Add(horLine1);
			FlowDocument.Blocks.Add(tabSketch);
			FlowDocument.Blocks.Add(pSketch);
			FlowDocument.Blocks.Add(horLine2);
			FlowDocument.Blocks.Add(tabTech);
			// The paginator is created only after all blocks are added, so it pages the complete
			// document. Writing it fills the in-memory XPS package.
			HeaderedFlowDocumentPaginator allPagesPag = new RalneTec.Classes_etc.HeaderedFlowDocumentPaginator(FlowDocument);
			xpsdrw.Write(allPagesPag);
			// rp holds the XPS document together with the paginator, the FlowDocument and this
			// window.
			rp = new Report(xpsd, allPagesPag, FlowDocument, this);
		}
	}
}
