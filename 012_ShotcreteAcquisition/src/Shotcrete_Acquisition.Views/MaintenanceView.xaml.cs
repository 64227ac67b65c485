using System.Windows.Controls;

namespace Shotcrete_Acquisition.Views
{
    /// <summary>
    /// Interaction logic for MaintenanceView.xaml
    /// </summary>
    public partial class MaintenanceView : UserControl
    {
        public MaintenanceView()
        {
            // The view is defined entirely in XAML; there is no code-behind logic.
            InitializeComponent();
        }
    }
}
