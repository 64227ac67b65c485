/*
 * Drives the motor controller over a TCP link using Modbus TCP frames from EthernetModbusMessages.
 * Every command goes through SendMessage, which requires IsConnected, sends a frame and
 * synchronously decodes one value from the reply. A move converts degrees to encoder steps, sets
 * position mode and sends the target. The calling thread then blocks on an AutoResetEvent while a
 * 100 ms timer polls status and encoder position on another thread. The target fields and the
 * poller's error and not-reached strings are shared between those two threads. Each move gets at
 * most two requests, and positioning failures are appended to a text log under the supplied parent
 * folder.
 */
using MotorControl.Localisation;
using MotorControl.V2Or3.Messaging;
using System;
using System.IO;
using System.Threading;
using UtilitiesLib.TCPComms;

namespace MotorControl.V2Or3
{
    internal class MotorComms
    {
        private TCPClientComms m_CommsLink;
        /// <summary>
        /// This is the encoder angle in degrees that maps to 0°. It is added to targets and
        /// subtracted from readings.
        /// </summary>
        private double m_AngleReadAtZeroPosition;

        private EthernetModbusMessages m_MessageHandler = new EthernetModbusMessages();

        /// <summary>
        /// Created on the first move and reused. The timer restarts itself after each tick until
        /// the move is judged finished.
        /// </summary>
        private System.Timers.Timer m_MovementStatusPoller;
        /// <summary>
        /// Until this time, a finished-looking but off-target reading is treated as a move that has
        /// not started yet.
        /// </summary>
        private DateTime m_AllowMoveToStartTimeout;
        /// <summary>
        /// Set by the poller when the move completes or comms fail, and by InterruptMovement. Reset
        /// before each request.
        /// </summary>
        private AutoResetEvent m_MoveFinishedOrErrorFlag = new AutoResetEvent(false);

        private double m_TargetAngleInDegrees;
        private int m_TargetAngleInMotorSteps;
        /// <summary>
        /// Written on the timer thread by IsMoveComplete and returned by RequestAndMonitorMove
        /// after the event fires. Empty means no comms error.
        /// </summary>
        private string m_StatusPollerErrorMessage;
        /// <summary>
        /// Non-empty only when the motor stopped off-target after the start grace period; that
        /// triggers a retry or the final failure.
        /// </summary>
        private string m_TargetNotReachedMessage;

        /// <summary>
        /// Multiplies angles in both conversions. The constructor replaces this default.
        /// </summary>
        private int m_RotationDirection = 1;
        private int m_AllowedDeviationInMotorSteps = 1200;

        private const double s_DegreesPerRev = 360;
        private const double s_RevsPerDegree = 1 / s_DegreesPerRev;
        private const double s_AutocorrectWindowInMotorSteps = 400.0;
        /// <summary>
        /// Maximum wait in ms for each request before timing out.
        /// </summary>
        private const int s_MoveTimeout = 30000;
        private const int s_PollerInterval = 100;
        /// <summary>
        /// Start grace period in ms, counted from each request.
        /// </summary>
        private const int s_MSForMoveToStart = 2000;

        private const int s_MaxPositionRequests = 2; // Number of tries for each requested position.
        /// <summary>
        /// Reset by MoveToPosition and incremented after each successful request, so a retry
        /// happens only while it is below 2.
        /// </summary>
        private int m_RequestsOfThisPosition = 0;

        // For logging the position reading
        private static readonly string s_LogFileFolderName = "System Logs";
        private static readonly string s_LogFileName = "Motor Log.txt";
        /// <summary>
        /// These stay empty if the constructor cannot form the paths. Every AddToLog call then
        /// fails and is silently skipped.
        /// </summary>
        private string m_LogFileFolder = string.Empty;
        private string m_LogFilePath = string.Empty;
        /// <summary>
        /// There are 4,096,000 steps per revolution, so one step is 1/4,096,000 rev.
        /// </summary>
        private readonly double s_RevsPerMotorStep = 1 / MotorStepsPerRev;

        public static double MotorStepsPerRev => 4096.0E3;

        public bool IsConnected { get; private set; }

        /// <summary>
        /// Creates the TCP client but does not connect; Connect must be called before any
        /// SendMessage can succeed.
        /// </summary>
        public static MotorComms Create(string motorIPAddress, ushort portNumber, double angleReadAtZeroPosition, int rotationDirection,
            string logFolderParent, int allowedDeviationInMotorSteps)
        {
            return new MotorComms(
                commsLink: new TCPClientComms(motorIPAddress, portNumber),
                angleReadAtZeroPosition: angleReadAtZeroPosition,
                rotationDirection: rotationDirection,
                logFolderParent: logFolderParent,
                allowedDeviationInMotorSteps: allowedDeviationInMotorSteps);
        }

        /// <summary>
        /// Does nothing if already connected. A failed link connect throws and leaves IsConnected
        /// false.
        /// </summary>
        public void Connect()
        {
            if (m_CommsLink == null)
            {
                IsConnected = false;
                throw new MotorException("Cannot connect - communications link not created.");
            }

            if (!IsConnected)
            {
                if (m_CommsLink.Connect())
                {
                    IsConnected = true;
                }
                else
                {
                    throw new MotorException(ErrorStrings.COULD_NOT_CONNECT_TO_MOTOR);
                }
            }
        }

        public void Disconnect()
        {
            if (m_CommsLink == null)
            {
                IsConnected = false;
                throw new MotorException("Cannot connect - communications link not created.");
            }
                
            if (IsConnected)
            {
                if (m_CommsLink.Disconnect())
                {
                    IsConnected = false;
                }
                else
                {
                    throw new MotorException(ErrorStrings.COULD_NOT_DISCONNECT_FROM_MOTOR);
                }
            }
        }

        /// <summary>
        /// The call blocks until the move succeeds, fails or times out. It returns an empty string
        /// on success, otherwise an error text. Example: 90° with a zero angle of 10 and direction
        /// 1 gives (100 / 360) × 4,096,000 = 1,137,777.78, which truncates to 1,137,777 steps.
        /// </summary>
        public string MoveToPosition(double targetAngle)
        {
            m_TargetAngleInDegrees = targetAngle;
            m_TargetAngleInMotorSteps = MotorStepsFromDegrees(targetAngle);
            m_RequestsOfThisPosition = 0;

            return RequestAndMonitorMove();
        }

        public bool GetCurrentEncoderPositionInDegrees(out double degrees, out string errorMessage)
        {
            degrees = 0;

            if (GetCurrentEncoderPositionInMotorSteps(out int motorSteps, out errorMessage))
            {
                degrees = DegreesFromMotorSteps(motorSteps);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passive mode is the brake command. The error string comes from SendMessage, and callers
        /// treat an empty string as success.
        /// </summary>
        public string ApplyBrake()
        {
            string errorMessage = "";

            SendMessage(m_MessageHandler.SetPassiveModeMessage(), out int notUsed, out errorMessage);

            return errorMessage;
        }

        public bool SetPositionMode(out string errorMessage)
        {
            errorMessage = "";
            int notUsed = 0;

            return SendMessage(m_MessageHandler.SetPositionModeMessage(), out notUsed, out errorMessage);
        }

        /// <summary>
        /// Stopping the poller before setting the event keeps a later tick from signalling the next
        /// move early.
        /// </summary>
        public void InterruptMovement()
        {
            StopPollingMovementStatus();
            m_MoveFinishedOrErrorFlag.Set();
        }

        public bool IsPositionWithinTolerance(double targetAngleInDegrees)
        {
            return IsPositionWithinTolerance(MotorStepsFromDegrees(targetAngleInDegrees));
        }

        /// <summary>
        /// Path.GetFullPath is only a validity check. If it throws (for example on null), the log
        /// path fields keep their empty defaults.
        /// </summary>
        private MotorComms(TCPClientComms commsLink, double angleReadAtZeroPosition, int rotationDirection,
            string logFolderParent, int allowedDeviationInMotorSteps)
        {
            m_CommsLink = commsLink;
            m_AngleReadAtZeroPosition = angleReadAtZeroPosition;
            m_RotationDirection = rotationDirection;
            try
            {
                Path.GetFullPath(logFolderParent);
                m_LogFileFolder = Path.Combine(logFolderParent, s_LogFileFolderName);
                m_LogFilePath = Path.Combine(m_LogFileFolder, s_LogFileName);
            }
            catch { }
            m_AllowedDeviationInMotorSteps = allowedDeviationInMotorSteps;

            IsConnected = false;
        }

        // N.B. doesn't check if the motor is on!
        private bool GetCurrentEncoderPositionInMotorSteps(out int positionInMotorSteps, out string errorMessage)
        {
            positionInMotorSteps = 0;

            if (SendMessage(m_MessageHandler.ReadEncoderPositionMessage(), out int valueRead, out errorMessage))
            {
                positionInMotorSteps = valueRead;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Recursive retry. Example: request 1 (count 1) stops off-target, so the method recurses;
        /// request 2 (count 2) fails again, so m_TargetNotReachedMessage is returned. A failed
        /// RequestMoveTo returns its error at once without counting as an attempt.
        /// </summary>
        private string RequestAndMonitorMove()
        {
            string errorMessage = "";
            if (RequestMoveTo(m_TargetAngleInMotorSteps, out errorMessage))
            {
                m_RequestsOfThisPosition++;

                m_TargetNotReachedMessage = "";

                m_AllowMoveToStartTimeout = DateTime.Now.AddMilliseconds(s_MSForMoveToStart);

                // Resetting before starting the poller drops any leftover signal from an earlier
                // move or interrupt.
                m_MoveFinishedOrErrorFlag.Reset();
                StartPollingMovementStatus();
                if (m_MoveFinishedOrErrorFlag.WaitOne(s_MoveTimeout))
                {
                    if (!string.IsNullOrEmpty(m_TargetNotReachedMessage))
                    {
                        if (m_RequestsOfThisPosition < s_MaxPositionRequests)
                        {
                            errorMessage = RequestAndMonitorMove();
                        }
                        else
                        {
                            return m_TargetNotReachedMessage;
                        }
                    }
                    else
                    {
                        // Reached on success or on a comms error during polling. Only the latter
                        // leaves a non-empty string.
                        return m_StatusPollerErrorMessage;
                    }
                }
                else
                {
                    // After a timeout the poller may still be running and must be stopped before a
                    // retry starts another one.
                    StopPollingMovementStatus();
                    if (m_RequestsOfThisPosition < s_MaxPositionRequests)
                    {
                        errorMessage = RequestAndMonitorMove();
                    }
                    else
                    {
                        errorMessage = string.Format(ErrorStrings.TIMED_OUT_WAITING_FOR_POSITION_TO_BE_REACHED, m_TargetAngleInDegrees);
                        LogPositionTimeoutError(m_TargetAngleInDegrees);
                    }
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Position mode has to be set before the target is written. Either failure stops the
        /// request with that step's error.
        /// </summary>
        private bool RequestMoveTo(int targetInMotorSteps, out string errorMessage)
        {
            errorMessage = "";

            if (!SetPositionMode(out errorMessage))
            {
                return false;
            }

            if (!SendMessage(m_MessageHandler.SetTargetPositionMessage(targetInMotorSteps), out int valueRead, out errorMessage))
            {
                return false;
            }

            return true;
        }

        private void StartPollingMovementStatus()
        {
            SetUpMovementStatusPoller();
            m_MovementStatusPoller.Start();
        }

        private void StopPollingMovementStatus()
        {
            if (m_MovementStatusPoller != null)
            {
                m_MovementStatusPoller.Stop();
            }
        }

        /// <summary>
        /// The Elapsed handler is attached only when the timer is first created, so repeated moves
        /// do not add duplicate handlers.
        /// </summary>
        private void SetUpMovementStatusPoller()
        {
            if (m_MovementStatusPoller == null)
            {
                m_MovementStatusPoller = new System.Timers.Timer();
                m_MovementStatusPoller.Interval = s_PollerInterval;
                m_MovementStatusPoller.Elapsed += MovementStatusPollerElapsed;
            }
            m_StatusPollerErrorMessage = "";
        }

        /// <summary>
        /// System.Timers.Timer runs this on a pool thread and can still deliver a tick after Stop,
        /// so the Enabled check discards such ticks. The timer is stopped during the Modbus
        /// exchange so ticks cannot overlap, and it is restarted only while the move is still
        /// running.
        /// </summary>
        private void MovementStatusPollerElapsed(Object sender, System.Timers.ElapsedEventArgs e)
        {
            if (m_MovementStatusPoller.Enabled)
            {
                StopPollingMovementStatus();

                if (IsMoveComplete(out bool isComplete, out m_StatusPollerErrorMessage))
                {
                    if (isComplete)
                    {
                        m_MoveFinishedOrErrorFlag.Set();
                    }
                    else
                    {
                        m_MovementStatusPoller.Start();
                    }
                }
                else
                {
                    m_MoveFinishedOrErrorFlag.Set();
                }
            }
        }

        /// <summary>
        /// Uses strict comparisons, so a reading exactly m_AllowedDeviationInMotorSteps away counts
        /// as outside.
        /// </summary>
        private bool IsPositionWithinTolerance(int targetAngleInMotorSteps)
        {
            string errorMessage = string.Empty;
            int position = 0;

            if (!GetCurrentEncoderPositionInMotorSteps(out position, out errorMessage))
            {
                throw new MotorException(errorMessage);
            }

            return ((position > (targetAngleInMotorSteps - m_AllowedDeviationInMotorSteps))
                && (position < (targetAngleInMotorSteps + m_AllowedDeviationInMotorSteps)));
        }


        /// <summary>
        /// Returns false only on a comms failure, with errorMessage set. Otherwise moveDone reports
        /// whether the poller should stop.
        /// </summary>
        private bool IsMoveComplete(out bool moveDone, out string errorMessage)
        {
            moveDone = false;

            if (!GetMovementStatus(out moveDone, out errorMessage))
            {
                return false;
            }

            if (moveDone)
            {
                if (!GetCurrentEncoderPositionInMotorSteps(out int currentPositionInMotorSteps, out errorMessage))
                {
                    return false;
                }

                if (((currentPositionInMotorSteps < (m_TargetAngleInMotorSteps - m_AllowedDeviationInMotorSteps))
                    || (currentPositionInMotorSteps > (m_TargetAngleInMotorSteps + m_AllowedDeviationInMotorSteps))))
                {
                    double targetInDegrees = DegreesFromMotorSteps(m_TargetAngleInMotorSteps);
                    double positionInDegrees = DegreesFromMotorSteps(currentPositionInMotorSteps);

                    // Example: the request is sent at t and the deadline is t + 2 s. An off-target
                    // stop at t + 0.3 s is logged as not started and polling continues. The same
                    // reading at t + 2.5 s sets the not-reached message and ends this attempt.
                    if (DateTime.Now > m_AllowMoveToStartTimeout)
                    {
                        AddToLog(string.Format("Position Attempt {0} - target position not reached (target = {1:0.0##}° = {2} steps; actual = {3:0.0##}° = {4} steps).",
                            m_RequestsOfThisPosition,
                            targetInDegrees, m_TargetAngleInMotorSteps,
                            positionInDegrees, currentPositionInMotorSteps));

                        // On later retries just show this message and return to the calling context to take action there
                        // if this one is no good
                        m_TargetNotReachedMessage = "Motor positioning error.\r\n" +
                            "Try cycling power to the scanner and restarting scan.";
                    }
                    else
                    {
                        AddToLog(string.Format("Autocorrect was not active after {0:0.000}s - allow longer (target = {1:0.0##}° = {2} steps; actual = {3:0.0##}° = {4} steps).",
                            DateTime.Now.Subtract(m_AllowMoveToStartTimeout.AddMilliseconds(-s_MSForMoveToStart)).TotalSeconds,
                            targetInDegrees, m_TargetAngleInMotorSteps,
                            positionInDegrees, currentPositionInMotorSteps));

                        moveDone = false; // don't think it has started the motion yet - allow poller to restart.
                    }
                }
            }

            return true;
        }

        private bool GetMovementStatus(out bool moveDone, out string errorMessage)
        {
            moveDone = false;

            if (!SendMessage(m_MessageHandler.ReadStatusMessage(), out int statusWord, out errorMessage))
            {
                return false;
            }

            var motorStatus = new MessageBase.MotorStatus(statusWord);
            // The controller counts as finished as soon as its auto-correction flag is clear. The
            // position check is done separately in IsMoveComplete.
            moveDone = !motorStatus.AutoCorrectionActive;

            return true;
        }

        private double DegreesFromMotorSteps(int valueRead)
        {
            // Inverse of MotorStepsFromDegrees. Example: 1,137,777 × 360 / 4,096,000 = 99.99993,
            // minus 10 gives 89.99993°, so truncation costs under one step.
            return ((valueRead * s_DegreesPerRev * s_RevsPerMotorStep) - m_AngleReadAtZeroPosition) * m_RotationDirection;
        }

        private int MotorStepsFromDegrees(double degrees)
        {
            // The int cast truncates toward zero, dropping any fraction of a step.
            return (int)(((degrees * m_RotationDirection) + m_AngleReadAtZeroPosition) * s_RevsPerDegree * MotorStepsPerRev);
        }

        /// <summary>
        /// Succeeds only when connected, the link accepts the frame, and a reply is read and
        /// decoded. Any exception during the exchange becomes the generic communication error.
        /// </summary>
        private bool SendMessage(byte[] message, out int valueRead, out string errorMessage) // returns the varaible part of the reply.
        {
            valueRead = 0;

            if (IsConnected)
            {
                try
                {
                    if (m_CommsLink.SendMessage(message, out errorMessage))
                    {
                        var reply = m_CommsLink.SyncReadResponse();
                        valueRead = m_MessageHandler.DecodeReadReply(reply);

                        return true;
                    }
                }
                catch
                {
                    errorMessage = ErrorStrings.ERROR_COMMUNICATING_WITH_MOTOR;
                    return false;
                }
            }
            else
            {
                errorMessage = ErrorStrings.ERROR_COMMUNICATING_WITH_MOTOR;
            }

            return false;
        }

        /// <summary>
        /// Creates the folder on each call and appends one timestamped line. Failures are swallowed
        /// so logging can never interrupt a move.
        /// </summary>
        private void AddToLog(string message)
        {
            try
            {
                Directory.CreateDirectory(m_LogFileFolder);

                using (var sw = new StreamWriter(m_LogFilePath, true))
                {
                    sw.Write(string.Format("{0:yyMMdd HHmmss.fff}: ", DateTime.Now));
                    sw.WriteLine(message);
                }
            }
            catch { }
        }

        /// <summary>
        /// After the timeout line, the status bits and the position are each logged only if they
        /// can still be read.
        /// </summary>
        private void LogPositionTimeoutError(double targetAngle)
        {
            AddToLog(string.Format("Position Attempt {0} - Timed out waiting {1}s for autocorrect to complete.",
                m_RequestsOfThisPosition, s_MoveTimeout / 1000));

            if (SendMessage(m_MessageHandler.ReadStatusMessage(), out int statusWord, out string errorMessage))
            {
                var motorStatus = new MessageBase.MotorStatus(statusWord);

                AddToLog(string.Format("In Physical Position = {0}; Autocorrect = {1}", motorStatus.InPhysicalPosition, motorStatus.AutoCorrectionActive));
            }

            if (GetCurrentEncoderPositionInMotorSteps(out int valueRead, out errorMessage))
            {
                double currentPositionInDegress = DegreesFromMotorSteps(valueRead);
                AddToLog(string.Format("Target = {0:0.0##}° = {1} steps; actual = {2:0.0##}° = {3} steps.", targetAngle, m_TargetAngleInMotorSteps, currentPositionInDegress, valueRead));
            }
        }

        private bool disposed = false;

        /// <summary>
        /// disposed makes this run once. Disconnect failures are swallowed so disposal always
        /// completes.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // managed
                    try
                    {
                        Disconnect();
                    }
                    catch { }
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
