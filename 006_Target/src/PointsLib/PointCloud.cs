using System.IO;
using PointsLib.FileTypes;
using PointsLib.Targets;

namespace PointsLib
{
    public static class PointCloud
    {
        /// <summary>
        /// The points of a scan file (.3dp or .csv).
        /// </summary>
        /// <exception cref="IOException">The file is missing, of another type or malformed.</exception>
        public static I3DPointSet<ITargetPoint> CreateFromFile(string path)
        {
            if (!PointFileReader.TryReadITargetPoint(path, out I3DPointSet<ITargetPoint> points, out string error))
            {
                throw new IOException(error);
            }
            return points;
        }
    }
}
