using System.Linq;
using System.Threading;
using PointsLib.Localisation;

namespace PointsLib.Images.ImageProcessing
{
    /// <summary>
    /// The steps of georeferencing a scan on surveyed targets: finding the targets in the scan, then matching them to the control points.
    /// </summary>
    public static class GeoreferencingMethods
    {
        /// <summary>
        /// Finds the retro-reflective targets of the scan (see <see cref="TargetDetection"/>).
        /// </summary>
        /// <param name="targetDetection">The targets found (also when too few), or null if the scan has no point away from the scanner.</param>
        /// <returns>false, with the reason in <paramref name="error"/>, when fewer than <paramref name="minimumNumberOfTargets"/> targets are found.</returns>
        public static bool TryDetectTargets(I3DPointSet<I3DIntensityPoint> points, TargetDetectionOptions options, ref TargetDetection targetDetection, ref string error, int minimumNumberOfTargets)
        {
            targetDetection = TargetDetection.Detect(points, options);
            if (targetDetection == null)
            {
                error = locals.SCAN_HAS_NO_POINTS;
                return false;
            }
            if (targetDetection.Centroids.Count < minimumNumberOfTargets)
            {
                error = string.Format(locals.NOT_ENOUGH_TARGETS_DETECTED, targetDetection.Centroids.Count, minimumNumberOfTargets);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Matches the detected targets to the control points (see <see cref="ControlPointMatching"/>).
        /// </summary>
        /// <param name="matching">The matching found (also when it matches too few), or null if no three targets match.</param>
        /// <returns>false, with the reason in <paramref name="error"/>, when fewer than <paramref name="minimumNumberOfMatches"/> (and at least three) targets match.</returns>
        public static bool TryMatchControlPoints(CancellationToken token, I3DPointSet<I3DNamedMonitoringPoint> controlPoints, I3DPointSet<I3DCoordinate> centroids, ref ControlPointMatching matching, ref string error, int minimumNumberOfMatches)
        {
            matching = ControlPointMatching.Match(controlPoints.ToList(), centroids.ToList(), token);
            if (token.IsCancellationRequested)
            {
                error = locals.GEOREFERENCING_WAS_CANCELLED;
                return false;
            }
            int matched = matching?.Matches.Count ?? 0;
            int needed = System.Math.Max(3, minimumNumberOfMatches);
            if (matched < needed)
            {
                error = string.Format(locals.NOT_ENOUGH_TARGETS_MATCHED, matched, needed);
                return false;
            }
            return true;
        }
    }
}
