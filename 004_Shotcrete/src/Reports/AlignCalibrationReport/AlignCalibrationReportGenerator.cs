using Shotcrete.Align;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Xps.Packaging;

namespace Shotcrete.Reports.AlignCalibrationReport
{
  /// <summary>
  /// Builds the five report pages once, in the constructor, and writes them as a PDF beside the
  /// calibration results on each SaveReport call.
  /// </summary>
  public class AlignCalibrationReportGenerator
  {
    #region Statics
    /// <summary>
    /// The location of the file along side of the calibration results file.
    /// </summary>
    const string s_FileName = "CalibrationReport.pdf";
    // Hardcoded size of a single page in device independant pixels (96 DPI)
    private const double s_ReportHeight = 1122.24; // 297mm
    private const double s_ReportWidth = 793.92;  // 210mm
    #endregion
    #region Members
    Shotcrete.Align.AlignCalibrationProject m_Project;
    UserControl[] m_Pages;
    #endregion
    #region Constructor
    public AlignCalibrationReportGenerator(Shotcrete.Align.AlignCalibrationProject project,
      System.Drawing.Bitmap logo)
    {
      m_Project = project;
      // Captured once so all five pages carry the same timestamp.
      var date = DateTime.Now;
      var page1 = GeneratePage(m_Project.Step1, Localisation.ReportStrings.CALIBRATION_RUN + " 1", logo, date);
      var page2 = GeneratePage(m_Project.Step2, Localisation.ReportStrings.CALIBRATION_RUN + " 2", logo, date);
      var page3 = GeneratePage(m_Project.Step3, Localisation.ReportStrings.CALIBRATION_RUN + " 3", logo, date);
      var page4 = GeneratePage(m_Project.VerificationStep, Localisation.ReportStrings.VERIFICATION, logo, date);
      var page5 = GeneratePage(m_Project.CalibrationResults, Localisation.ReportStrings.RESULTS, logo, date);
      // Array order is the page order in the PDF: three runs, then verification, then results.
      m_Pages = new UserControl[] { page1, page2, page3, page4, page5 };
    }
    #endregion
    #region Methods

    public void SaveReport()
    {
      SavePdf(Path.Combine(m_Project.CalibrationResults.ResultsDirectory.FullName, s_FileName), m_Pages);
    }

    /// <summary>
    /// The overload is picked by step type. Run and verification steps get a position page, and the
    /// results get the signature page.
    /// </summary>
    private AlignCalibrationReportPositionPage GeneratePage(AlignCalibrationStepFileManager step,
      string stepName, Bitmap logo, DateTime date)
    {
      var contents = new AlignCalibrationReportContents(step);
      SetHeaderData(contents, stepName, logo, date);
      return new AlignCalibrationReportPositionPage(contents);
    }

    private AlignCalibrationReportSignaturePage GeneratePage(AlignCalibrationResultsFileManager step,
      string stepName, Bitmap logo, DateTime date)
    {
      var contents = new AlignCalibrationReportContents(step);
      SetHeaderData(contents, stepName, logo, date);
      return new AlignCalibrationReportSignaturePage(contents);
    }

    private void SetHeaderData(AlignCalibrationReportContents contents, string stepName,
      Bitmap logo, DateTime date)
    {
      contents.Date = date;
      contents.Logo = logo;
      contents.TargetControlFileName = m_Project.OriginalTargetControlFileName;
      contents.CalibrationStep = stepName;
    }

    /// <summary>
    /// Saves a set of UserControls as the pages of a pdf.
    /// </summary>
    /// <param name="filePath">The location of where the control will be saved</param>
    /// <param name="pages">Sizes and generates a page for each control</param>
    private void SavePdf(string filePath, params UserControl[] pages)
    {
      
      var reportDocument = new FixedDocument();
      foreach (var page in pages)
      {
        // Every page gets the same fixed A4 size, whatever the control's own size.
        AddFixedPage(page, reportDocument, s_ReportWidth, s_ReportHeight);
      }

      // Save the document to a XpsDocument and save that as a stream that is used
      // by an PSharp.Xps.XpsDocument to create a pdf
      using (var memoryStream = new MemoryStream())
      {
        var package = System.IO.Packaging.Package.Open(memoryStream, FileMode.Create);
        var doc = new System.Windows.Xps.Packaging.XpsDocument(package, System.IO.Packaging.CompressionOption.NotCompressed);
        var writer = XpsDocument.CreateXpsDocumentWriter(doc);
        writer.Write(reportDocument);
        // Was having issues with the generated files not opening. by closing and reopening the
        // document before creating the pdf, the problem was resolved
        ((IDisposable)doc).Dispose();
        package.Close();

        // The stream outlives the closed package and now holds the complete XPS data to convert.
        var xpsDocument = PdfSharp.Xps.XpsModel.XpsDocument.Open(memoryStream);
        PdfSharp.Xps.XpsConverter.Convert(xpsDocument, filePath, 0);
      }
      // Must run after conversion, because it detaches the controls that were just rendered.
      CleanUpFixedDocument(reportDocument);
    }

    /// <summary>
    /// Creates a new page content and adds it to the reportDocument
    /// </summary>
    /// <param name="content">The UI element to attach to the page</param>
    /// <param name="reportDocument">The report to attach the page to</param>
    /// <param name="width">The width of the page</param>
    /// <param name="height">The height of the page</param>
    private void AddFixedPage(UserControl content, FixedDocument reportDocument, double width, double height)
    {
      var pageContent = new PageContent();
      var fixedPage = new FixedPage();
      fixedPage.Height = height;
      fixedPage.Width = width;
      fixedPage.Children.Add(content);
      ((IAddChild)pageContent).AddChild(fixedPage);
      reportDocument.Pages.Add(pageContent);
    }

    private void CleanUpFixedDocument(FixedDocument fixedDocument)
    {
      // This is a workaround for issues exporting pdf's with graphs on them, it seems the charting control
      // needs some time to finish rendering before it can be removed from the document. 
      // Following is an unorthodox but working solution to draw the control and all it's worker threads to a vector.
      // This might cause issues if new graphs are introduced to the document; look to the template for how to embed
      // a control into a xaml document if required.
      System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.SystemIdle,
        new System.Windows.Threading.DispatcherOperationCallback(delegate
      {
        return null;
      }), null);
      // Only reached once the idle-priority call above returns, after all queued higher-priority
      // work has run.
      var fixedPages = fixedDocument.Pages.Select(pageContent => pageContent.Child);
      foreach (var fixedPage in fixedPages)
      {
        // A WPF element can have only one parent, so the controls are detached here to let a later
        // SaveReport add them to new pages.
        fixedPage.Children.Clear();
      }
    }
    #endregion

  }
}
