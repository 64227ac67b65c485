using System.Linq;

namespace PointsLib.VTK
{
    public static class Downsampler
    {
        /// <summary>
        /// One point in every <paramref name="ratio"/> (the first, then every ratio-th after it); all of them for a
        /// ratio of 1 or less.
        /// </summary>
        public static I3DPointSet<T> DownsamplePointCloud<T>(I3DPointSet<T> points, int ratio) where T : I3DCoordinate
        {
            return points.Where((point, index) => ratio <= 1 || index % ratio == 0).AsI3DPointSet();
        }
    }
}
