using System;
using System.Globalization;
using System.IO;

namespace PointsLib.FileTypes
{
    /// <summary>
    /// Writes point sets into a directory as .3dp or .csv files (layouts in <see cref="PointFile"/>).
    /// An existing file is not overwritten: the write fails.
    /// </summary>
    public class PointFileWriter
    {
        private readonly string _directory;
        private readonly bool _append_time_stamp;

        /// <param name="directory">The directory to write in; it is created if missing.</param>
        /// <param name="appendTimeStamp">Whether file names get the time of writing (_yyyyMMdd_HHmmss) before the extension.</param>
        public PointFileWriter(string directory, bool appendTimeStamp)
        {
            _directory = directory;
            _append_time_stamp = appendTimeStamp;
        }

        public bool TryTo3dp<T>(I3DPointSet<T> points, string file_name, out string error) where T : I3DCoordinate
        {
            return TryTo3dp(points, file_name, out _, out error);
        }

        public bool TryTo3dp<T>(I3DPointSet<T> points, string file_name, out string saved_under, out string error) where T : I3DCoordinate
        {
            return tryWrite(file_name, ".3dp", stream =>
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(points.Count);
                    foreach (T pt in points)
                    {
                        writer.Write(pt.X);
                        writer.Write(pt.Y);
                        writer.Write(pt.Z);
                        writer.Write((byte)((pt as I3DIntensityPoint)?.Intensity ?? 0));
                        writer.Write((byte)((pt as ISICKScannerPoint3D)?.EchoNumber ?? 0));
                        writer.Write((pt as ISICKScannerPoint3D)?.ScanLine ?? 0);
                    }
                }
            }, out saved_under, out error);
        }

        public bool TryToCSV<T>(I3DPointSet<T> points, string file_name, out string saved_under, out string error) where T : I3DCoordinate
        {
            return tryWrite(file_name, ".csv", stream =>
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.WriteLine("X,Y,Z,Intensity,EchoNumber,ScanLine");
                    foreach (T pt in points)
                    {
                        writer.WriteLine(FormattableString.Invariant($"{pt.X},{pt.Y},{pt.Z},{(pt as I3DIntensityPoint)?.Intensity ?? 0},{(pt as ISICKScannerPoint3D)?.EchoNumber ?? 0},{(pt as ISICKScannerPoint3D)?.ScanLine ?? 0}"));
                    }
                }
            }, out saved_under, out error);
        }

        private bool tryWrite(string file_name, string extension, Action<Stream> write, out string saved_under, out string error)
        {
            string name = file_name.EndsWith(extension, StringComparison.OrdinalIgnoreCase)
                ? file_name.Substring(0, file_name.Length - extension.Length) : file_name;
            if (_append_time_stamp)
            {
                name += DateTime.Now.ToString("_yyyyMMdd_HHmmss", CultureInfo.InvariantCulture);
            }
            saved_under = Path.Combine(_directory, name + extension);
            try
            {
                Directory.CreateDirectory(_directory);
                using (FileStream stream = new FileStream(saved_under, FileMode.CreateNew))
                {
                    write(stream);
                }
                error = null;
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }
        }
    }
}
