using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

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
            DataContextChanged += (s, e) => imgIcon.Source = ToImageSource((e.NewValue as InformationDialogControlViewModel)?.Icon);
        }

        // The view model holds a System.Drawing bitmap, which WPF cannot show directly.
        private static BitmapSource ToImageSource(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
                return null;

            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                return BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }
    }
}
