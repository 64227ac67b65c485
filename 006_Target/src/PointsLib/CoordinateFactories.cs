using MathsLib;

namespace PointsLib
{
    public static class CoordinateFactory2D
    {
        public static I2DCoordinate make2DCoordinate(double x, double y)
        {
            return new PointXY(x, y);
        }
    }

    public static class CoordinateFactory3D
    {
        public static I3DCoordinate createCartesian(double x, double y, double z)
        {
            return new PointXYZ(x, y, z);
        }

        public static I3DCoordinate createCartesianFromVector(Vector3d vector)
        {
            return new PointXYZ(vector.X, vector.Y, vector.Z);
        }
    }

    public static class MiscFunctions
    {
        public static I3DPointSet<T> EmptyI3DPointSet<T>() where T : I3DCoordinate
        {
            return new PointSet3D<T>(new T[0]);
        }
    }
}
