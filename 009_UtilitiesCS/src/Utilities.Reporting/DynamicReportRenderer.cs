using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Xps.Packaging;
using Microsoft.Win32;
using PdfSharp.Xps;
using UtilitiesLib.Logs;
using UtilitiesLib.Reports;

namespace Utilities.Reporting
{
    /// <summary>
    /// Builds a FlowDocument from the ordered page-breakable controls, then previews it or saves it
    /// as PDF by way of in-memory XPS packages. RenderReport must run before Preview or SavePdf,
    /// because both read m_Report.
    /// </summary>
    public class DynamicReportRenderer
    {
        private const String s_LogSource = "DynamicReportRenderer";

        // Constants
        private const String s_PreviewWindowXaml = 
            "<Window\n                " +
            "xmlns ='http://schemas.microsoft.com/netfx/2007/xaml/presentation'\n                " +
            "xmlns:x ='http://schemas.microsoft.com/winfx/2006/xaml'\n                " +
            "Title ='Preview - Report'\n                " +
            "WindowStartupLocation ='CenterOwner'>\n                              " +
            "<DocumentViewer Name='dv1'/>\n             </Window>";

        private const String s_DefaultFontFamily = "Calibri";
        /// <summary>
        /// The page size is in WPF device-independent units of 1/96 inch, and the trailing comments
        /// give the matching A4 sizes in millimetres.
        /// </summary>
        private const double s_ReportHeight = 1122.24; // 1122.24px is 297mm 
        private const double s_ReportWidth = 793.92;   // 793.92px is 210mm

        // Class Fields
        private FlowDocument m_Report;
        private string m_FilePath;
        private List<PageBreakableUserControl> m_Content;

        /// <summary>
        /// The font family of the report to be rendered.
        /// </summary>
        public FontFamily ReportFontFamily { get; set; }

        #region Constructor
        /// <summary>
        /// Generates a dynamic report renderer.
        /// </summary>
        /// <param name="content">The ordered content of the report.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public DynamicReportRenderer(List<PageBreakableUserControl> content)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            m_Content = content;

            // Default font
            ReportFontFamily = new FontFamily(s_DefaultFontFamily);
        }
        #endregion

        /// <summary>
        /// Renders the report.
        /// </summary>
        public void RenderReport()
        {
            m_Report = RenderDynamicDocument(m_Content);
        }

        /// <summary>
        /// Returns a dynamic report document based off a set of elements [UserControls].
        /// </summary>
        /// <param name="content">The ordered content of the report.</param>
        /// <returns></returns>
        private FlowDocument RenderDynamicDocument(List<PageBreakableUserControl> content)
        {
            // Initialise a report of sensible size.
            var report = new FlowDocument();

            // Setup the report properties.
            report.FontFamily = ReportFontFamily;
            report.PageHeight = s_ReportHeight;
            report.PageWidth = s_ReportWidth;
            // A fixed column as wide as the page keeps the report in one full-width column.
            // Otherwise a FlowDocument may lay the blocks out side by side in several narrower
            // columns.
            report.ColumnWidth = s_ReportWidth;
            report.IsColumnWidthFlexible = false;

            // Add each element to the report.
            foreach (var elem in content)
            {
                // Each control is hosted directly in the flow. When PageBreakBefore is set, that
                // element starts on a new page.
                var block = new BlockUIContainer(elem.Control)
                {
                    FontFamily = this.ReportFontFamily,
                    BreakPageBefore = elem.PageBreakBefore
                };

                report.Blocks.Add(block);
            }

            return report;
        }

        /// <summary>
        /// Converts the flowdocument into a format that is accessable from the UI thread to construct previews and such.
        /// </summary>
        /// <returns></returns>
        private FixedDocument CreateFixedDocumentFromReport()
        {
            // This needs RenderReport to have run first. If m_Report is still null, reading the
            // paginator throws.
            var paginator = ((IDocumentPaginatorSource)m_Report).DocumentPaginator;

            // Write the document to a fixed document.
            var ms = new MemoryStream();
            var package = Package.Open(ms, FileMode.Create, FileAccess.ReadWrite);
            // PackageStore is process-wide, and AddPackage throws if the URI is already
            // registered. Removing the fixed URI first lets every call reuse it.
            var uri = new Uri("pack://temp.xps");
            PackageStore.RemovePackage(uri);
            PackageStore.AddPackage(uri, package);
            // This package and its stream stay open after return because the returned
            // FixedDocument still reads its pages from them.
            var xpsDocument = new XpsDocument(package, CompressionOption.NotCompressed, uri.ToString());

            // Write to a XPS document
            XpsDocument.CreateXpsDocumentWriter(xpsDocument).Write(paginator);

            // Return the viewable document.
            return xpsDocument.GetFixedDocumentSequence().References[0].GetDocument(true);
        }

        #region Document Generation
        /// <summary>
        /// Previews the report
        /// </summary>
        public void Preview()
        {
            // The fixed document is written into a second package. The same stream is then
            // reopened for reading, so the viewer gets a document backed by a registered package.
            var viewableReport = CreateFixedDocumentFromReport();
            using (var ms = new MemoryStream())
            {
                using (var xpsPkg = Package.Open(ms, FileMode.Create))
                {
                    using (var xpsDoc = new XpsDocument(xpsPkg))
                    {
                        XpsDocument.CreateXpsDocumentWriter(xpsDoc).Write(viewableReport);
                    }
                }

                // The writing package was disposed above, which flushes its parts into ms, so this
                // read sees the complete content.
                using (var readPkg = Package.Open(ms, FileMode.Open))
                {
                    var uriString = "memorystream://myXps.xps";
                    var uri = new Uri(uriString);
                    // The package is registered under its URI so the viewer can resolve the XPS
                    // parts. It is unregistered only after the dialog has closed.
                    PackageStore.AddPackage(uri, readPkg);

                    using (var xpsDoc = new XpsDocument(readPkg, CompressionOption.Maximum, uriString))
                    {
                        var fds = xpsDoc.GetFixedDocumentSequence();

                        // Load the window
                        using (var stringReader = new StringReader(s_PreviewWindowXaml))
                        using (var xmlReader = XmlReader.Create(stringReader))
                        {
                            // The viewer is found by the name dv1, so this lookup and the Name in
                            // s_PreviewWindowXaml must stay in step.
                            Window reportWindow = XamlReader.Load(xmlReader) as Window;

                            // Set the document viewer to display the document
                            DocumentViewer dv = LogicalTreeHelper.FindLogicalNode(reportWindow, "dv1") as DocumentViewer;
                            dv.Document = fds;

                            // Show the dialog to preview the report.
                            reportWindow.ShowDialog();
                        }
                    }

                    PackageStore.RemovePackage(uri);
                }
            }
        }

        /// <summary>
        /// Saves a document out to PDF.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool SavePdf(ref string filePath)
        {
            // The incoming path only seeds the dialog's folder and file name. On return, filePath
            // holds the chosen path, or an empty string if the user cancelled.
            m_FilePath = filePath;
            filePath = PdfDialog();

            if (!String.IsNullOrEmpty(filePath))
            {
                var viewableReport = CreateFixedDocumentFromReport();
                using (var ms = new MemoryStream())
                {
                    using (var xpsPkg = Package.Open(ms, FileMode.Create))
                    {
                        using (var xpsDoc = new XpsDocument(xpsPkg))
                        {
                            XpsDocument.CreateXpsDocumentWriter(xpsDoc).Write(viewableReport);
                        }
                    }

                    // Convert the XPS into a PDF.
                    PdfSharp.Xps.XpsConverter.Convert(PdfSharp.Xps.XpsModel.XpsDocument.Open(ms), filePath, 0);
                }

                Logger.Log(source: s_LogSource, logType: ApplicationLogType.Information, message: "Report created at: " + filePath);
                return true;
            }

            // The user cancelled, so no file is written and nothing is logged.
            return false;
        }
        #endregion

        #region PDF Save Dialog
        /// <summary>
        /// Initialises and returns a dialog to save the PDF file.
        /// </summary>
        /// <returns></returns>
        private string PdfDialog()
        {
            // Configure save file dialog box
            var saveFile = new SaveFileDialog()
            {
                DefaultExt = ".pdf",
                Filter =  "PDF Documents (.pdf)|*.pdf",
                InitialDirectory = System.IO.Path.GetDirectoryName(m_FilePath),
                FileName = System.IO.Path.GetFileName(m_FilePath)
            };

            // Show save file dialog box
            var fileName = String.Empty;

            bool? result = saveFile.ShowDialog();

            // ShowDialog returns false or null on cancel. The empty string left in fileName then
            // tells SavePdf to stop.
            if (result.HasValue && result == true)
            {
                fileName = saveFile.FileName;
            }

            return fileName;
        }
        #endregion
    }
}
