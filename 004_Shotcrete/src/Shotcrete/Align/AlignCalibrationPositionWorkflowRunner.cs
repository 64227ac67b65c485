/*
 * Captures two scans at one calibration position, georeferences each against a shared set of
 * control points, and combines the two georeferencing matrices into a calibration matrix.
 * DoLivoxCapture clears every stored result, takes a timed scan, trims it by range and
 * georeferences it. DoSR50Capture does the same through a disposable SR50Manager limited by
 * resolution and angles. CalculateMatrix then needs both georeferencing matrices. Only
 * DoLivoxCapture clears state, so it must run before DoSR50Capture or it wipes the SR50 results.
 * Each step raises its own completion event with a success flag and a message, and cancellation is
 * reported as a user request.
 */
using System;
using System.Drawing;
using System.Threading;
using MathsLib;
using MotorControl;
using PointsLib;
using PointsLib.Extensions;
using PointsLib.Images.ImageProcessing;
using ScannerControl;
using Shotcrete.Localisation;
using Shotcrete.ScannerControllers;
using UtilitiesLib;
using UtilitiesLib.Logs;

namespace Shotcrete.Align
{
    /// <summary>
    /// Runs captures for Livox and SR50 and calculates calibration matrix at one calibration position.
    /// </summary>
    public class AlignCalibrationPositionWorkflowRunner : IAlignWorkflowRunner
    {
        /// <summary>
        /// Source name passed to every Logger.Log call in this class.
        /// </summary>
        private const string s_Source = "AlignCalibrationPositionWorkflowRunner";

        /// <summary>
        /// Results of the latest run; each stays null until its step produces it and is reset by
        /// ClearParameters.
        /// </summary>
        private I3DPointSet<I3DIntenseTaggedPoint> m_RawLivoxScan;
        private I3DPointSet<I3DIntenseTaggedPoint> m_AlignedLivoxScan;
        private I3DPointSet<ISICKScannerPoint3D> m_RawSR50Scan;
        private I3DPointSet<ISICKScannerPoint3D> m_AlignedSR50Scan;
        private RealMatrix m_LivoxGeoreferencingMatrix;
        private RealMatrix m_SR50GeoreferencingMatrix;
        private Bitmap m_LivoxRaster;
        private Bitmap m_SR50Raster;
        /// <summary>
        /// Control points from the constructor; both georeferencing steps use them and they are
        /// never cleared.
        /// </summary>
        private I3DPointSet<I3DNamedMonitoringPoint> m_GeoreferencedControlPoints;

        public event EventHandler<CalibrationStepFinishedEventArgs> LivoxCaptureComplete;
        public event EventHandler<CalibrationStepFinishedEventArgs> SR50CaptureComplete;
        public event EventHandler<CalibrationStepFinishedEventArgs> MatrixCalculationComplete;

        public Bitmap LivoxRaster
        {
            get { return m_LivoxRaster; }
        }
        public Bitmap SR50Raster
        {
            get { return m_SR50Raster; }
        }

        public I3DPointSet<I3DIntenseTaggedPoint> RawLivoxScan
        {
            get { return m_RawLivoxScan; }
        }
        public I3DPointSet<I3DIntenseTaggedPoint> AlignedLivoxScan
        {
            get { return m_AlignedLivoxScan; }
        }

        public I3DPointSet<ISICKScannerPoint3D> RawSR50Scan
        {
            get { return m_RawSR50Scan; }
        }
        public I3DPointSet<ISICKScannerPoint3D> AlignedSR50Scan
        {
            get { return m_AlignedSR50Scan; }
        }

        public RealMatrix CalibrationMatrix { get; private set; }

        public RealMatrix LivoxGeoreferencingMatrix
        {
            get { return m_LivoxGeoreferencingMatrix; }
        }

        public RealMatrix SR50GeoreferencingMatrix
        {
            get { return m_SR50GeoreferencingMatrix; }
        }

        public AlignCalibrationPositionWorkflowRunner(I3DPointSet<I3DNamedMonitoringPoint> georeferencedControlPoints)
        {
            m_GeoreferencedControlPoints = georeferencedControlPoints;
        }

        /// <summary>
        /// Sets every capture result, matrix and raster to null so a new run cannot mix in data
        /// from an earlier one; the control points are kept.
        /// </summary>
        private void ClearParameters()
        {
            m_RawLivoxScan = null;
            m_AlignedLivoxScan = null;
            m_RawSR50Scan = null;
            m_AlignedSR50Scan = null;
            m_LivoxGeoreferencingMatrix = null;
            m_SR50GeoreferencingMatrix = null;
            CalibrationMatrix = null;
            m_LivoxRaster = null;
            m_SR50Raster = null;
        }

        /// <summary>
        /// Takes an SR50 scan within the given resolution and angle limits, then georeferences it
        /// and stores the aligned scan, matrix and raster. SR50CaptureComplete is raised once at
        /// the end, whether the scan, the georeferencing or the token ended the run.
        /// </summary>
        public void DoSR50Capture(CancellationToken token, IDifferentialFieldOfView fieldOfView, double resolution, double startAngle, double stopAngle)
        {
            Logger.Log("Starting SR50 capture", s_Source, ApplicationLogType.Trace);

            bool success = false;
            string message = string.Empty;

            ShotcreteAcquisitonSettings settings = ShotcreteAcquisitonSettings.Current;

            // The manager is disposed as soon as the scan is taken, before georeferencing begins.
            using (SR50Manager sr50Controller = new SR50Manager(settings.ScannerOrientation,
                settings.MotorType,
                ScannerMotorMountings.Vertical,
                settings.ParkPosition,
                settings.CleaningPosition,
                settings.NetworkSettings,
                ShotcreteProject.ProgramDataFolder))
            {
                sr50Controller.FilterString = UIStrings.POINT_CLOUD_DATA + " (.txt, .csv, .las, .laz)|*.txt;*.csv;*.las;*.laz";
                sr50Controller.SetScannerLimits(resolution, startAngle, stopAngle);
                success = sr50Controller.TryTakeScan(token, fieldOfView, out m_RawSR50Scan, ShotcreteAcquisitonSettings.Current.TestModeEnabled, out ExtendedErrorMessage extendedError);

                // A failed scan leaves the message empty unless the manager returned an extended
                // error.
                if (extendedError != null)
                    message = extendedError.Message;
            }

            // Georeferencing runs only after a successful, uncancelled scan; otherwise the aligned
            // scan, matrix and raster keep their current values.
            if (!token.IsCancellationRequested && success)
            {
                // The detection raster is sized from the angular resolution and the span stopAngle
                // - startAngle, so start 30 and stop 150 give a span of 120; DoLivoxCapture sets
                // no Dimensions.
                var options = new TargetDetectionOptions()
                {
                    LowerIntensityThreshold = ShotcreteAcquisitonSettings.Current.SR50TargetDetectionIntensityThreshold,
                    UpperIntensityThreshold = ShotcreteAcquisitonSettings.Current.SR50TargetDetectionIntensityUpperThreshold,
                    Dimensions = PointsLib.Images.ImageProcessing.RasterDimensions.Factory.CreateDimensionsUsingAngularResolution(resolution, stopAngle - startAngle),
                    MinimumNumberOfPixelsPerTarget = ShotcreteAcquisitonSettings.Current.SR50DetectedTargetAreaFilterThreshold
                };
                var georeferencer = new Georeferencing()
                {
                    MinimumNumberOfDetectedTargetsRequired = ShotcreteAcquisitonSettings.Current.MinimumNumberOfTargetDetectionsRequired,
                    DetectionOptions = options
                };

                // Replaces both success and message, so the capture counts as successful only when
                // georeferencing also succeeds.
                success = georeferencer.TryGeoreferencePointCloud(m_RawSR50Scan, m_GeoreferencedControlPoints, token, out GeoreferencingResults results, out message); 

                // Called whatever georeferencing returned, filling the aligned scan,
                // georeferencing matrix and raster from its results.
                AlignSharedMethods.ProcessAlignResults(results, m_RawSR50Scan, out m_AlignedSR50Scan, out m_SR50GeoreferencingMatrix, out m_SR50Raster);
            }

            // Cancellation overrides any earlier success, and the event below then reports the
            // user-request message instead of the scan or georeferencing message.
            if (token.IsCancellationRequested)
            {
                success = false;
            }

            if (SR50CaptureComplete != null)
            {
                var args = new CalibrationStepFinishedEventArgs(success, token.IsCancellationRequested ? ErrorStrings.REQUESTED_BY_USER : message);
                SR50CaptureComplete(this, args);
            }
        }

        /// <summary>
        /// Starts a fresh calibration run. It clears all stored results, takes a scan lasting
        /// scanTime, keeps the range between minRange and maxRange, and georeferences the result.
        /// LivoxCaptureComplete is raised at the end with the outcome.
        /// </summary>
        public void DoLivoxCapture(CancellationToken token, int scanTime, double minRange, double maxRange)
        {
            Logger.Log("Starting livox capture", s_Source, ApplicationLogType.Trace);

            // This also removes any SR50 results and the calibration matrix, which is why this
            // capture must come first.
            ClearParameters();

            bool success = LivoxManager.QuickStartMethods.TryQuickTakeScan(scanTime, token, out m_RawLivoxScan, out string message, ShotcreteAcquisitonSettings.Current.TestModeEnabled);

            // The null-conditional leaves a missing scan null instead of filtering it.
            m_RawLivoxScan = m_RawLivoxScan?.FilterByRange(minRange, maxRange);

            if (!token.IsCancellationRequested && success)
            {
                var options = new TargetDetectionOptions()
                {
                    LowerIntensityThreshold = ShotcreteAcquisitonSettings.Current.TargetDetectionIntensityThreshold,
                    UpperIntensityThreshold = ShotcreteAcquisitonSettings.Current.TargetDetectionIntensityUpperThreshold,
                    MinimumNumberOfPixelsPerTarget = ShotcreteAcquisitonSettings.Current.LivoxDetectedTargetAreaFilterThreshold
                };

                var georeferencer = new Georeferencing()
                {
                    DetectionOptions = options,
                    MinimumNumberOfDetectedTargetsRequired = ShotcreteAcquisitonSettings.Current.MinimumNumberOfTargetDetectionsRequired
                };

                // As in DoSR50Capture, the georeferencing outcome replaces the capture's success
                // flag and message.
                success = georeferencer.TryGeoreferencePointCloud(m_RawLivoxScan, m_GeoreferencedControlPoints, token, out GeoreferencingResults results, out message);

                AlignSharedMethods.ProcessAlignResults(results, m_RawLivoxScan, out m_AlignedLivoxScan, out m_LivoxGeoreferencingMatrix, out m_LivoxRaster);
            }

            if (token.IsCancellationRequested)
            {
                success = false;
            }

            LivoxCaptureComplete?.Invoke(this, new CalibrationStepFinishedEventArgs(success, token.IsCancellationRequested ? ErrorStrings.REQUESTED_BY_USER : message));
        }

        /// <summary>
        /// Combines the two georeferencing matrices into CalibrationMatrix, which stays null when
        /// either matrix is missing. The token only changes the reported message, not the result.
        /// </summary>
        public void CalculateMatrix(CancellationToken token)
        {
            Logger.Log("Starting calculate matrix", s_Source, ApplicationLogType.Trace);

            bool success = LivoxGeoreferencingMatrix != null && SR50GeoreferencingMatrix != null;
            string message = success ? string.Empty : ErrorStrings.GEOREFERENCING_FAILED;
            CalibrationMatrix = success ? AlignSharedMethods.CreateCalibrationMatrix(LivoxGeoreferencingMatrix, SR50GeoreferencingMatrix) : null;

            MatrixCalculationComplete?.Invoke(this, new CalibrationStepFinishedEventArgs(success, token.IsCancellationRequested ? ErrorStrings.REQUESTED_BY_USER : message));
        }
    }
}
