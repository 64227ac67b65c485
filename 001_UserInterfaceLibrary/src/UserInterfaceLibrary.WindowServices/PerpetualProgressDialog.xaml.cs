/*
 * Code-behind for the window used by PerpetualProgressDialogService; the constructor only loads
 * its XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace UserInterfaceLibrary.WindowServices
{
    /// <summary>
    /// Interaction logic for PerpetualProgressDialog.xaml
    /// </summary>
    public partial class PerpetualProgressDialog : WindowWithoutControls
    {
        public PerpetualProgressDialog()
        {
            InitializeComponent();
        }
    }
}
