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
    }
}
