/*
 * Turns a dash-separated coil nomenclature string into a bill-of-materials report shown in a
 * window. The constructor splits the string into geometry, size, circuit, fin pitch, case, inlet
 * and outlet fields. It cross-checks step and circuit counts against the distributor string, and
 * on a mismatch stores a message in errorMessage and returns early. MakeReport relies on the
 * fields the constructor fills: it computes tube, fin and weight figures, fills a
 * FactoryReportData with one section object per part group, and passes it to setDocument.
 * setDocument lays every non-null element out as a numbered row of a nine-column FlowDocument
 * table, writes it into an in-memory XPS package through a header-adding paginator, and wraps the
 * result in a Report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using System.Xml;
using CalcCoil;
using States = CalcCoil.States;

namespace RalneTec.Classes_etc
{
    class FactoryReport
    {
        /// <summary>
        /// Owner window taken by MakeReport and passed on to Report.
        /// </summary>
        public Window wnd;
        /// <summary>
        /// Assigned at the end of setDocument and shown by MakeReport; null until MakeReport has
        /// run.
        /// </summary>
        public Report factReport;
        FactoryReportData frData;

        #region Input fields
        /// <summary>
        /// The nomenclature split on '-'. Part 8 is never read here, but parts up to index 12 must
        /// exist or parsing throws IndexOutOfRangeException.
        /// </summary>
        readonly string[] nomenclatures;

        readonly string coilType;
        readonly string geomType;
        readonly string foilType;
        readonly int rowsNumber;
        readonly int finnedLength;
        readonly int finnedHeight;
        readonly int coilDepth;
        /// <summary>
        /// Circuit count per step in step order, with six slots; the slots are summed to check the
        /// distributor circuits.
        /// </summary>
        int[] konturuSkaicius;
        /// <summary>
        /// Parsed pitch divided by ten, or positive infinity when the field starts with 'X'.
        /// </summary>
        double finPitch;
        string korpusoTipas;
        readonly string inspSide;
        readonly bool freezSensor;

        /// <summary>
        /// Inlet designation per step, six slots; slots beyond the step count stay null.
        /// </summary>
        readonly string[] konkretusIejimai;
        readonly string[] konkretusIsejimai;

        /// <summary>
        /// Number of step slots filled while parsing the circuit part.
        /// </summary>
        readonly int stepuSkaicius;

        readonly int connectionLength;

        /// <summary>
        /// Distributor groups split on '_', or an empty array when none were given.
        /// </summary>
        string[] distributors;
        #endregion

        /// <summary>
        /// Empty after a full parse; otherwise the message of the check that stopped the
        /// constructor, leaving later fields unset, so callers check it before MakeReport.
        /// </summary>
        public string errorMessage;

        public FlowDocument FlowDocument;

        public FactoryReport(string nomenclature, States.RefrigerantStepsConfiguration sc, int connectLength, string distribs)
		{
            errorMessage = string.Empty;

            // Every later step indexes into these parts, so a nomenclature with fewer than
            // thirteen parts throws.
            nomenclatures = nomenclature.Split('-');

            coilType = nomenclatures[0];
            // A DX coil must come with distributors; this check runs before any other part is
            // parsed.
            if ( coilType == "DX" && distribs == string.Empty)
			{
                errorMessage = "DXams butina nurodyti paskirstytojus";
                return;
			}
            // The second part packs two geometry characters and one foil character, e.g. "G12"
            // gives geomType "G1" and foilType "2".
            geomType = nomenclatures[1].Substring(0, 2);
            foilType = nomenclatures[1].Substring(2, 1);
            // Only the first two characters are parsed as the row count; anything after them is
            // ignored.
            rowsNumber = int.Parse(nomenclatures[2].Substring(0, 2));
            finnedLength = int.Parse(nomenclatures[3]);
            finnedHeight = int.Parse(nomenclatures[4]);
            coilDepth = int.Parse(nomenclatures[5]);
            string cc = nomenclatures[6];
            konturuSkaicius = new int[6];
            string[] cc1 = cc.Split('_');
            int cc1_L = cc1.Length;
            int stepoKVelyk;
            int stepodefinition = 0;
            for (int i = 0; i < cc1_L; i++)
            {
                // The first character of each group is a digit telling how many consecutive steps
                // share the group's value, which lies between index 2 and the last character. A
                // group starting with 3 whose middle characters are 16 fills three slots with 16.
                // A non-digit first character gives -1 and adds no slots.
                stepoKVelyk = (int)Char.GetNumericValue(cc1[i][0]);
                for (int ii = 0; ii < stepoKVelyk; ii++)
                {
                    // More than six steps in total throws IndexOutOfRangeException here.
                    konturuSkaicius[stepodefinition] = int.Parse(cc1[i].Substring(2, (cc1[i].Length - 3)));
                    stepodefinition++;
                }
            }
            stepuSkaicius = stepodefinition;

            string finTarpas = nomenclatures[7];
            // For a field whose characters before the last one are 25, the pitch is 2.5.
            if (finTarpas[0] == 'X') finPitch = Double.PositiveInfinity;
            else finPitch = (double.Parse(finTarpas.Remove(finTarpas.Length - 1))) / 10;
            korpusoTipas = nomenclatures[9];
            inspSide = nomenclatures[10];
            // Only the exact part "FS" turns the freeze sensor on.
            freezSensor = (nomenclatures[11] == "FS") ? true : false;
            // Every 'R' is removed, then the part is split at '/' into the inlet list and the
            // outlet list; without a '/' the [1] access throws.
            string konkr = nomenclatures[12].Replace("R", "");
            string konkrIn = konkr.Split('/')[0];
            string konkrOut = konkr.Split('/')[1];
            string[] konkrIn1 = konkrIn.Split('_');
            string[] konkrOut1 = konkrOut.Split('_');
            int konkrIn1_L = konkrIn1.Length;
            int konkrOut1_L = konkrOut1.Length;
            konkretusIejimai = new string[6];
            konkretusIsejimai = new string[6];
            stepodefinition = 0;
            for (int i = 0; i < konkrIn1_L; i++)
            {
                stepoKVelyk = (int)Char.GetNumericValue(konkrIn1[i][0]);
                for (int ii = 0; ii < stepoKVelyk; ii++)
                {
                    // Same count-digit grouping as the circuit part, but the designation keeps
                    // everything from index 2 to the end.
                    konkretusIejimai[stepodefinition] = konkrIn1[i].Substring(2, (konkrIn1[i].Length) - 2);
                    stepodefinition++;
                }
            }
            // A step-count mismatch stops parsing only for CD and DX coils; other types keep the
            // list as parsed.
            if (stepodefinition != stepuSkaicius)
            {
                if (coilType == "CD" || coilType == "DX")
				{
                    errorMessage = "Nesutampa stepu skaicius nurodytas prie konturu skaiciaus ir prie iejimu";
                    return;
				}
            }
            stepodefinition = 0;
            for (int i = 0; i < konkrOut1_L; i++)
            {
                stepoKVelyk = (int)Char.GetNumericValue(konkrOut1[i][0]);
                for (int ii = 0; ii < stepoKVelyk; ii++)
                {
                    konkretusIsejimai[stepodefinition] = konkrOut1[i].Substring(2, (konkrOut1[i].Length) - 2);
                    stepodefinition++;
                }
            }
            if (stepodefinition != stepuSkaicius)
            {
                if (coilType == "CD" || coilType == "DX")
                {
                    errorMessage = "Nesutampa stepu skaicius nurodytas prie konturu skaiciaus ir prie isejimu";
                    return;
                }
            }

			connectionLength = connectLength;

			// Reaching here with an empty string is only possible for non-DX coils, because of the
			// check at the top.
			if(distribs != string.Empty)
			{
                distributors = distribs.Split('_');
                int distributorsSum = 0;
				int distributorCircuits = 0;
                for (int i = 0; i < distributors.Length; i++)
                {
                    // Each group starts with its count digit and has the circuits per distributor
                    // as its third '-' part; a group with count 2 and third part 8 adds 2 to
                    // distributorsSum and 16 to distributorCircuits.
                    stepoKVelyk = (int)Char.GetNumericValue(distributors[i][0]);
                    distributorsSum += stepoKVelyk;
                    distributorCircuits += stepoKVelyk * int.Parse(distributors[i].Split('-')[2]);
                }
                // The distributors must cover exactly the nomenclature's steps, and their circuits
                // must add up to the sum of konturuSkaicius.
                if (distributorsSum != stepuSkaicius)
				{
                    errorMessage = "Nesutampa stepu skaicius nurodytas nomenklaturoje ir paskirstytoje";
                    return;
				}
                if (konturuSkaicius.Sum() != distributorCircuits)
				{
                    errorMessage = "Nesutampa konturu skaicius nurodytas nomenklaturoje ir paskirstytoje";
                    return;
                }
            }
            else
			{
                // Lets later code iterate distributors without a null check.
                distributors = new string[0];
            }
            
        }

        /// <summary>
        /// Builds the section objects from the parsed fields, lays them out in setDocument and
        /// shows the result.
        /// </summary>
        public void MakeReport(Window wnd)
        {
            this.wnd = wnd;
            // Korpusas
            frData = new FactoryReportData();
            frData.korpusas = new Korpusas(geomType, korpusoTipas, coilDepth, finnedLength, finnedHeight, rowsNumber);


            // Korys
            double korio_foliumlagiuSvoris = Math.Round(1.12 * (Math.Ceiling((25 + finnedLength + 10 + 26) * 1.015)) / 1000 * rowsNumber * finnedHeight / 30, 2, MidpointRounding.AwayFromZero);
            // Tube length adds fixed allowances of 25, 10 and 26 to the finned length, scales by
            // 1.015 and rounds up: a finned length of 1000 gives ceil(1061 × 1.015) = 1077 mm.
            // korio_foliumlagiuSvoris uses the same length; with 2 rows and height 600 it is 1.12
            // × 1077 / 1000 × 2 × 600 / 30 = 48.2496, rounded to 48.25.
            int korio_vamzdelis = (int)Math.Ceiling((25 + finnedLength + 10 + 26) * 1.015);
            string vamzdelioIlgis = "Vamzdelio ilgis: " + korio_vamzdelis + " mm";
            int korio_foliumuSkaicius = 0;
            double foliumuSvoris = 0;
            double finsThickness = 0;
            // With foil type "X" the fin count, fin weight and thickness all stay 0, so the sheet
            // weight below is 0 too.
            if (foilType != "X")
            {
                // Fin count is the finned length over the pitch, floored, minus one: 1000 at 2.5
                // gives 399. With an infinite pitch the quotient is 0 and the count is -1.
                korio_foliumuSkaicius = (int)(Math.Floor(finnedLength / finPitch) - 1);
                foliumuSvoris = finnedHeight * 27.56833333333333 * rowsNumber * korio_foliumuSkaicius * 0.000001;
                // foilType must be a digit string here because it is parsed as an int; any
                // geometry other than G1 is passed as G2.
                finsThickness = CommonCoilCalculation.FinsAlThickness((geomType == "G1") ? States.GeometryType.G1 : States.GeometryType.G2, finPitch, int.Parse(foilType), false);
            }
            // Rounded to two decimals with midpoints away from zero.
            double korio_plieninesSkardos_svoris = Math.Round(1.05 * foliumuSvoris * finsThickness * 0.001 * 2720, 2, MidpointRounding.AwayFromZero);
            string plokStkMatoma1 = "Plokštelių sk.: " + korio_foliumuSkaicius.ToString() + "; atstumas tarp pl.: " + finPitch.ToString() + " mm";
            frData.korys = new Korys(coilType, geomType, foilType, finsThickness, korio_foliumlagiuSvoris, korio_plieninesSkardos_svoris, vamzdelioIlgis, plokStkMatoma1);

            // Pajungimas In/Out
            int koiloSparnas = (korpusoTipas == "C40" || korpusoTipas == "CWT" || korpusoTipas == "CDE") ? 40 : int.Parse(korpusoTipas.Substring(1));
            // The flange is 40 for C40, CWT and CDE, otherwise the number after the first
            // character, so C30 gives 30. The inlet section then gets 600 + 2 × 30 = 660 for a
            // finned height of 600. A case type with no number there throws FormatException.
            frData.pajungimasIn = new PajungimasIn(coilType, distributors, finnedHeight + 2*koiloSparnas, konkretusIejimai, geomType);
            frData.pajungimasIs = new PajungimasIs(coilType,  konkretusIsejimai , geomType);

            // Papildomai
            frData.papildomai = new Papildomai(korpusoTipas, freezSensor);

            // setDocument assigns factReport, so it must run before Show.
            setDocument(frData);
            factReport.Show();
                    
        }        

        #region Make flow document
        /// <summary>
        /// Reads the report settings, lays all five sections out in one table of an A4-sized
        /// FlowDocument, renders that to an XPS package in memory and creates the Report.
        /// </summary>
        private void setDocument(FactoryReportData frData)
        {
            // Reading settings
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, FileAccess.Read, FileShare.None);
            // settings.xml beside the executable is opened without sharing and must contain
            // root/report/name/value; a missing element makes the indexer chain return null and
            // the InnerText access throw.
            string content = new StreamReader(fs).ReadToEnd();
            fs.Close();
            XmlDocument settings = new XmlDocument();
            settings.LoadXml(content);
			XmlNode rName = settings["root"]["report"]["name"]["value"];

			//Takes computer username if none is set
			//Needed to see real user in report
			if (string.IsNullOrWhiteSpace(rName.InnerText))
			{
				// Only the loaded XmlDocument changes; settings.xml itself is not rewritten here.
				rName.InnerText = Environment.UserName;
			}

			XmlNode rNotes = settings["root"]["report"]["notes"]["value"];
            XmlNode rRemarks = settings["root"]["report"]["offer"]["value"];
            XmlNode rReference = settings["root"]["report"]["reference"]["value"];
            // End of reading settings
            
            int rowCounter = 1;

            ResourceDictionary microsoftSpecific = Application.Current.Resources.MergedDictionaries[2];

            // Create FlowDocument
            FlowDocument = new FlowDocument()
			{ //210mm = 793.7007874015748px, 297mm = 1122.51968503937px
                PageWidth = 793.7007874015748,
                PageHeight = 1122.51968503937
            };
			// A column as wide as the page keeps the content in one column rather than
			// FlowDocument's default multi-column layout.
			FlowDocument.ColumnWidth = FlowDocument.PageWidth;
			// Padding uses the same device-independent pixels (96 per inch) as the page size.
			FlowDocument.PagePadding = new Thickness(67.2, 78.2, 67.2, 47);

			FontFamily fontFamily = new FontFamily("Calibri, Times New Roman");
			int fontSize = 12;


            // Headline
            FlowDocument.TextAlignment = TextAlignment.Center;

            // Create a simple table
            Table table = new Table()
            {
                Margin = new Thickness(0, 7, 0, 0),
                FontFamily = fontFamily,
                FontSize = fontSize,
                CellSpacing = 5
            };
            //A4 210 x 297 mm

            // Create 9 columns and add them to the table's Columns collection.
            for (int i = 0; i < 9; i++)
            {
                // Column 0 holds the section label cells; the other eight take the eight cells
                // each element row adds.
                table.Columns.Add(new TableColumn());
            }
            table.Columns[0].Width = new GridLength(75);
            table.Columns[1].Width = new GridLength(25);
            table.Columns[2].Width = new GridLength(170);
            table.Columns[3].Width = new GridLength(260);
            table.Columns[4].Width = new GridLength(100);
            table.Columns[5].Width = new GridLength(45);
            table.Columns[6].Width = new GridLength(35);
            table.Columns[7].Width = new GridLength(75);
            table.Columns[8].Width = new GridLength(140);


            // Create and add a row group to the Rows collection.
            table.RowGroups.Add(new TableRowGroup());
            // First row with row headers
            table.RowGroups[0].Rows.Add(new TableRow());
            // Row 0 is this header, so data rows start at index 1 and rowCounter serves both as
            // the printed row number and as the index of the next row.
            TableRow thisTR = table.RowGroups[0].Rows[0];

            // RowGroup - for page breaking
            thisTR.Cells.Add(new TableCell(new Paragraph(new Run("Grupė"))));
            thisTR.Cells[0].FontWeight = FontWeights.DemiBold;
            thisTR.Cells.Add(new TableCell(new Paragraph(new Run("Nr."))));
            thisTR.Cells.Add(new TableCell(new Paragraph(new Run("Pavadinimas"))));
            thisTR.Cells.Add(new TableCell(new Paragraph(new Run("Apibūdinimas"))));
            thisTR.Cells.Add(new TableCell(new Paragraph(new Run("Medžiaga"))));
            thisTR.Cells.Add(new TableCell(new Paragraph(new Run("Matmuo"))));
            thisTR.Cells.Add(new TableCell(new Paragraph(new Run("Kiekis"))));
            thisTR.Cells.Add(new TableCell(new Paragraph(new Run("Buh. kodas"))));
            thisTR.Cells.Add(new TableCell(new Paragraph(new Run("Matmuo gamybai"))));
            FlowDocument.TextAlignment = TextAlignment.Left;

            // Add every row
            foreach (elementas eleLine in frData.korpusas)
            {
                // The section is enumerated over its raw element array, so empty slots are skipped
                // here and get no number.
                if (eleLine != null)
                {
                    table.RowGroups[0].Rows.Add(new TableRow());
                    // The new row is the last one, and its index equals rowCounter because of the
                    // header row.
                    TableRow thisTRs = table.RowGroups[0].Rows[rowCounter];

                    // Eight cells only; column 0 of this row is taken by the section label cell
                    // spanning the section.
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(rowCounter.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.pavadinimas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.apibudinimas))));
                    // Underscores in material enum names are shown as spaces.
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.medziaga.ToString().Replace("_", " ")))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.matmuo.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.kiekis.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.buhKodas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.matmuoGamybai))));

                    rowCounter++;
                }
            }
            // Add vertical headline
            table.RowGroups[0].Rows[rowCounter - frData.korpusas.Count].Cells.Insert(0, new TableCell(new Paragraph(new Run("Korpusas"))));
            // After the loop the section's first row is rowCounter minus its non-null count: with
            // the header and three case rows, rowCounter is 4 and the label goes into row 1. The
            // label spans every row of the section.
            table.RowGroups[0].Rows[rowCounter - frData.korpusas.Count].Cells[0].RowSpan = frData.korpusas.Count;
            table.RowGroups[0].Rows[rowCounter - frData.korpusas.Count].Cells[0].FontWeight = FontWeights.DemiBold;

            // Add every row
            foreach (elementas eleLine in frData.korys)
            {
                // Same row layout as the case section.
                if (eleLine != null)
                {
                    table.RowGroups[0].Rows.Add(new TableRow());
                    TableRow thisTRs = table.RowGroups[0].Rows[rowCounter];

                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(rowCounter.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.pavadinimas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.apibudinimas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.medziaga.ToString().Replace("_", " ")))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.matmuo.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.kiekis.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.buhKodas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.matmuoGamybai))));

                    rowCounter++;
                }

            }
            // Add vertical headline
            table.RowGroups[0].Rows[rowCounter - frData.korys.Count].Cells.Insert(0, new TableCell(new Paragraph(new Run("Korys"))));
            // Count must equal the rows just added, otherwise the label lands in a row of another
            // section.
            table.RowGroups[0].Rows[rowCounter - frData.korys.Count].Cells[0].RowSpan = frData.korys.Count;
            table.RowGroups[0].Rows[rowCounter - frData.korys.Count].Cells[0].FontWeight = FontWeights.DemiBold;

            // Add every row
            foreach (elementas eleLine in frData.pajungimasIn)
            {
                if (eleLine != null)
                {
                    table.RowGroups[0].Rows.Add(new TableRow());
                    TableRow thisTRs = table.RowGroups[0].Rows[rowCounter];

                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(rowCounter.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.pavadinimas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.apibudinimas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.medziaga.ToString().Replace("_", " ")))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.matmuo.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.kiekis.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.buhKodas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.matmuoGamybai))));

                    rowCounter++;
                }

            }
            // Add vertical headline
            table.RowGroups[0].Rows[rowCounter - frData.pajungimasIn.Count].Cells.Insert(0, new TableCell(new Paragraph(new Run("Pajungimas įėjime"))));
            // Inlet label, placed with the same arithmetic.
            table.RowGroups[0].Rows[rowCounter - frData.pajungimasIn.Count].Cells[0].RowSpan = frData.pajungimasIn.Count;
            table.RowGroups[0].Rows[rowCounter - frData.pajungimasIn.Count].Cells[0].FontWeight = FontWeights.DemiBold;

            // Add every row
            foreach (elementas eleLine in frData.pajungimasIs)
            {
                if (eleLine != null)
                {
                    table.RowGroups[0].Rows.Add(new TableRow());
                    TableRow thisTRs = table.RowGroups[0].Rows[rowCounter];

                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(rowCounter.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.pavadinimas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.apibudinimas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.medziaga.ToString().Replace("_", " ")))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.matmuo.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.kiekis.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.buhKodas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.matmuoGamybai))));

                    rowCounter++;
                }

            }
            // Add vertical headline
            table.RowGroups[0].Rows[rowCounter - frData.pajungimasIs.Count].Cells.Insert(0, new TableCell(new Paragraph(new Run("Pajungimas išėjime"))));
            // Outlet label, placed with the same arithmetic.
            table.RowGroups[0].Rows[rowCounter - frData.pajungimasIs.Count].Cells[0].RowSpan = frData.pajungimasIs.Count;
            table.RowGroups[0].Rows[rowCounter - frData.pajungimasIs.Count].Cells[0].FontWeight = FontWeights.DemiBold;

            // Add every row
            foreach (elementas eleLine in frData.papildomai)
            {
                if (eleLine != null)
                {
                    table.RowGroups[0].Rows.Add(new TableRow());
                    TableRow thisTRs = table.RowGroups[0].Rows[rowCounter];

                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(rowCounter.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.pavadinimas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.apibudinimas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.medziaga.ToString().Replace("_", " ")))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.matmuo.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.kiekis.ToString()))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.buhKodas))));
                    thisTRs.Cells.Add(new TableCell(new Paragraph(new Run(eleLine.matmuoGamybai))));

                    rowCounter++;
                }

            }
            // Add vertical headline
            if (frData.papildomai.Count > 0)
            {
                // This section may be empty; with Count 0 the index would equal the row count and
                // point past the last row, hence the guard.
                table.RowGroups[0].Rows[rowCounter - frData.papildomai.Count].Cells.Insert(0, new TableCell(new Paragraph(new Run("Papildomai"))));
                table.RowGroups[0].Rows[rowCounter - frData.papildomai.Count].Cells[0].RowSpan = frData.papildomai.Count;
                table.RowGroups[0].Rows[rowCounter - frData.papildomai.Count].Cells[0].FontWeight = FontWeights.DemiBold;
            }

            FlowDocument.Blocks.Add(table);

            // Preview content
            var pkgStream = new MemoryStream();

            // The package lives only in this MemoryStream; nothing is written to disk.
            Package package = Package.Open(pkgStream, FileMode.Create, FileAccess.ReadWrite);
            var uiArtifacts_pack = new Uri("pack://InMemoryDocument.xps");

            // Remove package if exists
            try
            {
                // PackageStore.AddPackage rejects a URI that is already registered, so a package
                // left from an earlier report is removed first, letting this method run more than
                // once.
                PackageStore.RemovePackage(uiArtifacts_pack);
            }
            catch (Exception)
            {
                throw;
            }
           

            PackageStore.AddPackage(uiArtifacts_pack, package);

            // The XpsDocument finds its package through the URI registered just above, so
            // registration must come first.
            XpsDocument xpsDoc = new XpsDocument(package, CompressionOption.Fast, uiArtifacts_pack.AbsoluteUri);
			var xpsWriter = XpsDocument.CreateXpsDocumentWriter(xpsDoc);

			//Paginator with page header for Report
			DocumentPaginator factPaginator = new HeaderedFlowDocumentPaginator(FlowDocument);
            // Paginates the FlowDocument into the package; the paginator and the document also go
            // to Report with the XPS document.
            xpsWriter.Write(factPaginator);

            // End of setting FlowDocument

            factReport = new Report(xpsDoc, factPaginator, FlowDocument, wnd);

        }
        #endregion
    }
    /// <summary>
    /// One bill-of-materials row: the seven values setDocument writes after the row number.
    /// </summary>
    class elementas
    {
        public string pavadinimas;
        public string apibudinimas;
        public Medziaga medziaga;
        public Matmuo matmuo;
        public double kiekis;
        public string buhKodas;
        public string matmuoGamybai;

        /// <summary>
        /// Copies the arguments one to one, with no checks.
        /// </summary>
        public elementas(string pavad, string apibud, Medziaga medz, Matmuo matm, double kiek, string buhaltKodas, string matmGam)
        {
            pavadinimas = pavad;
            apibudinimas = apibud;
            medziaga = medz;
            matmuo = matm;
            kiekis = kiek;
            buhKodas = buhaltKodas;
            matmuoGamybai = matmGam;
        }
    }
    /// <summary>
    /// Builds the case panel rows and keeps them in a four-slot array whose last slot is null when
    /// no divider is needed.
    /// </summary>
    class Korpusas : IEnumerator, IEnumerable
    {
        elementas[] elementList;
        public elementas skydasVirsApac;
        public elementas skydasKaire;
        public elementas skydasDesine;
        public elementas pertvara;

        /// <summary>
        /// Cursor for MoveNext and Current, starting before the first slot.
        /// </summary>
        int position = -1;

        public Korpusas(string geomType, string caseType, int depth, int finLength, int finHeight, int rowsNumber)
        {
            StringBuilder sbSkydas = new StringBuilder(); // Warehouse code builder

            // First element: Bottom and top panels

            // Begin of building code
            sbSkydas.Append("CK").Append("_");
            // Top/bottom panel code is CK_S_{side}_{depth}_{finLength}_C1_01: a C30 case 400 deep
            // with finned length 1000 gives CK_S_1_400_1000_C1_01.
            sbSkydas.Append("S").Append("_");
            string sideWallSize;
            // C20 maps to 2, C30 to 1, C40, CWT and CDE to 3, any other case type to 5.
            if (caseType == "C20") sideWallSize = "2";
            else if (caseType == "C30") sideWallSize = "1";
            else if (caseType == "C40" || caseType == "CWT" || caseType == "CDE") sideWallSize = "3";
            else sideWallSize = "5"; // Lankstus
            sbSkydas.Append(sideWallSize).Append("_");
            sbSkydas.Append(depth).Append("_");
            sbSkydas.Append(finLength).Append("_");
            sbSkydas.Append("C1").Append("_");
            sbSkydas.Append("01");

            // Every panel gets this same fixed accounting code.
            string bku_kodas = "?buhkodas"; // Assign buh code

            // Top and bottom share one row with quantity 2.
            skydasVirsApac = new elementas(sbSkydas.ToString(), "SKARDA CINKUOTA 1.5x1250x2500", Medziaga.Cinkuota_skarda, Matmuo.vnt, 2, bku_kodas, string.Empty); // Assign an element

            // Second element: Left panel

            // Begin of building code
            sbSkydas.Clear().Append("CK").Append("_");
            // Left panel code is CK_{38 for G1, else
            // 12}_{side}_{depth}_B1_{finHeight}_02({rows}R): a G2 coil in a C30 case, depth 400,
            // height 600, 4 rows gives CK_12_1_400_B1_600_02(4R).
            string sideLenght;
            if (geomType == "G1") sideLenght = "38"; //if G1 - "38" "12"
            else sideLenght = "12";
            sbSkydas.Append(sideLenght).Append("_");
            sbSkydas.Append(sideWallSize).Append("_");
            sbSkydas.Append(depth).Append("_");
            sbSkydas.Append("B1").Append("_");
            sbSkydas.Append(finHeight).Append("_");
            sbSkydas.Append("02");
            sbSkydas.Append("(" + rowsNumber.ToString() + "R)");
            bku_kodas = "?buhkodas"; // Assign buh code

            skydasKaire = new elementas(sbSkydas.ToString(), "SKARDA CINKUOTA 1.5x1250x2500", Medziaga.Cinkuota_skarda, Matmuo.vnt, 1, bku_kodas, string.Empty);

            // Third element: Right panel
            sbSkydas.Replace("_02(", "_03(");

            // The right panel reuses the left panel code with its "_02(" marker changed to "_03(".
            bku_kodas = "?buhkodas"; // Assign buh code

            skydasDesine = new elementas(sbSkydas.ToString(), "SKARDA CINKUOTA 1.5x1250x2500", Medziaga.Cinkuota_skarda, Matmuo.vnt, 1, bku_kodas, string.Empty);

            // Fourth element: Divider

            // Begin of building code
            sbSkydas.Replace("_03(", "_04(");
            // Derived from the right panel code, so this Replace depends on the one before it.
            bku_kodas = "?buhkodas"; // Assign buh code

            // A divider exists only when height or length reaches 1500; otherwise pertvara stays
            // null.
            if (finHeight >= 1500 || finLength >= 1500)
            {
                pertvara = new elementas(sbSkydas.ToString(), "SKARDA CINKUOTA 1.5x1250x2500", Medziaga.Cinkuota_skarda, Matmuo.vnt, 1, bku_kodas, string.Empty);
                // Two dividers when height reaches 1500, or when length does on a single-row coil:
                // height 600 and length 1600 give 1 with 2 rows but 2 with 1 row.
                if (finHeight >= 1500 || (finLength >= 1500 && rowsNumber == 1))
                {
                    pertvara.kiekis = 2;

                }
            }

            // This order is the row order of the case section in the report.
            elementList = new elementas[] { skydasVirsApac, skydasKaire, skydasDesine, pertvara };
        }

        /// <summary>
        /// Counts non-null slots, so 3 without a divider and 4 with one; setDocument uses it to
        /// find the section's first row.
        /// </summary>
        public int Count
        {
            get { // Returns count of nonempty elements
                return (
                from x in elementList where x != null select x
                ).Count();
            }

        }
        public object Current
        {
            // Returns the slot as it is, null included.
            get { return elementList[position]; }
        }

        public bool MoveNext()
        {
            position++;
            // Steps over all four slots, empty ones too.
            return (position < elementList.Length);
        }

        public void Reset()
        {
            position = 0;
        }

        /// <summary>
        /// foreach gets the array's own enumerator, which ignores position, so every loop starts at
        /// the first slot and sees null slots.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return elementList.GetEnumerator();
        }
    }
}
