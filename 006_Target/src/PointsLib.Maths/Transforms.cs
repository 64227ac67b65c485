using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathsLib;
using Microsoft.FSharp.Core;

namespace PointsLib.Maths
{
    /// <summary>
    /// A kind of point transform, with a parametrisation by a vector (for fitting by Gauss-Newton) and a closed-form
    /// fit to point pairs. Compose(a, b) is a after b; a fit to pairs (p, q) takes each p onto its q.
    /// </summary>
    public sealed class ParametrizedPointTransformType<T>
    {
        public ParametrizedPointTransformType(int dimension, T id, Func<T, I3DCoordinate, I3DCoordinate> apply, Func<T, T, T> compose,
            Func<T, VectorNd> toParameters, Func<VectorNd, T> fromParameters, Func<IEnumerable<Tuple<I3DCoordinate, I3DCoordinate>>, T> fromCorrespondences)
        {
            ParametrisationDimension = dimension;
            Id = id;
            Apply = FuncConvert.FromFunc(apply);
            Compose = FuncConvert.FromFunc(compose);
            ToParameters = FuncConvert.FromFunc(toParameters);
            FromParameters = FuncConvert.FromFunc(fromParameters);
            FromCorrespondences = FuncConvert.FromFunc(fromCorrespondences);
        }

        public int ParametrisationDimension { get; }

        public T Id { get; }

        public FSharpFunc<T, FSharpFunc<I3DCoordinate, I3DCoordinate>> Apply { get; }

        public FSharpFunc<T, FSharpFunc<T, T>> Compose { get; }

        public FSharpFunc<T, VectorNd> ToParameters { get; }

        public FSharpFunc<VectorNd, T> FromParameters { get; }

        public FSharpFunc<IEnumerable<Tuple<I3DCoordinate, I3DCoordinate>>, T> FromCorrespondences { get; }
    }

    /// <summary>
    /// A rotation then a translation: x -> R x + t. Parameters: the rotation's unit quaternion vector part (w >= 0), then t.
    /// </summary>
    [Serializable]
    public sealed class RigidTransform
    {
        public RigidTransform(Quaternion rotation, Vector3d translation)
        {
            Rotation = rotation;
            Translation = translation;
        }

        public Quaternion Rotation { get; }

        public Vector3d Translation { get; }

        public static RigidTransform Identity { get; } = new RigidTransform(new Quaternion(1, 0, 0, 0), Vector3d.Zero);

        public static ParametrizedPointTransformType<RigidTransform> Parametrisation { get; } = new ParametrizedPointTransformType<RigidTransform>(
            6, Identity, (t, p) => t.Apply(p), (t, first) => t.Compose(first),
            t => new VectorNd(TransformFitting.QuaternionParameters(t.Rotation).Concat(TransformFitting.Components(t.Translation)).ToArray()),
            v => new RigidTransform(TransformFitting.QuaternionFromParameters(v), new Vector3d(v[3], v[4], v[5])),
            pairs =>
            {
                TransformFitting.Fit(pairs, true, false, out Quaternion rotation, out _, out Vector3d translation);
                return new RigidTransform(rotation, translation);
            });

        public I3DCoordinate Apply(I3DCoordinate point)
        {
            return CoordinateFactory.Create3DCartesian(Rotation.Rotate(point.AsVector3d()) + Translation);
        }

        /// <summary>
        /// This transform after <paramref name="first"/>.
        /// </summary>
        public RigidTransform Compose(RigidTransform first)
        {
            return new RigidTransform(Rotation * first.Rotation, Rotation.Rotate(first.Translation) + Translation);
        }

        public RigidTransform Inverse()
        {
            Quaternion inverse = Rotation.Inverse();
            return new RigidTransform(inverse, -inverse.Rotate(Translation));
        }

        /// <summary>
        /// The 4x4 homogeneous matrix.
        /// </summary>
        public RealMatrix ToMatrix()
        {
            return TransformFitting.Homogeneous(Rotation, 1, Translation);
        }

        /// <summary>
        /// The transform taking the point <paramref name="point"/> with the local axes x, y (and z = x * y) onto
        /// <paramref name="point2"/> with the axes x2, y2.
        /// </summary>
        public static RigidTransform FromPointsWithOrientations(I3DCoordinate point, Vector3d xHat, Vector3d yHat, I3DCoordinate point2, Vector3d xHat2, Vector3d yHat2)
        {
            Matrix<double> from = TransformFitting.Frame(xHat, yHat);
            Matrix<double> to = TransformFitting.Frame(xHat2, yHat2);
            Quaternion rotation = Quaternion.FromRotationMatrix(RealMatrix.FromRowVectors((to * from.Transpose()).ToRowArrays()));
            return new RigidTransform(rotation, point2.AsVector3d() - rotation.Rotate(point.AsVector3d()));
        }
    }

    /// <summary>
    /// A scaling and a rotation about the origin: x -> s R x. Parameters: the rotation's quaternion vector part, then s.
    /// </summary>
    [Serializable]
    public sealed class ScaleAndRotate
    {
        public ScaleAndRotate(double scale, Quaternion rotation)
        {
            Scale = scale;
            Rotation = rotation;
        }

        public double Scale { get; }

        public Quaternion Rotation { get; }

        public static ParametrizedPointTransformType<ScaleAndRotate> Parametrisation { get; } = new ParametrizedPointTransformType<ScaleAndRotate>(
            4, new ScaleAndRotate(1, new Quaternion(1, 0, 0, 0)),
            (t, p) => CoordinateFactory.Create3DCartesian(t.Scale * t.Rotation.Rotate(p.AsVector3d())),
            (t, first) => new ScaleAndRotate(t.Scale * first.Scale, t.Rotation * first.Rotation),
            t => new VectorNd(TransformFitting.QuaternionParameters(t.Rotation).Concat(new[] { t.Scale }).ToArray()),
            v => new ScaleAndRotate(v[3], TransformFitting.QuaternionFromParameters(v)),
            pairs =>
            {
                TransformFitting.Fit(pairs, false, true, out Quaternion rotation, out double scale, out _);
                return new ScaleAndRotate(scale, rotation);
            });

        /// <summary>
        /// The 4x4 homogeneous matrix.
        /// </summary>
        public RealMatrix To4x4Matrix()
        {
            return TransformFitting.Homogeneous(Rotation, Scale, Vector3d.Zero);
        }
    }

    /// <summary>
    /// A scaling about the origin, then a rigid transform: x -> R (s x) + t. Parameters: the rotation's quaternion
    /// vector part, t, then s.
    /// </summary>
    [Serializable]
    public sealed class RigidTimesScaling
    {
        public RigidTimesScaling(RigidTransform rigid, double scale)
        {
            Rigid = rigid;
            Scale = scale;
        }

        public RigidTransform Rigid { get; }

        public double Scale { get; }

        public static ParametrizedPointTransformType<RigidTimesScaling> Parametrisation { get; } = new ParametrizedPointTransformType<RigidTimesScaling>(
            7, new RigidTimesScaling(RigidTransform.Identity, 1),
            (t, p) => t.Rigid.Apply(CoordinateFactory.Create3DCartesian(t.Scale * p.AsVector3d())),
            (t, first) => new RigidTimesScaling(
                new RigidTransform(t.Rigid.Rotation * first.Rigid.Rotation, t.Scale * t.Rigid.Rotation.Rotate(first.Rigid.Translation) + t.Rigid.Translation),
                t.Scale * first.Scale),
            t => new VectorNd(RigidTransform.Parametrisation.ToParameters.Invoke(t.Rigid).Elements.Concat(new[] { t.Scale }).ToArray()),
            v => new RigidTimesScaling(RigidTransform.Parametrisation.FromParameters.Invoke(new VectorNd(v.Elements.Take(6).ToArray())), v[6]),
            pairs =>
            {
                TransformFitting.Fit(pairs, true, true, out Quaternion rotation, out double scale, out Vector3d translation);
                return new RigidTimesScaling(new RigidTransform(rotation, translation), scale);
            });

        /// <summary>
        /// The 4x4 homogeneous matrix.
        /// </summary>
        public RealMatrix ToMatrix()
        {
            return TransformFitting.Homogeneous(Rigid.Rotation, Scale, Rigid.Translation);
        }
    }

    internal static class TransformFitting
    {
        /// <summary>
        /// The rotation R, scale s and translation t with the least sum of |s R p + t - q|^2 over the pairs (p, q)
        /// (Umeyama's closed form); t = 0 unless <paramref name="translate"/>, s = 1 unless <paramref name="scale"/>.
        /// </summary>
        internal static void Fit(IEnumerable<Tuple<I3DCoordinate, I3DCoordinate>> pairs, bool translate, bool scale, out Quaternion rotation, out double scaling, out Vector3d translation)
        {
            Vector3d[] from = pairs.Select(pair => pair.Item1.AsVector3d()).ToArray();
            Vector3d[] to = pairs.Select(pair => pair.Item2.AsVector3d()).ToArray();
            Vector3d fromMean = translate ? from.Aggregate(Vector3d.Zero, (sum, v) => sum + v) / from.Length : Vector3d.Zero;
            Vector3d toMean = translate ? to.Aggregate(Vector3d.Zero, (sum, v) => sum + v) / to.Length : Vector3d.Zero;
            Matrix<double> covariance = Matrix<double>.Build.Dense(3, 3);
            double fromSpread = 0;
            for (int i = 0; i < from.Length; i++)
            {
                Vector3d a = from[i] - fromMean;
                Vector3d b = to[i] - toMean;
                covariance += Vector<double>.Build.DenseOfArray(Components(b)).OuterProduct(Vector<double>.Build.DenseOfArray(Components(a)));
                fromSpread += a.SqMagnitude;
            }
            MathNet.Numerics.LinearAlgebra.Factorization.Svd<double> svd = covariance.Svd(true);
            double d = Math.Sign((svd.U * svd.VT).Determinant());
            Matrix<double> r = svd.U * Matrix<double>.Build.DenseOfDiagonalArray(new[] { 1, 1, d }) * svd.VT;
            rotation = Quaternion.FromRotationMatrix(RealMatrix.FromRowVectors(r.ToRowArrays()));
            scaling = scale ? (svd.S[0] + svd.S[1] + d * svd.S[2]) / fromSpread : 1;
            translation = toMean - scaling * rotation.Rotate(fromMean);
        }

        internal static double[] Components(Vector3d v)
        {
            return new[] { v.X, v.Y, v.Z };
        }

        /// <summary>
        /// The vector part of the unit quaternion with w >= 0.
        /// </summary>
        internal static double[] QuaternionParameters(Quaternion q)
        {
            double n = Math.Sqrt(q.W * q.W + q.X * q.X + q.Y * q.Y + q.Z * q.Z) * (q.W < 0 ? -1 : 1);
            return new[] { q.X / n, q.Y / n, q.Z / n };
        }

        internal static Quaternion QuaternionFromParameters(VectorNd v)
        {
            return new Quaternion(Math.Sqrt(Math.Max(0, 1 - v[0] * v[0] - v[1] * v[1] - v[2] * v[2])), v[0], v[1], v[2]);
        }

        internal static RealMatrix Homogeneous(Quaternion rotation, double scale, Vector3d translation)
        {
            RealMatrix r = rotation.ToRotationMatrix();
            double[] t = Components(translation);
            return RealMatrix.FromRowVectors(Enumerable.Range(0, 4)
                .Select(i => i < 3 ? new[] { scale * r[i, 0], scale * r[i, 1], scale * r[i, 2], t[i] } : new double[] { 0, 0, 0, 1 })
                .ToArray());
        }

        /// <summary>
        /// The orthonormal axes x, y, x * y (as columns) from x and a y not along it.
        /// </summary>
        internal static Matrix<double> Frame(Vector3d xHat, Vector3d yHat)
        {
            Vector3d x = xHat.Normalised;
            Vector3d y = (yHat - yHat.Dot(x) * x).Normalised;
            return Matrix<double>.Build.DenseOfColumnArrays(Components(x), Components(y), Components(x.Cross(y)));
        }
    }
}
