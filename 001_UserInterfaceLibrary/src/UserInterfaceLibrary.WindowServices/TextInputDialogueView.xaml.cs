/*
 * Window for entering one line of text: the box starts filled with the given text, and that text
 * is fully selected once loaded so typing replaces it.
 */
using UserInterfaceLibrary.Localisation;
using System.Windows;
using System.Windows.Controls;

namespace UserInterfaceLibrary.WindowServices
{
    /// <summary>
    /// Interaction logic for TextInputDialogueView.xaml
    /// </summary>
    public partial class TextInputDialogueView : Window
    {
        public TextInputDialogueView(string initialText)
        {
            InitializeComponent();
            InputTextBox.Text = initialText;
        }

        public void WindowLoaded(object sender, RoutedEventArgs e)
        {
            InputTextBox.SelectAll();
        }
    }
}
