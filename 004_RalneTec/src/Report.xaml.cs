/*
 * Shows a generated report in a document viewer window and lets the user export it to PDF, print
 * it, open a details dialog, or re-render it in another language. The window keeps the
 * FlowDocument the report was built from, and a language change edits that FlowDocument in place.
 * It rewrites named table cells and the pump sketch legends from a language resource dictionary,
 * repaginates the document into an in-memory XPS package, and puts that package's pages back in
 * the viewer. PDF export instead renders the paginator given at construction into an in-memory XPS
 * package and converts it with PdfSharp.Xps. When the toolbar loads, the language box is set from
 * settings.xml, which raises the selection handler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Resources;
using System.IO.Packaging;
using System.IO;
using Microsoft.Win32;
using PdfSharp.Xps;
using System.Diagnostics;
using Elysium.Controls;
using System.Windows.Documents;
using System.Linq;
using System.Xml;
using RalneTec.Classes_etc;
using CalcCoil;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for Report.xaml
    /// </summary>
    public partial class Report : Elysium.Controls.Window
    {
        /// <summary>
        /// Source document that ReportLanguage_SelectionChanged edits and repaginates; both
        /// constructors set it from their fd argument.
        /// </summary>
        public System.Windows.Documents.FlowDocument FlowDocument;

        /// <summary>
        /// Window the report was opened from; ProjectDetails picks the details dialog by this
        /// window's Name.
        /// </summary>
        private System.Windows.Window wnd;

        /// <summary>
        /// Set only by the XpsDocument constructor; ExportToPdf renders from this paginator, not
        /// from the viewer's current pages.
        /// </summary>
        DocumentPaginator Paginator;

        /// <summary>
        /// Shows the pages of an already built XPS document and keeps its paginator for PDF export.
        /// </summary>
        public Report(XpsDocument xpsDocument, DocumentPaginator paginator, FlowDocument fd, System.Windows.Window window)
        {
            InitializeComponent();
            // The viewer displays the fixed pages, while FlowDocument stays the editable source
            // for later language switches.
            docViewer.Document = xpsDocument.GetFixedDocumentSequence();
            FlowDocument = fd;
            this.Paginator = paginator;
            wnd = window;
        }

        /// <summary>
        /// Shows an already laid out FixedDocument; this constructor receives no paginator, so
        /// Paginator keeps its default.
        /// </summary>
        public Report(System.Windows.Documents.FixedDocument ps, System.Windows.Documents.FlowDocument fd, System.Windows.Window window)
        {
            InitializeComponent();
            docViewer.Document = ps;
            FlowDocument = fd;
            wnd = window;
        }

        private void ExportToPdf(object sender, RoutedEventArgs e)
        {
            // AddExtension appends ".pdf" when the typed name has no extension, and the check
            // further down covers names that end in another extension.
            SaveFileDialog dialog = new SaveFileDialog()
            {
                Filter = "PDF Files (*.pdf)|*.pdf|All Files (*.*)|*.*",
                DefaultExt = "pdf",
                AddExtension = true
            };
            if (dialog.ShowDialog() == true)
            {
                // The XPS package is built entirely in memory and handed to PdfSharp.Xps, so no
                // temporary XPS file is written to disk.
                MemoryStream m = new MemoryStream();
                Package p = Package.Open(m, FileMode.Create, FileAccess.ReadWrite);
                XpsDocument xpsDoc = new XpsDocument(p);
                XpsDocumentWriter xw = XpsDocument.CreateXpsDocumentWriter(xpsDoc);

                

                xw.Write(Paginator);
                // The XPS document and the package are closed before the stream is read back, so
                // all parts are flushed into the stream first.
                xpsDoc.Close();
                p.Close();
                PdfSharp.Xps.XpsModel.XpsDocument sd = PdfSharp.Xps.XpsModel.XpsDocument.Open(m);

                // Under the "All Files" filter a name such as "report.txt" keeps its extension;
                // ChangeExtension turns it into "report.pdf" before conversion.
                if (System.IO.Path.GetExtension(dialog.FileName).ToLower() != ".pdf")
                {
                    dialog.FileName = System.IO.Path.ChangeExtension(dialog.FileName, "pdf");
                }
                try
                {
                    
                    XpsConverter.Convert(sd, dialog.FileName, 0);
                    // Opens the finished PDF with the program the shell associates with .pdf
                    // files.
                    Process.Start(dialog.FileName);
                }
                catch (IOException e1)
                {
                    // The localized title is looked up in the third merged dictionary of the
                    // application resources, so that dictionary must define the "error" key.
                    string title = (string)Application.Current.Resources.MergedDictionaries[2]["error"];
                    MessageDialog md = new MessageDialog(title, e1.Message, this.Left, this.Top, this.ActualWidth, this.ActualHeight, this.WindowState);
                    md.Owner = this;

                    // The cursor is forced to an arrow while the modal error dialog is shown, and
                    // the override is cleared afterwards.
                    Mouse.OverrideCursor = Cursors.Arrow;
                    md.ShowDialog();
                    Mouse.OverrideCursor = null;

                    // After the error dialog closes, the method calls itself, so the save dialog
                    // opens again and the whole export repeats with a newly chosen file.
                    ExportToPdf(sender, e);
                }
                finally
                {
                    // Runs on success and after the retry returns, releasing the PdfSharp view of
                    // the in-memory XPS.
                    if (sd != null)
                        sd.Close();
                }

                
            }
        }

        /// <summary>
        /// Adjusts the toolbar template, then sets the language box from the language stored in
        /// settings.xml.
        /// </summary>
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            ToolBar toolBar = sender as ToolBar;

            // Template parts are found by name and null-checked, so a template without these parts
            // is left unchanged.
            var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = Visibility.Collapsed;
            }
            var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness();
            }

            // Takes the first ComboBox among the toolbar items; First throws if the toolbar has
            // none.
            ComboBox cb = toolBar.Items.OfType<ComboBox>().First();

            // The file is read from the application's base directory, not the working directory;
            // opening throws if it is missing or another handle has it open.
            FileStream fs = new FileStream(AppDomain.CurrentDomain.BaseDirectory + "settings.xml", FileMode.Open, System.IO.FileAccess.Read, FileShare.None);
            string xStr = new System.IO.StreamReader(fs).ReadToEnd();
            fs.Close();

            XmlDocument xmlTxt = new XmlDocument();
            xmlTxt.LoadXml(xStr);

            // Reads the text of root/style/language, for example "de".
            XmlElement node = xmlTxt["root"]["style"]["language"];

            ResourceDictionary rd = new ResourceDictionary();
            // Each code selects a combo box item by position: "de" gives index 4, and any unknown
            // code falls back to 0. Setting SelectedIndex raises ReportLanguage_SelectionChanged.
            if (node.InnerText.ToLower() == "en")
            {
                cb.SelectedIndex = 0;
            }
            else if (node.InnerText.ToLower() == "fr")
            {
                cb.SelectedIndex = 1;
            }
            else if (node.InnerText.ToLower() == "lt")
            {
                cb.SelectedIndex = 2;
            }
            else if (node.InnerText.ToLower() == "ru")
            {
                cb.SelectedIndex = 3;
            }
            else if (node.InnerText.ToLower() == "de")
            {
                cb.SelectedIndex = 4;
            }
            else if (node.InnerText.ToLower() == "fi")
            {
                cb.SelectedIndex = 5;
            }
            else if (node.InnerText.ToLower() == "cs")
            {
                cb.SelectedIndex = 6;
            }
            else if (node.InnerText.ToLower() == "it")
            {
                cb.SelectedIndex = 7;
            }
            else if (node.InnerText.ToLower() == "lv")
            {
                cb.SelectedIndex = 8;
            }
            else if (node.InnerText.ToLower() == "ukr")
            {
                cb.SelectedIndex = 9;
            }
            else
                cb.SelectedIndex = 0;
        }

        /// <summary>
        /// Opens manual.pdf, resolved against the current working directory, with the shell's
        /// default viewer.
        /// </summary>
        private void Help_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("manual.pdf");
        }

        /// <summary>
        /// The details dialog is chosen by the Name of the source window: circuiting, either PPU
        /// window, or the general dialog for every other name.
        /// </summary>
        private void ProjectDetails(object sender, ExecutedRoutedEventArgs e)
        {
            if (wnd.Name == "circuitingWindow")
            {
                new CircReportDetails(this).ShowDialog();
            }
            else if (wnd.Name == "PPULangas" || wnd.Name == "PPULCHXLangas")
            {
                new PpuReportDetails(this).ShowDialog();
            }
            else new reportDetails(this).ShowDialog();
        }

        /// <summary>
        /// Rebuilds the viewed report in the chosen language by rewriting the stored FlowDocument
        /// and repaginating it.
        /// </summary>
        private void ReportLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string oldLang = (sender as ComboBox).Text;

            string content = (e.AddedItems[0] as ComboBoxItem).Content as string;

            // Nothing is rebuilt when the chosen item's text equals the box's current Text, or
            // when that Text is empty.
            if (content == oldLang || oldLang == string.Empty)
                return;

            // Each language code points rd at its resource XAML; every lookup below reads
            // localized strings from rd by key.
            ResourceDictionary rd = new ResourceDictionary();
            if (content.ToLower() == "en")
            {
                rd.Source = new Uri("..\\Resources\\English.xaml", UriKind.Relative);
            }
            else if (content.ToLower() == "lt")
            {
                rd.Source = new Uri("..\\Resources\\Lithuanian.xaml", UriKind.Relative);
            }
            else if (content.ToLower() == "ru")
            {
                rd.Source = new Uri("..\\Resources\\Russian.xaml", UriKind.Relative);
            }
            else if (content.ToLower() == "fr")
            {
                rd.Source = new Uri("..\\Resources\\French.xaml", UriKind.Relative);
            }
            else if (content.ToLower() == "de")
            {
                rd.Source = new Uri("..\\Resources\\Germany.xaml", UriKind.Relative);
            }
            else if (content.ToLower() == "fi")
            {
                rd.Source = new Uri("..\\Resources\\Finnish.xaml", UriKind.Relative);
            }
            else if (content.ToLower() == "cs")
            {
                rd.Source = new Uri("..\\Resources\\Czech.xaml", UriKind.Relative);
            }
            else if (content.ToLower() == "it")
            {
                rd.Source = new Uri("..\\Resources\\Italian.xaml", UriKind.Relative);
            }
            else if (content.ToLower() == "lv")
            {
                rd.Source = new Uri("..\\Resources\\Latvian.xaml", UriKind.Relative);
            }
            else if (content.ToLower() == "ukr")
            {
                rd.Source = new Uri("..\\Resources\\Ukrainian.xaml", UriKind.Relative);
            }


            MemoryStream ms = new MemoryStream();
            var package = Package.Open(ms, FileMode.Create, FileAccess.ReadWrite);
            // All language switches share this one pack URI for the in-memory XPS package.
            var packageUri = new Uri("pack://InMemoryDocumentR.xps");//Handling pieces of document



            try
            {
                // PackageStore.AddPackage throws if the URI is already registered, so the package
                // from the previous switch is removed first.
                PackageStore.RemovePackage(packageUri);//Clear the package if existing
            }
            catch (Exception)
            {
                throw;
            }
            PackageStore.AddPackage(packageUri, package);
            // The XpsDocument is opened on the registered package under the same URI, so the
            // viewer can later resolve its parts through the PackageStore.
            var source = new System.Windows.Xps.Packaging.XpsDocument(package, CompressionOption.Fast, packageUri.AbsoluteUri);
            var writer = System.Windows.Xps.Packaging.XpsDocument.CreateXpsDocumentWriter(source);
            // Collects every table cell in the document's top-level tables whose Name is not
            // empty; unnamed cells are left as they are.
            TableCell[] cells = FlowDocument.Blocks.OfType<Table>().SelectMany(x => x.RowGroups)
                                                                                                                        .SelectMany(x => x.Rows)
                                                                                                                        .SelectMany(x => x.Cells)
                                                                                                                        .Where(x => x.Name != string.Empty).ToArray();

            for (int i = 0; i < cells.Length; i++)
            {
                cells[i].Blocks.Clear();
                // A cell's Name doubles as the resource key: a cell named K gets a single
                // paragraph holding rd["K"], replacing its previous content.
                cells[i].Blocks.Add(new Paragraph(new Run(rd[cells[i].Name] as string)));
            }

            #region PPU akselis
            // Looks for the pump sketch paragraph by name; reports without it skip this block.
            Paragraph PPUParagraph = FlowDocument.Blocks.OfType<Paragraph>().Where( x => x.Name == "PPUsketchToTranslate").ToArray().FirstOrDefault();
            if (PPUParagraph != null)
            {
                // The sketch must be the paragraph's first inline, an InlineUIContainer whose
                // child is a Viewbox; otherwise the casts throw.
                InlineUIContainer uiCont = (InlineUIContainer)PPUParagraph.Inlines.First();
                Viewbox viewBox = (Viewbox)uiCont.Child;

                // Legend texts depend on the pump's valve type: the two-way layout fills slots d0
                // to d5, three-way d0 to d9, and MiniKit d0 to d7. Slot d0 takes the legend
                // heading without a number, and each later slot n gets "n. " plus its item name.
                // Other valve types leave the sketch text unchanged.
                if (PPUWindow.apump.ValveType == PPUValveType.TwoWayValve)
                {
                    PPUWindow.DimensionTyping(viewBox, "d0", (string)rd["ppuLegend"]);
                    PPUWindow.DimensionTyping(viewBox, "d1", "1. " + (string)rd["ppu2wayValve"]);
                    PPUWindow.DimensionTyping(viewBox, "d2", "2. " + (string)rd["ppuBallValve"]);
                    PPUWindow.DimensionTyping(viewBox, "d3", "3. " + (string)rd["ppuWaterFilter"]);
                    PPUWindow.DimensionTyping(viewBox, "d4", "4. " + (string)rd["ppuBalancValve"]);
                    PPUWindow.DimensionTyping(viewBox, "d5", "5. " + (string)rd["ppuPrimaryPump"]);
                }
                else if (PPUWindow.apump.ValveType == PPUValveType.ThreeWayValve)
                {
                    PPUWindow.DimensionTyping(viewBox, "d0", (string)rd["ppuLegend"]);
                    PPUWindow.DimensionTyping(viewBox, "d1", "1. " + (string)rd["ppu3wayValve"]);
                    PPUWindow.DimensionTyping(viewBox, "d2", "2. " + (string)rd["ppuCircPump"]);
                    PPUWindow.DimensionTyping(viewBox, "d3", "3. " + (string)rd["ppuThermoManom"]);
                    PPUWindow.DimensionTyping(viewBox, "d4", "4. " + (string)rd["ppuBallValve"]);
                    PPUWindow.DimensionTyping(viewBox, "d5", "5. " + (string)rd["ppuBalancValve"]);
                    PPUWindow.DimensionTyping(viewBox, "d6", "6. " + (string)rd["ppuRegulatValve"]);
                    PPUWindow.DimensionTyping(viewBox, "d7", "7. " + (string)rd["ppuCheckValve"]);
                    PPUWindow.DimensionTyping(viewBox, "d8", "8. " + (string)rd["ppuWaterFilter"]);
                    PPUWindow.DimensionTyping(viewBox, "d9", "9. " + (string)rd["ppuPrimaryPump"]);
                }
                else if(PPUWindow.apump.ValveType == PPUValveType.MiniKit)
                {
                    PPUWindow.DimensionTyping(viewBox, "d0", (string)rd["ppuLegend"]);
                    PPUWindow.DimensionTyping(viewBox, "d1", "1. " + (string)rd["ppuRutulinisRankena"]);
                    PPUWindow.DimensionTyping(viewBox, "d2", "2. " + (string)rd["ppu3wayValve"]);
                    PPUWindow.DimensionTyping(viewBox, "d3", "3. " + (string)rd["ppuBalancValve"]);
                    PPUWindow.DimensionTyping(viewBox, "d4", "4. " + (string)rd["ppuCheckValve"]);
                    PPUWindow.DimensionTyping(viewBox, "d5", "5. " + (string)rd["ppuWaterFilter"]);
                    PPUWindow.DimensionTyping(viewBox, "d6", "6. " + (string)rd["ppuRutulinisNuleidimas"]);
                    PPUWindow.DimensionTyping(viewBox, "d7", "7. " + (string)rd["ppuThermometer"]);
                }
                // The paragraph is emptied and only the sketch container is added back, so any
                // other inlines in this paragraph are dropped.
                PPUParagraph.Inlines.Clear();
                PPUParagraph.Inlines.Add(uiCont);
            }

            #endregion

            #region PPULHCX
            // Same relabeling for the LCHX pump sketch, found by its own paragraph name.
            Paragraph PPULCHXParagraph = FlowDocument.Blocks.OfType<Paragraph>().Where(x => x.Name == "PPULCHXsketchToTranslate").ToArray().FirstOrDefault();
            if (PPULCHXParagraph != null)
            {
                InlineUIContainer InlineContainer = (InlineUIContainer)PPULCHXParagraph.Inlines.First();
                Viewbox viewBox = (Viewbox)InlineContainer.Child;

                // The Tiekimas operation type fills slots d0 to d10; every other operation type
                // uses the layout with slots d0 to d12.
                if (PPU_LCHX.apump.OperationType == OperationType.Tiekimas)
                {
                    PPU_LCHX.DimensionTyping(viewBox, "d0", (string)rd["ppuLegend"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d1", "1. " + (string)rd["ppu3wayValve"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d2", "2. " + (string)rd["ppuCircPump"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d3", "3. " + (string)rd["ppuThermometer"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d4", "4. " + (string)rd["ppuBallValve"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d5", "5. " + (string)rd["ppuWaterFilter"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d6", "6. " + (string)rd["ppuBalancValve"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d7", "7. " + (string)rd["ppuAirValve"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d8", "8. " + (string)rd["ppuExpansion"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d9", "9. " + (string)rd["ppuSafety"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d10", "10. " + (string)rd["ppuDrain"]);
                }
                else
                {
                    PPU_LCHX.DimensionTyping(viewBox, "d0", (string)rd["ppuLegend"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d1", "1. " + (string)rd["ppuCircPump"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d2", "2. " + (string)rd["ppuFreqConv"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d3", "3. " + (string)rd["ppuThermometer"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d4", "4. " + (string)rd["ppuBallValve"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d5", "5. " + (string)rd["ppuWaterFilter"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d6", "6. " + (string)rd["ppuExpansion"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d7", "7. " + (string)rd["ppuSupplyCoil"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d8", "8. " + (string)rd["ppuSafety"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d9", "9. " + (string)rd["ppuDrain"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d10", "10. " + (string)rd["ppuManometer"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d11", "11. " + (string)rd["ppuExtractCoil"]);
                    PPU_LCHX.DimensionTyping(viewBox, "d12", "12. " + (string)rd["ppuBalancValve"]);
                }

                // As above, the paragraph keeps only the sketch container.
                PPULCHXParagraph.Inlines.Clear();
                PPULCHXParagraph.Inlines.Add(InlineContainer);
            }

            #endregion

            // Repaginates the edited FlowDocument through HeaderedFlowDocumentPaginator into the
            // in-memory package and shows the resulting pages. The Paginator field used for PDF
            // export is not replaced here.
            writer.Write(new RalneTec.Classes_etc.HeaderedFlowDocumentPaginator(FlowDocument));
            this.docViewer.Document = source.GetFixedDocumentSequence();
        }

        /// <summary>
        /// Prints the pages currently shown in the viewer, using the default print queue unless the
        /// user picks another one.
        /// </summary>
        private void PrintDoc(object sender, ExecutedRoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            printDialog.PrintQueue = System.Printing.LocalPrintServer.GetDefaultPrintQueue();
            printDialog.PrintTicket = printDialog.PrintQueue.DefaultPrintTicket;

            FixedDocumentSequence fds = docViewer.Document as FixedDocumentSequence;
            // Orientation follows the first page: a page 1123 wide and 794 high gives Landscape,
            // and a square or taller page gives Portrait. The viewer's document must be a
            // FixedDocumentSequence for this to work.
            printDialog.PrintTicket.PageOrientation = fds.DocumentPaginator.GetPage(0).Size.Width > fds.DocumentPaginator.GetPage(0).Size.Height ? 
                System.Printing.PageOrientation.Landscape : System.Printing.PageOrientation.Portrait;

            if(printDialog.ShowDialog() == true)
            {
                // The ticket chosen in the dialog is applied to the sequence and also passed to
                // the writer.
                fds.PrintTicket = printDialog.PrintTicket;
                var xpsDocumentWriter = System.Printing.PrintQueue.CreateXpsDocumentWriter(printDialog.PrintQueue);
                // WriteAsync returns before printing finishes, so the handler does not block while
                // the job is sent.
                xpsDocumentWriter.WriteAsync(fds, printDialog.PrintTicket);
            }
        }
    }
}
