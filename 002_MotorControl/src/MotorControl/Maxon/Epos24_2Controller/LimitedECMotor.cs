/*
 * Drives a Maxon EPOS controller's EC motor over USB between a backward and a forward angle, and
 * exposes it through IStepperMotorWithLimits. The motor object keeps only the persisted limits and
 * gear ratio. CreateConnectionContext opens the device, and setUpMotor checks the motor and sensor
 * setup, then derives the resolution, speeds and quad limits from controller values. Callers must
 * run FindHomeForwards on a context before any MoveToPosition, because homing redefines zero at
 * the home switch and writes the quad limits back to the controller. Every motion method first
 * checks that the context was made by this motor instance.
 */
using System;
using System.Text;
using System.Threading;
using EposCmd.Net;
using System.Runtime.Serialization;
using MotorControl.Util;
using MathsLib;
using MotorControl.Localisation;

namespace MotorControl.Maxon.Epos24_2Controller
{
    [DataContract]
    public sealed partial class LimitedECMotor : IStepperMotorWithLimits
    {
        #region Parameters

        /// <summary>
        /// Persisted forward angle as given to Create. setUpMotor turns it into
        /// _forward_position_limit each time a context is opened.
        /// </summary>
        [ DataMember( Name = "SetUpForwardLimit" ) ]
        private Angle _set_up_forward_limit;

        [ DataMember( Name = "SetUpBackwardLimit" ) ]
        private Angle _set_up_backward_limit;

        /// <summary>
        /// Persisted output-to-encoder gear ratio. Both constructor paths guarantee it is greater
        /// than zero, and setUpMotor divides by it.
        /// </summary>
        [ DataMember( Name = "GearRatio" ) ]
        private double _gear_ratio;

        #endregion


        #region Manifest fields

        /// <summary>
        /// Radians of output shaft per quad. It is not serialized and stays zero until a connection
        /// context has run setUpMotor, so every position conversion needs an open context first.
        /// </summary>
        private double _angular_resolution;

        /// <summary>
        /// Forward limit in quads, already widened by _limit_offset past the configured angle.
        /// moveToPosition checks against it, and FindHomeForwards writes it back to the controller.
        /// </summary>
        private int _forward_position_limit;

        private int _backward_position_limit;

        private uint _homing_speed;

        private uint _profile_speed;

        /// <summary>
        /// Set only after a homing run completes. moveToPosition refuses to move while it is false.
        /// </summary>
        private bool _is_home_found;

        /// <summary>
        /// Encoder count read from the controller, passed to TestMotion and CalculateMotionDelay.
        /// </summary>
        private int _encoder_counts;

        /// <summary>
        /// Margin in quads, the controller value plus 100, added outside each configured limit.
        /// </summary>
        private int _limit_offset;

        #endregion


        #region Wrappers

        #region From IMotorPositionInformation

        public AngleDifference AngularResolution
            => AngleDifference.CreateFromRadians( _angular_resolution );

        /// <summary>
        /// Removes the offset that setUpMotor added, so the reported angle matches the configured
        /// backward limit rather than the widened controller limit.
        /// </summary>
        public Angle BackwardLimit
            => Angle.CreateFromRadians( ( _backward_position_limit + _limit_offset ) * _angular_resolution );
        /// <summary>
        /// Example: with a resolution of 2π/2000 rad and an offset of 100, a stored limit of 600
        /// gives (600 − 100) × 2π/2000 = π/2.
        /// </summary>
        public Angle ForwardLimit
            => Angle.CreateFromRadians( ( _forward_position_limit - _limit_offset ) * _angular_resolution );

        #endregion

        #endregion


        #region Construction

        public static LimitedECMotor Create( Angle backward_limit, Angle forward_limit, double gear_ratio )
        {
            // The backward limit must be strictly negative and at least −180°, while the forward
            // limit may be 0° to 180°. So a backward limit of 0° is rejected even though a forward
            // limit of 0° is accepted.
            if ( gear_ratio <= 0 )
                throw new ArgumentException( "gear_ratio", "Gear ratio must be greater than zero." );
            else if ( backward_limit.InDegrees >= 0 || backward_limit.InDegrees < -180 )
                throw new ArgumentOutOfRangeException( "Foraward limit must lie in range -180 to 0 degrees." );
            else if ( forward_limit.InDegrees < 0 || forward_limit.InDegrees > 180 )
                throw new ArgumentOutOfRangeException( "Forward limit must lie in range 0 to 180 degrees." );
            else if ( forward_limit.InDegrees <= backward_limit.InDegrees )
                throw new MotorException( "Forward limit must be greater than the backwards limit." );

            return new LimitedECMotor( backward_limit, forward_limit, gear_ratio );
        }

        /// <summary>
        /// Repeats the range checks, so the private path cannot build a motor with bad limits
        /// either. A DataContract deserializer does not run this constructor, so restored instances
        /// skip these checks.
        /// </summary>
        private LimitedECMotor( Angle backward_limit, Angle forward_limit, double gear_ratio )
        {
            // check the motor configuration
            if ( backward_limit.InDegrees >= 0 || backward_limit.InDegrees < -180 )
                throw new ArgumentOutOfRangeException( "Backward limit must lie in range -180 to 0 degrees." );
            else if ( forward_limit.InDegrees < 0 || forward_limit.InDegrees > 180 )
                throw new ArgumentOutOfRangeException( "Forward limit must lie in range 0 to 180 degrees." );
            else if ( forward_limit.InDegrees <= backward_limit.InDegrees )
                throw new MotorException( "Forward limit must be greater than the backwards limit." );
            else if ( gear_ratio <= 0 )
                throw new MotorException( "Gear ratio must be greater than zero" );

            _set_up_forward_limit = forward_limit;
            _set_up_backward_limit = backward_limit;
            _gear_ratio = gear_ratio;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Must run with the context's Manager already set, since every controller read goes
        /// through it. It writes its results into this motor's shared fields, so each newly opened
        /// context recomputes them.
        /// </summary>
        private void setUpMotor( LimitedECMotorConnectionContext context )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            try
            {
                // motor must be set to be ec sinus commutated
                EMotorType motor_type = 0;
                // Setup stops at the first mismatch: motor type, then pole pairs, then sensor
                // type.
                context.Controller.Configuration.Advanced.Motor.GetMotorType( ref motor_type );

                if ( motor_type != EMotorType.EcSinusCommutation )
                    throw new MotorException( "Motor type must be ec sinus commutated" );

                // check the number of pole pairs
                ushort nominal_current = 0;
                ushort max_current = 0;
                ushort thermal_constant = 0;
                byte pole_pair_count = 0;

                // Only the pole pair count is checked. The current and thermal values are read and
                // then discarded.
                context.Controller.Configuration.Advanced.Motor.GetEcMotorParameter( ref nominal_current, ref max_current, ref thermal_constant, ref pole_pair_count );

                if ( pole_pair_count == 0 )
                    throw new MotorException( "The number of pole pair must be atleast one." );

                // retrieve the encoder sensor type and encoder count to make sure they are correct
                ESensorType sensor_type = 0;
                context.Controller.Configuration.Advanced.Sensor.GetSensorType( ref sensor_type );

                if ( sensor_type != ESensorType.StIncEncoder3Channel )
                    throw new MotorException( "Sensor must be StIncEncoder3Channel." );

                uint encoder_count = 0;
                int encoder_max = 0;

                context.Controller.Configuration.Advanced.Sensor.GetIncEncoderParameter( ref encoder_count, ref encoder_max );

                _encoder_counts = ( int ) encoder_count;
                // Four quads per encoder count, times the gear ratio, make one output turn.
                // Example: 500 counts and a gear ratio of 2 give 4000 quads per turn, so the
                // resolution is 2π/4000 ≈ 0.00157 rad.
                _angular_resolution = 2 * Math.PI / ( 4 * encoder_count * _gear_ratio );

                // find out the homing speed
                byte[] homing_speed = context.Manager.GetControllerParameter( 0x6099, 0x01, 4 );
                // Each controller parameter comes back as 4 bytes and is decoded with BitConverter
                // in the machine's byte order.
                _homing_speed = BitConverter.ToUInt32( homing_speed, 0 );

                // find out the profile speed
                byte[] profile_speed = context.Manager.GetControllerParameter( 0x6081, 0x00, 4 );

                _profile_speed = BitConverter.ToUInt32( profile_speed, 0 );

                // find out the position limit settings
                byte[] limit_offset_bytes = context.Manager.GetControllerParameter( 0x6067, 0x00, 4 );

                uint limit_offset = BitConverter.ToUInt32( limit_offset_bytes, 0 );

                // Example: a controller value of 20 gives an offset of 120 quads on each side.
                _limit_offset = 100 + ( int ) limit_offset;

                // Rounds the configured angle up to whole quads, then pushes the limit one offset
                // further out. A backward limit thus ends up more negative than the configured
                // angle.
                _backward_position_limit = ( int ) Math.Ceiling( ( double ) _set_up_backward_limit / _angular_resolution ) - _limit_offset;

                _forward_position_limit = ( int ) Math.Ceiling( ( double ) _set_up_forward_limit / _angular_resolution ) + _limit_offset;
            }
            catch ( DeviceException e )
            {
                // Device faults during setup are rethrown as MotorException, which TestConnection
                // turns into a failure report.
                throw new MotorException( "Motor has thrown a device exception.  Please check the connection.", e );
            }
        }

        #endregion


        #region Implementation of IStepperMotorWithLimits

        /// <summary>
        /// Opening the context connects to the device, configures it and enables it, so the
        /// returned object must be disposed to disable the device.
        /// </summary>
        public IStepperMotorWithLimitsConnectionContext CreateConnectionContext()
        {
            return new LimitedECMotorConnectionContext( this );
        }

        /// <summary>
        /// The search starts from wherever the motor stands. A refusal while the motor is moving
        /// happens before any mode change or limit write.
        /// </summary>
        public void FindHomeForwards( IStepperMotorWithLimitsConnectionContext context , AngleDifference max_search_motion )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            // Rejects contexts opened by another motor before any controller command is sent.
            LimitedECMotorConnectionContext lcontext = validateMovementContext( context );

            if ( lcontext.Manager.TestMotion( _encoder_counts ) )
                throw new MotorException( "Motor in motion.  Please ensure the motor is stationary before attmpting to scan." );

            // enter homing mode
            lcontext.Manager.SetHomingMode();

            //Define the current position to be 0
            lcontext.Controller.Operation.HomingMode.DefinePosition( 0 );

            // allow the motor to travel the whole search motion by temporarily widening the forward position limit
            byte[] test_max_travel = BitConverter.GetBytes( ( int ) Math.Ceiling( max_search_motion.InRadians / _angular_resolution ) +  5 );
            // Sub-index 2 is the forward limit, as the restore step below shows. The 5 extra quads
            // let a search of exactly max_search_motion finish inside the limit.
            lcontext.Manager.SetControllerParameter( 0x607d, 0x02, test_max_travel );

            // calculate how long it should take to home, taking into account the period for running up to
            // homing speed and running down again, in addition to some constant time for the ramp to get up

            int maximum_position_movement = ( int ) Math.Ceiling( max_search_motion.InRadians / _angular_resolution );
            // The delay is sized for the whole search distance at the homing speed, not for the
            // distance to the switch.
            uint motion_delay = lcontext.Manager.CalculateMotionDelay( maximum_position_movement, _homing_speed, _encoder_counts );

            //Start the homing procedure
            lcontext.Controller.Operation.HomingMode.FindHome( EHomingMethod.HmHomeSwitchPositiveSpeed );
            try
            {
                // On any device error here, the restore step below does not run, so the temporary
                // forward limit stays on the controller and _is_home_found keeps its earlier
                // value.
                lcontext.Controller.Operation.HomingMode.WaitForHomingAttained( motion_delay );
            }
            catch ( DeviceException e )
            {
                // The motor is quick-stopped before the error is reported, so a failed homing does
                // not leave it running.
                lcontext.Controller.Operation.StateMachine.SetQuickStopState();

                // This code is reported as a timeout with advice, and every other device error is
                // rethrown unchanged.
                if ( e.ErrorCode == 0x1000000B )
                    throw new MotorException( "The time taken for the motion exceeded the motion delay and an instument timeout has occured.  Check motor is free to move, if so exend the motion delay parameter." );

                throw;
            }

            // The home switch is activated: redefinition of position 0 at the home switch position 
            lcontext.Controller.Operation.HomingMode.DefinePosition( 0 );

            // restore the forward and backward limits
            byte[] forward_position_limit = BitConverter.GetBytes( _forward_position_limit );
            // Both limits are written with their offset-widened values, not the configured angles.
            lcontext.Manager.SetControllerParameter( 0x607d, 0x02, forward_position_limit );
            byte[] backward_position_limit = BitConverter.GetBytes( _backward_position_limit );
            lcontext.Manager.SetControllerParameter( 0x607d, 0x01, backward_position_limit );
            // Set last, so moves are enabled only after a complete homing and limit restore.
            _is_home_found = true;
        }

        public Angle MoveToPosition( IStepperMotorWithLimitsConnectionContext context , Angle target_position )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            LimitedECMotorConnectionContext lcontext = validateMovementContext( context );

            // Rounds to the nearest quad. Example: 0.5 rad at 2π/2000 rad per quad is 159.15,
            // which gives 159.
            int position = ( int ) Math.Round( target_position.InRadians / _angular_resolution );

            moveToPosition( context , position );

            // Returns the position read back after the move, which can differ from the request by
            // the rounding above.
            return CurrentPosition( context );
        }

        /// <summary>
        /// Checks run in this order: homing done, context valid, target within the stored widened
        /// quad limits, then reachability by the manager. Only after that does the mode change.
        /// </summary>
        private void moveToPosition( IStepperMotorWithLimitsConnectionContext context , int target_position )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            if ( !_is_home_found )
                throw new MotorException( "Home position not yet found; need to call \"find home\" first." );

            // validate context
            LimitedECMotorConnectionContext lcontext = validateMovementContext( context );

            // check the target lies within the limits
            if ( target_position > _forward_position_limit || target_position < _backward_position_limit )
                throw new ArgumentOutOfRangeException( "target_position", "The target position lies outside the permited range." );

            // test the position is reachable
            lcontext.Manager.TestUltimateLimits( target_position );

            // enter profile position mode
            lcontext.Manager.SetProfilePositionMode();

            // calculate how long the move should take, taking into account the period for running up to
            // profile speed and running down again, in addition to some constant time for the ramp to get up
            int maximum_position_movement = target_position - lcontext.Manager.GetCurrentPositionInQuads();
            // The distance is the signed difference from the current position, so a backward move
            // passes a negative value.
            uint motion_delay = lcontext.Manager.CalculateMotionDelay( maximum_position_movement, _profile_speed, _encoder_counts );

            // The motion check comes after the mode switch and delay calculation but before the
            // move command.
            if ( lcontext.Manager.TestMotion( _encoder_counts ) )
                throw new MotorException( "Motor in motion.  Please ensure the motor is stationary before attmpting to scan." );

            // send the command to move to the target
            lcontext.Controller.Operation.ProfilePositionMode.MoveToPosition( target_position , true , false );

            try
            {
                // wait for the target position to be reached
                lcontext.Controller.Operation.MotionInfo.WaitForTargetReached( motion_delay );
            }
            catch ( DeviceException e )
            {
                // Same recovery as in homing: quick stop, then either the timeout message or the
                // original device error.
                lcontext.Controller.Operation.StateMachine.SetQuickStopState();

                if ( e.ErrorCode == 0x1000000B )
                    throw new MotorException( "The time taken for the motion exceeded the motion delay and an instument timeout has occured.  Check motor is free to move, if so exend the motion delay parameter." );

                throw;
            }

            return;
        }

        public Angle CurrentPosition( IStepperMotorWithLimitsConnectionContext context )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            // Example: −400 quads at 2π/2000 rad per quad gives −0.4π rad.
            return Angle.CreateFromRadians( validateMovementContext( context ).Manager.GetCurrentPositionInQuads() * _angular_resolution );
        }

        /// <summary>
        /// Only MotorException becomes a failure report. Any other exception, including one thrown
        /// while disposing, reaches the caller.
        /// </summary>
        public MotorConnectionReport TestConnection()
        {
            try
            {
                // create context and dispose, giving thread time to output info
                using ( CreateConnectionContext() )
                {
                    // Keeps the device enabled for one second before the using block disables and
                    // releases it.
                    Thread.Sleep( 1000 );
                }

                return MotorConnectionReport.CreateSucess();
            }
            catch ( MotorException e )
            {
                return MotorConnectionReport.CreateFail( e.Message );
            }
        }

        #region Implementation of ICommonMotor

        /// <summary>
        /// Does nothing, so no controller state changes after a scan.
        /// </summary>
        public void PerformScanFinishedActions( IStepperMotorWithLimitsConnectionContext context )
        {
            return;
        }

        /// <summary>
        /// Does nothing, so a move in progress is not stopped through this call.
        /// </summary>
        public void InterruptMovement( IStepperMotorWithLimitsConnectionContext context )
        {
            return;
        }

        #endregion

        /// <summary>
        /// Identity mapping: GUI angles and motor angles are the same here.
        /// </summary>
        public double ShiftGUIAngleToMotorAngle( double angleFromGUI )
        {
            return angleFromGUI;
        }

        public double ShiftMotorAngleToGUIAngle( double motorAngle )
        {
            return motorAngle;
        }

        /// <summary>
        /// Both the concrete type and ownership are checked, so a context from another instance of
        /// this class is refused as well.
        /// </summary>
        private LimitedECMotorConnectionContext validateMovementContext( IStepperMotorWithLimitsConnectionContext movement_context )
        {
            if ( movement_context == null )
                throw new ArgumentNullException( "movement_context" );
            else if ( !( movement_context is LimitedECMotorConnectionContext ) || !movement_context.IsValidFor( this ) )
                throw new MotorException( "The movement context was not valid for this motor." );

            return ( LimitedECMotorConnectionContext ) movement_context;
        }

        #endregion

        #region Nested private classes

        /// <summary>
        /// Owns one ECMotorManager from construction until Dispose, and each context opens its own
        /// USB connection at node 1.
        /// </summary>
        private sealed class LimitedECMotorConnectionContext : IStepperMotorWithLimitsConnectionContext
        {
            #region Fields

            // back reference to the motor that created this context
            private LimitedECMotor _motor;

            #endregion


            #region Wrappers

            internal ECMotorManager Manager
            {
                get; private set;
            }

            /// <summary>
            /// Reads through Manager, so after Dispose, when Manager is null, any access throws
            /// NullReferenceException.
            /// </summary>
            internal EposCmd.Net.Device Controller
            {
                get
                {
                    return Manager.Controller;
                }
            }


            #endregion


            #region Construction

            /// <summary>
            /// Manager is assigned before setUpMotor because the setup reads the controller through
            /// this context.
            /// </summary>
            internal LimitedECMotorConnectionContext( LimitedECMotor motor )
            {
                if ( motor == null )
                    throw new ArgumentNullException( "motor" );

                _motor = motor;

                // set up the device via usb at node 1
                Manager = ECMotorManager.CreateUSBAtNode1();

                // Any failure in setup, enabling or the state check releases the manager before
                // rethrowing, so a failed constructor leaves no open connection.
                try
                {
                    // set up the motor
                    _motor.setUpMotor( this );

                    // finally, make a device operational
                    Manager.Enable();

                    // report the state
                    if ( Controller.Operation.StateMachine.GetState() != EStates.StEnabled )
                        throw new MotorException( "Device in fault state." );
                }
                catch
                {
                    // Manager is cleared so the half-built context cannot reach the released
                    // device.
                    Manager.Dispose();
                    Manager = null;
                    throw;
                }
            }

            #endregion


            #region Implementation of IStepperMotorWithLimitsConnectionContext

            /// <summary>
            /// Compares by reference, so it returns true only for the exact motor object that
            /// created this context.
            /// </summary>
            public bool IsValidFor( IStepperMotorWithLimits motor )
            {
                if ( motor == null ) throw new ArgumentNullException( "motor" );

                if ( motor == _motor ) return true;

                return false;
            }

            #endregion


            #region Implementation of IDisposable

            #region Fields

            private bool disposedValue = false; // To detect redundant calls

            #endregion


            #region Methods

            /// <summary>
            /// The motor is disabled before the manager is released. The flag makes a second
            /// Dispose call do nothing, so Manager is not touched again after it is cleared.
            /// </summary>
            private void Dispose( bool disposing )
            {
                if ( !disposedValue )
                {
                    if ( disposing )
                    {
                        // dispose managed objects
                        Manager.Disable();
                        Manager.Dispose();
                        Manager = null;
                    }

                    disposedValue = true;
                }
            }

            /// <summary>
            /// There is no finalizer, so the device is disabled only when Dispose is called.
            /// </summary>
            public void Dispose()
            {
                Dispose( true );
            }

            #endregion

            #endregion
        }

        #endregion
    }
}
