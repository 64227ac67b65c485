using System.Windows;

namespace UserInterfaceLibrary.Dialog
{
    /// <summary>
    /// Interaction logic for SetDataFolderView.xaml
    /// </summary>
    public partial class SetDataFolderView : Window
    {
        public SetDataFolderView()
        {
            // Only loads the XAML. The window has no code behaviour of its own.
            InitializeComponent();
        }
    }
}
