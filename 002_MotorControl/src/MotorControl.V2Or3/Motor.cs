/*
 * Adapts a motor driven over Modbus TCP to the IStepperMotorWithLimits interface. Builder checks
 * that every required parameter is present and turns them into Options, and the private
 * constructor copies those into fields. A caller first obtains a ConnectionContext from
 * CreateConnectionContext, which creates and connects a MotorComms. Each later operation passes
 * that context through ValidateMotorContext and delegates to its MotorComms. Target angles are
 * range-checked before any command is sent. Error strings returned by MotorComms are rethrown as
 * MotorException, and disposing the context disconnects.
 */
using System;
using MathsLib;
using System.Threading;


namespace MotorControl.V2Or3
{
    internal sealed class Motor : AbsolutePositionMotor, IStepperMotorWithLimits
    {
        // Distance by which the actual and target encoder readings can differ (motor steps).
        private const int s_AllowedDeviationInMotorSteps = 1200;

        private string m_MotorIP;
        private ushort m_MotorPort;
        
        // For logging
        private string m_LogFolderParent;

        public static string DefaultMotorIP
        {
            get
            {
                return "192.168.1.4";
            }
        }

        /// <summary>
        /// 502 is the registered Modbus TCP port, which matches the MBAP framing used for every
        /// message.
        /// </summary>
        public static ushort DefaultMotorPort
        {
            get
            {
                return 502;
            }
        }

        public double ParkedPositionInDegrees => m_ParkedPositionInDegrees;

        public double CleaningPositionInDegrees => m_CleaningPositionInDegrees;

        /// <summary>
        /// Options used to build a motor
        /// </summary>
        private class Options : AbsolutePositionMotor.Options
        {
            /// <summary>
            /// Motor IP address
            /// </summary>
            public string MotorIP { get; set; }
            /// <summary>
            /// Motor port number
            /// </summary>

            public ushort MotorPort { get; set; }

            /// <summary>
            /// Location of parent folder for sub folder containing log files
            /// </summary>

            public string LogFolderParent { get; set; }
        }

        /// <summary>
        /// A builder used to construct the motor object from a set of parameters
        /// </summary>
        internal class Builder : IBuilder<Motor, IMotorParameters>
        {
            /// <summary>
            /// Each missing parameter ends the build with InvalidOperationException before any
            /// Motor is created. The first missing one found, in the order written, is the one
            /// reported.
            /// </summary>
            public Motor Build(IMotorParameters param)
            {
                Options options = new Options();
                options.Orientation = param.Orientation ?? throw new InvalidOperationException(NotSet("Orientation"));
                options.MotorMountDirection = param.MotorMount ?? throw new InvalidOperationException(NotSet("MotorMount"));
                options.CleaningPosition = param.CleaningPosition ?? throw new InvalidOperationException(NotSet("CleaningPosition"));
                options.ParkPosition = param.ParkPosition ?? throw new InvalidOperationException(NotSet("ParkPosition"));

                // If MotorEndpoint is null, the null-conditional yields null and the ?? throws, so
                // address and port always come from the same endpoint.
                options.MotorIP = param.MotorEndpoint?.Address.ToString() ?? throw new InvalidOperationException(NotSet("MotorEndpoint"));
                // Port is cast to ushort? so that a null endpoint stays null for the ?? check.
                options.MotorPort = (ushort?)param.MotorEndpoint?.Port ?? throw new InvalidOperationException(NotSet("MotorEndpoint"));

                options.LogFolderParent = param.LogParentFolder ?? throw new InvalidOperationException("LogParentFolder");

                return new Motor(options);
            }

            private static string NotSet(string param)
            {
                return param + " is not set";
            }
        }

        /// <summary>
        /// Owns the MotorComms connection for one motor. It is handed back to the motor's methods
        /// and must be disposed to disconnect.
        /// </summary>
        private sealed class ConnectionContext : IStepperMotorWithLimitsConnectionContext, IDisposable
        {
            private Motor m_Motor;

            internal MotorComms ControllerComms { get; private set; }

            internal ConnectionContext(Motor motor)
            {
                if (motor == null)
                {
                    throw new ArgumentNullException(nameof(motor));
                }

                m_Motor = motor;

                // The comms object is built from the motor's settings at the time the context is
                // created, so later field changes do not reach an open context.
                this.ControllerComms = MotorComms.Create(
                    motorIPAddress: m_Motor.m_MotorIP,
                    portNumber: m_Motor.m_MotorPort,
                    angleReadAtZeroPosition: m_Motor.AngleAtZero,
                    rotationDirection: m_Motor.m_RotationDirection,
                    logFolderParent: m_Motor.m_LogFolderParent,
                    allowedDeviationInMotorSteps: s_AllowedDeviationInMotorSteps
                    );
                // Connect throws MotorException if the TCP link cannot be opened, so the
                // constructor fails and the caller never receives an unconnected context.
                this.ControllerComms.Connect();
            }

            public bool IsValidFor(IStepperMotorWithLimits motor)
            {
                if (motor == null) { throw new ArgumentNullException(nameof(motor)); }

                // Reference equality ties a context to the exact Motor instance that created it,
                // even if another instance has the same settings.
                if (object.ReferenceEquals(motor, m_Motor)) { return true; }

                return false;
            }

            public override string ToString()
            {
                return "V2/3 motor";
            }

            #region IDisposable Support
            private bool disposedValue = false; // To detect redundant calls

            /// <summary>
            /// disposedValue makes repeated Dispose calls harmless. MotorComms.Dispose swallows any
            /// disconnect failure.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        ControllerComms.Dispose();
                    }

                    disposedValue = true;
                }
            }

            // This code added to correctly implement the disposable pattern.
            public void Dispose()
            {
                // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
                Dispose(true);
            }
            #endregion
        }

        /// <summary>
        /// The angular resolution is one encoder step in radians: 2π / 4,096,000 ≈ 1.534e-6 rad.
        /// </summary>
        private Motor(Options options)
            : base(options)
        {
            // Default settings
            m_AngularResolution = (2 * Math.PI) / MotorComms.MotorStepsPerRev;
            m_MotorIP = options.MotorIP;
            m_MotorPort = options.MotorPort;
            m_LogFolderParent = options.LogFolderParent;
        }

        #region IStepperMotorWithLimits Members


        public IStepperMotorWithLimitsConnectionContext CreateConnectionContext()
        {
            return new ConnectionContext(this);
        }


        /// <summary>
        /// Reads the encoder over Modbus, and MotorComms converts steps to degrees using the zero
        /// angle and the rotation direction. A read failure becomes a MotorException that carries
        /// the comms error text.
        /// </summary>
        public override Angle CurrentPosition(IStepperMotorWithLimitsConnectionContext context)
        {
            double degrees = 0;

            if (context == null) { throw new ArgumentNullException(nameof(context)); }
            
            ConnectionContext motorContext = ValidateMotorContext(context);

            if (!motorContext.ControllerComms.GetCurrentEncoderPositionInDegrees(out degrees, out string errorMessage))
            {
                throw new MotorException(errorMessage);
            }

            return Angle.CreateFromDegrees(degrees);
        }

        /// <summary>
        /// Accepts only a ConnectionContext created by this motor. Any other implementation, or a
        /// context from another motor, raises MotorException.
        /// </summary>
        private ConnectionContext ValidateMotorContext(IStepperMotorWithLimitsConnectionContext context)
        {
            if (context == null) { throw new ArgumentNullException(nameof(context)); }
            if (!(context is ConnectionContext) || !context.IsValidFor(this))
            {
                throw new MotorException("The movement context was not valid for this motor");
            }

            return (ConnectionContext)context;
        }

        /// <summary>
        /// Callers always get NotSupportedException here; position comes from the encoder, not from
        /// a homing run.
        /// </summary>
        public void FindHomeForwards(IStepperMotorWithLimitsConnectionContext context, AngleDifference maximumMovement)
        {
            throw new NotSupportedException("No homing function");
        }

        public void GoToParkedPosition(IStepperMotorWithLimitsConnectionContext context)
        {
            MoveToPosition(context, m_ParkedPositionInDegrees);
        }

        public void GoToCleaningPosition(IStepperMotorWithLimitsConnectionContext context)
        {
            MoveToPosition(context, m_CleaningPositionInDegrees);
        }

        /// <summary>
        /// ApplyBrake sends the passive-mode message. An empty returned string means success, and
        /// anything else is thrown.
        /// </summary>
        public void ApplyBrake(IStepperMotorWithLimitsConnectionContext context)
        {
            string errorMessage = ValidateMotorContext(context).ControllerComms.ApplyBrake();

            if (!string.IsNullOrEmpty(errorMessage))
            {
                throw new MotorException(errorMessage);
            }
        }

        /// <summary>
        /// InterruptMovement stops the status poller and signals the wait event. A MoveToPosition
        /// blocked on another thread then wakes and returns the poller's last error string, which
        /// is normally empty. After that the brake is applied and the thread pauses 100 ms.
        /// </summary>
        public void InterruptMovement(IStepperMotorWithLimitsConnectionContext context)
        {
            if (context == null) { throw new ArgumentNullException(nameof(context)); }

            ConnectionContext motorContext = ValidateMotorContext(context);

            motorContext.ControllerComms.InterruptMovement();
            motorContext.ControllerComms.ApplyBrake();
            Thread.Sleep(100);
        }

        /// <summary>
        /// Returns the position read back from the encoder after the move, not the requested
        /// target. The two can differ by up to the allowed deviation.
        /// </summary>
        public Angle MoveToPosition(IStepperMotorWithLimitsConnectionContext context, Angle targetPosition)
        {
            ConnectionContext motorContext;

            if (context == null) { throw new ArgumentNullException(nameof(context)); }
            
            motorContext = ValidateMotorContext(context);

            MoveToPosition(context, targetPosition.InDegrees);

            return CurrentPosition(context);
        }

        /// <summary>
        /// The range check runs before the context is validated and before any message is sent, so
        /// an out-of-range target never reaches the controller. This call blocks until MotorComms
        /// finishes its attempts, which can take up to about 60 s.
        /// </summary>
        private void MoveToPosition(IStepperMotorWithLimitsConnectionContext context, double targetAngleDegrees)
        {
            if (context == null) { throw new ArgumentNullException(nameof(context)); }

            if (!IsRequiredPositionInRange(targetAngleDegrees, out string errorString))
            {
                throw new MotorException(errorString);
            }

            ConnectionContext motorContext = ValidateMotorContext(context);
            string errorMessageFromMoveToPosition = motorContext.ControllerComms.MoveToPosition(Angle.CreateFromDegrees(targetAngleDegrees).InDegrees);

            if (!string.IsNullOrEmpty(errorMessageFromMoveToPosition))
            {
                throw new MotorException(errorMessageFromMoveToPosition);
            }
        }

        /// <inheritdoc/>
        public void PerformScanFinishedActions(IStepperMotorWithLimitsConnectionContext context)
        {
            // If parking fails, the brake is still applied before the original MotorException is
            // rethrown. If that second ApplyBrake also throws, its exception replaces the first.
            try
            {
                GoToParkedPosition(context);
                ApplyBrake(context);
            }
            catch (MotorException)
            {
                ApplyBrake(context);
                throw;
            }
        }

        /// <inheritdoc/>
        public MotorConnectionReport TestConnection()
        {
            // Opening a context performs the connect, and disposing it disconnects after one
            // second. Only MotorException is turned into a failure report; any other exception
            // propagates.
            try
            {
                using (CreateConnectionContext())
                {
                    Thread.Sleep(1000);
                }
                return MotorConnectionReport.CreateSucess();
            }
            catch (MotorException ex)
            {
                return MotorConnectionReport.CreateFail(ex.Message);
            }
        }

        #endregion
        /// <summary>
        /// The window is ±1200 steps, which is 1200 × 360 / 4,096,000 ≈ 0.105°. The encoder read
        /// throws MotorException if it fails.
        /// </summary>
        public bool IsPositionWithinTolerance(IStepperMotorWithLimitsConnectionContext context, double targetAngleInDegrees)
        {
            return ValidateMotorContext(context).ControllerComms.IsPositionWithinTolerance(targetAngleInDegrees);
        }
    }
}
