/*
 * Writes the coil ID and coil code typed into this dialog into header tables of an owning Report
 * window's flow document. It then renders that document into an in-memory XPS package and shows
 * the fixed pages in the report's viewer. The constructor keeps the owner window, and the click
 * handler casts it to Report. Dragging anywhere on the window moves it.
 */
using System;
using System.CodeDom;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using RalneTec.Classes_etc;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Xps.Serialization;



namespace RalneTec
{
    public partial class CircReportDetails : Elysium.Controls.Window
    {
        /// <summary>
        /// Owner passed to the constructor; it must be a Report when Apply is clicked, or the cast
        /// throws InvalidCastException.
        /// </summary>
        private Window wnd;

        public CircReportDetails(Window window)
        {
            InitializeComponent();
            this.wnd = window;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove only works while the left button is held, so it runs only in the pressed
            // state.
            if (e.ButtonState == MouseButtonState.Pressed)
                DragMove();
        }
        

        private void ApplyReport_Click(object sender, RoutedEventArgs e)
        { 
            MemoryStream ms = new MemoryStream();
            Package myPackage= System.IO.Packaging.Package.Open(ms, FileMode.Create, FileAccess.ReadWrite);
            Uri uri = new Uri("pack://InMemoryDocument.xps");
            try
            {
                // Clears any package left under this fixed URI by an earlier click, because
                // AddPackage throws if the URI is already registered.
                PackageStore.RemovePackage(uri);
            }
            catch (Exception)
            {
                throw;
            }
            PackageStore.AddPackage(uri, myPackage);

            XpsDocument myXpsDocument = new XpsDocument(myPackage, CompressionOption.Fast, uri.AbsoluteUri);
            XpsDocumentWriter myWriter = XpsDocument.CreateXpsDocumentWriter(myXpsDocument);

            Report w = (Report)this.wnd;
            FlowDocument fd = (FlowDocument)typeof(Report).GetField("FlowDocument").GetValue(w);
            // The first block must be a Table; cells 1 and 3 of its second row get the ID and
            // code.
            var table = (Table) w.FlowDocument.Blocks.First();
            var coilIdCell = table.RowGroups[0].Rows[1].Cells[1];
            coilIdCell.Blocks.Clear();
            coilIdCell.Blocks.Add(new Paragraph(new Run(this.coilID.Text)));
            var coilCodeCell = table.RowGroups[0].Rows[1].Cells[3];
            coilCodeCell.Blocks.Clear();
            coilCodeCell.Blocks.Add(new Paragraph(new Run(this.coilCode.Text)));

            // Skip(3) picks the fourth table, which gets the same two cells; with fewer than four
            // tables this step is skipped.
            var table2 = (Table)w.FlowDocument.Blocks.Where(b => b is Table).Skip(3).FirstOrDefault();
            if (table2 != null)
            {
                var page2CoilIdCell = table2.RowGroups[0].Rows[1].Cells[1];
                page2CoilIdCell.Blocks.Clear();
                page2CoilIdCell.Blocks.Add(new Paragraph(new Run(this.coilID.Text)));
                var page2CoilCodeCell = table2.RowGroups[0].Rows[1].Cells[3];
                page2CoilCodeCell.Blocks.Clear();
                page2CoilCodeCell.Blocks.Add(new Paragraph(new Run(this.coilCode.Text)));
            }

            // Paginates the edited document, so the new cell values appear in the XPS output.
            myWriter.Write(new HeaderedFlowDocumentPaginator(fd));
            w.docViewer.Document = myXpsDocument.GetFixedDocumentSequence();

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
