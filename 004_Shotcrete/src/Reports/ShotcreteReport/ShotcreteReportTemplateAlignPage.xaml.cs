/*
 * Code-behind for a report page view: the constructor rejects null report contents, builds the
 * controls defined in XAML, then makes the contents the binding source.
 */
using System;
using System.Windows.Controls;

namespace Shotcrete.Reports.ShotcreteReport
{
    /// <summary>
    /// Interaction logic for ShotcreteReportTemplateAlignPage.xaml
    /// </summary>
    public partial class ShotcreteReportTemplateAlignPage : UserControl
    {
        public ShotcreteReportTemplateAlignPage(ShotcreteReportContents project)
        {
            if (project == null)
                throw new ArgumentNullException("project");

            InitializeComponent();

            DataContext = project;
        }
    }
}
