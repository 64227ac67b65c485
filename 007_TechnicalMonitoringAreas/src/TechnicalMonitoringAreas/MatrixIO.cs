/*
 * Serialises real matrices to and from a binary stream as a flat run of doubles in row-major
 * order: every column of row 0, then every column of row 1, and so on. The shape is not stored.
 * readMatrix takes its dimensions from the caller, and writeMatrix takes them from the matrix. A
 * round trip therefore only works when the reader passes the same rows and columns the writer had.
 */
using System.IO;
using MathsLib;

namespace TechnicalMonitoringAreas
{
	public static class MatrixIO
	{
		public static RealMatrix readMatrix(int rows, int cols, System.IO.BinaryReader reader)
		{
			// Inclusive range 0..rows-1. With rows of 0 it is empty and nothing is read.
			var parameterRange = Microsoft.FSharp.Core.Operators.CreateSequence(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, rows - 1));
			// Pairs each row with every column, giving (0,0),(0,1)…(1,0)…, so a 4x4 matrix yields
			// 16 cells and consumes 16 × 8 = 128 bytes.
			var tuples = Microsoft.FSharp.Collections.SeqModule.Collect<int, System.Collections.Generic.IEnumerable<System.Tuple<int, int>>, System.Tuple<int, int>>(Microsoft.FSharp.Core.FSharpFunc<int, System.Collections.Generic.IEnumerable<System.Tuple<int, int>>>.FromConverter(i => Microsoft.FSharp.Collections.SeqModule.Map(Microsoft.FSharp.Core.FSharpFunc<int, System.Tuple<int, int>>.FromConverter(j => new System.Tuple<int, int>(i, j)), Microsoft.FSharp.Collections.SeqModule.ToList(Microsoft.FSharp.Core.Operators.CreateSequence(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, cols - 1))))), parameterRange);
			var transformationMatrix = RealMatrix.CreateZeros(rows, cols);
			// Iterate forces the lazy pair sequence, so the reads happen here, one ReadDouble per
			// cell in the pair order above.
			Microsoft.FSharp.Collections.SeqModule.Iterate(Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, Microsoft.FSharp.Core.Unit>.FromConverter(tupledArg =>
			{
				var i = tupledArg.Item1;
				var j = tupledArg.Item2;
				transformationMatrix[i, j] = reader.ReadDouble();
				// null is the F# unit value that the converter must return.
				return null;
			}), tuples
	);
			return transformationMatrix;
		}
		public static void writeMatrix(RealMatrix matrix, BinaryWriter writer)
		{
			var parameterRange = Microsoft.FSharp.Core.Operators.CreateSequence(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, matrix.Rows - 1));
			// Uses the same row-major pair order as readMatrix, so the bytes written line up with
			// what it reads back.
			var tuples = Microsoft.FSharp.Collections.SeqModule.Collect<int, System.Collections.Generic.IEnumerable<System.Tuple<int, int>>, System.Tuple<int, int>>(Microsoft.FSharp.Core.FSharpFunc<int, System.Collections.Generic.IEnumerable<System.Tuple<int, int>>>.FromConverter(i => Microsoft.FSharp.Collections.SeqModule.Map(Microsoft.FSharp.Core.FSharpFunc<int, System.Tuple<int, int>>.FromConverter(j => new System.Tuple<int, int>(i, j)), Microsoft.FSharp.Collections.SeqModule.ToList(Microsoft.FSharp.Core.Operators.CreateSequence(Microsoft.FSharp.Core.Operators.OperatorIntrinsics.RangeInt32(0, 1, matrix.Columns - 1))))), parameterRange);
			Microsoft.FSharp.Collections.SeqModule.Iterate(Microsoft.FSharp.Core.FSharpFunc<System.Tuple<int, int>, Microsoft.FSharp.Core.Unit>.FromConverter(tupledArg =>
			{
				var i = tupledArg.Item1;
				var j = tupledArg.Item2;
				writer.Write(matrix[i, j]);
				return null;
			}), tuples
	);
		}
	}
}
