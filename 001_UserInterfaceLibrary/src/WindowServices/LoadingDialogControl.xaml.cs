/*
 * Code-behind for the loading dialog window; it only loads the window's markup and adds no
 * behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace UserInterfaceLibrary.WindowServices
{
    /// <summary>
    /// Interaction logic for LoadingDialogControl.xaml
    /// </summary>
    public partial class LoadingDialogControl : Window
    {
        public LoadingDialogControl()
        {
            InitializeComponent();
        }
    }
}
