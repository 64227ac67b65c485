/*
 * Builds F# function objects and a lookup over MathsLib matrices and vectors. GetSingularPair
 * reads one diagonal entry and one column from the matrices held in a decomposition's svd field.
 * ScaledColumn works with InverseSingularValue to turn column n of a matrix into an array that
 * keeps only the reciprocal of its nth entry. The static constructor calls LibraryConfig.init
 * once, before any member here is used.
 */
using Microsoft.FSharp.Core;
using MathsLib;

namespace MathsHelpers
{
    internal static class SingularValueHelpers
    {
        internal static int CurrentIndex;

        /// <summary>
        /// Pairs the [i, i] entry of the matrix wrapped from svd.S with column i of the matrix
        /// wrapped from svd.M, so i must be a valid index in both.
        /// </summary>
        internal static System.Tuple<double, VectorNd> GetSingularPair(RealSingularValueDecomposition _this, int i)
        {
            return new System.Tuple<double, VectorNd>(
                new RealMatrix(_this.svd.S)[i, i],
                new RealMatrix(_this.svd.M).GetColumnVector(i));
        }

        static SingularValueHelpers()
        {
            LibraryConfig.init();
        }

        internal sealed class InverseSingularValue : OptimizedClosures.FSharpFunc<int, double, double>
        {
            public int Index;

            internal InverseSingularValue(int index)
            {
                Index = index;
            }

            /// <summary>
            /// With Index 1, the entries [2, 4, 0] become [0, 0.25, 0]. An entry at or below 1e-15,
            /// including zero and negatives, gives 0 rather than a reciprocal.
            /// </summary>
            public override double Invoke(int m, double x)
            {
                if (m == Index && x > 1e-15)
                {
                    return 1d / x;
                }
                return 0d;
            }
        }

        internal sealed class ScaledColumn : FSharpFunc<int, double[]>
        {
            public RealMatrix Matrix;

            internal ScaledColumn(RealMatrix matrix)
            {
                Matrix = matrix;
            }

            public override double[] Invoke(int n)
            {
                // Only a negative n is stopped here. The column is then read through
                // RealMatrixOps.columnVector, and each entry goes with its position to
                // InverseSingularValue(n).
                if (n < 0 || n > RealMatrixOps.columns(Matrix.matrix))
                {
                    throw new LMathsException("Failed due to an eventuality which should be impossible.  Check matrix.");
                }
                return Microsoft.FSharp.Collections.ArrayModule.MapIndexed<double, double>(
                    new InverseSingularValue(n),
                    new VectorNd(RealMatrixOps.columnVector(n, Matrix.matrix)).components);
            }
        }

        internal sealed class Vector3dToArray : FSharpFunc<Vector3d, double[]>
        {
            internal static readonly Vector3dToArray Instance = new Vector3dToArray();

            public override double[] Invoke(Vector3d vec)
            {
                return new[] { vec.xCoord, vec.yCoord, vec.zCoord };
            }
        }

        internal sealed class VectorNdToArray : FSharpFunc<VectorNd, double[]>
        {
            internal static readonly VectorNdToArray Instance2 = new VectorNdToArray();

            public override double[] Invoke(VectorNd vec)
            {
                return vec.components;
            }
        }

        internal sealed class OuterProduct : OptimizedClosures.FSharpFunc<int, int, double>
        {
            public VectorNd First;
            public VectorNd Second;

            internal OuterProduct(VectorNd first, VectorNd second)
            {
                First = first;
                Second = second;
            }

            /// <summary>
            /// With First [1, 2] and Second [3, 4], the pair (1, 0) gives 2 × 3 = 6.
            /// </summary>
            public override double Invoke(int i, int j)
            {
                return First.components[i] * Second.components[j];
            }
        }
    }
}
