using System.Threading;

namespace PointsLib.Images.ImageProcessing
{
    /// <summary>
    /// Georeferences a scan on surveyed targets: finds the retro-reflective targets in the scan's intensity raster,
    /// matches them to the control points and fits the rigid transform that maps the scan onto them.
    /// </summary>
    public class Georeferencing
    {
        /// <summary>
        /// The fewest targets the scan must show, and match to control points.
        /// </summary>
        public int MinimumNumberOfDetectedTargetsRequired { get; set; }

        public TargetDetectionOptions DetectionOptions { get; set; }

        /// <param name="results">What each step found; its <see cref="GeoreferencingResults.TransformationMatrix"/> is set only on success.</param>
        /// <returns>false, with the reason in <paramref name="error"/>, when too few targets are detected or matched.</returns>
        public bool TryGeoreferencePointCloud(I3DPointSet<I3DIntensityPoint> points, I3DPointSet<I3DNamedMonitoringPoint> controlPoints, CancellationToken token, out GeoreferencingResults results, out string error)
        {
            results = new GeoreferencingResults(controlPoints);
            error = null;
            TargetDetection detection = null;
            bool detected = GeoreferencingMethods.TryDetectTargets(points, DetectionOptions, ref detection, ref error, MinimumNumberOfDetectedTargetsRequired);
            results.SetDetection(detection, detected);
            if (!detected)
            {
                return false;
            }

            ControlPointMatching matching = null;
            bool matched = GeoreferencingMethods.TryMatchControlPoints(token, controlPoints, detection.Centroids, ref matching, ref error, MinimumNumberOfDetectedTargetsRequired);
            results.SetMatching(matching, matched);
            return matched;
        }
    }
}
