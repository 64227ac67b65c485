/*
 * Talks to the drive over a UDP link from the drive communication library, sending short text
 * commands and parsing integer replies. Angles are converted between degrees and controller units
 * using a zero-position offset and a rotation sign, so callers work only in degrees. A move first
 * reads position and speed to size a timeout, then writes the target and a start command. A timer
 * then polls the status register on a pool thread and signals an event that the calling thread
 * waits on. Connect must succeed before any command works, otherwise each command fails with a
 * not-connected message, and Dispose disconnects while ignoring errors.
 */
using System;
using System.Net;
using System.Threading;
using System.Timers;
using ElmoMotionControlComponents.Drive.EASComponents;
using MotorControl.Localisation;

namespace MotorControl.V1
{
    internal class ControllerComms
    {
        /// <summary>
        /// Shared between the MoveToPosition caller, which waits on it, and the timer handler or
        /// InterruptMovement, which set it. Because it auto-resets, one wait consumes one signal.
        /// </summary>
        private AutoResetEvent m_PositionReachedFlag = new AutoResetEvent(false);
        private static int s_TargetReachedBit = 18;
        /// <summary>
        /// Mask for bit 18 of the status register, 2^18 = 262144, used with the shift in
        /// GetMovementStatus.
        /// </summary>
        private static int s_TargetReachedMask = (int)Math.Pow(2, s_TargetReachedBit);

        // 0.25s response timeout value previously found to be acceptable and reliable
        private const int s_ResponseTimeout = 250;

        private const int s_PollerInterval = 100;
        /// <summary>
        /// Tick interval in milliseconds for the position poller.
        /// </summary>
        private const int s_PositionPollerInterval = 250;

        /// <summary>
        /// Lower bound in milliseconds for the move wait, so even short moves get 30 s.
        /// </summary>
        private const int s_MinimumMoveTimeout = 30000;


        // Used to work out a move timeout value based on [move distance (degrees)] / [speed (degrees/s)] 
        private const int s_MoveTimeoutMultiplier = 12;
        /// <summary>
        /// Turns seconds into milliseconds in the timeout formula.
        /// </summary>
        private const int s_SpeedUnitsToMS = 1000;


        // Used to translate degress to controller specific units for movement commands
        private const double s_DegreesToControllerUnitsMultiplier = 100.0;
        /// <summary>
        /// Default half-width of the open interval used by IsPositionWithinTolerance.
        /// </summary>
        private const double s_AllowedDeviationInDegrees = 0.05; //Allow within 0.05deg

        // Commands
        private const string s_RequestPosition = "PU";
        private const string s_RequestSpeed = "SP";
        private const string s_RequestMotionStatus = "MS";
        private const string s_RequestStatusRegister = "SR";
        /// <summary>
        /// RequestMoveTo appends the target in controller units to this prefix and sends it before
        /// the start command.
        /// </summary>
        private const string s_SetPositionPrefix = "UI[2]=";
        private const string s_StartMoveCommand = "UI[1]=1";
        private const string s_MotorOffBrakeOn = "MO=0";
        // Devices
        IDriveCommunication m_CommsLink;

        // Status polling
        System.Timers.Timer m_PositionPoller;
        /// <summary>
        /// Callback for the position poller; StopPollingPosition clears it.
        /// </summary>
        Action<double, string> m_OnPolledPosition;

        // Completion polling
        System.Timers.Timer m_MovementStatusPoller;

        private double m_AngleReadAtZeroPosition;
        private int m_RotationDirection = -1;
        /// <summary>
        /// Only Connect and Disconnect change this, and SendCommand checks it before each command.
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Builds a UDP link to the drive from the two address strings and the port.
        /// IPAddress.Parse throws on a malformed string, and that exception propagates unchanged.
        /// The returned object is not connected yet.
        /// </summary>
        public static ControllerComms Create(string driveIPAddress, string hostIPAddress, ushort portNumber, double angleReadAtZeroPosition, int rotationDirection)
        {
            ControllerComms controllerComms = null;
            try
            {
                controllerComms = new ControllerComms(DriveCommunicationFactory.CreateCommunication(DriveCommunicationFactory.CreateUDPCommunicationInfo(IPAddress.Parse(driveIPAddress), IPAddress.Parse(hostIPAddress), portNumber)), angleReadAtZeroPosition, rotationDirection);
            }
            catch
            {
                // CA1806: Do not ignore method results
                throw;
            }
            return controllerComms;
        }

        /// <summary>
        /// Starts disconnected, so Connect must be called before any command succeeds.
        /// </summary>
        private ControllerComms(IDriveCommunication commsLink, double angleReadAtZeroPosition, int rotationDirection)
        {
            m_CommsLink = commsLink;
            m_AngleReadAtZeroPosition = angleReadAtZeroPosition;
            m_RotationDirection = rotationDirection;
            IsConnected = false;
        }

        #region Unit Conversion
        // Translation between controller units and degrees

        private bool disposed = false;

        private double DegreesFromControllerUnits(int controllerUnits)
        {
            // Raw units are hundredths of a degree, shifted by the zero-position angle and signed
            // by direction. Example: 4500 units with zero 10 and direction -1 gives (45 - 10) * -1
            // = -35 degrees.
            return (((double)controllerUnits / ControllerComms.s_DegreesToControllerUnitsMultiplier) - m_AngleReadAtZeroPosition) * m_RotationDirection;
        }

        private int ControllerUnitsFromDegrees(double degrees)
        {
            // Inverse of the conversion above; the cast truncates toward zero. Example: -35
            // degrees with zero 10 and direction -1 gives ((-35 * -1) + 10) * 100 = 4500 units.
            // Any fraction of a hundredth of a degree is dropped.
            return (int)(((degrees * m_RotationDirection) + m_AngleReadAtZeroPosition) * s_DegreesToControllerUnitsMultiplier);
        }

        private double DegreesPerSecondFromControllerUnits(int controllerUnits)
        {
            // Speed uses only the scale of 100, with no zero offset and no direction sign.
            return ((double)controllerUnits / ControllerComms.s_DegreesToControllerUnitsMultiplier);
        }

        // Operate on responses
        private bool TryDecodePositionResponse(string positionResponse, out int position)
        {
            // Replies must be plain decimal integers. Anything else, including an empty reply,
            // fails the parse.
            return Int32.TryParse(positionResponse, out position);
        }

        private bool TryDecodeSpeedResponse(string speedResponse, out int speed)
        {
            return Int32.TryParse(speedResponse, out speed);
        }

        #endregion

        /// <summary>
        /// Does nothing if already connected. A failed connect throws with the drive's error text
        /// and leaves IsConnected false.
        /// </summary>
        public void Connect()
        {
            if (m_CommsLink == null)
            {
                IsConnected = false;
                throw new MotorException(ErrorStrings.CANNOT_CONNECT_COMMUNICATIONS_LINK_NOT_CREATED);
            }

            if (!IsConnected)
            {
                IDriveErrorObject driveError;
                if (m_CommsLink.Connect(out driveError))
                {
                    IsConnected = true;
                }
                else
                {
                    throw new MotorException(string.Format(ErrorStrings.CANNOT_CONNECT_DEVICE_ERROR_REASON, driveError.ToString()));
                }
            }
        }

        // basic send command and decode the error if we receive one in the response
        private bool SendCommand(string command, out string response, out string errorMessage)
        {
            // Both outputs start empty so callers get defined values on every path. True means the
            // link reported no error for the command, with the 250 ms response timeout passed
            // along.
            errorMessage = "";
            response = "";

            if (IsConnected)
            {
                IDriveErrorObject driveError;
                if (m_CommsLink.SendCommandAnalyzeError(command, out response, out driveError, s_ResponseTimeout))
                {
                    return true;
                }
                errorMessage = driveError.ToString();
            }
            else
            {
                errorMessage = ErrorStrings.NOT_CONNECTED;
            }

            return false;
        }

        // Movement

        public string MoveToPosition(double targetAngle)
        {
            string errorMessage = "";

            // Calculate move timeout
            var currentPosition = 0.0;
            var currentSpeed = 0.0;
            // Position and speed are read first; if either read fails, no move is sent and that
            // error is returned.
            if (GetCurrentPosition(out currentPosition, out errorMessage) == false)
                return errorMessage;

            var amountToMove = Math.Abs(targetAngle - currentPosition);
            if (GetCurrentSpeed(out currentSpeed, out errorMessage) == false)
                return errorMessage;

            // The timeout is twelve times the expected travel time in milliseconds. Example: 90
            // degrees at 10 degrees/s gives 12 * 1000 * 90 / 10 = 108000 ms. 10 degrees at 10
            // degrees/s gives 12000 ms, which is raised to the 30000 minimum.
            var moveTimeout = (int)(s_MoveTimeoutMultiplier * s_SpeedUnitsToMS * amountToMove / currentSpeed);
            if (moveTimeout < s_MinimumMoveTimeout) { moveTimeout = s_MinimumMoveTimeout; }

            // Send command
            m_PositionReachedFlag.Reset();
            // The flag is reset just before the request, so a signal left over from an earlier
            // interrupt or poll cannot end this wait at once.
            if (RequestMoveTo(targetAngle, out errorMessage))
            {
                StartPollingMovementStatus();
                // Blocks this thread until the poller or InterruptMovement releases it. In both
                // cases the empty error message from the successful request is returned.
                if (m_PositionReachedFlag.WaitOne(moveTimeout))
                {
                    // Position Reached
                    return errorMessage;
                }
                else
                {
                    // Timeout
                    StopPollingMovementStatus();
                    // A timeout stops only the local poller. The returned message carries the
                    // target angle and the timeout that was used.
                    errorMessage = string.Format(ErrorStrings.TIMED_OUT_WAITING_FOR_POSITION_TO_BE_REACHED_TIMEOUT, targetAngle, moveTimeout);
                }
            }

            return errorMessage;
        }

        // The controller returns a number in controller units, move functions require
        // controller input in controller units. Conversions handled here
        public bool GetCurrentPosition(out double degrees, out string errorMessage)
        {
            // Degrees stays 0 on failure, so callers must check the return value rather than the
            // number.
            degrees = 0;

            string response;
            if (SendCommand(s_RequestPosition, out response, out errorMessage))
            {
                int controllerUnits = 0;
                if (TryDecodePositionResponse(response, out controllerUnits))
                {
                    degrees = DegreesFromControllerUnits(controllerUnits);
                    return true;
                }
                else
                {
                    errorMessage = ErrorStrings.COULD_NOT_DECODE_POSITION_TO_A_NUMBER;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the speed query and converts it with the scale of 100 only.
        /// </summary>
        public bool GetCurrentSpeed(out double degreesPerSecond, out string errorMessage)
        {
            degreesPerSecond = 0;

            string response;
            if (SendCommand(s_RequestSpeed, out response, out errorMessage))
            {
                int controllerUnits = 0;
                if (TryDecodeSpeedResponse(response, out controllerUnits))
                {
                    degreesPerSecond = DegreesPerSecondFromControllerUnits(controllerUnits);
                    return true;
                }
                else
                {
                    errorMessage = ErrorStrings.COULD_NOT_DECODE_SPEED_TO_A_NUMBER;
                }
            }

            return false;
        }

        /// <summary>
        /// Sends the motor-off command; its success and error text follow SendCommand.
        /// </summary>
        public bool ApplyBrake(out string errorMessage)
        {
            string response;
            return SendCommand(s_MotorOffBrakeOn, out response, out errorMessage);
        }

        /// <summary>
        /// Sends nothing to the drive; it only ends local polling and releases a waiting
        /// MoveToPosition.
        /// </summary>
        public void InterruptMovement()
        {
            StopPollingMovementStatus();
            m_PositionReachedFlag.Set();
        }

        // Once sent the drive will attempt to stay at the target degrees. This function
        // sets up necessary variables/events to poll for movement completion
        private bool RequestMoveTo(double degrees, out string errorMessage)
        {
            errorMessage = "";
            string response;

            // Some drives need different specific values to work
            string setPosition = s_SetPositionPrefix + ControllerUnitsFromDegrees(degrees).ToString();

            // The target must be in place before the start command, so the second send is skipped
            // if the first fails.
            if (SendCommand(setPosition, out response, out errorMessage) == false)
                return false;

            if (SendCommand(s_StartMoveCommand, out response, out errorMessage) == false)
                return false;

            return true;
        }

        #region Poll Movement Completion

        /// <summary>
        /// Created once on first use and reused across moves. The handler is attached only at
        /// creation, so it is never subscribed twice.
        /// </summary>
        private void SetUpMovementStatusPoller()
        {
            if (m_MovementStatusPoller == null)
            {
                m_MovementStatusPoller = new System.Timers.Timer();
                m_MovementStatusPoller.Interval = s_DegreesToControllerUnitsMultiplier;
                m_MovementStatusPoller.Elapsed += MovementStatusPollerElapsed;
            }
        }

        private void MovementStatusPollerElapsed(object sender, ElapsedEventArgs e)
        {
            // A System.Timers.Timer can still raise Elapsed on a pool thread after Stop, so the
            // Enabled check drops late ticks. Read errors are ignored here, so a failing status
            // read keeps polling until the mover's timeout.
            if (m_MovementStatusPoller.Enabled)
            {
                bool metTarget;
                string errorMessage;
                GetMovementStatus(out metTarget, out errorMessage);
                if (metTarget)
                {
                    StopPollingMovementStatus();
                    m_PositionReachedFlag.Set();
                }
            }
        }

        private bool GetMovementStatus(out bool targetReached, out string errorMessage)
        {
            targetReached = false;

            string response;
            if (SendCommand(s_RequestStatusRegister, out response, out errorMessage) == false)
                return false;

            int statusRegister;

            if (Int32.TryParse(response, out statusRegister) == false)
            {
                errorMessage = ErrorStrings.COULD_NOT_DECODE_MOVEMENT_STATUS_TO_A_NUMBER;
                return false;
            }

            // Isolates bit 18. Example: a register value of 262144 + 3 masks to 262144 and shifts
            // to 1, so the target counts as reached; any value with that bit clear gives 0.
            targetReached = ((statusRegister & s_TargetReachedMask) >> s_TargetReachedBit) == 1;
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

        #endregion Poll Movement Completion

        #region Poll Position

        /// <summary>
        /// Created once on first use, like the movement poller, and ticks every 250 ms.
        /// </summary>
        private void SetUpPositionPoller()
        {
            if (m_PositionPoller == null)
            {
                m_PositionPoller = new System.Timers.Timer();
                m_PositionPoller.Interval = s_PositionPollerInterval;
                m_PositionPoller.Elapsed += PositionPollerElapsed;
            }
        }

        private void PositionPollerElapsed(object sender, ElapsedEventArgs e)
        {
            double degrees;
            string errorMessage;
            // On a failed read the callback still runs, with 0 degrees and the error text, so the
            // receiver must check the message.
            GetCurrentPosition(out degrees, out errorMessage);

            if (m_OnPolledPosition != null)
                m_OnPolledPosition(degrees, errorMessage);
        }

        private void StartPollingPosition(Action<double, string> onPositionReceived)
        {
            SetUpPositionPoller();
            // The callback is stored before Start, so the first tick already has it.
            m_OnPolledPosition = onPositionReceived;
            m_PositionPoller.Start();
        }

        private void StopPollingPosition()
        {
            // Cleared first, so later ticks skip the callback.
            m_OnPolledPosition = null;
            if (m_PositionPoller != null)
            {
                m_PositionPoller.Stop();
            }
        }

        #endregion Poll Position

        // Disconnect can fail if the device wasn’t connected to begin with
        // Therefore a failed disconnect can be passed safely after teardown or during setup as it is not required
        public void Disconnect()
        {
            // A missing link throws even though nothing is connected. When connected, both pollers
            // are stopped before the link is closed so that no tick sends a command on a closing
            // link. A failed disconnect throws and leaves IsConnected true.
            if (m_CommsLink == null)
            {
                IsConnected = false;
                throw new MotorException(ErrorStrings.CANNOT_DISCONNECT_COMMUNICATIONS_LINK_NOT_CREATED);
            }

            if (IsConnected)
            {
                if (m_PositionPoller != null)
                {
                    m_PositionPoller.Stop();
                }

                if (m_MovementStatusPoller != null)
                {
                    m_MovementStatusPoller.Stop();
                }

                if (m_CommsLink.Disconnect())
                {
                    IsConnected = false;
                }
                else
                {
                    throw new MotorException(ErrorStrings.CANNOT_DISCONNECT_DEVICE_ERROR);
                }
            }
        }

        private void Dispose(bool disposing)
        {
            // Runs only once. Every exception from Disconnect is swallowed, so disposal does not
            // throw.
            if (!disposed)
            {
                if (disposing)
                {
                    try
                    {
                        Disconnect();
                    }
                    catch
                    {
                        // Ignore, we are shutting the program down
                    }
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        /// <summary>
        /// The comparison is strict, so the interval is open. Example: target 30 with the default
        /// 0.05 accepts readings above 29.95 and below 30.05, but not exactly 29.95. A failed read
        /// throws MotorException instead of returning false.
        /// </summary>
        public bool IsPositionWithinTolerance(double targetAngleInDegrees, double allowedDeviation = s_AllowedDeviationInDegrees)
        {
            var errorMessage = string.Empty;
            var degrees = 0.0;
            if (GetCurrentPosition(out degrees, out errorMessage) == false)
                throw new MotorException(errorMessage);



            return
                (degrees > targetAngleInDegrees - allowedDeviation) &&
                (degrees < targetAngleInDegrees + allowedDeviation);
        }
    }
}
