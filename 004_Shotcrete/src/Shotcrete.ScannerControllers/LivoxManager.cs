/*
 * Drives a Livox lidar through ManagedLdsLidar. The library's connection and dirty callbacks are
 * copied into properties and re-raised as events. Initialise waits up to ten seconds for a
 * connection, then TryTakeScan runs a timed capture that checks for disconnection and cancellation
 * every 100 ms and returns the captured points as a point set. In test mode no hardware is used; a
 * .las/.laz file picked in a dialog is loaded instead. Instances come from the nested
 * QuickStartMethods, whose TryQuickTakeScan creates, initialises, scans and disposes a scanner in
 * one call.
 */
using Shotcrete.Localisation;
using ManagedLivox;
using PointsLib;
using PointsLib.FileTypes;
using System;
using System.Linq;
using System.Threading;
using UserInterfaceLibrary.WindowServices;
using UtilitiesLib.Logs;

namespace Shotcrete.ScannerControllers
{
    public class LivoxManager : IDisposable
    {
        /// <summary>
        /// Owned by this manager: created in the constructor, then disposed and set to null in
        /// Dispose.
        /// </summary>
        private ManagedLdsLidar m_LivoxScanner;
        private const string s_LogSource = "LivoxManager";

        /// <summary>
        /// Set only from the library's connection callback, so it stays false until Initialise has
        /// produced a connection event; TryTakeScan will not start a live scan while it is false.
        /// </summary>
        public bool ScannerConnected { get; private set; }
        public bool ScannerIsDirty { get; private set; }
        
        public event EventHandler<bool> OnConnectionStatusChanged;
        public event EventHandler<bool> OnDirtyStatusChanged;

        /// <summary>
        /// Dialog filter in the 'description|patterns' form; LoadTestFile shows it in test mode,
        /// and TryQuickTakeScan may replace it.
        /// </summary>
        public string FilterString { get; set; } = UIStrings.POINT_CLOUD_DATA + " (.las, .laz)|*.las;*.laz;";

        /// <summary>
        /// The time to scan a mine by
        /// </summary>
        public double ScanTimeSeconds { get; set; } = 10;

        /// <summary>
        /// Private, so instances are created from inside the class, as
        /// QuickStartMethods.CreateLivoxScanner does. Subscribing here means status changes raised
        /// during Initialise already reach the flag that Initialise polls.
        /// </summary>
        private LivoxManager()
        {
            m_LivoxScanner = new ManagedLdsLidar();
            m_LivoxScanner.OnConnectionStatusChanged += OnScannerConnectionStatusChange;
            m_LivoxScanner.OnDirtyStatusChanged += OnDirtyStatusChange;
        }

        /// <summary>
        /// The property is updated before the event is raised, so handlers that read
        /// ScannerConnected see the new state.
        /// </summary>
        private void OnScannerConnectionStatusChange(bool state)
        {
            ScannerConnected = state;
            OnConnectionStatusChanged?.Invoke(this, state);
        }

        private void OnDirtyStatusChange(bool state)
        {
            ScannerIsDirty = state;
            OnDirtyStatusChanged?.Invoke(this, state);
        }

        /// <summary>
        /// Connects to the scanner and waits for a connection. Cancelable.
        /// </summary>
        public bool Initialise(CancellationToken token)
        {
            // Starts the library's connection; the connected flag arrives later through
            // OnScannerConnectionStatusChange, which is why the loop below polls for it.
            m_LivoxScanner.Initialise();

            // A fixed 10 s limit, separate from ScanTimeSeconds. It is checked once per second, so
            // a cancellation can take up to a second to be noticed.
            var cutoffTime = DateTime.Now + TimeSpan.FromSeconds(10);
            while(!ScannerConnected && cutoffTime > DateTime.Now && !token.IsCancellationRequested)
            {
                Thread.Sleep(1000);
            }

            DebugAndLog("Livox scanner has " + (ScannerConnected ? "" : "not ") + "connected", ApplicationLogType.Debug);
            return ScannerConnected;
        }

        /// <summary>
        /// Convenience overload that runs without progress reporting.
        /// </summary>
        public bool TryTakeScan(CancellationToken cancellationToken, out I3DPointSet<I3DIntenseTaggedPoint> points, out string error, out LivoxErrorReason errorReason, bool testMode)
        {
            return TryTakeScan(cancellationToken, null, out points, out error, out errorReason, testMode);
        }

        public bool TryTakeScan(CancellationToken cancellationToken, Action<double> onScanProgressUpdate, out I3DPointSet<I3DIntenseTaggedPoint> points, out string error, out LivoxErrorReason errorReason, bool testMode)
        {
            // Progress jumps straight to 100 and errorReason is None whether or not the file
            // loaded, so test-mode callers learn of a failed load only from the return value and
            // error.
            if (testMode)
            {
                Logger.Log("Loading Livox scan file via test mode.", s_LogSource);
                var result = LoadTestFile(out points, out error);

                onScanProgressUpdate?.Invoke(100);
                errorReason = LivoxErrorReason.None;
                return result;
            }
            else
            {
                // Passing points before the callback selects the private hardware overload.
                return TryTakeScan(cancellationToken, out points, onScanProgressUpdate, out error, out errorReason);
            }
        }

        private bool LoadTestFile(out I3DPointSet<I3DIntenseTaggedPoint> selectedScan, out string error)
        {
            // A null result from the dialog is treated as a failed load.
            var file = LoadPointFileDialogBox.Show(FilterString);

            if (file == null)
            {
                selectedScan = null;
                error = Localisation.ErrorStrings.FILE_LOAD_WAS_UNSUCCESSFUL;
                return false;
            }

            return PointFileReader.TryReadI3DIntenseTaggedPoint(file.FilePath, out selectedScan, out error);
        }

        /// <summary>
        /// Runs one timed capture. Start and Stop return 0 on success, and any other code ends the
        /// scan with ScanError. If the scanner is not connected the result is NotConnected. A
        /// disconnect mid-scan gives ScanError with no points. A cancellation returns false but may
        /// hand back the partial points. A full run that captured nothing returns false; otherwise
        /// the method returns true with the points.
        /// </summary>
        private bool TryTakeScan(CancellationToken cancellationToken, out I3DPointSet<I3DIntenseTaggedPoint> points, Action<double> onScanProgressUpdate, out string error, out LivoxErrorReason errorReason)
        {
            error = string.Empty;
            points = null;

            if(!ScannerConnected)
            {
                Logger.Log("Livox scan requested but scanner was not connected.", s_LogSource);
                error = ErrorStrings.ALIGN_SCANNER_IS_NOT_CONNECTED;
                errorReason = LivoxErrorReason.NotConnected;
                return false;
            }

            Logger.Log($"Starting Livox scan for {ScanTimeSeconds} seconds.", s_LogSource);

            // Start collecting points
            if (m_LivoxScanner.Start() == 0)
            {
                var startTime = DateTime.Now;
                var endTime = startTime + TimeSpan.FromSeconds(ScanTimeSeconds);
                // Progress is elapsed ticks over total ticks, times 100. With ScanTimeSeconds = 10
                // the total is 100,000,000 ticks, so after 2.5 s it reports 25,000,000 /
                // 100,000,000 × 100 = 25. A zero or negative scan time gives a total of 0 or less,
                // and the loop is normally skipped before that total is used as a divisor.
                double taskDurationTotalTicks = endTime.Ticks - startTime.Ticks;

                // Values reported from inside this loop stay below 100, because the loop exits as
                // soon as the end time is reached.
                while (DateTime.Now < endTime)
                {
                    var taskDurationCompletedTicks = DateTime.Now.Ticks - startTime.Ticks;

                    double progress = taskDurationCompletedTicks / taskDurationTotalTicks * 100;

                    onScanProgressUpdate?.Invoke(progress);

                    // Disconnection is seen through the callback-driven flag, so it is caught
                    // within one poll interval.
                    if (!ScannerConnected)
                    {
                        Logger.Log("Scan stopped because scanner was disconnected.", s_LogSource);
                        m_LivoxScanner.Stop();
                        error = ErrorStrings.SCANNER_IS_NOT_CONNECTED;
                        errorReason = LivoxErrorReason.ScanError;
                        return false;
                    }

                    if (cancellationToken.IsCancellationRequested)
                    {
                        Logger.Log("Scan stopped because cancellation was requested.", s_LogSource);
                        m_LivoxScanner.Stop();
                        error = ErrorStrings.SCAN_CANCELLED;

                        // Points captured before the cancel are returned with the false result
                        // when there are any; otherwise points stays null.
                        var cancelledPoints = m_LivoxScanner.GetPoints();

                        if (cancelledPoints.Count() > 0)
                        {
                            points = cancelledPoints.AsI3DPointSet();
                        }

                        errorReason = LivoxErrorReason.ScanError;
                        return false;
                    }

                    // Waits up to 100 ms between polls; cancelling the token signals the handle
                    // and wakes the loop at once.
                    cancellationToken.WaitHandle.WaitOne(100);
                }

                // Stop collecting points
                if (m_LivoxScanner.Stop() == 0)
                {
                    var localPoints = m_LivoxScanner.GetPoints();

                    if (localPoints.Count() == 0)
                    {
                        Logger.Log("Livox scan captured no points.", s_LogSource);
                        error = ErrorStrings.NO_POINTS_CAPTURED_WITH_SCANNER;
                        errorReason = LivoxErrorReason.ScanError;
                        return false;
                    }

                    Logger.Log("Livox scan completed successfully.", s_LogSource);
                    points = localPoints.AsI3DPointSet();
                    errorReason = LivoxErrorReason.None;
                    return true;
                }
                else
                {
                    Logger.Log("Livox scan capture failed due to an unkown error.", s_LogSource);
                    error = ErrorStrings.ERROR_CAPTURING_SCAN;
                    errorReason = LivoxErrorReason.ScanError;
                    return false;
                }
            }
            else
            {
                Logger.Log("Livox scan capture could not start due to an unkown error.", s_LogSource);
                error = ErrorStrings.COULD_NOT_START_SCANNER_DATA_CAPTURE;
                errorReason = LivoxErrorReason.ScanError;
                return false;
            }
        }

        #region Dispose Pattern

        private bool disposedValue; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Handlers are detached before disposal so late library callbacks no longer
                    // reach this manager, and the field is cleared so nothing is released twice.
                    if (m_LivoxScanner != null)
                    {
                        m_LivoxScanner.OnConnectionStatusChanged -= OnScannerConnectionStatusChange;
                        m_LivoxScanner.OnDirtyStatusChanged -= OnDirtyStatusChange;
                        m_LivoxScanner.Dispose();
                        m_LivoxScanner = null;
                    }
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region Quick Start Methods

        /// <summary>
        /// Whilst this class is Disposable, setting some parameters in dialogs can be time consuming and repetitive;
        /// these quick start methods exist to try and work around this.
        /// </summary>
        public static class QuickStartMethods
        {
            /// <summary>
            /// Sets only the scan time; the returned scanner is not yet initialised or connected.
            /// </summary>
            public static LivoxManager CreateLivoxScanner(double scanTime)
            {
                return new LivoxManager
                {
                    ScanTimeSeconds = scanTime
                };
            }

            /// <summary>
            /// Creates a Livox Scanner and runs for a given scan time, disposing the scanner and returning the captured points if successful
            /// </summary>
            public static bool TryQuickTakeScan(double scanTime, CancellationToken token, out I3DPointSet<I3DIntenseTaggedPoint> points, out string error, bool testMode = false, string testModeFileFilterString = null)
            {
                // The using block disposes the scanner on every return path, including a
                // successful scan.
                using (var scanner = CreateLivoxScanner(scanTime))
                {
                    if(!string.IsNullOrEmpty(testModeFileFilterString))
                    {
                        scanner.FilterString = testModeFileFilterString;
                    }

                    if (!testMode)
                    {
                        // In test mode no connection is attempted, and the connection check below
                        // is bypassed.
                        scanner.Initialise(token);
                    }

                    // Checked after Initialise, so a cancel during the connection wait reports
                    // SCAN_CANCELLED even if the scanner did connect.
                    if (!token.IsCancellationRequested)
                    {
                        if (scanner.ScannerConnected || testMode)
                        {
                            // The error reason is discarded; callers of this method receive only
                            // the error text.
                            return scanner.TryTakeScan(token, out points, out error, out LivoxErrorReason _, testMode);
                        }
                        else
                        {
                            error = Localisation.ErrorStrings.COULD_NOT_CONNECT_TO_THE_LIVOX;
                        }
                    }
                    else
                    {
                        error = Localisation.ErrorStrings.SCAN_CANCELLED;
                    }
                    points = null;
                    return false;
                }
            }
        }

        #endregion
        #endregion

        #region logging

        private void DebugAndLog(string message, ApplicationLogType type)
        {
            Logger.Log(message, s_LogSource, type);
        }

        private void DebugAndLogException(string message, ApplicationLogType type, Exception ex)
        {
            Logger.Log(message, s_LogSource, type, ex);
        }
        #endregion

        /// <summary>
        /// Returned through TryTakeScan's errorReason so callers can tell connection failures apart
        /// from capture failures.
        /// </summary>
        public enum LivoxErrorReason
        {
            None,
            NotConnected,
            Dirty,
            ScanError
        }
    }
}
