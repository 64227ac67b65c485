/*
 * Code-behind for a WPF window; all it does is load the content defined in its XAML through
 * InitializeComponent.
 */
using System.Windows;

namespace UserInterfaceLibrary.Dialog
{
    /// <summary>
    /// Interaction logic for MessagesAndButtonsDialog.xaml
    /// </summary>
    public partial class MessagesAndButtonsDialog : Window
    {
        public MessagesAndButtonsDialog()
        {
            this.InitializeComponent();
        }
    }
}
