using MathsLib;
using System;
using System.Linq;

namespace PointsLib.ControlPoints
{
    /// <summary>
    /// A candidate control target, determins by an automated fitting program.
    /// </summary>
    public class CandidateControlPoint
    {
        /// <summary>
        /// Points containing the candidate target.
        /// </summary>
        private I3DPointSet<ILaserPoint> _points;

        /// <summary>
        /// Mean coordinate of the points in <see cref="Points"/>.
        /// </summary>
        private I3DCoordinate _position;

        /// <summary>
        /// Points containing the candidate target.
        /// </summary>
        public I3DPointSet<ILaserPoint> Points  { get { return _points; } }

        /// <summary>
        /// Mean coordinate of the points in <see cref="Points"/>.
        /// </summary>
        public I3DCoordinate Position { get { return _position ?? (_position = CoordinateFactory.Create3DCartesian(Points.MeanX, Points.MeanY, Points.MeanZ)); } }

        /// <summary>
        /// Constructs a new candidate control target.
        /// </summary>
        /// <param name="candidate_points">A set of points containing the target.</param>
        public CandidateControlPoint(I3DPointSet<ILaserPoint> candidate_points)
        {
            if (candidate_points == null)
            {
                throw new ArgumentNullException(nameof(candidate_points));
            }

            // An empty set is rejected here so that Position, the mean of these points, always has
            // at least one point to average.
            if (!candidate_points.Any())
            {
                throw new ControlPointException(PointsLib.Localisation.locals.CANDIDATE_POINT_SET_EMPTY);
            }

            // Position is worked out from this set on its first read and then cached, so it is not
            // recomputed afterwards.
            _points = candidate_points;
        }
    }
}
