using System;
using System.Globalization;
using System.Windows.Data;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.Dialog
{
    /// <summary>
    /// Shows a System.Drawing image (the view models' icons) in a WPF Image.
    /// </summary>
    public class DrawingImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is System.Drawing.Image image ? new System.Drawing.Bitmap(image).BitmapToImageSource() : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
