/*
 * Same pattern for the name dialog: after loading, focus goes to NameTextBox, the element
 * generated from the XAML under that name.
 */
using System.Windows;
using System.Windows.Controls;

namespace UserInterfaceLibrary.Dialog
{
    /// <summary>
    /// Interaction logic for NameObjectDialogView.xaml
    /// </summary>
    public partial class NameObjectDialogView : WindowWithoutControls
    {
        public NameObjectDialogView()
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
