using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace UtilitiesLib.Extensions
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// The bitmap as an image that WPF can show (null for no bitmap).
        /// </summary>
        public static BitmapImage BitmapToImageSource(this Bitmap bitmap)
        {
            if (bitmap == null)
                return null;

            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;

                var image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = stream;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }
    }
}
