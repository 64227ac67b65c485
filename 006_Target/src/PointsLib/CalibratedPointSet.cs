using System.Collections;
using System.Collections.Generic;
using MathsLib;

namespace PointsLib
{
    /// <summary>
    /// A point set as measured, with the 4x4 homogeneous transform that puts its points in the frame they are
    /// wanted in (e.g. the transform that aligns a scan onto a reference scan); the points themselves stay as measured.
    /// </summary>
    public interface I3DCalibratedPointSet<T> : I3DPointSet<T> where T : I3DCoordinate
    {
        RealMatrix TransformationMatrix { get; set; }

        /// <summary>
        /// The points as measured, without the transform.
        /// </summary>
        I3DPointSet<T> UncalibratedSet { get; }
    }

    /// <summary>
    /// A calibrated point set whose points are also reached by their index (their place in the set).
    /// </summary>
    public interface I3DIndexedCalibratedPointSet<T> : I3DCalibratedPointSet<T> where T : I3DCoordinate
    {
        T this[int index] { get; }
    }

    public static class CalibratedPointSet
    {
        /// <summary>
        /// The points with the identity transform.
        /// </summary>
        public static I3DCalibratedPointSet<T> CreateCalibratedPointSet<T>(I3DPointSet<T> points) where T : I3DCoordinate
        {
            return new Calibrated<T>(points);
        }

        /// <summary>
        /// The points, indexed in their order, with the identity transform.
        /// </summary>
        public static I3DIndexedCalibratedPointSet<T> CreateIndexedCalibratedPointSet<T>(I3DPointSet<T> points) where T : I3DCoordinate
        {
            return new IndexedCalibrated<T>(points as IndexedPointSet3D<T> ?? IndexedPointSet3D.ofSeq(points));
        }

        private sealed class IndexedCalibrated<T> : Calibrated<T>, I3DIndexedCalibratedPointSet<T> where T : I3DCoordinate
        {
            private readonly IndexedPointSet3D<T> _indexed;

            internal IndexedCalibrated(IndexedPointSet3D<T> points)
                : base(points)
            {
                _indexed = points;
            }

            public T this[int index]
            {
                get { return _indexed[index]; }
            }
        }

        private class Calibrated<T> : I3DCalibratedPointSet<T> where T : I3DCoordinate
        {
            private readonly I3DPointSet<T> _points;

            internal Calibrated(I3DPointSet<T> points)
            {
                _points = points;
                TransformationMatrix = RealMatrix.CreateIdentity(4);
            }

            public RealMatrix TransformationMatrix { get; set; }

            public I3DPointSet<T> UncalibratedSet
            {
                get { return _points; }
            }

            public int Count
            {
                get { return _points.Count; }
            }

            public double MeanX
            {
                get { return _points.MeanX; }
            }

            public double MeanY
            {
                get { return _points.MeanY; }
            }

            public double MeanZ
            {
                get { return _points.MeanZ; }
            }

            public IEnumerator<T> GetEnumerator()
            {
                return _points.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
