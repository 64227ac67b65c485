using System.Windows;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.Dialog
{
    /// <summary>
    /// Asks a yes/no question (the window of the older YesNoDialog service); Result is true when Yes was clicked.
    /// </summary>
    public partial class YesNoConfirmationDialog : Window
    {
        public bool Result { get; private set; }

        public YesNoConfirmationDialog(string message)
        {
            InitializeComponent();
            MessageText.Text = message;
            YellowTriangleImage.Source = Properties.Resources.Alert.BitmapToImageSource();
        }

        private void YesClicked(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }

        private void NoClicked(object sender, RoutedEventArgs e)
        {
            Result = false;
            Close();
        }
    }
}
