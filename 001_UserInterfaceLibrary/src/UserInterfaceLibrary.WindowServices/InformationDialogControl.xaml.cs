using System.Windows;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.WindowServices
{
    /// <summary>
    /// Interaction logic for InformationDialogControl.xaml: shows the message of an InformationDialogControlViewModel with its icon.
    /// </summary>
    public partial class InformationDialogControl : Window
    {
        public InformationDialogControl()
        {
            InitializeComponent();
            // The view model holds a System.Drawing bitmap, which WPF cannot show directly.
            DataContextChanged += (s, e) => imgIcon.Source = (e.NewValue as InformationDialogControlViewModel)?.Icon.BitmapToImageSource();
        }
    }
}
