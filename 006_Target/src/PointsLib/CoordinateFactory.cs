using MathsLib;
using PointsLib.Rendering;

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
            return new PointXY(x, y);
        }

        public static IColourable3DPoint CreateColourable3DCartesian(double x, double y, double z, byte red, byte green, byte blue)
        {
            return new ColourablePointXYZ(x, y, z) { Red = red, Green = green, Blue = blue };
        }
    }
}
