/*
 * Code-behind for the second report template page; it refuses null report contents and, once its
 * controls are built, binds them to that contents object.
 */
using System;
using System.Windows.Controls;

namespace Shotcrete.Reports.ShotcreteReport
{
    /// <summary>
    /// Interaction logic for ShotcreteReportTemplatePage2.xaml
    /// </summary>
    public partial class ShotcreteReportTemplatePage2 : UserControl
    {
        public ShotcreteReportTemplatePage2(ShotcreteReportContents project)
        {
            if (project == null)
                throw new ArgumentNullException("project");

            InitializeComponent();

            DataContext = project;
        }
    }
}
