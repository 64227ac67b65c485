using System;
using MathsLib;

namespace PointsLib
{
    /// <summary>
    /// A 3-D Cartesian point.
    /// </summary>
    public class PointXYZ : I3DCoordinate
    {
        public PointXYZ(Vector3d vector)
            : this(vector.X, vector.Y, vector.Z)
        {
        }

        public PointXYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }

        public double Y { get; private set; }

        public double Z { get; private set; }

        /// <summary>
        /// A copy of this point, with all it carries, at another place.
        /// </summary>
        internal PointXYZ MovedTo(double x, double y, double z)
        {
            var copy = (PointXYZ)MemberwiseClone();
            copy.X = x;
            copy.Y = y;
            copy.Z = z;
            return copy;
        }

        public double R
        {
            get { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        }

        public Angle Phi
        {
            get { return new Angle(Math.Atan2(Y, X)); }
        }
    }
}
