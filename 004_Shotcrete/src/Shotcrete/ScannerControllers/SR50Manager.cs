using System;
using System.Linq;
using System.Threading;
using System.Collections.Concurrent;

using Orientation = System.Windows.Controls.Orientation;


using UtilitiesLib.Logs;
using UserInterfaceLibrary.WindowServices;

using PointsLib;
using PointsLib.Rendering;
using PointsLib.FileTypes;

using DataModel;
using DataModel.Scans;
using MotorControl;

using ScannerControl;
using ScannerControl.SICK;
using ScannerControl.SICK.LMS;

using Shotcrete.Localisation;

namespace Shotcrete.ScannerControllers
{
    /// <summary>
    /// Communicates with a SR50 scanner and manages SR50 scanning
    /// </summary>
    public class SR50Manager : IDisposable
    {
        #region Private Properties

        private const string s_LogSource = "SR50Manager";
        private const int s_StopTimeout = 2000;
        private readonly ManualResetEvent m_WaitUntilStopCompleted = new ManualResetEvent(true);

        private Action<double> m_ProgressUpdate;
        private bool m_EnableScheduledTransparencyReading = false;

        /// <summary>
        /// Sick scanner object
        /// </summary>
        private ISR50Scanner m_Scanner;
        /// <summary>
        /// This TCP/IP connection
        /// </summary>
        private I3DScanContext m_ScanContext;
        /// <summary>
        /// Transparency reader object
        /// </summary>
        private SR50TransparencyReader m_TransparencyReader;

        #endregion

        /// <summary>
        /// Event raised when scanner status changed 
        /// </summary>
        public event EventHandler<ScannerStatusEnum> OnStatusChanged;
        /// <summary>
        /// Event raised when transparency status changed 
        /// </summary>
        public event EventHandler<TransparencyStates> OnTransparencyStateChanged;

        #region Public Properties

        /// <summary>
        /// Attempting to establish connection
        /// </summary>
        public bool IsConnecting { get; private set; } = false;
        /// <summary>
        /// Scanner is in disconnected state
        /// </summary>
        public bool IsDisconnected { get; private set; } = true;
        /// <summary>
        /// Scanner is currently scanning
        /// </summary>
        public bool IsScanning { get; private set; } = false;
        /// <summary>
        /// Current transparency state
        /// </summary>
        public TransparencyStates TransparencyState { get { return m_TransparencyReader.TransparencyState; } }
        /// <summary>
        /// Current transparency level
        /// </summary>
        public int TransparencyLevel { get { return m_TransparencyReader.TransparencyLevel; } }
        /// <summary>
        /// Current scanner status
        /// </summary>
        public ScannerStatusEnum ScannerStatus { get; private set; } = ScannerStatusEnum.Rest;

        /// <summary>
        /// Are we able to make a connection to the scanner
        /// </summary>
        private bool m_CanAttemptConnection { get { return !IsConnecting && !CheckConnection(); /*make sure we aren't already connected*/ } }
        /// <summary>
        /// File filter used when loading a point file in test mode
        /// </summary>
        public string FilterString { get; set; } = Localisation.UIStrings.POINT_CLOUD_DATA + " (.txt, .csv, .las, .laz, .3dp)|*.txt;*.csv;*.las;*.laz;*.3dp";

        #endregion

        #region Constructor

        public SR50Manager(ScannerOrientations orientation, MotorTypes motorType, ScannerMotorMountings scannerMotorMount, double parkPositionInGUIDegrees, double cleaningPositionInGUIDegrees, AbsoluteAngleScannerNetworkSettings networkSettings, string logFolderParent, Action<double> progressUpdate = null)
        {
            CreateScannerObject(orientation, motorType, scannerMotorMount, parkPositionInGUIDegrees, cleaningPositionInGUIDegrees, networkSettings, logFolderParent);
            m_TransparencyReader = new SR50TransparencyReader();
            m_ProgressUpdate = progressUpdate;

            m_TransparencyReader.OnTransparencyStateChanged += OnTransparencyChanged;
        }

        #endregion

        #region Public Methods

        public void TakeSingleTransparencyReading()
        {
            m_TransparencyReader.TakeSingleTransparencyReading();
        }

        public void EnableScheduledTransparencyReading()
        {
            if (!m_EnableScheduledTransparencyReading)
            {
                m_EnableScheduledTransparencyReading = true;
                StartTransparencyReaderScheduling();
            }
        }

        public void DisableScheduledTransparencyReading()
        {
            if (m_EnableScheduledTransparencyReading)
            {
                m_EnableScheduledTransparencyReading = false;
                StopTransparencyReaderScheduling();
            }
        }

        /// <summary>
        /// Sets the scanner horizontal range and resolution
        /// </summary>
        public void SetScannerLimits(double horizontalResolution, double horizontalStartAngle, double horizontalStopAngle)
        {
            m_Scanner.SetHorizontalRangeAndResolution(horizontalStartAngle, horizontalStopAngle, horizontalResolution);
            DebugAndLog($"Resolution and angular limits set. Resolution = {horizontalResolution}, Horizontal Start Angle = {horizontalStartAngle}, Horizontal Stop Angle = {horizontalStopAngle}", ApplicationLogType.Info);
        }
        /// <summary>
        /// Attempt to move the scanner motor to park position and apply brake
        /// </summary>
        /// <param name="error">Error (if any) that was encountered</param>
        /// <returns>True if succeed to utilize brake and park motor</returns>
        public bool TrySetScannerToPark(out ExtendedErrorMessage error)
        {
            bool hadExistingContext = CheckConnection();
            if (!hadExistingContext && !TryConnect(out error, true)/*THIS sets the error*/)
            {
                return false; /*if we can't connect, we need to cancel*/
            }

            //Apply the brake and park the motor

            bool parkSuccess = true;

            bool parkMotorSuccess = TryParkScanner(out var parkScannerError);
            bool applyMotorBrakeSuccess = TryApplyMotorBrake(out var applyMotorBrakeError);
            if (!parkMotorSuccess || !applyMotorBrakeSuccess)
            {
                string message = string.Empty;
                if (!parkMotorSuccess)
                {
                    message = parkScannerError.Message;
                }

                if (!applyMotorBrakeSuccess)
                {
                    message += (message != string.Empty ? Environment.NewLine : "") + applyMotorBrakeError.Message;
                }

                error = new ExtendedErrorMessage(message, UIStrings.PARK_MOTOR, MessageType.Error);
                parkSuccess = false;
            }
            else
            {
                error = null;
            }

            if (!hadExistingContext)
            { 
                Disconnect();/*don't leave a connection open if we didn't start with one*/ 
            }

            return parkSuccess;
        }

        /// <summary>
        /// Disconnect whatever connection the motor currently has
        /// </summary>
        public void Disconnect()
        {
            m_WaitUntilStopCompleted.WaitOne(s_StopTimeout);

            /*if we currently have a connection, disconnect it*/
            try
            {
                m_ScanContext?.Dispose();
            }
            catch (Exception e)
            {
                DebugAndLogException("Error disposing of scan context.", ApplicationLogType.Error, e);
            }

            CheckConnection();

            StartTransparencyReaderScheduling();/*we want to go back to our normal transparency reader mode after using scanner*/

            DebugAndLog("Disposed of connection", ApplicationLogType.Info);
        }

        /// <summary>
        /// Test making a connection to the motor, and return the result and any associated error messages
        /// </summary>
        public bool TestCanConnect(out ExtendedErrorMessage error) => TryConnect(out error);

        /// <summary>
        /// Perform a single scan
        /// </summary>
        /// <param name="cancellationToken">Cancellation for the task if needed</param>
        /// <param name="points">The resultant points</param>
        /// <param name="error">Any associated error messages</param>
        /// <returns>True if scan was successful</returns>
        public bool TryTakeScan(CancellationToken cancellationToken, IDifferentialFieldOfView scannerFieldOfView, out I3DPointSet<ISICKScannerPoint3D> points, bool testMode, out ExtendedErrorMessage error)
        {
            if (testMode == true)
            {
                Logger.Log("Loading SR50 file in test mode.", s_LogSource);
                //this will modify error as needed (and points)
                var result = LoadTestFile(out points, out error);

                if (result == true)
                {
                    Logger.Log("File loaded successfully.", s_LogSource);
                    m_ProgressUpdate?.Invoke(100);
                    OnScannerStatusChanged(ScannerStatusEnum.ScanComplete);
                    return result;
                }
                else
                {
                    Logger.Log("No file loaded.", s_LogSource);
                    OnScannerStatusChanged(ScannerStatusEnum.ScanFailed);
                    return result;
                }
            }
            else
            {
                return TakeScan(cancellationToken, scannerFieldOfView, out points, out error);
            }
        }

        public bool Stop(out ExtendedErrorMessage error)
        {
            bool success = false;
            error = null;
            m_WaitUntilStopCompleted.Reset();

            try
            {
                if (m_Scanner == null)
                {
                    error = new ExtendedErrorMessage(ErrorStrings.SCANNER_IS_NULL, ErrorStrings.FAILED_TO_STOP_MOTOR, MessageType.Error);
                }
                else if (!CheckConnection())
                {
                    if (YesNoConfirmationDialogBox.Show(ErrorStrings.SCANNER_DISCONNECTED_ATTEMPT_TO_CONNECT, UIStrings.STOP_SCANNER_TITLE))
                    {
                        if (!TryConnect(out var connectionErrorResult, true))
                        {
                            error = new ExtendedErrorMessage(
                                ErrorStrings.CONNECTION_TO_SCANNER_NOT_ESTABLISHED
                                + " " + ErrorStrings.CHECK_SCANNER_POWER_NETWORK_CONNECTIONS_TRY_AGAIN,
                                ErrorStrings.FAILED_TO_STOP_MOTOR, MessageType.Error);
                        }
                    }
                    else
                    {
                        error = new ExtendedErrorMessage(ErrorStrings.CONNECTION_TO_SCANNER_NOT_ESTABLISHED ?? "", ErrorStrings.FAILED_TO_STOP_MOTOR, MessageType.Error);
                    }
                }

                //only proceed if we have a connection
                if (CheckConnection())
                {
                    OnScannerStatusChanged(ScannerStatusEnum.Stopping);
                    m_Scanner.InterruptMovement(m_ScanContext);
                    OnScannerStatusChanged(ScannerStatusEnum.Stopped);
                    DebugAndLog("Scan stopped successfully.", ApplicationLogType.Info);
                    success = true;
                    error = null;
                }
                else
                {
                    OnScannerStatusChanged(ScannerStatusEnum.StopFailed);
                    if (error == null)
                    {
                        error = new ExtendedErrorMessage(
                            ErrorStrings.CONNECTION_TO_SCANNER_NOT_ESTABLISHED
                            + " " + ErrorStrings.CHECK_SCANNER_POWER_NETWORK_CONNECTIONS_TRY_AGAIN,
                            ErrorStrings.FAILED_TO_STOP_MOTOR,
                            MessageType.Error);
                    }
                }
            }
            catch (Exception e)
            {
                OnScannerStatusChanged(ScannerStatusEnum.StopFailed);
                DebugAndLogException("Cannot continue (" + e.Message + ").", ApplicationLogType.Error, e);
                error = new ExtendedErrorMessage(
                    string.Format(ErrorStrings.CANNOT_CONTINUE_ERROR_MESSAGE, e.Message),
                    ErrorStrings.FAILED_TO_STOP_MOTOR,
                    MessageType.Error);
            }
            finally
            {
                m_WaitUntilStopCompleted.Set();
                Disconnect();
            }

            return success;
        }

        #endregion

        #region Private Methods - Operational

        /// <summary>
        /// Execution of TryTakeScan if selected in UI
        /// </summary>
        private bool TakeScan(CancellationToken cancellationToken, IDifferentialFieldOfView scannerFieldOfView, out I3DPointSet<ISICKScannerPoint3D> points, out ExtendedErrorMessage error)
        {
            //if we have an existing scan, clear it
            points = null;/*clear any existing scan*/
            error = null;

            //check if we're already doing a scan
            if (IsScanning)
            {
                points = null;
                error = new ExtendedErrorMessage(MessageStrings.SCANNING_IS_ALREADY_IN_PROGRESS, UIStrings.IN_PROGRESS, MessageType.Information);
                return false; /*exit - this method already failed*/
            }

            IsScanning = true; //fail safe in case something goes wrong
            OnScannerStatusChanged(ScannerStatusEnum.PreparingToScan);
            DebugAndLog("Starting scan.", ApplicationLogType.Info);

            if (m_Scanner == null) //Fail safe check
            {
                IsScanning = false;
                throw new NullReferenceException("Scanner is null");
            }
            else
            {
                try
                {
                    //if our tcp connection isn't already established, establish it
                    if (TryConnect(out error, true))
                    {
                        //the scanner clearly has a connection - talk to it
                        OnScannerStatusChanged(ScannerStatusEnum.Scanning);
                        DebugAndLog("Starting scan acquisition.", ApplicationLogType.Info);
                        points = m_Scanner.AcquireFullDataScan(m_ScanContext, scannerFieldOfView, m_ProgressUpdate, cancellationToken);
                    }
                }
                catch (Exception e)
                {
                    if (!cancellationToken.IsCancellationRequested)
                    {
                        DealWithTakeScanException(e, out error);
                    }
                }
                finally
                {
                    //also disconnects
                    EndScanning();
                }
            }

            if (cancellationToken.IsCancellationRequested)
            {
                OnScannerStatusChanged(ScannerStatusEnum.ScanCancelled);
                error = new ExtendedErrorMessage(ErrorStrings.SCAN_HAS_BEEN_STOPPED, ErrorStrings.SCAN_CANCELLED, MessageType.UserInvoked);
                return false;/*can't return data as scan is incomplete*/
            }
            else if (error != null)
            {
                return false;/*If an error has been defined, we can assume the scan has failed*/
            }
            else if (points == null || points.Count == 0)
            {
                DebugAndLog("No scan data received. Abandoning scan.", ApplicationLogType.Error);
                error = new ExtendedErrorMessage(ErrorStrings.NO_SCAN_DATA_ACQUIRED + " " + ErrorStrings.CHECK_SCANNER_CLEAN_VIEW_UNOBSTRUCTED,
                    ErrorStrings.SCAN_WARNING, MessageType.UserInvoked);
                OnScannerStatusChanged(ScannerStatusEnum.ScanFailed);
                return false;
            }
            else
            {
                OnScannerStatusChanged(ScannerStatusEnum.ScanComplete);
                points = points.Select(pt =>
                {
                    pt.Red = (byte)System.Drawing.Color.White.R;
                    pt.Green = (byte)System.Drawing.Color.White.G;
                    pt.Blue = (byte)System.Drawing.Color.White.B;
                    return pt;
                })
                .AsI3DPointSet();
                error = null;
                return true;
            }
        }

        /// <summary>
        /// Execution of TryTakeScan if for testing purposes
        /// </summary>
        private bool LoadTestFile(out I3DPointSet<ISICKScannerPoint3D> selectedScan, out ExtendedErrorMessage error)
        {
            var pointFile = LoadPointFileDialogBox.Show(this.FilterString);

            if (pointFile == null) //user cancels action
            {
                selectedScan = null;
                error = new ExtendedErrorMessage(ErrorStrings.FILE_LOAD_WAS_UNSUCCESSFUL, ErrorStrings.ERROR, MessageType.Error);
                return false;
            }

            if (!PointFileReader.TryReadISICKScannerPoint3D(pointFile.FilePath, out selectedScan, out var messageError, null))
            {
                error = new ExtendedErrorMessage(messageError, ErrorStrings.ERROR, MessageType.Error);
                return false;
            }
            error = null;
            return true;
        }

        #endregion

        #region Transparency Reader

        private void OnTransparencyChanged(object sender, TransparencyStates transparencyStatus)
        {
            OnTransparencyStateChanged?.Invoke(sender, transparencyStatus);
        }

        #endregion

        #region Private Methods

        private void OnScannerStatusChanged(ScannerStatusEnum updatedScannerStatus)
        {
            this.ScannerStatus = updatedScannerStatus;
            OnStatusChanged?.Invoke(this, updatedScannerStatus);
        }

        /// <summary>
        /// Starts the transparency reader scheduling if we are not connected to the scanner
        /// </summary>
        private void StartTransparencyReaderScheduling()
        {
            if (m_EnableScheduledTransparencyReading && IsDisconnected)
            {
                m_TransparencyReader.StartReadingTransparency(true); /*we want to restart our transparency reader after scanner is disposed*/
            }
        }

        /// <summary>
        /// Stops the transparency reader scheduling
        /// </summary>
        private void StopTransparencyReaderScheduling()
        {
            m_TransparencyReader.StopReadingTransparency();
        }

        // Setup ////

        private void CreateScannerObject(ScannerOrientations orientation, MotorTypes motorType, ScannerMotorMountings scannerMotorMount, double parkPositionInGUIDegrees, double cleaningPositionInGUIDegrees, AbsoluteAngleScannerNetworkSettings networkSettings, string logFolderParent)
        {
            DebugAndLog("Initialising scanner settings.", ApplicationLogType.Info);

            m_Scanner = new SR50Scanner(orientation, motorType, scannerMotorMount, parkPositionInGUIDegrees, cleaningPositionInGUIDegrees, networkSettings, logFolderParent);

            if (m_Scanner != null)
            {
                DebugAndLog("Initialising scanner successful.", ApplicationLogType.Info);
            }
            else
            {
                DebugAndLog("Initialising scanner failed.", ApplicationLogType.Warning);
            }
        }

        /// <summary>
        /// Helper method to connect debug and log 
        /// </summary>
        private bool TryConnect()
        {
            StopTransparencyReaderScheduling();//if we are currently reading transparency, we want to stop

            m_ScanContext = m_Scanner.CreateScanContext();

            if (CheckConnection()) //we had a response
            {
                DebugAndLog("Made a connection to the scanner, created scan context.", ApplicationLogType.Info);
            }
            else
            {
                DebugAndLog("Connecting to the scanner failed.", ApplicationLogType.Warning);
            }

            return !IsDisconnected;
        }

        /// <summary>
        /// Helper method for probing the connection and reporting it to the debug window
        /// </summary>
        private bool TryConnect(out ExtendedErrorMessage error, bool maintainConnection = false)
        {
            if (!IsDisconnected)
            {
                error = null;
                return !IsDisconnected;
            }

            if (IsConnecting)
            {
                if (IsDisconnected)
                {
                    error = new ExtendedErrorMessage(MessageStrings.AN_ATTEMPT_TO_CONNECT_TO_THE_SCANNER_IS_ALREADY_IN_PROGRESS, UIStrings.IN_PROGRESS, MessageType.Information);
                }
                else
                {
                    error = null;
                }

                return !IsDisconnected;
            }

            bool shouldDisconnect = true;
            bool result = false;

            IsConnecting = true;
            try
            {
                OnScannerStatusChanged(ScannerStatusEnum.Connecting);
                DebugAndLog("Connecting.", ApplicationLogType.Info);
                //try attempt to connect / create scan context
                if (TryConnect())
                {
                    if (CheckScannerPositionIsInRange(out error))
                    {
                        if (maintainConnection)
                        {
                            shouldDisconnect = false;/*dont disconnect if we want to maintain connection*/
                        }
                        else if (!maintainConnection) /*if we have stashed the context for later - keep it*/
                        {
                            result = CheckConnection();/*this method will inform us whether or not we are now disconnected*/
                        }
                    }
                }
                else
                {
                    error = new ExtendedErrorMessage(ErrorStrings.CHECK_SCANNER_POWER_NETWORK_CONNECTIONS_TRY_AGAIN, ErrorStrings.SCANNER_NOT_CONNECTED, MessageType.Error);
                }
            }
            catch (Exception e)
            {
                DebugAndLogException("Scanner not connected.", ApplicationLogType.Error, e);
                error = new ExtendedErrorMessage(ErrorStrings.CHECK_SCANNER_POWER_NETWORK_CONNECTIONS_TRY_AGAIN, ErrorStrings.SCANNER_NOT_CONNECTED, MessageType.Error);
            }
            finally
            {
                IsConnecting = false;//fail safe in case something goes wrong
                if (shouldDisconnect)
                {
                    Disconnect();
                }

                OnScannerStatusChanged(ScannerStatusEnum.Rest);
            }

            return result || CheckConnection();
        }

        /// <summary>
        /// Checks that the scanner position is within limits
        /// </summary>
        private bool CheckScannerPositionIsInRange(out ExtendedErrorMessage error)
        {
            bool success;
            if (m_Scanner.IsScannerPositionOutOfRange(m_ScanContext, out var message))/*if the scanner is out of the angle limit*/
            {
                DebugAndLog("Scanner position out of range.", ApplicationLogType.Error);
                if (YesNoConfirmationDialogBox.Show(message, ErrorStrings.MOTOR_POSITION_ERROR))
                {
                    success = TrySetScannerToPark(out error);
                }
                else
                {
                    success = false;
                    DebugAndLog("Did not attempt to park motor.", ApplicationLogType.Error);
                    error = new ExtendedErrorMessage(ErrorStrings.CANNOT_CONTINUE, ErrorStrings.ERROR, MessageType.Error);
                }
            }
            else
            {
                error = null;
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Deal with any errors as a result of the take scan procedure
        /// </summary>
        /// <param name="e">The error</param>
        private void DealWithTakeScanException(Exception e, out ExtendedErrorMessage error)
        {
            Exception innerEx = e.InnerException == null ? e : e.InnerException;
            string errorMessage = innerEx.Message;

            if (innerEx is SickScannerException)
            {
                DebugAndLogException("Failed to scan", ApplicationLogType.Error, innerEx);
                error = new ExtendedErrorMessage(
                    string.Format(ErrorStrings.ACQUISITION_ERROR, e.Message),
                    ErrorStrings.FAILED_TO_SCAN,
                    MessageType.Error);
            }
            else if (innerEx is MotorException)
            {
                DebugAndLogException("Failed to scan - Motor error", ApplicationLogType.Error, innerEx);
                if (YesNoConfirmationDialogBox.Show(string.Format(ErrorStrings.MOTOR_ERROR_WANT_TO_PARK, errorMessage), ErrorStrings.FAILED_TO_SCAN))
                {
                    TrySetScannerToPark(out error);
                }
                else
                {
                    TryApplyMotorBrake(out error);/*try and stop the motor movement*/
                    DebugAndLog("Did not attempt to park motor.", ApplicationLogType.Error);
                }
            }
            else
            {
                DebugAndLogException("Did not attempt to park motor.", ApplicationLogType.Error, innerEx);
                error = new ExtendedErrorMessage(
                    ErrorStrings.CANNOT_CONTINUE,
                    ErrorStrings.FAILED_TO_SCAN,
                    MessageType.Error);
            }
            DebugAndLog(errorMessage, ApplicationLogType.Error);
        }

        // Processes ////
        /// <summary>
        /// Helper method to determine if the scanner still has an active scan context (so is still connected)
        /// </summary>
        /// <returns></returns>
        private bool CheckConnection()
        {
            if (m_Scanner == null || m_ScanContext == null)
            {
                IsDisconnected = true;
            }
            else
            {
                var x = m_Scanner.TestExistingConnection(m_ScanContext);
                IsDisconnected = !x.Item1;
            }

            return !IsDisconnected;
        }

        /// <summary>
        /// Apply the motor brake
        /// </summary>
        private bool TryApplyMotorBrake(out ExtendedErrorMessage error)
        {
            try
            {
                m_Scanner.ApplyMotorBrake(m_ScanContext);
                DebugAndLog("Attempted to apply brake", ApplicationLogType.Info);
                error = null;
                return true;
            }
            catch (Exception ex)
            {
                DebugAndLogException("Failed to apply motor brake.", ApplicationLogType.Error, ex);
                error = new ExtendedErrorMessage(ErrorStrings.FAILED_TO_STOP_MOTOR, UIStrings.STOP_MOTOR, MessageType.Error);
                return false;
            }
        }

        /// <summary>
        /// Park the scanner
        /// </summary>
        private bool TryParkScanner(out ExtendedErrorMessage error)
        {
            try
            {
                OnScannerStatusChanged(ScannerStatusEnum.Parking);
                m_Scanner.GoToParkedPosition(m_ScanContext);
                DebugAndLog("Requested park position.", ApplicationLogType.Info);
                error = null;
                return true;
            }
            catch (Exception ex)
            {
                DebugAndLogException("Failed to park motor.", ApplicationLogType.Error, ex);
                error = new ExtendedErrorMessage(ErrorStrings.FAILED_TO_PARK, UIStrings.PARK_MOTOR, MessageType.Error);
                return false;
            }
            finally
            {
                OnScannerStatusChanged(ScannerStatusEnum.Rest);
            }
        }

        /// <summary>
        /// Set scanning to completed
        /// </summary>
        private void EndScanning()
        {
            IsScanning = false;
            Disconnect();
        }

        // Debug & Log Processes ////

        /// <summary>
        /// Helper method to write a debug message and log an application message
        /// </summary>
        private void DebugAndLog(string message, ApplicationLogType type)
        {
            Logger.Log(message, s_LogSource, type);
        }
        /// <summary>
        /// Helper method to write a debug message and log an exception
        /// </summary>
        private void DebugAndLogException(string message, ApplicationLogType type, Exception ex)
        {
            Logger.Log(message, s_LogSource, type, ex);
        }

        #endregion

        #region IDisposal

        private bool disposedValue = false; /*To detect redundant calls*/

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    DisableScheduledTransparencyReading();
                    Disconnect();

                    m_TransparencyReader.OnTransparencyStateChanged -= OnTransparencyChanged;
                }

                disposedValue = true;
            }
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true/*managed and unmanaged resources*/);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
