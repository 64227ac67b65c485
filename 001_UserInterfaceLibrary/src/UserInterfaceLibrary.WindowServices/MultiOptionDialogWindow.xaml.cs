/*
 * Code-behind for a WPF window; all it does is load the content defined in its XAML through
 * InitializeComponent.
 */
using System.Windows;

namespace UserInterfaceLibrary.WindowServices
{
    /// <summary>
    /// Interaction logic for MultiOptionDialogWindow.xaml
    /// </summary>
    public partial class MultiOptionDialogWindow : Window
    {
        public MultiOptionDialogWindow()
        {
            this.InitializeComponent();
        }
    }
}
