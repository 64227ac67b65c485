using MathsLib;

namespace PointsLib
{
    /// <summary>
    /// A 3-D point whose coordinates a view binds to.
    /// </summary>
    public class BindablePointXYZ : PointXYZ
    {
        public BindablePointXYZ(Vector3d position)
            : base(position.X, position.Y, position.Z)
        {
        }
    }
}
