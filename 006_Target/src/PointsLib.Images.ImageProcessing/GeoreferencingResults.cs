using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MathsLib;

namespace PointsLib.Images.ImageProcessing
{
    /// <summary>
    /// What georeferencing a scan found: the targets detected, their matches to the control points, the transforms, and the rasters.
    /// </summary>
    public class GeoreferencingResults
    {
        private TargetDetection m_Detection;

        internal GeoreferencingResults(I3DPointSet<I3DNamedMonitoringPoint> targetControlPoints)
        {
            TargetControlPoints = targetControlPoints;
            Matches = new List<PointMatchWithFitness>();
        }

        public I3DPointSet<I3DNamedMonitoringPoint> TargetControlPoints { get; }

        /// <summary>
        /// The centres of the detected targets in the scan's frame; null if the scan has no point away from the scanner.
        /// </summary>
        public I3DPointSet<I3DCoordinate> Centroids { get; private set; }

        /// <summary>
        /// The control points (references) and the detected targets (comparison points, in the scan's frame) that match them.
        /// </summary>
        public IReadOnlyList<PointMatchWithFitness> Matches { get; private set; }

        /// <summary>
        /// The rigid transform (4x4) that maps the scan onto the control points; null unless georeferencing succeeded.
        /// </summary>
        public RealMatrix TransformationMatrix { get; private set; }

        /// <summary>
        /// The transform of the three matches that found the correspondence.
        /// </summary>
        public RealMatrix CoarseAlignmentMatrix { get; private set; }

        /// <summary>
        /// The change the fit to all the matches makes after the coarse transform: TransformationMatrix = Fine · Coarse.
        /// </summary>
        public RealMatrix FineAlignmentMatrix { get; private set; }

        public bool HaveAnyTargetsBeenFound
        {
            get { return Centroids != null && Centroids.Count > 0; }
        }

        public bool WasTargetDetectionSuccessful { get; private set; }

        public bool WasControlPointMatchingSuccessful { get; private set; }

        /// <summary>
        /// The scan's intensity raster with the detected targets in red.
        /// </summary>
        /// <returns>false if no raster was made, or where GDI+ is not available (Windows only).</returns>
        public bool GetDetectedTargetsRaster(out Bitmap raster)
        {
            raster = m_Detection?.GetDetectedTargetsRaster();
            return raster != null;
        }

        /// <summary>
        /// The scan's intensity raster with the detected targets in red and a green cross where the georeferencing puts each control point.
        /// </summary>
        /// <returns>false unless the scan was georeferenced, or where GDI+ is not available (Windows only).</returns>
        public bool GetAlignedRaster(out Bitmap raster)
        {
            raster = TransformationMatrix == null ? null : m_Detection.GetDetectedAndLoadedTargetsRaster(LoadedTargetsInScanFrame());
            return raster != null;
        }

        internal TargetDetection Detection
        {
            get { return m_Detection; }
        }

        internal IEnumerable<I3DCoordinate> LoadedTargetsInScanFrame()
        {
            RealMatrix inverse = TransformationMatrix.Pseudoinverse();
            return TargetControlPoints.Select(pt => CoordinateFactory.Create3DCartesian(inverse.TransformPoint(pt))).ToList();
        }

        internal void SetDetection(TargetDetection detection, bool successful)
        {
            m_Detection = detection;
            Centroids = detection?.Centroids;
            WasTargetDetectionSuccessful = successful;
        }

        internal void SetMatching(ControlPointMatching matching, bool successful)
        {
            WasControlPointMatchingSuccessful = successful;
            if (matching == null)
            {
                return;
            }
            Matches = matching.Matches;
            CoarseAlignmentMatrix = matching.CoarseAlignmentMatrix;
            FineAlignmentMatrix = matching.FineAlignmentMatrix;
            if (successful)
            {
                TransformationMatrix = matching.TransformationMatrix;
            }
        }
    }
}
