/*
 * Implements the scanner motor interface for a drive reached over the network, on top of
 * AbsolutePositionMotor, which holds the park, cleaning, zero-angle and direction settings. The
 * nested Builder turns IMotorParameters into Options and fails on any unset value, and the private
 * constructor copies the endpoint into fields. Every motor operation needs a context from
 * CreateConnectionContext, which opens its own ControllerComms link. ValidateMotorContext accepts
 * only contexts of the nested type that were made by this same instance. Moves, position reads and
 * braking then go through that context's ControllerComms, and a false result or non-empty error
 * string from it becomes a MotorException.
 */
using System;
using System.Linq;
using MathsLib;
using MotorControl.Localisation;

namespace MotorControl.V1
{
    internal sealed class ControlledMotor : AbsolutePositionMotor, IStepperMotorWithLimits
    {

        private const double s_GearRatio = 63.0;
        private const double s_EncoderCountsPerRev = 262144.0;        // 2^18
        private string m_MotorIP;
        private ushort m_MotorPort;
        private string m_HostIP;

        public static string DefaultMotorIP => "192.168.1.3";

        public static ushort DefaultMotorPort => (ushort)5001;

        public double ParkedPositionInDegrees => m_ParkedPositionInDegrees;

        public double CleaningPositionInDegrees => m_CleaningPositionInDegrees;

        /// <summary>
        /// Only reachable through Builder, which has already rejected every missing parameter, so
        /// options carries a value for each setting copied here.
        /// </summary>
        private ControlledMotor(Options options) : base(options)
        {
            //Derived from the Microscope's diameter of the scanner
            m_AngularResolution = 3.8045158429703404e-7;

            // The endpoint and host are kept as strings because each new ConnectionContext hands
            // them to ControllerComms.Create, which parses them as IP addresses.
            m_MotorIP = options.MotorIP;
            m_MotorPort = options.MotorPort;
            m_HostIP = options.HostIP;
        }

        #region IStepperMotorWithLimit Methods

        /// <summary>
        /// Reads the position from the drive on each call. ControllerComms has already converted
        /// raw units to degrees using the zero angle and rotation direction, so the value is only
        /// wrapped as an Angle. A failed or unparseable read throws MotorException with the drive's
        /// message.
        /// </summary>
        public override Angle CurrentPosition(IStepperMotorWithLimitsConnectionContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            double angleInDegrees;
            string errorMessage;
            if (ValidateMotorContext(context).ControllerComms.GetCurrentPosition(out angleInDegrees, out errorMessage) == false)
                throw new MotorException(errorMessage);

            return Angle.CreateFromDegrees(angleInDegrees);
        }

        /// <summary>
        /// Always throws, whatever the arguments, so callers of the interface cannot home this
        /// motor.
        /// </summary>
        public void FindHomeForwards(IStepperMotorWithLimitsConnectionContext context, AngleDifference maximumMovement)
        {
            // No homing required for closed loop motors
            throw new NotSupportedException(ErrorStrings.NO_HOMING_FUNCTION_FOR_THIS_MOTOR_CONFIGURATION);
        }

        /// <summary>
        /// Every drive call goes through this check. A context of another implementation, or one
        /// created by a different ControlledMotor instance, is rejected with MotorException because
        /// its ControllerComms was built from another motor's settings. A null context gives
        /// ArgumentNullException.
        /// </summary>
        private ConnectionContext ValidateMotorContext(IStepperMotorWithLimitsConnectionContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var MotorConnectionContext = context as ConnectionContext;
            if (MotorConnectionContext == null || context.IsValidFor(this) == false)
                throw new MotorException(ErrorStrings.MOVEMENT_CONTEXT_INVALID);

            return MotorConnectionContext;
        }


        /// <summary>
        /// Blocks until the drive reports the target reached or the move times out. It then reads
        /// the position again, so the caller gets where the motor actually stopped rather than the
        /// requested angle.
        /// </summary>
        public Angle MoveToPosition(IStepperMotorWithLimitsConnectionContext context, Angle targetPosition)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // Validating here makes a foreign context fail before the overload below runs its
            // range check.
            ValidateMotorContext(context);

            MoveToPosition(context, targetPosition.InDegrees);
            return CurrentPosition(context);
        }

        /// <summary>
        /// The range check comes from the base class and runs before anything is sent, so an
        /// out-of-range target never reaches the drive. ControllerComms.MoveToPosition returns an
        /// empty string on success and the error text otherwise.
        /// </summary>
        private void MoveToPosition(IStepperMotorWithLimitsConnectionContext context, double targetAngleDegrees)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            string errorMessage;
            if (!IsRequiredPositionInRange(targetAngleDegrees, out errorMessage))
                throw new MotorException(errorMessage);

            errorMessage = ValidateMotorContext(context).ControllerComms.MoveToPosition(Angle.CreateFromDegrees(targetAngleDegrees).InDegrees);
            if (!string.IsNullOrEmpty(errorMessage))
                throw new MotorException(errorMessage);
        }

        /// <summary>
        /// Parks and then brakes. If parking throws a MotorException, the brake command is still
        /// sent before the exception is rethrown. Exceptions of other types skip the brake.
        /// </summary>
        public void PerformScanFinishedActions(IStepperMotorWithLimitsConnectionContext context)
        {
            try
            {
                //Bring motor back to its parking position after successful scan
                GoToParkedPosition(context);
                ApplyBrake(context);
            }
            catch (MotorException )
            {
                //If unusual error has been detected or if such tha one is detected, just apply the brake
                ApplyBrake(context);
                throw;
            }

        }

        /// <summary>
        /// The bool returned by ControllerComms.ApplyBrake is not used here; failure is detected
        /// through the error message, which SendCommand fills on every failing path.
        /// </summary>
        public void ApplyBrake(IStepperMotorWithLimitsConnectionContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            string errorMessage;
            ValidateMotorContext(context).ControllerComms.ApplyBrake(out errorMessage);
            if (!string.IsNullOrEmpty(errorMessage))
                throw new MotorException(errorMessage);
        }

        /// <summary>
        /// Stops the comms status poller and signals its wait handle, so a MoveToPosition blocked
        /// on another thread returns at once with no error. It then sends the brake command and
        /// pauses 100 ms before returning.
        /// </summary>
        public void InterruptMovement(IStepperMotorWithLimitsConnectionContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            var motorContext = ValidateMotorContext(context);
            var errorMessage = string.Empty;

            motorContext.ControllerComms.InterruptMovement();

            motorContext.ControllerComms.ApplyBrake(out errorMessage);
            if (!string.IsNullOrEmpty(errorMessage))
                throw new MotorException(errorMessage);

            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Both preset moves go through the private overload, so the stored angles are
        /// range-checked like any other target, and no position is read back afterwards.
        /// </summary>
        public void GoToParkedPosition(IStepperMotorWithLimitsConnectionContext context)
        {
            MoveToPosition(context, m_ParkedPositionInDegrees);
        }

        public void GoToCleaningPosition(IStepperMotorWithLimitsConnectionContext context)
        {
            MoveToPosition(context, m_CleaningPositionInDegrees);
        }

        /// <summary>
        /// Opening a context connects to the drive. The connection is held for one second and then
        /// disposed, which disconnects. Only MotorException becomes a failure report; other
        /// exceptions, such as a FormatException from parsing a malformed address, still propagate.
        /// </summary>
        public MotorConnectionReport TestConnection()
        {
            try
            {
                using (CreateConnectionContext())
                {
                    System.Threading.Thread.Sleep(1000);
                }
                return MotorConnectionReport.CreateSucess();
            }
            catch (MotorException ex)
            {
                return MotorConnectionReport.CreateFail(ex.Message);
            }
        }

        /// <summary>
        /// Each call opens a new connection. The caller owns the returned context and must dispose
        /// it to disconnect.
        /// </summary>
        public IStepperMotorWithLimitsConnectionContext CreateConnectionContext()
        {
            return new ConnectionContext(this);
        }

        /// <summary>
        /// Uses the comms default allowed deviation. A failed position read throws MotorException
        /// instead of returning false.
        /// </summary>
        public bool IsPositionWithinTolerance(IStepperMotorWithLimitsConnectionContext context, double targetAngleInDegrees)
        {
            return ValidateMotorContext(context).ControllerComms.IsPositionWithinTolerance(targetAngleInDegrees);
        }

        #endregion IStepperMotorWithLimit Methods

        #region MotorOptions

        /// <summary>
        /// Hides the base Options type with one that adds the network settings. The defaults apply
        /// only when no value is assigned, and Builder always assigns one.
        /// </summary>
        new private class Options : AbsolutePositionMotor.Options
        {
            public string HostIP { get; set; }

            public string MotorIP { get; set; } = ControlledMotor.DefaultMotorIP;

            public ushort MotorPort { get; set; } = ControlledMotor.DefaultMotorPort;
        }

        #endregion MotorOptions

        #region MotorBuilder

        /// <summary>
        /// Every nullable parameter must be set, or InvalidOperationException names it. The
        /// initializer runs in the listed order, so only the first missing value is reported.
        /// </summary>
        internal class Builder : IBuilder<ControlledMotor, IMotorParameters>
        {
            public ControlledMotor Build(IMotorParameters param)
            {
                var options = new Options
                {
                    Orientation =
                        param.Orientation ??
                        throw new InvalidOperationException(NotSet(nameof(param.Orientation))),
                    MotorMountDirection = param.MotorMount ??
                    throw new InvalidOperationException(NotSet(nameof(param.MotorMount))),
                    CleaningPosition = param.CleaningPosition ??
                        throw new InvalidOperationException(NotSet(nameof(param.CleaningPosition))),
                    ParkPosition = param.ParkPosition ??
                        throw new InvalidOperationException(NotSet(nameof(param.ParkPosition))),
                    MotorIP = param.MotorEndpoint?.Address.ToString() ??
                        throw new InvalidOperationException(NotSet(nameof(param.MotorEndpoint))),
                    MotorPort =
                        (ushort?)param.MotorEndpoint?.Port ??
                        throw new InvalidOperationException(NotSet(nameof(param.MotorEndpoint))),
                    HostIP = param.HostAddress?.ToString() ??
                        throw new InvalidOperationException(NotSet(nameof(param.HostAddress))),
                };

                return new ControlledMotor(options);
            }

            private static string NotSet(string param) => $"{param} is not set";
        }
        #endregion MotorBuilder

        #region Motor Connection Context

        /// <summary>
        /// Owns one ControllerComms for the lifetime of the context. Construction connects
        /// immediately, so any context that exists has connected successfully, and disposing it
        /// disconnects.
        /// </summary>
        private sealed class ConnectionContext : IStepperMotorWithLimitsConnectionContext
        {
            private ControlledMotor m_Motor;
            internal ControllerComms ControllerComms { get; private set; }

            #region IDisposable Stuff
            // To detect redundant calls
            private bool disposedValue = false;
            #endregion

            internal ConnectionContext(ControlledMotor motor)
            {
                if (motor == null)
                    throw new ArgumentNullException(nameof(motor));

                m_Motor = motor;

                // The comms receives the motor's zero angle and rotation direction, so every
                // degree value it returns or accepts is already shifted and signed for this motor.
                ControllerComms = MotorControl.V1.ControllerComms.Create(
                                                    m_Motor.m_MotorIP,
                                                    m_Motor.m_HostIP,
                                                    m_Motor.m_MotorPort,
                                                    m_Motor.AngleAtZero,
                                                    m_Motor.m_RotationDirection);

                // If Connect throws, the constructor fails and no context reaches the caller.
                ControllerComms.Connect();
            }

            public bool IsValidFor(IStepperMotorWithLimits motor)
            {
                if (motor == null)
                    throw new ArgumentNullException(nameof(motor));

                // Uses reference identity, not equality, so only the exact motor instance that
                // created the context passes.
                return ReferenceEquals(motor, m_Motor);
            }

            public override string ToString()
            {
                return "V1 motor";
            }

            #region IDisposable Stuff
            // This code added to correctly implement the disposable pattern.
            private void Dispose(bool disposing)
            {
                // The flag makes repeated Dispose calls harmless. ControllerComms.Dispose swallows
                // any disconnect error, so this never throws from a failed disconnect.
                if (disposedValue == false)
                {
                    if (disposing)
                    {
                        // Dispose managed state (managed objects).
                        ControllerComms.Dispose();
                    }

                    // Nothing to get rid of
                    disposedValue = true;
                }
            }

            // This code added to correctly implement the disposable pattern.
            public void Dispose()
            {
                // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
                Dispose(true);
            }
            #endregion  IDisposable Stuff
        }

        #endregion Motor Connection Context
    }
}
