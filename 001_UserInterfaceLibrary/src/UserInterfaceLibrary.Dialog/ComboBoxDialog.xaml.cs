/*
 * Code-behind for a window that does nothing beyond loading its XAML-defined content in the
 * constructor.
 */
using System.Windows;
using UserInterfaceLibrary.Dialog;

namespace UserInterfaceLibrary.Dialog
{
    /// <summary>
    /// Interaction logic for ComboBoxDialog.xaml
    /// </summary>
    public partial class ComboBoxDialog : Window
    {
        public ComboBoxDialog()
        {
            InitializeComponent();
        }
    }
}
