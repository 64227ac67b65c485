/*
 * Code-behind for the window ProgressDialogService shows; its constructor only loads the XAML
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace UserInterfaceLibrary.WindowServices
{
    /// <summary>
    /// Interaction logic for ProgressDialog.xaml
    /// </summary>
    public partial class ProgressDialog : WindowWithoutControls
    {
        public ProgressDialog()
        {
            InitializeComponent();
        }
    }
}
