using System.Collections.Generic;
using System.Linq;
using MathsLib;

namespace PointsLib.Extensions
{
    public static class PointsLibExtensions
    {
        /// <summary>
        /// The points whose distance from the scanner (the origin) lies within [minimum, maximum].
        /// </summary>
        public static I3DPointSet<T> FilterByRange<T>(this I3DPointSet<T> points, double minimum, double maximum) where T : I3DCoordinate
        {
            return points.Where(p => p.R >= minimum && p.R <= maximum).AsI3DPointSet();
        }

        /// <summary>
        /// The element-wise mean of matrices of one size.
        /// </summary>
        public static RealMatrix Mean(this RealMatrix[] matrices)
        {
            RealMatrix mean = RealMatrix.CreateZeros(matrices[0].Rows, matrices[0].Columns);
            for (int row = 0; row < mean.Rows; row++)
            {
                for (int col = 0; col < mean.Columns; col++)
                {
                    mean[row, col] = matrices.Average(m => m[row, col]);
                }
            }
            return mean;
        }
    }
}
