// Point files of the project: .3dp (its own binary scan format) and .csv.
//
// .3dp layout (little-endian, no header beyond the count):
//   Int32   count of points
//   count records of 30 bytes each:
//     Double  X [m]
//     Double  Y [m]
//     Double  Z [m]
//     Byte    intensity (0-255; 0 where the point type has none)
//     Byte    echo number (1 = first echo; 0 where the point type has none)
//     Int32   scan line (the profile the point was measured in; 0 where the point type has none)
// A file whose length is not 4 + 30 * count is malformed.
//
// .csv layout: a header line "X,Y,Z,Intensity,EchoNumber,ScanLine", then one line per point with the same
// fields, invariant culture; lines of 3 to 6 fields are read (missing fields are 0), a first line that does
// not start with a number is taken as the header.
// .txt (a text export of a point cloud): the same fields, separated by commas, semicolons, spaces or tabs.
// Other point files (.las, .laz) are not read: no package served here reads them.
//
// Neither format holds a time: points read from a file take the file's last write time.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace PointsLib.FileTypes
{
    /// <summary>
    /// A point file (.3dp, .csv or .txt) holding one scan.
    /// </summary>
    public abstract class PointFile
    {
        internal const int ThreeDPRecordSize = 3 * sizeof(double) + 2 * sizeof(byte) + sizeof(int);

        private ScanPoint[] _points;

        protected PointFile(FileInfo file)
        {
            FilePath = file.FullName;
        }

        public string FilePath { get; }

        /// <summary>
        /// The point file for the file's extension (.3dp, .csv or .txt).
        /// </summary>
        /// <exception cref="NotSupportedException">The extension is none of them.</exception>
        public static PointFile GetPointFile(FileInfo file)
        {
            switch (file.Extension.ToLowerInvariant())
            {
                case ".3dp":
                    return new ThreeDPointFile(file);
                case ".csv":
                    return new CSVPointFile(file, ',');
                case ".txt":
                    return new CSVPointFile(file, ',', ';', ' ', '\t');
                default:
                    throw new NotSupportedException($"{file.Name} is not a point file (.3dp, .csv or .txt).");
            }
        }

        /// <summary>
        /// Reads and checks the whole file.
        /// </summary>
        /// <exception cref="FileNotFoundException">There is no such file.</exception>
        /// <exception cref="InvalidDataException">The file is malformed.</exception>
        public void OpenForReading()
        {
            if (!File.Exists(FilePath))
            {
                throw new FileNotFoundException($"{FilePath} does not exist.", FilePath);
            }
            _points = ReadPoints(File.GetLastWriteTime(FilePath));
        }

        /// <summary>
        /// The points of scan <paramref name="scan_index"/> of the file; .3dp and .csv files hold one scan (index 0).
        /// </summary>
        public IEnumerable<ScanPoint> Read(int scan_index)
        {
            if (scan_index != 0)
            {
                throw new ArgumentOutOfRangeException(nameof(scan_index), "A .3dp or .csv file holds one scan.");
            }
            if (_points == null)
            {
                OpenForReading();
            }
            return _points;
        }

        protected abstract ScanPoint[] ReadPoints(DateTime time);

        private class ThreeDPointFile : PointFile
        {
            internal ThreeDPointFile(FileInfo file) : base(file)
            {
            }

            protected override ScanPoint[] ReadPoints(DateTime time)
            {
                byte[] bytes = File.ReadAllBytes(FilePath);
                int count = bytes.Length >= sizeof(int) ? BitConverter.ToInt32(bytes, 0) : -1;
                if (count < 0 || bytes.Length != sizeof(int) + (long)count * ThreeDPRecordSize)
                {
                    throw new InvalidDataException($"{FilePath} is not a .3dp file: its length does not match its point count.");
                }
                using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes, sizeof(int), bytes.Length - sizeof(int))))
                {
                    ScanPoint[] points = new ScanPoint[count];
                    for (int i = 0; i < count; i++)
                    {
                        points[i] = new ScanPoint(reader.ReadDouble(), reader.ReadDouble(), reader.ReadDouble(),
                            reader.ReadByte(), reader.ReadByte(), reader.ReadInt32(), time);
                    }
                    return points;
                }
            }
        }

        private class CSVPointFile : PointFile
        {
            private readonly char[] _separators;

            internal CSVPointFile(FileInfo file, params char[] separators) : base(file)
            {
                _separators = separators;
            }

            protected override ScanPoint[] ReadPoints(DateTime time)
            {
                List<string> lines = File.ReadAllLines(FilePath).Where(line => line.Trim().Length > 0).ToList();
                if (lines.Count > 0 && !double.TryParse(lines[0].Split(_separators, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(), NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                {
                    lines.RemoveAt(0);
                }
                return lines.Select((line, i) => parse(line, i, time)).ToArray();
            }

            private ScanPoint parse(string line, int index, DateTime time)
            {
                string[] fields = _separators.Length == 1 ? line.Split(_separators) : line.Split(_separators, StringSplitOptions.RemoveEmptyEntries);
                double[] values = new double[6];
                if (fields.Length < 3 || fields.Length > 6
                    || fields.Where((f, i) => !double.TryParse(f, NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])).Any())
                {
                    throw new InvalidDataException($"{FilePath}: point {index + 1} is not X,Y,Z[,Intensity[,EchoNumber[,ScanLine]]]: {line}");
                }
                return new ScanPoint(values[0], values[1], values[2], (byte)values[3], (int)values[4], (int)values[5], time);
            }
        }
    }
}
