using System.Collections.Generic;
using System.Linq;

namespace PointsLib
{
    /// <summary>
    /// A point of the Livox lidar's scan, with the reflectivity it measured as its intensity.
    /// </summary>
    public class LivoxPoint : PointXYZ, I3DIntenseTaggedPoint
    {
        public LivoxPoint(double x, double y, double z)
            : this(x, y, z, 0)
        {
        }

        public LivoxPoint(double x, double y, double z, byte intensity)
            : base(x, y, z)
        {
            Intensity = intensity;
        }

        public byte Intensity { get; }
    }

    public static class LivoxPointExtensions
    {
        /// <summary>
        /// The lidar's points as a point set.
        /// </summary>
        public static I3DPointSet<I3DIntenseTaggedPoint> AsI3DPointSet(this IEnumerable<ManagedLivox.LidarPoint> points)
        {
            return points.Select(p => (I3DIntenseTaggedPoint)new LivoxPoint(p.X, p.Y, p.Z, p.Reflectivity)).AsI3DPointSet();
        }
    }
}
