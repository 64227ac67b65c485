/*
 * Performs matrix arithmetic, factorisations and element access on the realmatrix union by
 * dispatching on its case. In the MathNetNumericsMatrix case, each operation unwraps item into a
 * MathNet.Numerics Matrix<double>, calls the library, and wraps any matrix result again with
 * realmatrix.NewMathNetNumericsMatrix. Any other case ends in an LMathsException,
 * NotSupportedException or NotImplementedException. Size checks run before the work, using columns
 * and GetRowCount, which themselves throw for a non-MathNet operand. The nested closures implement
 * F# function types so that F# ArrayModule functions can iterate over arrays, as initTriDiagonal
 * does when it sets the off-diagonal entries.
 */
using System.Linq;
using Microsoft.FSharp.Core;

namespace MathsLib
{
    internal static class RealMatrixOps
    {
        /// <summary>
        /// Column count of the wrapped MathNet matrix. The other sizing and checking methods here
        /// depend on it, so a matrix in any other case fails at this point.
        /// </summary>
        internal static int columns(realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat = mnn.item;

                return mat.ColumnCount;
            }
            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        /// <summary>
        /// Row count, used with columns for the shape tests in determinant, addMatrix,
        /// subtractMatrix, multiplyMatrix and preMultiplyArray.
        /// </summary>
        internal static int GetRowCount(realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat = mnn.item;

                return mat.RowCount;
            }
            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        internal static double determinant(realmatrix matrix)
        {
            // The shape test comes first, so a 2×3 matrix raises InvalidOperationException before
            // any determinant is attempted.
            if (GetRowCount(matrix) != columns(matrix))
            {
                var ex = new System.InvalidOperationException(LocalisationLib.Mathematics.MATRIX_NOT_SQUARE);
                throw ex;
            }
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat = mnn.item;

                return mat.Determinant();
            }
            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        internal static realmatrix addMatrix(realmatrix matrixA, realmatrix matrixB)
        {
            // Both operands must have the same shape, for example 2×3 and 2×3. A 2×3 and a 3×2
            // pair is rejected with ArgumentException.
            if (!(GetRowCount(matrixA) == GetRowCount(matrixB) && columns(matrixA) == columns(matrixB)))
            {
                var ex = new System.ArgumentException(LocalisationLib.Mathematics.MATRIX_SIZE_MUST_MATCH);
                throw ex;
            }

            if ((object)matrixA is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrixA;
                var mat1 = mnn1.item;
                if ((object)matrixB is realmatrix.MathNetNumericsMatrix)
                {
                    var mnn2 = (realmatrix.MathNetNumericsMatrix)(object)matrixB;
                    var mat2 = mnn2.item;

                    // MathNet's + builds a new matrix holding the entrywise sum, and that new
                    // matrix is wrapped. Neither input is changed.
                    return realmatrix.NewMathNetNumericsMatrix(mat1 + mat2);
                }
            }
            else if ((object)matrixA is realmatrix.ILNumericsMatrix)
            {
                var ilnm1 = (realmatrix.ILNumericsMatrix)(object)matrixA;
                var mat1 = ilnm1.item;
                if ((object)matrixB is realmatrix.ILNumericsMatrix)
                {
                    var ilnm2 = (realmatrix.ILNumericsMatrix)(object)matrixB;
                    var mat2 = ilnm2.item;

                    throw new LMathsException(
                        "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
                }
            }
            // Reached when the two operands fall in different union cases, for example a MathNet
            // matrix paired with one of another case.
            throw new System.NotSupportedException();
        }

        internal static realmatrix subtractMatrix(realmatrix matrixA, realmatrix matrixB)
        {
            if (!(GetRowCount(matrixA) == GetRowCount(matrixB) && columns(matrixA) == columns(matrixB)))
            {
                var ex = new System.ArgumentException(LocalisationLib.Mathematics.MATRIX_SIZE_MUST_MATCH);
                throw ex;
            }

            if ((object)matrixA is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrixA;
                var mat1 = mnn1.item;
                if ((object)matrixB is realmatrix.MathNetNumericsMatrix)
                {
                    var mnn2 = (realmatrix.MathNetNumericsMatrix)(object)matrixB;
                    var mat2 = mnn2.item;

                    // Entrywise difference A − B in a new matrix. The order matters: swapping the
                    // operands negates the result.
                    return realmatrix.NewMathNetNumericsMatrix(mat1 - mat2);
                }
            }
            else if ((object)matrixA is realmatrix.ILNumericsMatrix)
            {
                var ilnm1 = (realmatrix.ILNumericsMatrix)(object)matrixA;
                var mat1 = ilnm1.item;
                if ((object)matrixB is realmatrix.ILNumericsMatrix)
                {
                    var ilnm2 = (realmatrix.ILNumericsMatrix)(object)matrixB;
                    var mat2 = ilnm2.item;

                    throw new LMathsException(
                        "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
                }
            }
            throw new System.NotSupportedException();
        }

        internal static realmatrix multiplyMatrix(realmatrix matrixA, realmatrix matrixB)
        {
            // Inner dimensions must agree. A 2×3 times a 3×4 passes and gives a 2×4 result, while
            // a 2×3 times a 2×3 is rejected.
            if (columns(matrixA) != GetRowCount(matrixB))
            {
                var ex = new System.ArgumentException(LocalisationLib.Mathematics.MATRIX_COLUMNS_MUST_EQUAL_VECTOR_LENGTH);
                throw ex;
            }

            if ((object)matrixA is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrixA;
                var mat1 =  mnn1.item;
                if ((object)matrixB is realmatrix.MathNetNumericsMatrix)
                {
                    var mnn2 = (realmatrix.MathNetNumericsMatrix)(object)matrixB;
                    var mat2 = mnn2.item;

                    return realmatrix.NewMathNetNumericsMatrix(mat1 * mat2);
                }
            }
            else if ((object)matrixA is realmatrix.ILNumericsMatrix)
            {
                var ilnm1 = (realmatrix.ILNumericsMatrix)(object)matrixA;
                var mat1 = ilnm1.item;
                if ((object)matrixB is realmatrix.ILNumericsMatrix)
                {
                    var ilnm2 = (realmatrix.ILNumericsMatrix)(object)matrixB;
                    var mat2 = ilnm2.item;

                    throw new LMathsException(
                        "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
                }
            }
            throw new System.NotSupportedException();
        }

        internal static realmatrix multiplyScalar(double scalar, realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat = mnn.item;

                // Every entry is multiplied by scalar, so a scalar of 0 gives a zero matrix of the
                // same shape.
                return realmatrix.NewMathNetNumericsMatrix(mat * scalar);
            }
            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        internal static Vector3d multiplyVector3d(Vector3d vec, realmatrix matrix)
        {
            // The matrix must have exactly three columns so that it can multiply the column vector
            // (x, y, z).
            if (columns(matrix) != 3)
            {
                var ex = new System.ArgumentException(LocalisationLib.Mathematics.MATRIX_NOT_3COLS);
                throw ex;
            }

            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                var vec2 = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(
                                new[] { vec.xCoord, vec.yCoord, vec.zCoord});

                var operated = mat1.Multiply(vec2);

                // The product has one entry per matrix row, and only entries 0 to 2 are kept. A
                // 3×3 identity matrix returns the input vector unchanged.
                return new Vector3d(operated[0], operated[1], operated[2]);
            }
            throw new System.NotImplementedException();
        }

        internal static double[] multiplyArray(double[] vec, realmatrix matrix)
        {
            // Computes matrix × vec with vec as a column. For a 2×3 matrix, vec needs length 3 and
            // the result has length 2.
            if (columns(matrix) != vec.Length)
            {
                var ex = new System.ArgumentException(LocalisationLib.Mathematics.MATRIX_COLUMNS_MUST_EQUAL_VECTOR_LENGTH);
                throw ex;
            }

            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                var vec2 = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(vec);

                var operated = mat1.Multiply(vec2);

                return operated.ToArray();
            }
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Returns product of vector (specified as array) and matrix.  Pre means the vector is on the left hand side.
        /// </summary>
        internal static double[] preMultiplyArray(double[] vec, realmatrix matrix)
        {
            // The left vector's length must equal the row count. For a 2×3 matrix, a length-2 vec
            // gives a length-3 result from LeftMultiply.
            if (GetRowCount(matrix) != vec.Length)
            {
                var ex = new System.ArgumentException(LocalisationLib.Mathematics.MATRIX_ROWS_MUST_EQUAL_VECTOR_LENGTH);
                throw ex;
            }

            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                var vec2 = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(vec);

                var operated = mat1.LeftMultiply(vec2);

                return operated.ToArray();
            }
            throw new System.NotImplementedException();
        }

        internal static realmatrix tranpose(realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                // Transpose returns a new matrix, so an m×n input gives a separate n×m result.
                return realmatrix.NewMathNetNumericsMatrix(mat1.Transpose());
            }

            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        internal static MathsLib.Svd ComputeSvd(realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                // Passing true asks MathNet to compute the singular vectors as well as the
                // singular values.
                var svd = mat1.Svd(true);
                var s = realmatrix.NewMathNetNumericsMatrix(svd.U);
                var vt = realmatrix.NewMathNetNumericsMatrix(svd.W);
                var v = realmatrix.NewMathNetNumericsMatrix(svd.VT);
                // The MathsLib.Svd constructor receives the factors in the order U, W, VT. Any
                // code reading the fields of Svd relies on that order.
                return new MathsLib.Svd(s, vt, v);
            }
            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        internal static MathsLib.Evd eigen(realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                var evd = mat1.Evd();

                // A real symmetric matrix has only real eigenvalues, so this branch keeps only the
                // real part of each complex value MathNet returns. A non-symmetric matrix keeps
                // the full complex values.
                if (mat1.IsSymmetric())
                {
                    var eigenvalues = evd.EigenValues.ToArray().Select(x => x.Real).ToArray();
                    return new MathsLib.Evd(EigenValues.NewRealEigenvalues(eigenvalues),
                                  realmatrix.NewMathNetNumericsMatrix(evd.EigenVectors));
                }
                else
                {
                    // The eigenvectors are wrapped as a real matrix in both branches; only the
                    // eigenvalue representation differs.
                    return new MathsLib.Evd(EigenValues.NewComplexEigenvalues(evd.EigenValues.ToArray()),
                                  realmatrix.NewMathNetNumericsMatrix(evd.EigenVectors));
                }
            }
            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        /// <summary>
        /// Liberal use of variables in order to show to any student how these relationships are arrived at.
        /// </summary>
        internal static MathsLib.Qr ComputeQr(realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                // Thin QR: for an m×n matrix with m ≥ n, Q is m×n with orthonormal columns and R
                // is n×n upper triangular, with Q × R equal to the input.
                var qr = mat1.QR(MathNet.Numerics.LinearAlgebra.Factorization.QRMethod.Thin);

                var q = qr.Q;
                var r = qr.R;

                return new MathsLib.Qr(realmatrix.NewMathNetNumericsMatrix(q),
                                       realmatrix.NewMathNetNumericsMatrix(r));
            }
            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        internal static double[] linearSolve(VectorNd vecN, realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                var vecNd = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(vecN.components);

                // Returns x such that matrix × x = vecN, as computed by MathNet's Solve. The
                // vector's length must match the matrix's row count for MathNet to accept it.
                return mat1.Solve(vecNd).ToArray();
            }

            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        internal static double[] diagonalElements(realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                // The main diagonal has min(rows, columns) entries, so a 2×3 matrix gives two
                // values, those at [0,0] and [1,1].
                var diags = mat1.Diagonal();
                return diags.ToArray();
            }
            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        internal static double getElement(int row, int col, realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                // Indices are zero-based and are not checked here, so an out-of-range row or
                // column is left to MathNet's indexer.
                return mat1[row, col];
            }
            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        internal static void setElement(int row, int col, double value, realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                // This writes into the wrapped MathNet matrix in place, so every holder of this
                // realmatrix sees the new value.
                mat1[row, col] = value;
                return;
            }

            throw new LMathsException(
                "ILNumerics is not referenced and enabled in this build.  Use alternative maths provider.");
        }

        internal static double[] columnVector(int col, realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                // Column col is copied out as a plain array whose length equals the row count.
                return mat1.Column(col).ToArray();
            }
            throw new System.NotImplementedException();
        }

        internal static double[] rowVector(int row, realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                // Row row is copied out as a plain array whose length equals the column count.
                return mat1.Row(row).ToArray();
            }
            throw new System.NotImplementedException();
        }

        internal static bool isFinite(realmatrix matrix)
        {
            if ((object)matrix is realmatrix.MathNetNumericsMatrix)
            {
                var mnn1 = (realmatrix.MathNetNumericsMatrix)(object)matrix;
                var mat1 = mnn1.item;

                // Returns false as soon as any entry is NaN, positive infinity or negative
                // infinity. An empty matrix has no entries, so All yields true.
                return mat1.Enumerate().All(v =>
                    !(double.IsNaN(v) || double.IsInfinity(v)));
            }
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Builds an n×n matrix from n diagonal entries and n−1 entries each above and below the
        /// diagonal. For example, diags [4, 5, 6], upper [1, 2] and lower [7, 8] give the rows [4,
        /// 1, 0], [7, 5, 2] and [0, 8, 6]. An empty diags array can never pass the length test,
        /// because the other two arrays would need length −1.
        /// </summary>
        internal static realmatrix initTriDiagonal(double[] diags, double[] upper, double[] lower)
        {
            // Do sizing checks 
            if (!(diags.Length == (upper.Length + 1) && diags.Length == (lower.Length + 1)))
            {
                // The size of the diagonal vector must be 1 bigger than the upper and lower.
                throw new System.InvalidOperationException();
            }
            // Then make a pure tri-diagonal matrix with the diagonal and super and sub diagonal elements.

            var mat = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseOfDiagonalArray(diags);
            // Add on the off-diagonal elements
            Microsoft.FSharp.Collections.ArrayModule.IterateIndexed<double>(new SuperDiagonalSetter(mat), upper);
            // The setter places lower[i] at [i + 1, i], just below the diagonal, while the line
            // above places upper[i] at [i, i + 1]. Both mutate the same MathNet matrix before it
            // is wrapped.
            Microsoft.FSharp.Collections.ArrayModule.IterateIndexed<double>(new SubDiagonalSetter(mat), lower);

            return realmatrix.NewMathNetNumericsMatrix(mat);
        }

        internal sealed class EqualLengthTest : OptimizedClosures.FSharpFunc<double[], double[], bool>
        {
            internal static readonly EqualLengthTest Instance = new EqualLengthTest();

            public override bool Invoke(double[] vec1, double[] vec2)
            {
                // Compares only the lengths of the two arrays, never their contents.
                return vec1.Length == vec2.Length;
            }
        }

        internal sealed class IdentityVector : FSharpFunc<double[], double[]>
        {
            internal static readonly IdentityVector Instance = new IdentityVector();

            /// <summary>
            /// Returns the same array reference it was given, with no copy made.
            /// </summary>
            public override double[] Invoke(double[] x)
            {
                return x;
            }
        }

        internal sealed class FiniteTest : FSharpFunc<double, bool>
        {
            internal static readonly FiniteTest Instance = new FiniteTest();

            public override bool Invoke(double v)
            {
                // Applies the same per-value test as isFinite, in a form the F# array functions
                // accept.
                return !(double.IsNaN(v) || double.IsInfinity(v));
            }
        }

        internal sealed class SuperDiagonalSetter : OptimizedClosures.FSharpFunc<int, double, Unit>
        {
            public MathNet.Numerics.LinearAlgebra.Matrix<double> Matrix;

            internal SuperDiagonalSetter(MathNet.Numerics.LinearAlgebra.Matrix<double> matrix)
            {
                Matrix = matrix;
            }

            public override Unit Invoke(int i, double item)
            {
                // Index i of the upper array lands one column right of the diagonal. With n
                // diagonal entries, i runs from 0 to n − 2, which keeps column i + 1 in range.
                Matrix[i, i + 1] = item;
                // F# represents unit as null in .NET, so returning null satisfies the Unit result
                // type.
                return null;
            }
        }

        internal sealed class SubDiagonalSetter : OptimizedClosures.FSharpFunc<int, double, Unit>
        {
            public MathNet.Numerics.LinearAlgebra.Matrix<double> Matrix;

            internal SubDiagonalSetter(MathNet.Numerics.LinearAlgebra.Matrix<double> matrix)
            {
                Matrix = matrix;
            }

            public override Unit Invoke(int i, double item)
            {
                // Mirrors SuperDiagonalSetter by placing the value one row below the diagonal.
                Matrix[i + 1, i] = item;
                return null;
            }
        }
    }
}
