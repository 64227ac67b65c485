using System.Globalization;
using System.Linq;

namespace MathsLib.ExtensionMethods
{
    public static class RealMatrixExtensions
    {
        /// The elements row by row: a row's elements joined by columnDelimiter, the rows by rowDelimiter
        /// (invariant culture, round-trip precision).
        public static string ToStringRowMajorOrder(this RealMatrix matrix, string columnDelimiter, string rowDelimiter)
        {
            return string.Join(rowDelimiter, Enumerable.Range(0, matrix.Rows).Select(row =>
                string.Join(columnDelimiter, Enumerable.Range(0, matrix.Columns).Select(col =>
                    matrix[row, col].ToString("R", CultureInfo.InvariantCulture)))));
        }
    }
}
