using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Xml;
using RalneTec.Classes_etc;
using CalcCoil;
using CalcCoil.Dimensions;
using CircuitsSolver;

// The coil windows merge this window's report into theirs by text, expecting the prefix "aca" for
// this assembly's elements (the drawn tube holes) in the opening tag that XamlWriter writes.
[assembly: XmlnsPrefix("clr-namespace:RalneTec;assembly=AlmeTix", "aca")]

namespace RalneTec
{
    /// <summary>
    /// Circuiting tool: the user builds a coil's water circuits hole by hole on the tube grid
    /// (TubeHole, CircuitingCanvas), with undo and redo (OperationBuffer), or lets CircSolver fill
    /// it, and makes its report. Opened by a coil window with that coil's data, or standalone from
    /// the start window with its own inputs.
    /// </summary>
    public partial class CircuitingTool : Elysium.Controls.Window
    {
        /// <summary>The circuiting report; null until the user makes one.</summary>
        public FlowDocument FlowDocument;

        public OperationBuffer buferis = new OperationBuffer();

        public int RowsNumber { get; private set; }
        public int TubesPerHeight { get; private set; }
        public int TotalCircuits { get; private set; }
        /// <summary>Tubes in each circuit, as the solver splits them.</summary>
        public int[] TubesPerCircuits { get; private set; }

        public double totalCounterRate { get; set; }

        int tubesPerCircuit, completedCircuits, tubesRemaining, longHairpines, shortHairpines, longBends, shortBends;
        double counterFlowRate;

        /// <summary>Tubes of the circuit being drawn.</summary>
        public int TubesPerCircuit
        {
            get { return tubesPerCircuit; }
            set { tubesPerCircuit = value; tubesPerCircuitText.Text = value.ToString(); }
        }
        public int CompletedCircuits
        {
            get { return completedCircuits; }
            set { completedCircuits = value; completedCircuitsText.Text = value + " / " + TotalCircuits; }
        }
        public int TubesRemaining
        {
            get { return tubesRemaining; }
            set { tubesRemaining = value; tubesRemainingText.Text = value.ToString(); }
        }
        /// <summary>Mean counter-flow score of the links made, -100 to 100.</summary>
        public double CounterFlowRate
        {
            get { return counterFlowRate; }
            set { counterFlowRate = value; counterFlowRateText.Text = Math.Round(value, 1).ToString(); }
        }
        public int LongHairpines
        {
            get { return longHairpines; }
            set { longHairpines = value; longHairpinsText.Text = value.ToString(); }
        }
        public int ShortHairpines
        {
            get { return shortHairpines; }
            set { shortHairpines = value; shortHairpinsText.Text = value.ToString(); }
        }
        public int LongBends
        {
            get { return longBends; }
            set { longBends = value; longBendsText.Text = value.ToString(); }
        }
        public int ShortBends
        {
            get { return shortBends; }
            set { shortBends = value; shortBendsText.Text = value.ToString(); }
        }

        readonly bool standalone;
        readonly string coilNomenclature = "", accountingCode = "", driveWorksXml = "";
        readonly bool forFullReport;
        /// <summary>The coil's manifold; handed over by the water coil windows, null from the others.</summary>
        readonly ManifoldDimensions manifold;
        /// <summary>Set once the inputs are filled, so that their change events draw the grid.</summary>
        bool ready;
        CancellationTokenSource solving;
        Report rp;

        /// <summary>Standalone, from the start window: the user types tubes and rows and picks circuits and side.</summary>
        public CircuitingTool()
        {
            InitializeComponent();
            standalone = true;
            DriveWorksBtn.Visibility = Visibility.Collapsed;
            ready = true;
            inspSide.SelectedIndex = 0;
        }

        /// <summary>From a coil window, with that coil's data; forFullReport keeps the report for the caller's full report.</summary>
        public CircuitingTool(int rowsNumber, int tubesNumberPerHeight, int circuitsNumber, int inspectionSide, string coilNomenclature,
            string accountingCode, bool forFullReport, ManifoldDimensions manifold, string driveWorksXml)
        {
            InitializeComponent();
            this.coilNomenclature = coilNomenclature ?? "";
            this.accountingCode = accountingCode ?? "";
            this.forFullReport = forFullReport;
            this.manifold = manifold;
            this.driveWorksXml = driveWorksXml ?? "";

            NewBtn.Visibility = OpenBtn.Visibility = SaveBtn.Visibility = Visibility.Collapsed;
            if (string.IsNullOrEmpty(this.driveWorksXml))
                DriveWorksBtn.Visibility = Visibility.Collapsed;
            coilText.Text = this.coilNomenclature + Environment.NewLine + this.accountingCode;

            tubesValue.Text = tubesNumberPerHeight.ToString();
            rowsValue.Text = rowsNumber.ToString();
            circuitsValue.ItemsSource = new List<int> { circuitsNumber };
            circuitsValue.SelectedIndex = 0;
            inspSide.SelectedIndex = inspectionSide;
            tubesValue.IsEnabled = rowsValue.IsEnabled = circuitsValue.IsEnabled = inspSide.IsEnabled = false;
            ready = true;
            DrawCircuiting();
        }

        /// <summary>
        /// Takes the inputs and lays out an empty tube grid with every counter at its start.
        /// Nothing is drawn while tubes, rows or circuits are missing.
        /// </summary>
        private void DrawCircuiting()
        {
            int rows, tubes;
            scrollCanvas.Content = null;
            if (!int.TryParse(rowsValue.Text, out rows) || !int.TryParse(tubesValue.Text, out tubes) || rows < 1 || tubes < 1
                || !(circuitsValue.SelectedItem is int) || inspSide.SelectedIndex < 0)
                return;

            RowsNumber = rows;
            TubesPerHeight = tubes;
            TotalCircuits = (int)circuitsValue.SelectedItem;
            TubesPerCircuits = CommonCoilCalculation.TubesPerCircuits(CommonCoilCalculation.HydraulicWaterCircuits(RowsNumber, TubesPerHeight), TotalCircuits, RowsNumber);

            buferis = new OperationBuffer();
            CompletedCircuits = 0;
            TubesPerCircuit = TubesPerCircuits[0];
            TubesRemaining = TubesPerCircuit;
            totalCounterRate = 0;
            CounterFlowRate = 0;
            LongHairpines = ShortHairpines = LongBends = ShortBends = 0;
            scrollCanvas.Content = new CircuitingCanvas(TubesPerHeight, RowsNumber, inspSide.SelectedIndex).drawCanvas();
        }

        /// <summary>Standalone: the circuit counts that tubes x rows allow fill the circuits list.</summary>
        private void CoilSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!ready || !standalone)
                return;
            int rows, tubes;
            if (int.TryParse(rowsValue.Text, out rows) && int.TryParse(tubesValue.Text, out tubes) && rows > 0 && tubes > 0)
                circuitsValue.ItemsSource = CommonCoilCalculation.HydraulicWaterCircuits(rows, tubes).TotalCircuits;
            else
                circuitsValue.ItemsSource = new List<int>();
            circuitsValue.SelectedIndex = circuitsValue.Items.Count > 0 ? 0 : -1;
            DrawCircuiting();
        }

        private void Circuiting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ready && standalone)
                DrawCircuiting();
        }

        private void Undo_Click(object sender, RoutedEventArgs e)
        {
            buferis.Undo();
        }

        private void Redo_Click(object sender, RoutedEventArgs e)
        {
            buferis.Redo();
        }

        /// <summary>
        /// Solves the layout with CircSolver (inspection side IS1 only; stopped after 30 s with the
        /// best layout found by then) and places it on a fresh grid, clicking the holes in circuit
        /// and tube order, so that the counters and the undo history are the same as for a layout
        /// drawn by hand.
        /// </summary>
        private async void Auto_Click(object sender, RoutedEventArgs e)
        {
            if (scrollCanvas.Content == null)
                return;
            if (inspSide.SelectedIndex != 0)
            {
                ShowMessage("Automatic circuiting is solved for inspection side IS1 only.");
                return;
            }

            CircSolver solver = new CircSolver(RowsNumber, TubesPerHeight, TotalCircuits, 0);
            solving = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            AutoBtn.IsEnabled = false;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                CancellationToken token = solving.Token;
                await Task.Run(() => solver.Solve(token));
            }
            finally
            {
                Mouse.OverrideCursor = null;
                AutoBtn.IsEnabled = true;
            }
            if (!IsLoaded)
                return;
            if (solver.GerosMatricos.Count == 0)
            {
                ShowMessage("No circuiting was found for " + RowsNumber + " rows, " + TubesPerHeight + " tubes and " + TotalCircuits + " circuits.");
                return;
            }

            DrawCircuiting();
            // The links are drawn from the holes' laid-out positions.
            scrollCanvas.UpdateLayout();
            TubeHole[] holes = ((Canvas)scrollCanvas.Content).Children.OfType<TubeHole>().ToArray();
            foreach (CoilTube tube in solver.GerosMatricos[0].Cast<CoilTube>().Where(t => t.c > 0).OrderBy(t => t.c).ThenBy(t => t.p))
            {
                TubeHole hole = holes.First(h => h.Xpos == tube.x + 1 && h.Ypos == tube.y + 1);
                hole.tubeHoleGrid.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) { RoutedEvent = MouseLeftButtonDownEvent });
            }
        }

        /// <summary>Tells whether the standard circuitings database holds this rows x tubes x circuits layout.</summary>
        private void Check_Click(object sender, RoutedEventArgs e)
        {
            if (scrollCanvas.Content == null)
                return;
            string name = RowsNumber + "R" + TubesPerHeight + "T" + TotalCircuits + "C";
            ShowMessage(GlobVar.circuitingExists(RowsNumber, TubesPerHeight, TotalCircuits)
                ? "A standard circuiting " + name + " exists."
                : "There is no standard circuiting " + name + ".");
        }

        /// <summary>
        /// Makes the A4 circuiting report. For a full report it is kept for the calling coil
        /// window, which merges it into its own, and the tool closes; otherwise it opens in the
        /// report window, whose Details button opens CircReportDetails for this window.
        /// </summary>
        private void Report_Click(object sender, RoutedEventArgs e)
        {
            if (scrollCanvas.Content == null)
                return;
            FlowDocument = MakeReport();

            if (forFullReport)
            {
                Close();
                return;
            }

            Package package = Package.Open(new MemoryStream(), FileMode.Create, FileAccess.ReadWrite);
            Uri packageUri = new Uri("pack://InMemoryDocument.xps");
            // PackageStore takes a URI only once, so the package of an earlier report goes first.
            PackageStore.RemovePackage(packageUri);
            PackageStore.AddPackage(packageUri, package);

            XpsDocument doc = new XpsDocument(package, CompressionOption.NotCompressed, packageUri.AbsoluteUri);
            XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);
            var paginator = new HeaderedFlowDocumentPaginator(FlowDocument);
            writer.Write(paginator);

            rp = new Report(doc, paginator, FlowDocument, this);
            rp.Show();
        }

        /// <summary>
        /// Page 1: the coil (ID and code in table 1, row 1, cells 1 and 3, where CircReportDetails
        /// writes them), its circuiting data and the parts count; page 2: the same ID and code
        /// (table 4) over the drawn circuiting.
        /// </summary>
        private FlowDocument MakeReport()
        {
            // A4 at 96 units per inch. The coil windows' full report finds this document by its
            // opening tag, so no other property of the FlowDocument itself may be set.
            FlowDocument fd = new FlowDocument
            {
                ColumnWidth = 210 / 25.4 * 96,
                PageWidth = 210 / 25.4 * 96,
                PageHeight = 297 / 25.4 * 96,
                PagePadding = new Thickness(67.19999999999999, 78.2, 67.19999999999999, 47)
            };

            fd.Blocks.Add(HeaderTable());

            Table data = ReportTable(330, 330);
            ReportRow(data, "Rows", RowsNumber.ToString());
            ReportRow(data, "Tubes per height", TubesPerHeight.ToString());
            ReportRow(data, "Circuits", TotalCircuits.ToString());
            ReportRow(data, "Inspection side", ((ComboBoxItem)inspSide.SelectedItem).Content.ToString());
            ReportRow(data, "Tubes per circuit", string.Join(", ", TubesPerCircuits));
            ReportRow(data, "Completed circuits", CompletedCircuits + " / " + TotalCircuits);
            ReportRow(data, "Counter-flow rate, %", Math.Round(CounterFlowRate, 1).ToString());
            fd.Blocks.Add(data);

            Table parts = ReportTable(330, 330);
            ReportRow(parts, "Long hairpins", LongHairpines.ToString());
            ReportRow(parts, "Short hairpins", ShortHairpines.ToString());
            ReportRow(parts, "Long bends", LongBends.ToString());
            ReportRow(parts, "Short bends", ShortBends.ToString());
            fd.Blocks.Add(parts);

            Table header = HeaderTable();
            header.BreakPageBefore = true;
            fd.Blocks.Add(header);

            // A copy of the drawn grid (a visual has one parent only), with the element names made
            // unique so that the copies of the hole templates can be read into one scope.
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(XamlWriter.Save(scrollCanvas.Content));
            ReportHelper.RemoveAttributeFromAllNodes(xml.DocumentElement, "Name");
            Canvas drawing = (Canvas)XamlReader.Parse(xml.InnerXml);
            fd.Blocks.Add(new BlockUIContainer(new Viewbox
            {
                Child = drawing,
                Stretch = Stretch.Uniform,
                StretchDirection = StretchDirection.DownOnly,
                MaxWidth = 650,
                MaxHeight = 850,
                Margin = new Thickness(0, 20, 0, 0)
            }));
            // XamlWriter writes this null as {x:Null}, which with the holes above (aca:TubeHole)
            // gives the opening tag its x namespace, as the full report merge expects.
            fd.Blocks.Add(new Paragraph { Tag = null, FontSize = 0.01 });
            return fd;
        }

        Table HeaderTable()
        {
            Table table = ReportTable(110, 220, 110, 220);
            table.RowGroups[0].Rows.Add(new TableRow());
            table.RowGroups[0].Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Circuiting")) { FontSize = 16, FontWeight = FontWeights.Bold }) { ColumnSpan = 4 });
            ReportRow(table, "Coil ID", coilNomenclature, "Coil code", accountingCode);
            return table;
        }

        static Table ReportTable(params double[] widths)
        {
            Table table = new Table
            {
                Margin = new Thickness(0, 5, 0, 10),
                FontFamily = new FontFamily("Calibri, Times New Roman"),
                FontSize = 12,
                CellSpacing = 0
            };
            foreach (double width in widths)
                table.Columns.Add(new TableColumn { Width = new GridLength(width) });
            table.RowGroups.Add(new TableRowGroup());
            return table;
        }

        static void ReportRow(Table table, params string[] texts)
        {
            TableRow row = new TableRow();
            foreach (string text in texts)
                row.Cells.Add(new TableCell(new Paragraph(new Run(text))) { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0, 0, 0, 0.5) });
            table.RowGroups[0].Rows.Add(row);
        }

        /// <summary>Saves the coil's DriveWorks (CAD) export that the coil window handed over.</summary>
        private void DriveWorks_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = "XML Files|*.xml",
                Title = "Save DriveWorks export",
                FileName = coilNomenclature
            };
            if (dlg.ShowDialog() == true && !String.IsNullOrEmpty(dlg.FileName))
                File.WriteAllText(dlg.FileName, driveWorksXml);
        }

        /// <summary>The new StartWindow is made the main window before this one closes.</summary>
        private void NewBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Window mainWindow = new StartWindow();
            SetIsMainWindow(mainWindow, true);
            mainWindow.Show();
            this.Close();
        }

        private void OpenBtn_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog()
            {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Open AlmeTix project"
            };
            if (dlg.ShowDialog() == true && !String.IsNullOrEmpty(dlg.FileName))
            {
                // The file decides which tool window opens, so this window closes instead of
                // loading the file itself.
                StartWindow.ReadWindowsType(dlg.FileName);
                this.Close();
            }
        }

        private void SaveBtn_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.SaveFileDialog()
            {
                Filter = "AlmeTix Files|*.acoil",
                Title = "Save AlmeTix project"
            };
            if (dlg.ShowDialog() == true && !String.IsNullOrEmpty(dlg.FileName))
                IssaugomFaila(dlg.FileName);
        }

        private void IssaugomFaila(string filename)
        {
            var issaugomas = new CircuitingToolSaver(tubesValue.Text, rowsValue.Text, circuitsValue.SelectedIndex, inspSide.SelectedIndex)
            {
                UserName = Environment.UserName,
                ReferenceNumber = Properties.Settings.Default.ReferenceNo
            };
            DataContractSerializer serializer = new DataContractSerializer(typeof(CircuitingToolSaver));
            using (Stream s = File.Create(filename))
            {
                serializer.WriteObject(s, issaugomas);
            }
        }

        /// <summary>
        /// Reads the standalone inputs of a saved circuiting project. A missing file is ignored, and
        /// so are read errors.
        /// </summary>
        public void NuskaitomFaila(string failas)
        {
            if (!File.Exists(failas))
                return;
            try
            {
                DataContractSerializer deserializer = new DataContractSerializer(typeof(CircuitingToolSaver));
                CircuitingToolSaver nuskaitymas;
                using (Stream s = File.OpenRead(failas))
                {
                    nuskaitymas = (CircuitingToolSaver)deserializer.ReadObject(s);
                }
                // Tubes and rows first: their change fills the circuits list that the index points into.
                tubesValue.Text = nuskaitymas.TubesNumber;
                rowsValue.Text = nuskaitymas.RowsNumber;
                circuitsValue.SelectedIndex = nuskaitymas.CircuitsNumber;
                inspSide.SelectedIndex = nuskaitymas.InspSide;
            }
            catch (Exception)
            {
            }
        }

        private void ShowMessage(string message)
        {
            MessageDialog md = new MessageDialog(Title, message, Left, Top, ActualWidth, ActualHeight, WindowState);
            md.Owner = this;
            md.ShowDialog();
        }

        private void CircuitingWindow_Closed(object sender, EventArgs e)
        {
            if (solving != null)
                solving.Cancel();
        }
    }
}
