using System;
using System.Collections.Generic;
using System.Linq;
using PointsLib.FileTypes.FlexibleCSV;
using PointsLib.Targets;

namespace PointsLib.FileTypes
{
    /// <summary>
    /// Reads point files (.3dp, .csv, .txt; see <see cref="PointFile"/>) and CSV files of objects (see <see cref="FlexibleCSVPointFile{T}"/>).
    /// Other files (.las and .laz among them) are refused with the reason.
    /// </summary>
    public static class PointFileReader
    {
        /// <summary>
        /// Reads the points of a .3dp or .csv file (see <see cref="PointFile"/>) as target points.
        /// </summary>
        /// <returns>false, with the reason in <paramref name="error"/>, when the file is missing, of another type or malformed.</returns>
        public static bool TryReadITargetPoint(string path, out I3DPointSet<ITargetPoint> points, out string error)
        {
            return tryRead(path, out points, out error);
        }

        public static bool TryReadI3DIntensityPoint(string path, out I3DPointSet<I3DIntensityPoint> points, out string error)
        {
            return tryRead(path, out points, out error);
        }

        public static bool TryReadI3DIntenseTaggedPoint(string path, out I3DPointSet<I3DIntenseTaggedPoint> points, out string error)
        {
            return tryRead(path, out points, out error);
        }

        /// <param name="filter">Which points to keep; null for all.</param>
        public static bool TryReadISICKScannerPoint3D(string path, out I3DPointSet<ISICKScannerPoint3D> points, out string error, Func<ISICKScannerPoint3D, bool> filter = null)
        {
            bool read = tryRead(path, out points, out error);
            if (read && filter != null)
            {
                points = points.Where(filter).AsI3DPointSet();
            }
            return read;
        }

        /// <summary>
        /// Reads a CSV file of objects whose columns are the public read/write properties of <typeparamref name="T"/>
        /// (in their declared order when the file has no header; see <see cref="FlexibleCSVPointFile{T}"/>).
        /// </summary>
        /// <param name="points">The objects read; empty when the file cannot be read.</param>
        /// <param name="hasHeader">Whether the first line may be a header naming the columns.</param>
        /// <returns>false, with the reason in <paramref name="error"/>, when the file is missing or malformed.</returns>
        public static bool TryReadCSV<T>(string path, out IReadOnlyList<T> points, out string error, bool hasHeader = true) where T : new()
        {
            try
            {
                points = new FlexibleCSVPointFile<T>(path).Read(0, hasHeader);
                error = null;
                return true;
            }
            catch (Exception e)
            {
                points = Array.Empty<T>();
                error = e.Message;
                return false;
            }
        }

        private static bool tryRead<T>(string path, out I3DPointSet<T> points, out string error) where T : I3DCoordinate
        {
            try
            {
                PointFile file = PointFile.GetPointFile(new System.IO.FileInfo(path));
                file.OpenForReading();
                points = file.Read(0).Cast<T>().AsI3DPointSet();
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
