using System;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.IO;
using System.Linq;
using System.IO.Packaging;
using System.Windows;
using System.Collections.Generic;

namespace Shotcrete.Reports.ShotcreteReport
{
    /// <summary>
    /// A renderer for a shotcrete report
    /// </summary>
    public class ShotcreteReportRenderer
    {
        #region Members

        /// <summary>
        /// Shared by every page built from this renderer.
        /// </summary>
        private ShotcreteReportContents m_Report; // The shotcrete report content

        #endregion // Members

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="report">The shotcrete report</param>
        /// <exception cref="ArgumentNullException">Thrown if any arguments are null</exception>
        public ShotcreteReportRenderer(ShotcreteReportContents report)
        {
            // preconditions
            if (report == null) throw new ArgumentNullException("report");

            // initialise
            m_Report = report;
        }
        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Creates a shotcrete report preview control
        /// </summary>
        /// <returns>The user control</returns>
        public System.Windows.Controls.UserControl Preview()
        {
            // The preview shows only the first page.
            var report = new ShotcreteReportTemplatePage1(m_Report);
            return report;
        }

        /// <summary>
        /// Saves a shotcrete report to a file
        /// </summary>
        /// <param name="file_path">The file path to save the pdf as</param>
        public void SavePdf(string file_path)
        {
            // Render xaml template to fixed document
            var page1 = new ShotcreteReportTemplatePage1(m_Report) as UserControl;
            var page2 = new ShotcreteReportTemplatePage2(m_Report) as UserControl;

            //Generate the shotcrete report document
            FixedDocument reportDocument = new FixedDocument();

            // A4 in WPF units of 1/96 inch: 11.69 in × 96 = 1122.24 high and 8.27 in × 96 = 793.92
            // wide.
            double height = 1122.24;
            double width = 793.92;

            AddFixedPage(page1, reportDocument, width, height);
            AddFixedPage(page2, reportDocument, width, height);

            // The align page is added as page three only when requested.
            if (m_Report.IncludeAlignPage)
            {
                var page3 = new ShotcreteReportTemplateAlignPage(m_Report) as UserControl;
                AddFixedPage(page3, reportDocument, width, height);
            }

            using (MemoryStream ms = new MemoryStream())
            {
                // The XPS package is built in memory and converted to PDF from there, so no
                // intermediate file is written.
                Package p = Package.Open(ms, FileMode.Create);
                XpsDocument doc = new XpsDocument(p);
                XpsDocumentWriter writer = XpsDocument.CreateXpsDocumentWriter(doc);
                writer.Write(reportDocument);

                ((IDisposable)doc).Dispose();
                // The document is disposed and then the package closed, so that the package
                // content is flushed to the stream before conversion. Closing a package opened on
                // a stream leaves the stream itself open for reading.
                p.Close();

                var filedoc = PdfSharp.Xps.XpsModel.XpsDocument.Open(ms);
                PdfSharp.Xps.XpsConverter.Convert(filedoc, file_path, 0);
                filedoc.Close();
            }

            //After converting to a pdf implicitly, ensure that we remove any shotcrete report outputs from the heap.
            //Fixes memory issues associated with shotcrete reports being left in memory
            CleanUpFixedDocument(reportDocument);
        }

        #endregion // Methods

        #region Helper Methods

        /// <summary>
        /// Method to add a fixed page based on a UserControl, FixedDocument, Height and Width obtained from A.4 paper size.
        /// </summary>
        /// <param name="content">The page content</param>
        /// <param name="reportDocument">The document to add the page to</param>
        /// <param name="width">The page width</param>
        /// <param name="height">The page height</param>
        private void AddFixedPage(UserControl content, FixedDocument reportDocument, double width, double height)
        {
            PageContent reportPageContent = new PageContent();
            FixedPage reportfixedPage = new FixedPage();

            //Set width and Height for A.4 paper size. In pixels 
            reportfixedPage.Height = height;
            reportfixedPage.Width = width;

            // Each page gets its own template instance, since a control can have only one parent.
            reportfixedPage.Children.Add(content);

            (reportPageContent as IAddChild).AddChild(reportfixedPage);
            reportDocument.Pages.Add(reportPageContent);
        }
        /// <summary>
        /// Method to clean up fixed document pages and contents.
        /// https://stackoverflow.com/questions/34287126/releasing-pagecontent-child-objects-after-conversion
        /// </summary>
        /// <param name="fixedDocument">The document to clean up</param>
        private void CleanUpFixedDocument(FixedDocument fixedDocument)
        {
            // Running an empty callback at SystemIdle blocks until the dispatcher has worked
            // through all higher-priority pending work, such as layout and rendering, before the
            // pages are emptied.
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.SystemIdle, new DispatcherOperationCallback(delegate
            {
                return null;
            }), null);

            // Get children of Fixed Document - Fixed Pages
            IEnumerable<FixedPage> pages = fixedDocument.Pages.Select(pageContent => pageContent.Child);

            // Removing the templates from their pages breaks the link from the document to the
            // controls, and through their DataContext to the report bitmaps, so both can be
            // collected.
            foreach (var page in pages)
            {
                (page as FixedPage).Children.Clear();
            }
        }

        #endregion // Helper Methods
    }
}
