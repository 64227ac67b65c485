using System.Windows;

namespace UserInterfaceLibrary.Dialog
{
    /// <summary>
    /// Shows a message with an OK button (the window of MessageDialogService).
    /// </summary>
    public partial class MessageDialog : Window
    {
        public MessageDialog(string message)
        {
            InitializeComponent();
            MessageText.Text = message;
        }

        private void OkClicked(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
