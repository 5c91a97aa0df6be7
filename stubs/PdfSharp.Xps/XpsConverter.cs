// Stand-in for PdfSharp.Xps.XpsConverter of the PdfSharp.Xps converter (not served): writes each fixed page of one
// fixed document of an XPS package into a page of a new PDF file, drawn with PDFsharp (see PageRenderer).
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        /// <summary>Converts the fixed document number docIndex of the package to the PDF file pdfFileName.</summary>
        public static void Convert(XpsModel.XpsDocument xpsDocument, string pdfFileName, int docIndex)
        {
            PdfDocument pdf = new PdfDocument();
            foreach (string pageName in xpsDocument.Documents[docIndex])
            {
                var fixedPage = xpsDocument.LoadXml(pageName);
                PdfPage page = pdf.AddPage();
                // XPS measures in 1/96 inch, PDF in 1/72 inch.
                page.Width = XUnit.FromPresentation(PageRenderer.Number(fixedPage, "Width", 816));
                page.Height = XUnit.FromPresentation(PageRenderer.Number(fixedPage, "Height", 1056));
                using (XGraphics gfx = XGraphics.FromPdfPage(page, XGraphicsUnit.Presentation))
                    new PageRenderer(xpsDocument, pageName, gfx).Render(fixedPage);
            }
            pdf.Save(pdfFileName);
        }
    }
}
