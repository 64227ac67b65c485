// Stand-in for PdfSharp.Xps (not served by any package registry): writes each page of an XPS fixed document
// to a PDF page of the same size with PDFsharp, with the page's text. Shapes and images are not drawn.
using System;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.Xps.XpsModel;

namespace PdfSharp.Xps
{
    public static class XpsConverter
    {
        private const double s_PointsPerXpsUnit = 72.0 / 96.0;
        private const string s_FontFamily = "Arial";

        /// <summary>
        /// Writes document number <paramref name="docIndex"/> of the XPS package to a PDF file.
        /// </summary>
        public static void Convert(XpsDocument xpsDocument, string pdfFilename, int docIndex)
        {
            if (xpsDocument == null)
                throw new ArgumentNullException(nameof(xpsDocument));

            if (OperatingSystem.IsWindows())
                GlobalFontSettings.UseWindowsFontsUnderWindows = true;

            using (var pdf = new PdfDocument())
            {
                foreach (var page in xpsDocument.Documents[docIndex])
                {
                    var pdfPage = pdf.AddPage();
                    pdfPage.Width = XUnit.FromPoint(page.Width * s_PointsPerXpsUnit);
                    pdfPage.Height = XUnit.FromPoint(page.Height * s_PointsPerXpsUnit);

                    using (var graphics = XGraphics.FromPdfPage(pdfPage))
                    {
                        foreach (var run in page.Text)
                        {
                            var font = new XFont(s_FontFamily, run.Size * s_PointsPerXpsUnit);
                            graphics.DrawString(run.Text, font, XBrushes.Black, run.X * s_PointsPerXpsUnit, run.Y * s_PointsPerXpsUnit, XStringFormats.BaseLineLeft);
                        }
                    }
                }

                pdf.Save(pdfFilename);
            }
        }
    }
}
