using System;
using PointsLib.Targets;

namespace PointsLib.FileTypes
{
    public static class PointFileReader
    {
        /// <summary>
        /// Reads the points of a .3dp or .csv file (see <see cref="PointFile"/>) as target points.
        /// </summary>
        /// <returns>false, with the reason in <paramref name="error"/>, when the file is missing, of another type or malformed.</returns>
        public static bool TryReadITargetPoint(string path, out I3DPointSet<ITargetPoint> points, out string error)
        {
            try
            {
                PointFile file = PointFile.GetPointFile(new System.IO.FileInfo(path));
                file.OpenForReading();
                points = file.Read(0).AsI3DPointSet<ITargetPoint>();
                error = null;
                return true;
            }
            catch (Exception e)
            {
                points = null;
                error = e.Message;
                return false;
            }
        }
    }
}
