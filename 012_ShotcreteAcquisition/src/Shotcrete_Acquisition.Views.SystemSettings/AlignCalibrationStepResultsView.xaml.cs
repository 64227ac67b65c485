using System.Windows.Controls;

namespace Shotcrete_Acquisition.Views.SystemSettings
{
    /// <summary>
    /// An Align calibration step's results: the Livox and SR50 rasters, accept, redo or abort
    /// (AlignCalibrationStepViewModel.ViewResults shows it with an AlignCalibrationStepResultsViewModel).
    /// </summary>
    public partial class AlignCalibrationStepResultsView : UserControl
    {
        public AlignCalibrationStepResultsView()
        {
            InitializeComponent();
        }
    }
}
