/*
 * Code-behind for the multi-string selection window; it only loads the markup and adds no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace UserInterfaceLibrary.WindowServices
{
    /// <summary>
    /// Interaction logic for MultiStringSelectionDialog.xaml
    /// </summary>
    public partial class MultiStringSelectionDialog : Window
    {
        public MultiStringSelectionDialog()
        {
            InitializeComponent();
        }
    }
}
