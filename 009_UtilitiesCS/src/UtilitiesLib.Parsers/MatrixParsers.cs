using System;
using System.Globalization;
using System.Linq;
using MathsLib;

namespace UtilitiesLib.Parsers
{
    public static class MatrixParsers
    {
        /// <summary>
        /// Parses a matrix written in one line, row after row ("1,0;0,1"), with invariant-culture numbers.
        /// </summary>
        /// <returns>False (and a null matrix) for an empty text, a bad number or rows of unequal length.</returns>
        public static bool ParseRealMatrix(string text, out RealMatrix matrix, char columnDelimiter, char rowDelimiter)
        {
            matrix = null;
            if (string.IsNullOrWhiteSpace(text))
                return false;

            var rows = text.Split(new[] { rowDelimiter }, StringSplitOptions.RemoveEmptyEntries)
                .Select(row => row.Split(columnDelimiter))
                .ToArray();
            var values = new double[rows.Length][];
            for (var r = 0; r < rows.Length; r++)
            {
                if (rows[r].Length != rows[0].Length)
                    return false;

                values[r] = new double[rows[r].Length];
                for (var c = 0; c < rows[r].Length; c++)
                {
                    if (!double.TryParse(rows[r][c].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out values[r][c]))
                        return false;
                }
            }

            matrix = RealMatrix.FromRowVectors(values);
            return true;
        }
    }
}
