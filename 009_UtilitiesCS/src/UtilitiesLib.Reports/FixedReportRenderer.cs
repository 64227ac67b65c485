/*
 * Lays out WPF user controls as pages of a FixedDocument, once, in the constructor, and then shows
 * that document in a modal preview window or writes it to a PDF file. There are two layouts: one
 * page per control, or controls stacked vertically on a page until one asks for a page break. Both
 * preview and PDF export first serialise the document to XPS in a memory stream. The PDF path then
 * hands that stream to PdfSharp's XPS converter, after the user has picked a file in a save
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;
using PdfSharp.Xps;
using System.IO.Packaging;
using System.Windows.Markup;
using System.Windows.Xps.Packaging;

using UtilitiesLib.ProjectManagement;
using UtilitiesLib.Localisation;
using UtilitiesLib.Logs;

namespace UtilitiesLib.Reports
{
    public class FixedReportRenderer
    {
        private const string s_LogSource = "FixedReportRenderer";
        private const string s_DefaultFontFamily = "Calibri";
        /// <summary>
        /// Page height and width in WPF device-independent units (1/96 inch); every page in both
        /// layouts uses this size.
        /// </summary>
        private const double s_ReportHeight = 1122.24;
        private const double s_ReportWidth = 793.92;

        FixedDocument m_Report = null;

        string m_FilePath;
        /// <summary>
        /// Applied to each control while the pages are built in the constructor, so setting it
        /// later does not change the report that has already been rendered.
        /// </summary>
        public System.Windows.Media.FontFamily ReportFontFamily { get; set; }

        private string m_PreviewWindowXaml =
@"<Window
                xmlns ='http://schemas.microsoft.com/netfx/2007/xaml/presentation'
                xmlns:x ='http://schemas.microsoft.com/winfx/2006/xaml'
                Title ='Preview - @@TITLE'
                WindowStartupLocation ='CenterOwner'>
                              <DocumentViewer Name='dv1'/>
             </Window>"; // the 'x' here becomes the 'schemas.microsoft.com/winfx/2006/xaml'

        /// <summary>
        /// Renderer for reports
        /// </summary>
        /// <param name="content">User controls indicating page layout</param>
        public FixedReportRenderer(UserControl[] content)
        {
            if (content == null)
                throw new ArgumentNullException("content");

            ReportFontFamily = new System.Windows.Media.FontFamily(s_DefaultFontFamily);

            m_Report = RenderFixedDocument(content);
        }

        /// <summary>
        /// Renderer for reports with pagebreak functionality
        /// </summary>
        public FixedReportRenderer(List<PageBreakableUserControl> content)
        {
            if (content == null)
                throw new ArgumentNullException("content");

            ReportFontFamily = new System.Windows.Media.FontFamily(s_DefaultFontFamily);

            m_Report = RenderFixedDocument(content);
        }

        private FixedDocument RenderFixedDocument(List<PageBreakableUserControl> content)
        {
            FixedDocument document = new FixedDocument();

            var count = content.Count;
            var reportIndex = 0;

            // Each pass of the outer loop builds one page. The do-while always puts at least one
            // control on the page, then keeps adding controls until the next one has
            // PageBreakBefore set. For flags false, false, true, false this gives two pages:
            // controls 0 and 1, then controls 2 and 3. The first control's flag has no effect, and
            // an empty list yields a document with no pages.
            while(reportIndex < count)
            {
                var pageContentPanel = new StackPanel();
                pageContentPanel.Orientation = Orientation.Vertical;
                pageContentPanel.HorizontalAlignment = HorizontalAlignment.Center;
                pageContentPanel.Width = s_ReportWidth;

                do
                {
                    content[reportIndex].Control.FontFamily = ReportFontFamily;

                    pageContentPanel.Children.Add(content[reportIndex].Control);

                    reportIndex++;
                }
                while (reportIndex < count && !content[reportIndex].PageBreakBefore);

                PageContent pageContent = new PageContent();
                FixedPage fixedPage = new FixedPage();
                fixedPage.Height = s_ReportHeight;
                fixedPage.Width = s_ReportWidth;
                fixedPage.Children.Add(pageContentPanel);
                fixedPage.HorizontalAlignment = HorizontalAlignment.Center;
                ((IAddChild)pageContent).AddChild(fixedPage);
                pageContent.HorizontalAlignment = HorizontalAlignment.Center;
                document.Pages.Add(pageContent);
            }


            return document;
        }

        private FixedDocument RenderFixedDocument(UserControl[] content)
        {
            FixedDocument document = new FixedDocument();

            // One page per control, with the control added straight to the page and no panel
            // around it.
            foreach (var element in content)
            {
                element.FontFamily = ReportFontFamily;
                PageContent pageContent = new PageContent();
                FixedPage fixedPage = new FixedPage();
                fixedPage.Height = s_ReportHeight;
                fixedPage.Width = s_ReportWidth;
                fixedPage.Children.Add(element);
                ((IAddChild)pageContent).AddChild(fixedPage);
                document.Pages.Add(pageContent);
            }

            return document;
        }

        public void Preview()
        {
            using (var previewStream = new MemoryStream())
            {
                // The package and XPS document are disposed here so the written parts are flushed
                // before the stream is reopened below.
                using (Package package = Package.Open(previewStream, FileMode.Create))
                using (XpsDocument document = new XpsDocument(package))
                    XpsDocument.CreateXpsDocumentWriter(document).Write(m_Report);

                using (Package package = Package.Open(previewStream, FileMode.Open))
                {
                    const string packageUriString = "memorystream://myXps.xps";

                    Uri packageUri = new Uri(packageUriString);

                    // The reopened package is registered under a fixed URI while the dialog is
                    // open and removed afterwards; the viewer itself is given m_Report directly.
                    PackageStore.AddPackage(packageUri, package);

                    using (XpsDocument document = new XpsDocument(package, CompressionOption.Maximum, packageUriString))
                    using (var reader = new XmlTextReader(new StringReader(this.m_PreviewWindowXaml.Replace("@@TITLE", "Report"))))
                    {
                        Window window = XamlReader.Load(reader) as Window;
                        var dv1 = (LogicalTreeHelper.FindLogicalNode(window, "dv1") as DocumentViewer);
                        dv1.Document = m_Report;
                        // Blocks until the preview window is closed.
                        window.ShowDialog();
                    }

                    PackageStore.RemovePackage(packageUri);
                }
            }
        }

        #region Pdf Export

        /// <summary>
        /// Saves report as a pdf.
        /// </summary>
        public void SavePdf()
        {
            string path = string.Empty;
            // Passes an empty path, so the save dialog opens with no suggested folder or name.
            if (SavePdf(ref path))
                MessageBox.Show(MessageStrings.REPORT_CREATED_AT + " " + path, UIStrings.REPORT, MessageBoxButton.OK);
        }

        /// <summary>
        /// Saves report as a pdf.
        /// </summary>
        /// <param name="filePath">Pdf file path and name.</param>
        public bool SavePdf(ref string filePath)
        {
            // The incoming path only seeds the dialog. The caller's variable is overwritten with
            // the chosen path, or with an empty string when the dialog is cancelled, in which case
            // the method returns false.
            m_FilePath = filePath;
            filePath = PdfDialog();

            if (!string.IsNullOrEmpty(filePath))
            {
                using (var pdfStream = new MemoryStream())
                {
                    using (Package package = Package.Open(pdfStream, FileMode.Create))
                    using (XpsDocument document = new XpsDocument(package))
                    XpsDocument.CreateXpsDocumentWriter(document).Write(m_Report);

                    // PdfSharp reads the XPS written into the stream above and writes the PDF
                    // straight to the chosen file.
                    PdfSharp.Xps.XpsConverter.Convert(PdfSharp.Xps.XpsModel.XpsDocument.Open(pdfStream), filePath, 0);
                }

                Logger.Log("Report created at: " + filePath, s_LogSource, ApplicationLogType.Information);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the pathname of the pdf report.
        /// </summary>
        /// <returns>Full path to save the pdf.</returns>
        private string PdfDialog()
        {
            Microsoft.Win32.SaveFileDialog pdfDialog = new Microsoft.Win32.SaveFileDialog();
            pdfDialog.DefaultExt = ".pdf";
            pdfDialog.Filter = "PDF Documents (.pdf)|*.pdf";

            if (!string.IsNullOrWhiteSpace(m_FilePath))
            {
                pdfDialog.InitialDirectory = Path.GetDirectoryName(m_FilePath);
                pdfDialog.FileName = Path.GetFileName(m_FilePath);
            }

            string filePath = string.Empty;
            Nullable<bool> dialogReady = pdfDialog.ShowDialog();

            // ShowDialog returns a nullable bool; only true means a file was chosen, and anything
            // else leaves the empty string.
            if (dialogReady == true)
                filePath = pdfDialog.FileName;

            return filePath;
        }

        #endregion Pdf Export
    }
}
