using System;
using System.Collections.Generic;
using System.Linq;

namespace PointsLib.Images.ImageProcessing
{
    /// <summary>
    /// A scan seen from the scanner (the origin of its frame) as an image: columns by azimuth, rows by elevation
    /// (the top row highest), each pixel the brightest return that falls in it. Azimuths start after the widest
    /// azimuth gap of the scan, so a scan across the -X axis stays in one piece.
    /// </summary>
    internal sealed class AngularRaster
    {
        // a raster sized from the point density gets pixels this many times the mean point spacing, so that few stay empty
        private const double s_PixelsPerPointSpacing = 2.0;
        private const int s_MaximumSide = 4000;

        private readonly double m_AzimuthStart;
        private readonly double m_ElevationTop;
        private readonly double m_PixelSize;

        private AngularRaster(double azimuthStart, double elevationTop, double pixelSize, int width, int height)
        {
            m_AzimuthStart = azimuthStart;
            m_ElevationTop = elevationTop;
            m_PixelSize = pixelSize;
            Width = width;
            Height = height;
            Intensity = new byte[width * height];
        }

        internal int Width { get; }

        internal int Height { get; }

        /// <summary>
        /// The brightest intensity per pixel, row by row from the top.
        /// </summary>
        internal byte[] Intensity { get; }

        /// <summary>
        /// The raster of the points (null when no point is away from the origin), with the pixel each point falls in (-1 for none).
        /// </summary>
        internal static AngularRaster Create(IReadOnlyList<I3DIntensityPoint> points, RasterDimensions dimensions, out int[] pixelOfPoint)
        {
            pixelOfPoint = Enumerable.Repeat(-1, points.Count).ToArray();
            var azimuths = new double[points.Count];
            var elevations = new double[points.Count];
            var seen = new List<int>();
            for (int i = 0; i < points.Count; i++)
            {
                var pt = points[i];
                double horizontal = Math.Sqrt(pt.X * pt.X + pt.Y * pt.Y);
                if (horizontal == 0 && pt.Z == 0)
                {
                    continue;
                }
                azimuths[i] = Math.Atan2(pt.Y, pt.X);
                elevations[i] = Math.Atan2(pt.Z, horizontal);
                seen.Add(i);
            }
            if (seen.Count == 0)
            {
                return null;
            }

            double[] sorted = seen.Select(i => azimuths[i]).OrderBy(a => a).ToArray();
            double widestGap = sorted[0] + 2 * Math.PI - sorted[sorted.Length - 1];
            double start = sorted[0];
            for (int i = 1; i < sorted.Length; i++)
            {
                if (sorted[i] - sorted[i - 1] > widestGap)
                {
                    widestGap = sorted[i] - sorted[i - 1];
                    start = sorted[i];
                }
            }
            double azimuthSpan = Math.Max(0, 2 * Math.PI - widestGap);
            double top = seen.Max(i => elevations[i]);
            double elevationSpan = top - seen.Min(i => elevations[i]);

            double pixel = dimensions != null
                ? Math.Max(dimensions.AngularResolution * Math.PI / 180, azimuthSpan / Math.Max(1, dimensions.Columns - 1))
                : s_PixelsPerPointSpacing * Math.Sqrt(azimuthSpan * elevationSpan / seen.Count);
            pixel = Math.Max(pixel, Math.Max(azimuthSpan, elevationSpan) / (s_MaximumSide - 1));
            if (!(pixel > 0))
            {
                pixel = 1e-3;
            }

            var raster = new AngularRaster(start, top, pixel, (int)Math.Round(azimuthSpan / pixel) + 1, (int)Math.Round(elevationSpan / pixel) + 1);
            foreach (int i in seen)
            {
                int index = raster.pixelIndex(azimuths[i], elevations[i]);
                pixelOfPoint[i] = index;
                raster.Intensity[index] = Math.Max(raster.Intensity[index], points[i].Intensity);
            }
            return raster;
        }

        /// <summary>
        /// The pixel a point falls in, if it falls in the raster.
        /// </summary>
        internal bool TryGetPixel(I3DCoordinate point, out int column, out int row)
        {
            double horizontal = Math.Sqrt(point.X * point.X + point.Y * point.Y);
            int index = pixelIndex(Math.Atan2(point.Y, point.X), Math.Atan2(point.Z, horizontal), false);
            column = index % Width;
            row = index / Width;
            return index >= 0;
        }

        /// <summary>
        /// The raster as a 24-bit BMP file: the intensities in grey, the target pixels red and a green cross on each marked point.
        /// </summary>
        internal byte[] ToBmp(ISet<int> targetPixels, IEnumerable<I3DCoordinate> marks)
        {
            var rgb = new byte[Width * Height * 3];
            for (int i = 0; i < Intensity.Length; i++)
            {
                bool target = targetPixels.Contains(i);
                rgb[3 * i] = target ? (byte)255 : Intensity[i];
                rgb[3 * i + 1] = target ? (byte)0 : Intensity[i];
                rgb[3 * i + 2] = target ? (byte)0 : Intensity[i];
            }
            foreach (var mark in marks)
            {
                if (TryGetPixel(mark, out int column, out int row))
                {
                    for (int d = -3; d <= 3; d++)
                    {
                        setGreen(rgb, column + d, row);
                        setGreen(rgb, column, row + d);
                    }
                }
            }

            return BmpFile.Encode(Width, Height, rgb);
        }

        private int pixelIndex(double azimuth, double elevation, bool clamp = true)
        {
            double offset = (azimuth - m_AzimuthStart) % (2 * Math.PI);
            if (offset < 0)
            {
                offset += 2 * Math.PI;
            }
            int column = (int)Math.Round(offset / m_PixelSize);
            int row = (int)Math.Round((m_ElevationTop - elevation) / m_PixelSize);
            if (clamp)
            {
                column = Math.Min(column, Width - 1);
                row = Math.Min(Math.Max(row, 0), Height - 1);
            }
            else if (column >= Width || row < 0 || row >= Height)
            {
                return -1;
            }
            return row * Width + column;
        }

        private void setGreen(byte[] rgb, int column, int row)
        {
            if (column >= 0 && column < Width && row >= 0 && row < Height)
            {
                int i = 3 * (row * Width + column);
                rgb[i] = 0;
                rgb[i + 1] = 255;
                rgb[i + 2] = 0;
            }
        }
    }
}
