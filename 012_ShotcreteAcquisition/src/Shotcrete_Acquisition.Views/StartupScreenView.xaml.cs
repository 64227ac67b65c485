using System.Windows.Controls;

namespace Shotcrete_Acquisition.Views
{
    /// <summary>
    /// The start screen: create or open a project, the language, the version and About (StartupScreenViewModel).
    /// </summary>
    public partial class StartupScreenView : UserControl
    {
        public StartupScreenView()
        {
            InitializeComponent();
        }
    }
}
