using System.Windows.Controls;

namespace Shotcrete_Acquisition.Views
{
    /// <summary>
    /// The open-project screen (ExistingProjectViewWindowService shows it with an ExistingProjectViewModel).
    /// </summary>
    public partial class ExistingProjectView : UserControl
    {
        public ExistingProjectView()
        {
            InitializeComponent();
        }
    }
}
