using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PointsLib.FileTypes.CSV;
using UtilitiesLib.Extensions;
using UtilitiesLib.Files;

namespace PointsLib.FileTypes
{
    /// <summary>
    /// Writes point sets into a directory as .3dp or .csv files (layouts in <see cref="PointFile"/>), and objects
    /// as CSV files of their properties (see <see cref="FlexibleCSV.FlexibleCSVPointFile{T}"/>).
    /// A file that already exists is dealt with as <see cref="FileAlreadyExistsAction"/> says (by default the write fails).
    /// </summary>
    public class PointFileWriter
    {
        /// <param name="directory">The directory to write in; it is created.</param>
        /// <param name="appendTimeStamp">Whether to write in a new directory named after <paramref name="directory"/> and the
        /// time (_yyyyMMdd_HHmmss, with a number suffix if that is taken), e.g. a folder of results.</param>
        public PointFileWriter(string directory, bool appendTimeStamp)
        {
            FullName = appendTimeStamp
                ? (directory + DateTime.Now.ToString("_yyyyMMdd_HHmmss", CultureInfo.InvariantCulture)).IncrementDirectoryNameIfExists()
                : directory;
            Directory.CreateDirectory(FullName);
        }

        /// <summary>
        /// The directory the files are written in.
        /// </summary>
        public string FullName { get; }

        public FileAlreadyExistsWriteAction FileAlreadyExistsAction { get; set; } = FileAlreadyExistsWriteAction.Error;

        /// <summary>
        /// Whether a file is written in the temporary folder first and moved into place when complete, so that
        /// whoever watches the directory never sees it half written.
        /// </summary>
        public bool WriteToTempFolderFirst { get; set; }

        /// <summary>
        /// The digits after the decimal point of the coordinates in CSV files; null for all that tell the value.
        /// </summary>
        public int? PointDecimalPlaces { get; set; }

        public bool TryTo3dp<T>(I3DPointSet<T> points, string file_name, out string error) where T : I3DCoordinate
        {
            return TryTo3dp(points, file_name, out _, out error);
        }

        /// <param name="saved_under">The path of the file written.</param>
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

        public bool TryToCSV<T>(I3DPointSet<T> points, string file_name, out string error) where T : I3DCoordinate
        {
            return TryToCSV(points, file_name, out _, out error);
        }

        /// <param name="saved_under">The path of the file written.</param>
        public bool TryToCSV<T>(I3DPointSet<T> points, string file_name, out string saved_under, out string error) where T : I3DCoordinate
        {
            return tryWrite(file_name, ".csv", stream =>
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.WriteLine("X,Y,Z,Intensity,EchoNumber,ScanLine");
                    foreach (T pt in points)
                    {
                        writer.WriteLine(FormattableString.Invariant($"{coordinate(pt.X)},{coordinate(pt.Y)},{coordinate(pt.Z)},{(pt as I3DIntensityPoint)?.Intensity ?? 0},{(pt as ISICKScannerPoint3D)?.EchoNumber ?? 0},{(pt as ISICKScannerPoint3D)?.ScanLine ?? 0}"));
                    }
                }
            }, out saved_under, out error);
        }

        /// <summary>
        /// Writes the objects as a CSV file of their public read/write properties, with a header naming them.
        /// </summary>
        /// <param name="error">The reason the write failed; left as it was when it succeeds.</param>
        public bool TryToFlexibleCSV<T>(IEnumerable<T> items, string file_name, ref string error)
        {
            bool written = TryToFlexibleCSV(items, file_name, out _, out string writeError);
            error = written ? error : writeError;
            return written;
        }

        /// <param name="written_name">The name of the file written (without its directory).</param>
        public bool TryToFlexibleCSV<T>(IEnumerable<T> items, string file_name, out string written_name, out string error)
        {
            bool written = tryWrite(file_name, ".csv", stream =>
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    foreach (string line in CSVLine.Lines(items, CSVLine.Columns(typeof(T)), PointDecimalPlaces))
                    {
                        writer.WriteLine(line);
                    }
                }
            }, out string saved_under, out error);
            written_name = written ? Path.GetFileName(saved_under) : null;
            return written;
        }

        private string coordinate(double value)
        {
            return PointDecimalPlaces.HasValue ? value.ToString("F" + PointDecimalPlaces.Value, CultureInfo.InvariantCulture) : value.ToString(CultureInfo.InvariantCulture);
        }

        /// <exception cref="IOException">The file exists and <see cref="FileAlreadyExistsAction"/> is <see cref="FileAlreadyExistsWriteAction.ThrowException"/>.</exception>
        private bool tryWrite(string file_name, string extension, Action<Stream> write, out string saved_under, out string error)
        {
            string name = file_name.EndsWith(extension, StringComparison.OrdinalIgnoreCase)
                ? file_name.Substring(0, file_name.Length - extension.Length) : file_name;
            string temporary = null;
            try
            {
                Directory.CreateDirectory(FullName);
                if (!Files.TryBuildFileName(FullName, name, extension, FileAlreadyExistsAction, out saved_under, out error))
                {
                    return false;
                }
                bool overwrite = FileAlreadyExistsAction == FileAlreadyExistsWriteAction.Overwrite;
                if (WriteToTempFolderFirst)
                {
                    temporary = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
                    using (FileStream stream = new FileStream(temporary, FileMode.CreateNew))
                    {
                        write(stream);
                    }
                    File.Move(temporary, saved_under, overwrite);
                    temporary = null;
                }
                else
                {
                    using (FileStream stream = new FileStream(saved_under, overwrite ? FileMode.Create : FileMode.CreateNew))
                    {
                        write(stream);
                    }
                }
                error = null;
                return true;
            }
            catch (Exception e) when (!(e is IOException && FileAlreadyExistsAction == FileAlreadyExistsWriteAction.ThrowException))
            {
                saved_under = null;
                error = e.Message;
                return false;
            }
            finally
            {
                if (temporary != null)
                {
                    File.Delete(temporary);
                }
            }
        }
    }
}
