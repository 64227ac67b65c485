using System;
using Microsoft.FSharp.Core;
using MathNet.Numerics.LinearAlgebra;

namespace MathsLib
{
    /// <summary>The matrix held by a RealMatrix: a MathNet.Numerics matrix, or an ILNumerics one (not in this build).</summary>
    [Serializable]
    internal abstract class realmatrix
    {
        internal realmatrix()
        {
        }

        internal static realmatrix NewMathNetNumericsMatrix(Matrix<double> item)
        {
            return new MathNetNumericsMatrix(item);
        }

        [Serializable]
        internal sealed class MathNetNumericsMatrix : realmatrix
        {
            internal readonly Matrix<double> item;

            internal MathNetNumericsMatrix(Matrix<double> item)
            {
                this.item = item;
            }
        }

        [Serializable]
        internal sealed class ILNumericsMatrix : realmatrix
        {
            internal readonly object item;

            internal ILNumericsMatrix(object item)
            {
                this.item = item;
            }
        }
    }

    [Serializable]
    public class LMathsException : Exception
    {
        public LMathsException(string message) : base(message)
        {
        }
    }

    internal static class LibraryConfig
    {
        /// The maths provider is MathNet.Numerics' managed one, its default: nothing further to set.
        internal static void init()
        {
        }
    }

    /// <summary>Singular value decomposition M = U S VT.</summary>
    [Serializable]
    internal sealed class Svd
    {
        internal readonly realmatrix U;
        internal readonly realmatrix S;
        internal readonly realmatrix VT;

        internal Svd(realmatrix u, realmatrix s, realmatrix vt)
        {
            U = u;
            S = s;
            VT = vt;
        }

        /// The matrix whose columns are the (right) singular vectors.
        internal realmatrix M
        {
            get { return RealMatrixOps.tranpose(VT); }
        }
    }

    [Serializable]
    public sealed class RealSingularValueDecomposition
    {
        internal readonly Svd svd;

        internal RealSingularValueDecomposition(Svd svd)
        {
            this.svd = svd;
        }

        /// The i-th singular value and its singular vector.
        public Tuple<double, VectorNd> SingularPair(int i)
        {
            return MathsHelpers.SingularValueHelpers.GetSingularPair(this, i);
        }
    }

    [Serializable]
    public abstract class EigenValues
    {
        internal EigenValues()
        {
        }

        public static EigenValues NewRealEigenvalues(double[] item)
        {
            return new RealEigenvalues(item);
        }

        public static EigenValues NewComplexEigenvalues(System.Numerics.Complex[] item)
        {
            return new ComplexEigenvalues(item);
        }

        [Serializable]
        public sealed class RealEigenvalues : EigenValues
        {
            internal readonly double[] item;

            internal RealEigenvalues(double[] item)
            {
                this.item = item;
            }

            public double[] Item
            {
                get { return item; }
            }
        }

        [Serializable]
        public sealed class ComplexEigenvalues : EigenValues
        {
            internal readonly System.Numerics.Complex[] item;

            internal ComplexEigenvalues(System.Numerics.Complex[] item)
            {
                this.item = item;
            }

            public System.Numerics.Complex[] Item
            {
                get { return item; }
            }
        }
    }

    /// <summary>Eigenvalue decomposition: the eigenvalues and the matrix whose columns are the eigenvectors.</summary>
    [Serializable]
    public sealed class Evd
    {
        internal readonly EigenValues values;
        internal readonly realmatrix vectors;

        internal Evd(EigenValues values, realmatrix vectors)
        {
            this.values = values;
            this.vectors = vectors;
        }

        public EigenValues Values
        {
            get { return values; }
        }

        public RealMatrix Vectors
        {
            get { return new RealMatrix(vectors); }
        }
    }

    /// <summary>Thin QR decomposition M = Q R.</summary>
    [Serializable]
    public sealed class Qr
    {
        internal readonly realmatrix q;
        internal readonly realmatrix r;

        internal Qr(realmatrix q, realmatrix r)
        {
            this.q = q;
            this.r = r;
        }

        public RealMatrix Q
        {
            get { return new RealMatrix(q); }
        }

        public RealMatrix R
        {
            get { return new RealMatrix(r); }
        }
    }

    [Serializable]
    public sealed class RealMatrix
    {
        internal realmatrix matrix;

        internal RealMatrix(realmatrix matrix)
        {
            this.matrix = matrix;
        }

        public static RealMatrix FromRowVectors(double[][] rows)
        {
            return new RealMatrix(realmatrix.NewMathNetNumericsMatrix(Matrix<double>.Build.DenseOfRowArrays(rows)));
        }

        public static RealMatrix CreateIdentity(int size)
        {
            return new RealMatrix(realmatrix.NewMathNetNumericsMatrix(Matrix<double>.Build.DenseIdentity(size)));
        }

        public static RealMatrix CreateZeros(int rows, int columns)
        {
            return new RealMatrix(realmatrix.NewMathNetNumericsMatrix(Matrix<double>.Build.Dense(rows, columns)));
        }

        public int Rows
        {
            get { return RealMatrixOps.GetRowCount(matrix); }
        }

        public int Columns
        {
            get { return RealMatrixOps.columns(matrix); }
        }

        public double this[int row, int col]
        {
            get { return RealMatrixOps.getElement(row, col, matrix); }
            set { RealMatrixOps.setElement(row, col, value, matrix); }
        }

        public VectorNd GetColumnVector(int col)
        {
            return new VectorNd(RealMatrixOps.columnVector(col, matrix));
        }

        public static RealMatrix operator *(RealMatrix a, RealMatrix b)
        {
            return new RealMatrix(RealMatrixOps.multiplyMatrix(a.matrix, b.matrix));
        }

        /// The 3-column matrix times the vector.
        public static Vector3d operator *(RealMatrix a, Vector3d v)
        {
            return RealMatrixOps.multiplyVector3d(v, a.matrix);
        }

        public RealMatrix Transpose()
        {
            return new RealMatrix(RealMatrixOps.tranpose(matrix));
        }

        public double Determinant()
        {
            return RealMatrixOps.determinant(matrix);
        }

        public RealSingularValueDecomposition Svd()
        {
            return new RealSingularValueDecomposition(RealMatrixOps.ComputeSvd(matrix));
        }

        public Evd Eigen()
        {
            return RealMatrixOps.eigen(matrix);
        }

        public Qr QR()
        {
            return RealMatrixOps.ComputeQr(matrix);
        }

        public VectorNd LinearSolve(VectorNd rhs)
        {
            return new VectorNd(RealMatrixOps.linearSolve(rhs, matrix));
        }

        /// A copy of this 4x4 homogeneous transform whose last row is exactly (0, 0, 0, 1), as a pseudoinverse leaves it only nearly.
        public RealMatrix TidyLastRowIn4x4()
        {
            RealMatrix tidy = new RealMatrix(RealMatrixOps.multiplyScalar(1d, matrix));
            for (int col = 0; col < 4; col++)
            {
                tidy[3, col] = col == 3 ? 1d : 0d;
            }
            return tidy;
        }

        /// This 4x4 matrix as a System.Numerics.Matrix4x4, element [i, j] to M(i+1)(j+1).
        public System.Numerics.Matrix4x4 ToMatrix4x4()
        {
            return new System.Numerics.Matrix4x4(
                (float)this[0, 0], (float)this[0, 1], (float)this[0, 2], (float)this[0, 3],
                (float)this[1, 0], (float)this[1, 1], (float)this[1, 2], (float)this[1, 3],
                (float)this[2, 0], (float)this[2, 1], (float)this[2, 2], (float)this[2, 3],
                (float)this[3, 0], (float)this[3, 1], (float)this[3, 2], (float)this[3, 3]);
        }

        /// Moore-Penrose pseudoinverse V S+ UT, S+ built column by column of S (singular values of 1e-15 or less count as 0).
        public RealMatrix Pseudoinverse()
        {
            Svd svd = RealMatrixOps.ComputeSvd(matrix);
            RealMatrix s = new RealMatrix(svd.S);
            FSharpFunc<int, double[]> scaledColumn = new MathsHelpers.SingularValueHelpers.ScaledColumn(s);
            double[][] inverseRows = new double[RealMatrixOps.columns(svd.S)][];
            for (int n = 0; n < inverseRows.Length; n++)
            {
                inverseRows[n] = scaledColumn.Invoke(n);
            }
            realmatrix sPlus = FromRowVectors(inverseRows).matrix;
            return new RealMatrix(RealMatrixOps.multiplyMatrix(
                RealMatrixOps.multiplyMatrix(svd.M, sPlus), RealMatrixOps.tranpose(svd.U)));
        }
    }
}
