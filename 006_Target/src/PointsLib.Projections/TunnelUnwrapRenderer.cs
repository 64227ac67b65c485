using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MathsLib;
using PointsLib.Images;
using PointsLib.Monitoring;

namespace PointsLib.Projections
{
    /// <summary>
    /// A tunnel's points unwrapped: each point's X is its distance along the axis from the centre, and its Y the
    /// arc, on the circle of the tunnel's radius, from the upward direction round to the point, positive towards
    /// the right-hand wall (seen looking along the axis); the seam is on the floor. The image shows the points in
    /// their colours, the axis to the right and the right-hand wall at the top (the lining seen from inside),
    /// on white.
    /// </summary>
    public class TunnelUnwrapRenderer : IBitmapRenderingMethodolgy
    {
        // pixels are this many times the mean point spacing, so that few stay empty; no side is longer than the maximum
        private const double s_PixelsPerPointSpacing = 2.0;
        private const int s_MaximumSide = 4000;

        private readonly Projection2D<I2DCoordinate, IMonitorable> m_Projection;

        public TunnelUnwrapRenderer(IEnumerable<IMonitorable> points, double radius, Vector3d axis, I3DCoordinate centre, Vector3d upward)
        {
            Vector3d along = axis.Normalised;
            Vector3d up = upward.PerpendicularProjection(along).Normalised;
            Vector3d right = along.Cross(up);
            Vector3d c = centre.AsVector3d();
            var projection = new Dictionary<I2DCoordinate, IMonitorable>();
            foreach (IMonitorable point in points)
            {
                Vector3d d = point.AsVector3d() - c;
                projection.Add(new UnwrappedCoordinate(d.Dot(along), radius * Math.Atan2(d.Dot(right), d.Dot(up))), point);
            }
            m_Projection = new Projection2D<I2DCoordinate, IMonitorable>(projection);
        }

        /// <summary>
        /// The unwrapped points, a <see cref="Projection2D{TKey, TValue}"/> of <see cref="I2DCoordinate"/> and
        /// <see cref="IMonitorable"/>.
        /// </summary>
        public object Projection
        {
            get { return m_Projection; }
        }

        /// <summary>
        /// The image of the unwrapped tunnel; null where GDI+ is not available (it is on Windows only).
        /// </summary>
        public Bitmap CreateBitmap()
        {
            byte[] rgb = Rasterise(out int width, out int height);
            return BmpFile.ToBitmap(BmpFile.Encode(width, height, rgb));
        }

        /// <summary>
        /// The image row by row from the top, three bytes (red, green, blue) a pixel: each pixel the mean colour of the
        /// points in it, white where there are none.
        /// </summary>
        internal byte[] Rasterise(out int width, out int height)
        {
            List<KeyValuePair<I2DCoordinate, IMonitorable>> points = m_Projection.TwoDProjection.ToList();
            if (points.Count == 0)
            {
                width = height = 1;
                return new byte[] { 255, 255, 255 };
            }
            double minX = points.Min(p => p.Key.X), maxX = points.Max(p => p.Key.X);
            double minY = points.Min(p => p.Key.Y), maxY = points.Max(p => p.Key.Y);
            double spacing = Math.Sqrt((maxX - minX) * (maxY - minY) / points.Count);
            double pixel = Math.Max(s_PixelsPerPointSpacing * spacing, Math.Max(maxX - minX, maxY - minY) / s_MaximumSide);
            if (!(pixel > 0))
            {
                pixel = 1;
            }
            width = (int)((maxX - minX) / pixel) + 1;
            height = (int)((maxY - minY) / pixel) + 1;

            var sums = new int[width * height * 3];
            var counts = new int[width * height];
            foreach (var point in points)
            {
                int i = (int)((maxY - point.Key.Y) / pixel) * width + (int)((point.Key.X - minX) / pixel);
                sums[3 * i] += point.Value.Red;
                sums[3 * i + 1] += point.Value.Green;
                sums[3 * i + 2] += point.Value.Blue;
                counts[i]++;
            }
            var rgb = new byte[width * height * 3];
            for (int i = 0; i < counts.Length; i++)
            {
                for (int channel = 0; channel < 3; channel++)
                {
                    rgb[3 * i + channel] = counts[i] == 0 ? (byte)255 : (byte)(sums[3 * i + channel] / counts[i]);
                }
            }
            return rgb;
        }

        private sealed class UnwrappedCoordinate : I2DCoordinate
        {
            public UnwrappedCoordinate(double x, double y)
            {
                X = x;
                Y = y;
            }

            public double X { get; }

            public double Y { get; }
        }
    }
}
