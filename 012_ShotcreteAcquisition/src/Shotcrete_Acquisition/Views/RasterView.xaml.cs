using System.Windows.Controls;

namespace Shotcrete_Acquisition.Views
{
    /// <summary>
    /// Interaction logic for RasterView.xaml
    /// </summary>
    public partial class RasterView : UserControl
    {
        public RasterView()
        {
            // Loads the XAML content; without this call the control shows nothing.
            InitializeComponent();
        }
    }
}
