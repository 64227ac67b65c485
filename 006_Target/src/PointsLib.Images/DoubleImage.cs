using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;
using PointsLib.Maths;

namespace PointsLib.Images
{
    /// <summary>
    /// An image of doubles, [row, column], with its pixel width and height [m].
    /// </summary>
    public class DoubleImage
    {
        public DoubleImage(double[,] image, double pixel_width, double pixel_height)
        {
            ImageArray = image;
            PixelWidth = pixel_width;
            PixelHeight = pixel_height;
        }

        public double[,] ImageArray { get; }

        public double PixelWidth { get; }

        public double PixelHeight { get; }
    }

    /// <summary>
    /// An image of a value of points projected onto a plane: column along the plane's U axis, row along -V
    /// (row 0 at the top); a pixel holds the mean value of its points, 0 where it has none.
    /// </summary>
    public class RastorisedProjectedDoubleImage<T> : DoubleImage where T : I3DCoordinate
    {
        private RastorisedProjectedDoubleImage(double[,] image, double du, double dv, OrientedPlane plane, I3DCoordinate origin)
            : base(image, du, dv)
        {
            ImagePlane = plane;
            Origin = origin;
        }

        public RastorisedProjectedDoubleImage(IEnumerable<T> points, OrientedPlane plane, Func<T, double> value, double du, double dv)
            : this(rasterise(points, plane, value, du, dv, out I3DCoordinate origin), du, dv, plane, origin)
        {
        }

        public OrientedPlane ImagePlane { get; }

        /// <summary>
        /// The corner of pixel [0, 0] (least U, greatest V), on the plane.
        /// </summary>
        public I3DCoordinate Origin { get; }

        private static double[,] rasterise(IEnumerable<T> points, OrientedPlane plane, Func<T, double> value, double du, double dv, out I3DCoordinate origin)
        {
            Vector3d p0 = plane.PointOnPlane.AsVector3d();
            var projected = points.Select(pt => (u: (pt.AsVector3d() - p0).Dot(plane.U_UnitVector), v: (pt.AsVector3d() - p0).Dot(plane.V_UnitVector), value: value(pt))).ToList();
            double u_min = projected.Min(p => p.u);
            double v_max = projected.Max(p => p.v);
            int columns = (int)Math.Floor((projected.Max(p => p.u) - u_min) / du) + 1;
            int rows = (int)Math.Floor((v_max - projected.Min(p => p.v)) / dv) + 1;
            double[,] sum = new double[rows, columns];
            int[,] count = new int[rows, columns];
            foreach (var p in projected)
            {
                int row = (int)Math.Floor((v_max - p.v) / dv);
                int column = (int)Math.Floor((p.u - u_min) / du);
                sum[row, column] += p.value;
                count[row, column]++;
            }
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    sum[row, column] = count[row, column] == 0 ? 0 : sum[row, column] / count[row, column];
                }
            }
            origin = CoordinateFactory.Create3DCartesian(p0 + u_min * plane.U_UnitVector + v_max * plane.V_UnitVector);
            return sum;
        }
    }
}
