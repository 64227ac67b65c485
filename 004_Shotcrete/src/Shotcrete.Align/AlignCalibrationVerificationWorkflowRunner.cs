/*
 * Verifies the SR50 calibration by deriving the SR50's georeferencing from the Livox one and
 * scoring it against georeferenced control points. Each step ends by raising its own completion
 * event with a success flag and error text. DoLivoxCapture first clears every stored result, then
 * scans, range-filters and georeferences the Livox cloud. DoSR50Capture scans with the SR50,
 * detects bright targets and matches them to the control points. CalculateMatrix needs both: it
 * loads each step folder's offset matrix, scores each by RMSE, averages the included runs and
 * applies that average to the Livox georeferencing. The calls must come in the order Livox, SR50,
 * matrix, because a Livox capture wipes SR50 results and only the SR50 capture sets the control
 * point matching.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using MathsLib;
using MotorControl;
using PointsLib;
using PointsLib.Extensions;
using PointsLib.Images.ImageProcessing;
using PointsLib.Utility;
using Shotcrete.ScannerControllers;
using UtilitiesLib.Extensions;
using UtilitiesLib.Logs;
using ScannerControl;

namespace Shotcrete.Align
{
    public class AlignCalibrationVerificationWorkflowRunner : IAlignVerificationWorkflowRunner
    {
        #region Public Properties

        public Bitmap LivoxRaster => m_LivoxRaster;

        public Bitmap SR50Raster => m_SR50Raster;

        public I3DPointSet<I3DIntenseTaggedPoint> RawLivoxScan => m_RawLivoxScan;

        public I3DPointSet<I3DIntenseTaggedPoint> AlignedLivoxScan => m_AlignedLivoxScan;

        public I3DPointSet<ISICKScannerPoint3D> RawSR50Scan => m_RawSR50Scan;

        public I3DPointSet<ISICKScannerPoint3D> AlignedSR50Scan => m_AlignedSR50Scan;

        /// <summary>
        /// Per-run results are cached. CalculateMatrix recomputes only runs whose DiffMatrix is
        /// still null, so they persist until the next DoLivoxCapture clears them.
        /// </summary>
        public DiffMatrix Run1DiffMatrix => m_Run1DiffMatrix;

        public DiffMatrix Run2DiffMatrix => m_Run2DiffMatrix;

        public DiffMatrix Run3DiffMatrix => m_Run3DiffMatrix;

        public DiffMatrix MeanDiffMatrix => m_MeanDiffMatrix;

        public RealMatrix CalibrationMatrix => m_CalibrationMatrix;

        public RealMatrix LivoxGeoreferencingMatrix => m_LivoxGeoreferencingMatrix;

        public RealMatrix SR50GeoreferencingMatrix => m_SR50GeoreferencingMatrix;

        #endregion

        #region Constructors

        /// <summary>
        /// The control points are the matching targets and are also projected into the SR50 raster
        /// after calculation.
        /// </summary>
        public AlignCalibrationVerificationWorkflowRunner(
            I3DPointSet<I3DNamedMonitoringPoint> georeferencedControlPoints,
            AlignCalibrationProject project)
        {
            m_GeoreferencedControlPoints = georeferencedControlPoints;
            m_Project = project;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Does not clear earlier state; it overwrites only the SR50 scan, detection, matching and
        /// raster fields.
        /// </summary>
        public void DoSR50Capture(
            CancellationToken token,
            IDifferentialFieldOfView fieldOfView,
            double resolution,
            double startAngle,
            double stopAngle)
        {
            Logger.Log("Starting SR50 capture", s_Source, ApplicationLogType.Data);
            bool result = false;
            string error = string.Empty;
            var settings = ShotcreteAcquisitonSettings.Current;

            // The manager is built from the current acquisition settings with a quadruple motor
            // mounting. It is disposed as soon as the scan ends, so the scanner is held only for
            // this capture.
            using (var manager = new Shotcrete.ScannerControllers.SR50Manager(
                settings.ScannerOrientation,
                settings.MotorType,
                ScannerMotorMountings.Quadruple,
                settings.ParkPosition,
                settings.CleaningPosition,
                settings.NetworkSettings,
                ShotcreteProject.ProgramDataFolder)
            {
                FilterString = string.Concat(Localisation.UIStrings.POINT_CLOUD_DATA, " (.txt, .csv, .las, .laz)|*.txt;*.csv;*.las;*.laz")
            })
            {
                manager.SetScannerLimits(resolution, startAngle, stopAngle);
                // The scan is written straight into m_RawSR50Scan, even when the capture fails.
                result = manager.TryTakeScan(token, fieldOfView, out m_RawSR50Scan, ShotcreteAcquisitonSettings.Current.TestModeEnabled, out ExtendedErrorMessage error1);
                // Only the message of the extended error is kept for the completion event.
                if (error1 != null)
                {
                    error = error1.Message;
                }
            }

            if (!token.IsCancellationRequested & result)
            {
                // The intensity floor is fixed here rather than read from settings as in the Livox
                // path. The raster size uses the absolute sweep, so start 10 and stop 100 give a
                // span of 90 in either order.
                TargetDetectionOptions options = new TargetDetectionOptions
                {
                    LowerIntensityThreshold = 254,
                    Dimensions = RasterDimensions.Factory.CreateDimensionsUsingAngularResolution(resolution,
                    Math.Abs(startAngle - stopAngle)),
                    MinimumNumberOfPixelsPerTarget = ShotcreteAcquisitonSettings.Current.SR50DetectedTargetAreaFilterThreshold
                };

                // Reset first so that a failed detection leaves matching null. CalculateMatrix
                // then fails its precondition instead of reusing a stale match.
                m_TargetDetectionResults = null;
                m_ControlPointMatching = null;

                if (GeoreferencingMethods.TryDetectTargets(m_RawSR50Scan, options, ref m_TargetDetectionResults, ref error, ShotcreteAcquisitonSettings.Current.MinimumNumberOfTargetDetectionsRequired))
                {
                    // The matching outcome replaces the scan's success flag.
                    result = GeoreferencingMethods.TryMatchControlPoints(token, m_GeoreferencedControlPoints, m_TargetDetectionResults.Centroids, ref m_ControlPointMatching,
                    ref error, ShotcreteAcquisitonSettings.Current.MinimumNumberOfTargetDetectionsRequired);
                }
                else
                {
                    result = false;
                }

                // The raster is built whenever detection returned results, even if matching
                // failed.
                if (m_TargetDetectionResults != null)
                {
                    m_SR50Raster = m_TargetDetectionResults.GetDetectedTargetsRaster();
                }
            }

            // Cancellation overrides any success, and the event then carries REQUESTED_BY_USER
            // instead of the step error.
            if (token.IsCancellationRequested)
            {
                result = false;
            }

            SR50CaptureComplete?.Invoke(this, new CalibrationStepFinishedEventArgs(result, token.IsCancellationRequested ? Localisation.ErrorStrings.REQUESTED_BY_USER : error));
        }

        public void DoLivoxCapture(
            CancellationToken token,
            int scanTime,
            double minRange,
            double maxRange)
        {
            Logger.Log("Starting livox capture", s_Source, ApplicationLogType.Data);
            // Clears every result, including SR50 data and cached per-run scores, so each Livox
            // capture starts a new verification.
            ClearParameters();

            // Take Scan
            bool result = LivoxManager.QuickStartMethods.TryQuickTakeScan(scanTime, token, out m_RawLivoxScan, out string error, ShotcreteAcquisitonSettings.Current.TestModeEnabled);

            // Apply range filter
            m_RawLivoxScan = m_RawLivoxScan?.FilterByRange(minRange, maxRange);

            // Stays default if georeferencing is skipped because of cancellation or a failed scan.
            GeoreferencingResults georeferencingResults = default(GeoreferencingResults);

            if (!token.IsCancellationRequested & result)
            {
                // Unlike the SR50 path, both intensity thresholds and the area filter come from
                // settings.
                TargetDetectionOptions options = new TargetDetectionOptions
                {
                    LowerIntensityThreshold = ShotcreteAcquisitonSettings.Current.TargetDetectionIntensityThreshold,
                    UpperIntensityThreshold = ShotcreteAcquisitonSettings.Current.TargetDetectionIntensityUpperThreshold,
                    MinimumNumberOfPixelsPerTarget = ShotcreteAcquisitonSettings.Current.LivoxDetectedTargetAreaFilterThreshold
                };

                Georeferencing georeferencing = new Georeferencing
                {
                    MinimumNumberOfDetectedTargetsRequired = ShotcreteAcquisitonSettings.Current.MinimumNumberOfTargetDetectionsRequired,
                    DetectionOptions = options
                };

                result = georeferencing.TryGeoreferencePointCloud(m_RawLivoxScan, m_GeoreferencedControlPoints,
                    token, out georeferencingResults, out error);

                // Runs even when georeferencing reported failure, deriving the aligned scan,
                // matrix and raster from whatever results came back.
                AlignSharedMethods.ProcessAlignResults(georeferencingResults, m_RawLivoxScan, out m_AlignedLivoxScan,
                    out m_LivoxGeoreferencingMatrix, out m_LivoxRaster);
            }

            if (token.IsCancellationRequested)
            {
                result = false;
            }

            LivoxCaptureComplete?.Invoke(this, new CalibrationStepFinishedEventArgs(result, token.IsCancellationRequested ? Localisation.ErrorStrings.REQUESTED_BY_USER : error));
        }

        /// <summary>
        /// Includes all three runs in the mean.
        /// </summary>
        public void CalculateMatrix(CancellationToken token)
        {
            CalculateMatrix(true, true, true, token);
        }

        public void CalculateMatrix(bool run1Included, bool run2Included, bool run3Included, CancellationToken token)
        {
            Logger.Log("Starting calculate matrix", s_Source, ApplicationLogType.Data);
            // Requires the SR50 matching and the Livox georeferencing matrix; without either,
            // nothing is computed and the error is GEOREFERENCING_FAILED.
            bool result = m_ControlPointMatching != null && LivoxGeoreferencingMatrix != null;
            string error = result ? string.Empty : Localisation.ErrorStrings.GEOREFERENCING_FAILED;

            // A failing run sets result to false, so later runs are skipped and that run's error
            // is reported. A cached run is skipped and leaves the error unchanged.
            if (m_Run1DiffMatrix == null & result && !token.IsCancellationRequested)
            {
                result = TryCalculateDifferences(m_Project.Step1, out m_Run1CalibrationMatrix, out m_Run1DiffMatrix, out error);
            }

            if (m_Run2DiffMatrix == null & result && !token.IsCancellationRequested)
            {
                result = TryCalculateDifferences(m_Project.Step2, out m_Run2CalibrationMatrix, out m_Run2DiffMatrix, out error);
            }

            if (m_Run3DiffMatrix == null & result && !token.IsCancellationRequested)
            {
                result = TryCalculateDifferences(m_Project.Step3, out m_Run3CalibrationMatrix, out m_Run3DiffMatrix, out error);
            }

            // The include flags affect only the mean. All three runs are loaded and scored
            // regardless; for example, flags true, false, true average the run 1 and run 3
            // matrices.
            if (result && !token.IsCancellationRequested)
            {
                result = TryCalculateMeanCalibrationMatrix(run1Included, run2Included, run3Included, out m_CalibrationMatrix, out error);

                if (result)
                {
                    // The mean is scored exactly like a single run, so the four DiffMatrix results
                    // can be compared directly.
                    m_MeanDiffMatrix = CalculateDifferences(m_CalibrationMatrix);
                }
            }

            if (result && !token.IsCancellationRequested)
            {
                // Chains the averaged calibration onto the Livox georeferencing and moves the raw
                // SR50 scan with the result.
                m_SR50GeoreferencingMatrix = AlignSharedMethods.ApplyCalibrationMatrix(LivoxGeoreferencingMatrix, m_CalibrationMatrix);
                m_AlignedSR50Scan = m_RawSR50Scan.TransformBy(m_SR50GeoreferencingMatrix).AsI3DPointSet();
                // The pseudoinverse carries the georeferenced control points back into the SR50
                // scan frame, where they are drawn alongside the detected targets.
                m_SR50Raster =
                    m_TargetDetectionResults.GetDetectedAndLoadedTargetsRaster(
                        m_GeoreferencedControlPoints.TransformBy(m_SR50GeoreferencingMatrix.Pseudoinverse()).AsI3DPointSet());
            }

            MatrixCalculationComplete?.Invoke(this, new CalibrationStepFinishedEventArgs(result, token.IsCancellationRequested ? Localisation.ErrorStrings.REQUESTED_BY_USER : error));
        }

        public event EventHandler<CalibrationStepFinishedEventArgs> LivoxCaptureComplete;

        public event EventHandler<CalibrationStepFinishedEventArgs> SR50CaptureComplete;

        public event EventHandler<CalibrationStepFinishedEventArgs> MatrixCalculationComplete;

        #endregion

        #region Private Methods

        /// <summary>
        /// Resets every computed field. The control points and project from the constructor are
        /// kept.
        /// </summary>
        private void ClearParameters()
        {
            m_RawLivoxScan = null;
            m_AlignedLivoxScan = null;
            m_RawSR50Scan = null;
            m_AlignedSR50Scan = null;
            m_LivoxGeoreferencingMatrix = null;
            m_SR50GeoreferencingMatrix = null;
            m_CalibrationMatrix = null;
            m_LivoxRaster = null;
            m_SR50Raster = null;
            m_Run1CalibrationMatrix = null;
            m_Run2CalibrationMatrix = null;
            m_Run3CalibrationMatrix = null;
            m_Run1DiffMatrix = null;
            m_Run2DiffMatrix = null;
            m_Run3DiffMatrix = null;
            m_MeanDiffMatrix = null;
            m_TargetDetectionResults = null;
            m_ControlPointMatching = null;
        }

        private bool TryCalculateMeanCalibrationMatrix(
            bool run1Included,
            bool run2Included,
            bool run3Included,
            out RealMatrix meanCalibrationMatrix,
            out string error)
        {
            // With no run selected there is nothing to average, so the method fails with
            // NO_RUNS_HAVE_BEEN_SELECTED.
            if (!run1Included & !run2Included & !run3Included)
            {
                error = Localisation.ErrorStrings.NO_RUNS_HAVE_BEEN_SELECTED;
                meanCalibrationMatrix = null;

                return false;
            }

            // Collects one to three matrices in run order; each excluded run contributes an empty
            // array.
            RealMatrix[] matrices =
                (run1Included ? new[] {m_Run1CalibrationMatrix} : System.Array.Empty<RealMatrix>())
                .Concat(run2Included ? new[] {m_Run2CalibrationMatrix} : System.Array.Empty<RealMatrix>())
                .Concat(run3Included ? new[] {m_Run3CalibrationMatrix} : System.Array.Empty<RealMatrix>())
                .ToArray();

            meanCalibrationMatrix = matrices.Mean();
            error = null;

            return true;
        }

        /// <summary>
        /// Loads the offset matrix stored in that step's folder and scores it. A read failure
        /// passes the reader's error through unchanged.
        /// </summary>
        private bool TryCalculateDifferences(AlignCalibrationStepFileManager run, out RealMatrix calibrationMatrix,
            out DiffMatrix results, out string error)
        {
            if (!run.TryGetOffsetMatrix(out calibrationMatrix, out error))
            {
                results = null;

                return false;
            }

            results = CalculateDifferences(calibrationMatrix);
            error = null;

            return true;
        }

        /// <summary>
        /// Moves the matched control point comparison by the calibration chained onto the Livox
        /// georeferencing, then takes RMSE per axis and overall. It relies on
        /// m_ControlPointMatching, which CalculateMatrix checks before calling.
        /// </summary>
        private DiffMatrix CalculateDifferences(RealMatrix calibrationMatrix)
        {
            CorrespondingPointSet3D<PointMatchWithFitness> comparison =
                m_ControlPointMatching.Matches.TransformComparisonBy(AlignSharedMethods.ApplyCalibrationMatrix(LivoxGeoreferencingMatrix, calibrationMatrix)).AsCorrespondingPointSet3D();

            return new DiffMatrix(comparison.XdeltaRMSE, comparison.YdeltaRMSE, comparison.ZdeltaRMSE,
                comparison.OverallRMSE);
        }

        #endregion

        #region Private Fields

        private const string s_Source = nameof(AlignCalibrationVerificationWorkflowRunner);

        private I3DPointSet<I3DIntenseTaggedPoint> m_RawLivoxScan;
        private I3DPointSet<I3DIntenseTaggedPoint> m_AlignedLivoxScan;
        private I3DPointSet<ISICKScannerPoint3D> m_RawSR50Scan;
        private I3DPointSet<ISICKScannerPoint3D> m_AlignedSR50Scan;
        private RealMatrix m_LivoxGeoreferencingMatrix;
        private RealMatrix m_SR50GeoreferencingMatrix;
        private RealMatrix m_CalibrationMatrix;
        private Bitmap m_LivoxRaster;
        private Bitmap m_SR50Raster;

        private I3DPointSet<I3DNamedMonitoringPoint> m_GeoreferencedControlPoints;

        private AlignCalibrationProject m_Project;
        private RealMatrix m_Run1CalibrationMatrix;
        private RealMatrix m_Run2CalibrationMatrix;
        private RealMatrix m_Run3CalibrationMatrix;

        private DiffMatrix m_Run1DiffMatrix;
        private DiffMatrix m_Run2DiffMatrix;
        private DiffMatrix m_Run3DiffMatrix;
        private DiffMatrix m_MeanDiffMatrix;

        /// <summary>
        /// Set only by DoSR50Capture and read by CalculateMatrix; null means no usable detection or
        /// matching.
        /// </summary>
        private TargetDetection m_TargetDetectionResults;
        private ControlPointMatching m_ControlPointMatching;

        #endregion
    }
}
