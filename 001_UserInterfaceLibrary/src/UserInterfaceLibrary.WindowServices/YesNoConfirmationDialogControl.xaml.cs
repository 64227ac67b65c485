/*
 * Code-behind for the yes/no confirmation window; all it does is load the content defined in its
 * XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using UserInterfaceLibrary.Localisation;

namespace UserInterfaceLibrary.WindowServices
{
    /// <summary>
    /// Interaction logic for YesNoConfirmationDialogControl.xaml
    /// </summary>
    public partial class YesNoConfirmationDialogControl : Window
    {
        public YesNoConfirmationDialogControl()
        {
            this.InitializeComponent();
        }
    }
}
