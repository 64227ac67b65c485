/*
 * Builds a change map between a reference scan and a comparison scan of a project. Both scans are
 * read from the project's unprocessed data folder, range-filtered and checked for emptiness. The
 * comparison can then be aligned to the reference by coarse and then fine registration, and the
 * result is added to a new survey area. When the acquisition settings require it, the inverse of
 * the alignment matrix is written to the project's matrix folder. If the area yields no displaced
 * points, the error callback is told and null is returned; otherwise a thickness map with an
 * optional volume is added to the project and returned. Cancellation is checked between steps
 * through the options' token.
 */
using System;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Threading;
using DataModel.Scans;
using MathsLib;
using PointsLib;
using PointsLib.FileTypes;
using PointsLib.Monitoring;
using PointsLib.PointCloudManipulation;
using PointsLib.Rendering;
using PointsLib.ScanToScan;
using static ScanToScan.S2SMethodologies;
using Shotcrete.Localisation;
using TechnicalMonitoringAreas;
using UtilitiesLib;
using UtilitiesLib.Extensions;
using UtilitiesLib.Files;
using UtilitiesLib.Logs;

namespace Shotcrete.ChangeDetection
{
    public class ShotcreteChangeDetector
    {
        #region Public Methods
        /// <summary>
        /// For callers that do not need the alignment matrix.
        /// </summary>
        public static IChangeMap CreateChangeMap(ShotcreteChangeDetectorOptions options)
        {
            RealMatrix notUsed;
            return CreateChangeMap(options, out notUsed);
        }

        /// <summary>
        /// Fails fast when a required option is missing and reports progress through
        /// OnStatusUpdate. Returns null when change detection yields no points or when cancelled
        /// before saving.
        /// </summary>
        public static IChangeMap CreateChangeMap(ShotcreteChangeDetectorOptions options, out RealMatrix alignmentMatrix)
        {
            ArgumentHelper.AssertIsNotNull(options.ReferenceScan, "ReferenceScan");
            ArgumentHelper.AssertIsNotNull(options.ComparisonScan, "ComparisonScan");
            ArgumentHelper.AssertIsNotNull(options.ChangeDetector, "ChangeDetector");
            ArgumentHelper.AssertIsNotNull(options.ColourMap, "ColourMap");
            ArgumentHelper.AssertIsNotNull(options.IcpAlignmentMethodology, "IcpAlignmentMethodology");

            var reference = FilterAbnormalPoints(GetPointFromFile(options.ReferenceScan.Metadata.Filename, options.Project));
            I3DCalibratedPointSet<IMonitorable> comparison = FilterAbnormalPoints(GetPointFromFile(options.ComparisonScan.Metadata.Filename, options.Project));

            // Emptiness is checked after the range filter, since filtering can shrink either set.
            if (reference.Count == 0) throw new ArgumentException(ErrorStrings.SET_IS_EMPTY, "ReferenceScan");
            if (comparison.Count == 0) throw new ArgumentException(ErrorStrings.SET_IS_EMPTY, "ComparisonScan");

            var project = options.Project;

            string name = options.Name;
            // Names must be unique within the project: if "Map" and "Map_0" exist, then Map_0,
            // Map_1 and so on are tried and Map_1 is used. There are Count + 1 candidates and only
            // Count existing names, so one is always free.
            if (options.Project.ChangeData.Any(x => x.Name == name))
            {
                name = Enumerable.Range(0, options.Project.ChangeData.Count + 1).Select(i => name + "_" + i).First(nm => !options.Project.ChangeData.Any(x => x.Name == nm));
            }
            // Creates the survey area in the project's processed data folder from the comparison
            // set, the chosen detector and the colour map.
            Tuple<ShotcreteSurveyAreaMetadata, IShotcreteSurveyArea> tuple = ShotcreteSurveyAreaFactory.CreateInDirectoryWithChangeDetector(comparison, options.ChangeDetector, Path.Combine(project.ProjectDirectory, project.ProcessedDataDirectory), name, options.ColourMap);

            var areaMetadata = tuple.Item1;
            var area = tuple.Item2;

            // Stays the unaligned reference if cancellation stops every alignment branch.
            I3DCalibratedPointSet<IMonitorable> pointSetToDetectChangeWith = reference;

            // Starts as identity and gathers each transform that runs, so coarse then fine gives
            // fine * coarse.
            alignmentMatrix = RealMatrix.CreateIdentity(4);

            Action<string> onStatusUpdate = options.OnStatusUpdate;

            Action<string, string> errorTrigered = options.OnErrorTrigered;

            var comparisonScan = options.ComparisonScan;
            var referenceScan = options.ReferenceScan;

            Func<bool> cancelled = () => options.CancellationToken.IsCancellationRequested;

            IDisplacedPointSet<IDisplacedPoint> regionOfInterest;
            ThicknessMapInfo changeMap = null;

            //These 2 are not mutually exclusive, must be coarse followed by fine S2S.
            if (options.CoarseAlign || options.FineAlign)
            {
                if (options.CoarseAlign && !cancelled())
                {
                    IScanToScanAlignmentMethodology<IMonitorable> alignmentMethodology = new RigidSpinImageScan2ScanMethodology<IMonitorable>();

                    if (onStatusUpdate != null)
                        onStatusUpdate(comparisonScan.DisplayName + ": " + UIStrings.PERFORMING + " " + alignmentMethodology.DescriptionString);
                    // Coarse registration uses RigidSpinImageScan2ScanMethodology and matches the
                    // comparison against the raw reference.
                    pointSetToDetectChangeWith = alignmentMethodology.AlignPointsWithReference(comparison, reference);

                    alignmentMatrix = pointSetToDetectChangeWith.TransformationMatrix * alignmentMatrix;
                }

                if (options.FineAlign && !cancelled())
                {
                    IScanToScanAlignmentMethodology<IMonitorable> alignmentMethodology = options.IcpAlignmentMethodology;

                    if (onStatusUpdate != null)
                        onStatusUpdate(comparisonScan.DisplayName + ": " + UIStrings.PERFORMING + " " + alignmentMethodology.DescriptionString);
                    // Fine registration works from the coarse result when coarse ran, or from the
                    // raw reference otherwise.
                    pointSetToDetectChangeWith = alignmentMethodology.AlignPointsWithReference(comparison, pointSetToDetectChangeWith);

                    alignmentMatrix = pointSetToDetectChangeWith.TransformationMatrix * alignmentMatrix;
                }

                // The set's own matrix is replaced with the composed one, so it reflects every
                // step that ran.
                pointSetToDetectChangeWith.TransformationMatrix = alignmentMatrix;
            }
            else if (!cancelled())
            {
                // Without registration the sets are paired as they are.
                pointSetToDetectChangeWith = new NoAlignmentScan2ScanMethodology().AlignPointsWithReference(comparison, reference);
            }

            if (onStatusUpdate != null) onStatusUpdate(comparisonScan.DisplayName + ": " + UIStrings.PERFORMING + " " + UIStrings.CHANGE_DETECTION);

            area.AddNewDataset(pointSetToDetectChangeWith);

            // Export is skipped when cancelled. The matrix is read from the set so it also covers
            // the unaligned case.
            if (ShotcreteAcquisitonSettings.Current.MatrixRequired && !cancelled())
            {
                //At this point alignment matrix is derived. Export it to the project.
                Matrix4x4 mat = pointSetToDetectChangeWith.TransformationMatrix.ToMatrix4x4();
                Matrix4x4 inverse;
                // Matrix4x4.Invert returns false for a singular matrix; the failure is logged and
                // reported, but change detection goes on.
                bool inversionSucceeded = Matrix4x4.Invert(mat, out inverse);

                if (!inversionSucceeded)
                {
                    Logger.Log("Failed to invert matrix for export.", s_LogSource, ApplicationLogType.Error);
                    errorTrigered?.Invoke(ErrorStrings.FAILED_TO_INVERT_MATRIX_FOR_EXPORT, UIStrings.MATRIX_CONVERSION);
                }
                else
                {
                    // The inverse is saved under the map's unique name with a ".mat.txt" ending.
                    MatrixIOUtils.WriteMatrix4x4(inverse, Path.Combine(options.Project.ProjectDirectory, options.Project.MatrixDirectory, name + ".mat.txt"));
                }
            }

            // Uses the first survey time, which is the dataset just added.
            regionOfInterest = area.GetDisplacedPointsAtDateTime(area.SurveyTimes.First());

            // No displaced points means registration did not converge. The message suggests
            // whichever registration option was not used, and the log notes which ones were.
            if (regionOfInterest.Count == 0)
            {
                string errorText = null;
                string logText = "Registration failed, the data could not be converged.";
                if (options.FineAlign && options.CoarseAlign)
                {
                    errorText = ErrorStrings.THE_DATA_COULD_NOT_BE_CONVERGED;
                    logText += " Used course and fine registration.";
                }
                else if (options.CoarseAlign)
                {
                    errorText = ErrorStrings.THE_DATA_COULD_NOT_BE_CONVERGED + " " + ErrorStrings.TRY_APPLYING_FINE_REGISTRATION;
                    logText += " Used course registration.";
                }
                else if (options.FineAlign)
                {
                    errorText = ErrorStrings.THE_DATA_COULD_NOT_BE_CONVERGED + " " + ErrorStrings.TRY_APPLYING_COARSE_REGISTRATION;
                    logText += " Used fine registration.";
                }
                else
                {
                    errorText = ErrorStrings.THE_DATA_COULD_NOT_BE_CONVERGED + " " + ErrorStrings.TRY_APPLYING_A_REGISTRATION_OPTION;
                }

                Logger.Log(logText, s_LogSource, ApplicationLogType.Warning);
                errorTrigered?.Invoke(errorText, ErrorStrings.CHANGE_DETECTION_FAILED);

                return null;
            }
            else
            {
                if (!cancelled())
                {
                    onStatusUpdate?.Invoke(comparisonScan.DisplayName + ": " + UIStrings.SAVING_CHANGE_MAP);

                    double volume = 0;
                    // With no ThicknessCalculator the mean is null and the volume stays 0;
                    // otherwise the mean is multiplied by 1000, so a mean of 0.05 gives 50.
                    var meanThickness = options.ThicknessCalculator?.Invoke(regionOfInterest, options.CancellationToken);
                    if (meanThickness.HasValue)
                        volume = meanThickness.Value * 1000;
                    changeMap = new ThicknessMapInfo(areaMetadata, referenceScan.Metadata, comparisonScan.Metadata, options.ChangeDetector, volume);
                    project.AddNewChangeMap(changeMap);
                }

                // Still null when cancelled before saving.
                return changeMap;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Passes the range 0 to 40075000 to FilterPointsOutOfRange and wraps the result as a
        /// calibrated set again.
        /// </summary>
        private static I3DCalibratedPointSet<IMonitorable> FilterAbnormalPoints(I3DCalibratedPointSet<IMonitorable> points) =>
            CalibratedPointSet.CreateCalibratedPointSet(points.FilterPointsOutOfRange(0.0f, 40075000.0f));

        /// <summary>
        /// Reads a scan from the project's unprocessed data folder into monitoring points that keep
        /// intensity, with an identity transform. Throws ArgumentNullException for a null name, and
        /// an Exception carrying the reader's message if reading fails.
        /// </summary>
        private static I3DCalibratedPointSet<IMonitorable> GetPointFromFile(string filename, ShotcreteProject project)
        {
            if (filename == null)
                throw new ArgumentNullException(nameof(filename));

            if (PointFileReader.TryReadI3DIntensityPoint(Path.Combine(project.ProjectDirectory, project.UnprocessedDataDirectory, filename), out var intensityPoints, out var errorMessage))
            {
                var monitoringPointSet = CalibratedPointSet.CreateCalibratedPointSet(intensityPoints.Select(pt => MonitoringPointFactory.CreateMonitoringPoint(pt.X, pt.Y, pt.Z, pt.Intensity)).AsI3DPointSet());
                monitoringPointSet.TransformationMatrix = RealMatrix.CreateIdentity(4);
                return monitoringPointSet;
            }
            else
            {
                throw new Exception(errorMessage);
            }
        }
        #endregion

        private const string s_LogSource = "ShotcreteChangeDetector";
    }

    /// <summary>
    /// Settings for CreateChangeMap. ReferenceScan, ComparisonScan, ChangeDetector, ColourMap and
    /// IcpAlignmentMethodology must be set, and Project supplies every folder used.
    /// </summary>
    public class ShotcreteChangeDetectorOptions
    {
        public IComparableScan ReferenceScan { get; set; }

        public IComparableScan ComparisonScan { get; set; }

        public ShotcreteProject Project { get; set; }

        public bool CoarseAlign { get; set; }

        public bool FineAlign { get; set; }

        public string Name { get; set; }

        public ISlopeChangeDetector ChangeDetector { get; set; }

        public IColourMap ColourMap { get; set; }

        /// <summary>
        /// Optional; returns the mean thickness of the displaced points, which CreateChangeMap
        /// turns into the volume.
        /// </summary>
        public Func<IDisplacedPointSet<IDisplacedPoint>, CancellationToken, double> ThicknessCalculator { get; set; }

        public CancellationToken CancellationToken { get; set; }

        public Action<string, string> OnErrorTrigered { get; set; }

        public Action<string> OnStatusUpdate { get; set; }

        /// <summary>
        /// Used only for fine registration; coarse registration always uses the spin-image
        /// methodology.
        /// </summary>
        public IScanToScanAlignmentMethodology<IMonitorable> IcpAlignmentMethodology { get; set; }
    }
}
