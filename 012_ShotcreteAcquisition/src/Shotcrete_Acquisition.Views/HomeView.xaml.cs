using System.Windows.Controls;

namespace Shotcrete_Acquisition.Views
{
    /// <summary>
    /// The home screen: shows the view that its HomeViewModel holds.
    /// </summary>
    public partial class HomeView : UserControl
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
