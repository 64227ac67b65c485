using System.Windows.Controls;

namespace Shotcrete_Acquisition.Views
{
    /// <summary>
    /// Interaction logic for ProjectSetUpView.xaml
    /// </summary>
    public partial class ProjectSetUpView : UserControl
    {
        public ProjectSetUpView()
        {
            // The view is defined entirely in XAML; there is no code-behind logic.
            InitializeComponent();
        }
    }
}
