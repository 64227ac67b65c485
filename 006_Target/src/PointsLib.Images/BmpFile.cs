using System;
using System.Drawing;
using System.IO;

namespace PointsLib.Images
{
    /// <summary>
    /// 24-bit BMP files of RGB rasters, which GDI+ reads into a <see cref="System.Drawing.Bitmap"/> on Windows.
    /// </summary>
    internal static class BmpFile
    {
        /// <summary>
        /// The BMP file of a raster given row by row from the top, three bytes a pixel (red, green, blue).
        /// </summary>
        internal static byte[] Encode(int width, int height, byte[] rgb)
        {
            int stride = (3 * width + 3) / 4 * 4;
            var bmp = new byte[54 + stride * height];
            using (var writer = new BinaryWriter(new MemoryStream(bmp)))
            {
                writer.Write((byte)'B');
                writer.Write((byte)'M');
                writer.Write(bmp.Length);
                writer.Write(0);
                writer.Write(54);
                writer.Write(40);
                writer.Write(width);
                writer.Write(height);
                writer.Write((short)1);
                writer.Write((short)24);
                writer.Write(0);
                writer.Write(stride * height);
                writer.Write(2835);
                writer.Write(2835);
                writer.Write(0);
                writer.Write(0);
            }
            for (int row = 0; row < height; row++)
            {
                int line = 54 + (height - 1 - row) * stride;
                for (int column = 0; column < width; column++)
                {
                    int i = 3 * (row * width + column);
                    bmp[line + 3 * column] = rgb[i + 2];
                    bmp[line + 3 * column + 1] = rgb[i + 1];
                    bmp[line + 3 * column + 2] = rgb[i];
                }
            }
            return bmp;
        }

        /// <summary>
        /// The BMP as a GDI+ bitmap; null where GDI+ is not available (it is on Windows only).
        /// </summary>
        internal static Bitmap ToBitmap(byte[] bmp)
        {
            try
            {
                using (var stream = new MemoryStream(bmp))
                using (var decoded = new Bitmap(stream))
                {
                    return new Bitmap(decoded);
                }
            }
            catch (Exception e) when (e is PlatformNotSupportedException || e is TypeInitializationException)
            {
                return null;
            }
        }
    }
}
