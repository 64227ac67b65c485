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

        private sealed class Calibrated<T> : I3DCalibratedPointSet<T> where T : I3DCoordinate
        {
            private readonly I3DPointSet<T> _points;

            internal Calibrated(I3DPointSet<T> points)
            {
                _points = points;
                TransformationMatrix = RealMatrix.CreateIdentity(4);
            }

            public RealMatrix TransformationMatrix { get; set; }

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
