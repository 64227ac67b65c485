using MathsLib;

namespace PointsLib
{
    public static class CoordinateFactory
    {
        public static I3DCoordinate Create3DCartesian(double x, double y, double z)
        {
            return new PointXYZ(x, y, z);
        }

        public static I3DCoordinate Create3DCartesian(Vector3d vector)
        {
            return new PointXYZ(vector.X, vector.Y, vector.Z);
        }

        public static I2DCoordinate Create2DCartesian(double x, double y)
        {
            return new Cartesian2D(x, y);
        }

        private sealed class Cartesian2D : I2DCoordinate
        {
            internal Cartesian2D(double x, double y)
            {
                X = x;
                Y = y;
            }

            public double X { get; }

            public double Y { get; }
        }
    }
}
