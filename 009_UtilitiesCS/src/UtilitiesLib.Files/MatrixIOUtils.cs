using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using MathsLib;
using UtilitiesLib.Localisation;

namespace UtilitiesLib.Files
{
    /// <summary>
    /// Reads and writes transformation matrices. All numbers are written and read with the invariant culture.
    /// <list type="bullet">
    /// <item>.csv: a line per matrix row, the values separated by commas.</item>
    /// <item>.cal: a 4x4 matrix as four lines of four values separated by spaces (also the layout of <see cref="WriteMatrix4x4"/>).</item>
    /// <item>Euler file (.csv): the header line "TranslationX,TranslationY,TranslationZ,RotationX,RotationY,RotationZ", then those six
    /// values; the rotations are in degrees, applied about X, then Y, then Z (R = Rz Ry Rx), then the translation.</item>
    /// </list>
    /// A path given without an extension gets the format's own (.csv or .cal).
    /// </summary>
    public static class MatrixIOUtils
    {
        private const string s_CsvExtension = ".csv";
        private const string s_CalExtension = ".cal";
        private static readonly string[] s_EulerHeader = { "TranslationX", "TranslationY", "TranslationZ", "RotationX", "RotationY", "RotationZ" };
        private static readonly char[] s_Separators = { ',', ';', ' ', '\t' };

        public static bool TryToCSV(RealMatrix matrix, string path, FileAlreadyExistsWriteAction action, out string error)
        {
            var rows = ToRows(matrix).Select(row => string.Join(",", row.Select(Format)));
            return TryWrite(WithExtension(path, s_CsvExtension), rows, action, out error);
        }

        public static bool Try4x4ToCAL(RealMatrix matrix, string path, FileAlreadyExistsWriteAction action, out string error)
        {
            path = WithExtension(path, s_CalExtension);
            if (!Is4x4(matrix))
            {
                error = string.Format(ErrorStrings.MATRIX_IS_NOT_4X4, path);
                return false;
            }
            return TryWrite(path, ToRows(matrix).Select(row => string.Join(" ", row.Select(Format))), action, out error);
        }

        /// <summary>
        /// Writes a rigid 4x4 transformation as its Euler file (translation and rotations; a scale is not kept).
        /// </summary>
        public static bool Try4x4ToEuler(RealMatrix matrix, string path, FileAlreadyExistsWriteAction action, ref string error)
        {
            path = WithExtension(path, s_CsvExtension);
            if (!Is4x4(matrix))
            {
                error = string.Format(ErrorStrings.MATRIX_IS_NOT_4X4, path);
                return false;
            }

            var parameters = ToEuler(matrix);
            var written = TryWrite(path, new[] { string.Join(",", s_EulerHeader), string.Join(",", parameters.Select(Format)) }, action, out var writeError);
            error = writeError;
            return written;
        }

        public static bool TryRead4x4CSV(string directory, string fileName, out RealMatrix matrix, out string error)
        {
            return TryGenericRead(WithExtension(Path.Combine(directory, fileName), s_CsvExtension), out matrix, out error, true);
        }

        public static bool TryReadCal(string directory, string fileName, out RealMatrix matrix, out string error)
        {
            return TryGenericRead(WithExtension(Path.Combine(directory, fileName), s_CalExtension), out matrix, out error, true);
        }

        /// <summary>
        /// Reads a matrix file of any of the formats (.csv, .cal, the Euler file, or a .txt laid out like them).
        /// </summary>
        /// <param name="validate4x4">Refuse a matrix that is not 4x4.</param>
        public static bool TryGenericRead(string path, out RealMatrix matrix, out string error, bool validate4x4 = false)
        {
            matrix = null;
            string[] lines;
            try
            {
                lines = File.ReadAllLines(path).Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                error = string.Format(ErrorStrings.FILE_COULD_NOT_BE_READ, path, e.Message);
                return false;
            }

            double[][] rows;
            if (lines.Length == 2 && lines[0].Split(s_Separators, StringSplitOptions.RemoveEmptyEntries).SequenceEqual(s_EulerHeader, StringComparer.OrdinalIgnoreCase)
                && TryParseRow(lines[1], out var parameters) && parameters.Length == s_EulerHeader.Length)
            {
                rows = FromEuler(parameters);
            }
            else
            {
                rows = new double[lines.Length][];
                for (var i = 0; i < lines.Length; i++)
                {
                    if (!TryParseRow(lines[i], out rows[i]) || rows[i].Length != rows[0].Length)
                    {
                        error = string.Format(ErrorStrings.MATRIX_FILE_NOT_RECOGNISED, path);
                        return false;
                    }
                }
                if (rows.Length == 0)
                {
                    error = string.Format(ErrorStrings.MATRIX_FILE_NOT_RECOGNISED, path);
                    return false;
                }
            }

            if (validate4x4 && (rows.Length != 4 || rows[0].Length != 4))
            {
                error = string.Format(ErrorStrings.MATRIX_IS_NOT_4X4, path);
                return false;
            }

            matrix = RealMatrix.FromRowVectors(rows);
            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Writes the 4x4 matrix (replacing the file) as four lines of four values separated by spaces.
        /// </summary>
        public static void WriteMatrix4x4(Matrix4x4 matrix, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllLines(path, new[]
            {
                string.Join(" ", Format(matrix.M11), Format(matrix.M12), Format(matrix.M13), Format(matrix.M14)),
                string.Join(" ", Format(matrix.M21), Format(matrix.M22), Format(matrix.M23), Format(matrix.M24)),
                string.Join(" ", Format(matrix.M31), Format(matrix.M32), Format(matrix.M33), Format(matrix.M34)),
                string.Join(" ", Format(matrix.M41), Format(matrix.M42), Format(matrix.M43), Format(matrix.M44))
            });
        }

        private static bool TryWrite(string path, IEnumerable<string> lines, FileAlreadyExistsWriteAction action, out string error)
        {
            try
            {
                if (!Files.TryBuildFilePath(path, action, out var target, out error))
                    return false;

                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.WriteAllLines(target, lines);
                return true;
            }
            catch (Exception e) when (e is IOException && action != FileAlreadyExistsWriteAction.ThrowException || e is UnauthorizedAccessException)
            {
                error = string.Format(ErrorStrings.FILE_COULD_NOT_BE_WRITTEN, path, e.Message);
                return false;
            }
        }

        private static bool TryParseRow(string line, out double[] values)
        {
            var parts = line.Split(s_Separators, StringSplitOptions.RemoveEmptyEntries);
            values = new double[parts.Length];
            for (var i = 0; i < parts.Length; i++)
            {
                if (!double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    return false;
            }
            return parts.Length > 0;
        }

        private static double[][] ToRows(RealMatrix matrix)
        {
            var rowCount = RealMatrixOps.GetRowCount(matrix.matrix);
            var columnCount = RealMatrixOps.columns(matrix.matrix);
            return Enumerable.Range(0, rowCount).Select(r => Enumerable.Range(0, columnCount).Select(c => matrix[r, c]).ToArray()).ToArray();
        }

        private static bool Is4x4(RealMatrix matrix)
        {
            return RealMatrixOps.GetRowCount(matrix.matrix) == 4 && RealMatrixOps.columns(matrix.matrix) == 4;
        }

        /// <summary>
        /// Translation and X, Y, Z rotations (degrees) of R = Rz Ry Rx; at a Y rotation of +-90 degrees the Z rotation is taken as 0.
        /// </summary>
        private static double[] ToEuler(RealMatrix m)
        {
            var sinY = Math.Max(-1, Math.Min(1, -m[2, 0]));
            var y = Math.Asin(sinY);
            double x, z;
            if (Math.Abs(sinY) < 1 - 1e-12)
            {
                x = Math.Atan2(m[2, 1], m[2, 2]);
                z = Math.Atan2(m[1, 0], m[0, 0]);
            }
            else
            {
                x = Math.Atan2(-m[1, 2], m[1, 1]);
                z = 0;
            }
            return new[] { m[0, 3], m[1, 3], m[2, 3], ToDegrees(x), ToDegrees(y), ToDegrees(z) };
        }

        private static double[][] FromEuler(double[] p)
        {
            double cx = Math.Cos(ToRadians(p[3])), sx = Math.Sin(ToRadians(p[3]));
            double cy = Math.Cos(ToRadians(p[4])), sy = Math.Sin(ToRadians(p[4]));
            double cz = Math.Cos(ToRadians(p[5])), sz = Math.Sin(ToRadians(p[5]));
            return new[]
            {
                new[] { cy * cz, sx * sy * cz - cx * sz, cx * sy * cz + sx * sz, p[0] },
                new[] { cy * sz, sx * sy * sz + cx * cz, cx * sy * sz - sx * cz, p[1] },
                new[] { -sy, sx * cy, cx * cy, p[2] },
                new[] { 0.0, 0, 0, 1 }
            };
        }

        private static string WithExtension(string path, string extension)
        {
            return Path.HasExtension(path) ? path : path + extension;
        }

        private static string Format(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static string Format(float value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static double ToDegrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
