using MathsLib;

namespace PointsLib
{
    /// <summary>
    /// A 3-D Cartesian point made from a vector.
    /// </summary>
    public class Point3D : PointXYZ
    {
        public Point3D(Vector3d position)
            : base(position.X, position.Y, position.Z)
        {
        }
    }
}
