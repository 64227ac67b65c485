/*
 * Window code-behind that loads its XAML and, once the Loaded event fires, moves keyboard focus to
 * NameTextBox so the name can be typed straight away.
 */
using System.Windows;

namespace UserInterfaceLibrary.Dialog
{
    /// <summary>
    /// Interaction logic for NameObjectAndSelectCoordinateSystemDialogView.xaml
    /// </summary>
    public partial class NameObjectAndSelectCoordinateSystemDialogView : Window
    {
        public NameObjectAndSelectCoordinateSystemDialogView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            NameTextBox.Focus();
        }
    }
}
