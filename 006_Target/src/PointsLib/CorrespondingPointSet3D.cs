using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PointsLib
{
    /// <summary>
    /// A reference point (e.g. a surveyed control point) and the point that corresponds to it in another set
    /// (e.g. the target detected in a scan); the comparison point may be missing (null).
    /// </summary>
    public interface IMatchedPoint
    {
        I3DCoordinate ReferencePoint { get; }

        I3DCoordinate ComparisonPoint { get; }
    }

    /// <summary>
    /// Matched points with the root mean square of their differences (comparison less reference), per axis and overall.
    /// The errors are taken over the matches that have a comparison point.
    /// </summary>
    public class CorrespondingPointSet3D<T> : IEnumerable<T> where T : IMatchedPoint
    {
        private readonly List<T> m_Matches;

        public CorrespondingPointSet3D(IEnumerable<T> matches)
        {
            m_Matches = matches.ToList();
        }

        public double XdeltaRMSE
        {
            get { return rmse(m => square(m.ComparisonPoint.X - m.ReferencePoint.X)); }
        }

        public double YdeltaRMSE
        {
            get { return rmse(m => square(m.ComparisonPoint.Y - m.ReferencePoint.Y)); }
        }

        public double ZdeltaRMSE
        {
            get { return rmse(m => square(m.ComparisonPoint.Z - m.ReferencePoint.Z)); }
        }

        /// <summary>
        /// The root mean square of the distances between the matched points.
        /// </summary>
        public double OverallRMSE
        {
            get
            {
                return rmse(m => square(m.ComparisonPoint.X - m.ReferencePoint.X) + square(m.ComparisonPoint.Y - m.ReferencePoint.Y)
                    + square(m.ComparisonPoint.Z - m.ReferencePoint.Z));
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return m_Matches.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private double rmse(Func<T, double> squaredError)
        {
            var errors = m_Matches.Where(m => m.ComparisonPoint != null).Select(squaredError).ToList();
            return errors.Count == 0 ? double.NaN : Math.Sqrt(errors.Average());
        }

        private static double square(double value)
        {
            return value * value;
        }
    }
}
