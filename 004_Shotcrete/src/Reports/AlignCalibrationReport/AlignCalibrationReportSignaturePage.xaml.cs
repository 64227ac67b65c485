/*
 * A WPF user control for a report page; it loads its XAML layout, then takes the given report
 * contents object as its data context.
 */
using Shotcrete.Align;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Shotcrete.Reports.AlignCalibrationReport
{
  /// <summary>
  /// Interaction logic for AlignCalibrationReportSignaturePage.xaml
  /// </summary>
  public partial class AlignCalibrationReportSignaturePage : UserControl
  {
    public AlignCalibrationReportSignaturePage(AlignCalibrationReportContents dataContext)
    {
      // A null contents object is rejected with ArgumentNullException before any layout is loaded.
      if (dataContext == null)
      {
        throw new ArgumentNullException("dataContext");
      }
      InitializeComponent();
      DataContext = dataContext;
    }
  }
}
