/*
 * Code-behind for a user control with no logic beyond loading its XAML layout.
 */
using Shotcrete_Acquisition.Services;
using System.Windows;
using System.Windows.Controls;

namespace Shotcrete_Acquisition.Views.SystemSettings
{
    public partial class AlignCalibrationToolView : UserControl
    {
        public AlignCalibrationToolView()
        {
            InitializeComponent();
        }
    }
}
