using System;
using System.Linq;
using System.Text;
using System.Threading;
using EposCmd.Net;
using System.Runtime.Serialization;
using MotorControl.Util;
using MathsLib;
using MotorControl.Localisation;

namespace MotorControl.Maxon.Epos24_2Controller
{
    /// <summary>
    /// Rotates with no end stops. MapCurrentPosition folds the position back into one turn, centred
    /// on the home switch.
    /// </summary>
    [DataContract]
    public sealed class UnlimitedECMotor : IUnlimitedStepperMotor
    {
        #region Parameters

        /// <summary>
        /// Only the gear ratio is serialized. The other fields are filled by setUpMotor each time a
        /// context is created.
        /// </summary>
        [ DataMember( Name = "GearRatio" ) ]
        private double _gear_ratio;

        #endregion


        #region Manifest fields

        private double _angular_resolution;

        private uint _homing_speed;

        private uint _profile_speed;

        private bool _is_home_found;

        private int _encoder_counts;

        /// <summary>
        /// Quads per output turn, gear ratio × encoder counts × 4. It is kept even so that half a
        /// turn is a whole number of quads.
        /// </summary>
        private int _counts_per_turn;

        #endregion


        #region Wrappers

        public AngleDifference AngularResolution
            => AngleDifference.CreateFromRadians( _angular_resolution );

        /// <summary>
        /// Always true, because the only required parameter is checked on construction.
        /// </summary>
        public bool IsConfigured { get => true; }

        #endregion


        #region Construction

        private UnlimitedECMotor( double gear_ratio )
        {
            if ( gear_ratio <= 0 )
                throw new MotorException( "Gear ratio must be greater than zero." );

            _gear_ratio = gear_ratio;
        }

        /// <summary>
        /// Throws ArgumentException where the private constructor throws MotorException for the
        /// same rule.
        /// </summary>
        public static UnlimitedECMotor Create( double gear_ratio )
        {
            if ( gear_ratio <= 0 )
                throw new ArgumentException( "gear_ratio", "Gear ratio must be greater than zero." );

            return new UnlimitedECMotor( gear_ratio );
        }

        #endregion


        #region Methods

        public IUnlimitedStepperMotorConnectionContext CreateConnectionContext()
        {
            return new UnlimitedECMotorConnectionContext( this );
        }

        public AngleDifference CurrentPosition( IUnlimitedStepperMotorConnectionContext context )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            return AngleDifference.CreateFromRadians( validateMovementContext( context ).Manager.GetCurrentPositionInQuads() * _angular_resolution );
        }

        public void FindHomeForwards( IUnlimitedStepperMotorConnectionContext context )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            UnlimitedECMotorConnectionContext ucontext = validateMovementContext( context );

            // Homing redefines position 0 at the current spot, so the shaft must be at rest first.
            if ( ucontext.Manager.TestMotion( _encoder_counts ) )
                throw new MotorException( "Motor in motion.  Please ensure the motor is stationary before attempting to scan." );

            // enter homing mode
            ucontext.Manager.SetHomingMode();

            //Define the current position to be 0
            ucontext.Controller.Operation.HomingMode.DefinePosition( 0 );

            // allow the motor to travel slightly more than one turn by temporarily setting the forward position limit
            int maximum_position_movement = ( int ) Math.Ceiling( 2 * Math.PI * 1.05 / _angular_resolution );
            // 1.05 turns lets the search pass the switch even when it starts just beyond it.
            // Example: 20000 quads per turn gives about 21000 quads.
            byte[] test_max_travel = BitConverter.GetBytes( maximum_position_movement );
            ucontext.Manager.SetControllerParameter( 0x607d, 0x02, test_max_travel );

            // calculate how long it should take to home, taking into account the period for running up to
            // homing speed and running down again, in addition to some constant time for the ramp to get up
            uint motion_delay = ucontext.Manager.CalculateMotionDelay( maximum_position_movement, _homing_speed, _encoder_counts );

            //Start the homing procedure
            ucontext.Controller.Operation.HomingMode.FindHome( EHomingMethod.HmHomeSwitchPositiveSpeed );

            try
            {
                ucontext.Controller.Operation.HomingMode.WaitForHomingAttained( motion_delay );
            }
            catch ( DeviceException e )
            {
                // Quick stop so the motor halts before the exception leaves. _is_home_found stays
                // unchanged on this path.
                ucontext.Controller.Operation.StateMachine.SetQuickStopState();

                if ( e.ErrorCode == 0x1000000B )
                    throw new MotorException( "The time taken for the motion exceeded the motion delay and an instument timeout has occured.  Check motor is free to move, if so exend the motion delay parameter." );

                throw;
            }

            // The home switch is activated: redefinition of position 0 at the home switch position 
            ucontext.Controller.Operation.HomingMode.DefinePosition( 0 );

            // restore the unlimited forward limit
            byte[] forward_position_limit = BitConverter.GetBytes( int.MaxValue );
            // Only the forward limit is restored. The backward limit keeps the int.MinValue
            // written in setUpMotor.
            ucontext.Manager.SetControllerParameter( 0x607d, 0x02, forward_position_limit );
            _is_home_found = true;
        }

        public AngleDifference MoveFixedAngle( IUnlimitedStepperMotorConnectionContext context , AngleDifference motion )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            // Banker's rounding: 2.5 quads becomes 2.
            int position = ( int ) Math.Round( motion.InRadians / _angular_resolution );

            moveFixedMovement( context , position );

            return CurrentPosition( context );
        }

        /// <summary>
        /// Moves by a relative count, so no home search is needed first. TestUltimateLimits is
        /// given the resulting absolute position, current + motion.
        /// </summary>
        private void moveFixedMovement( IUnlimitedStepperMotorConnectionContext context , int motion )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            // validate context
            UnlimitedECMotorConnectionContext ucontext = validateMovementContext( context );

            if ( ucontext.Manager.TestMotion( _encoder_counts ) )
                throw new MotorException( "Motor in motion.  Please ensure the motor is stationary before attmpting to scan." );

            // enter profile position mode
            ucontext.Manager.SetProfilePositionMode();

            // calculate how long the move should take, taking into account the period for running up to
            // profile speed and running down again, in addition to some constant time for the ramp to get up
            uint motion_delay = ucontext.Manager.CalculateMotionDelay( motion , _profile_speed , _encoder_counts );

            // test the position is reachable
            ucontext.Manager.TestUltimateLimits( motion + ucontext.Manager.GetCurrentPositionInQuads() );
        
            ucontext.Manager.TestMotion( _encoder_counts );

            // send the command to move to the target
            ucontext.Controller.Operation.ProfilePositionMode.MoveToPosition( motion , false , false );

            // wait for the target position to be reached
            try
            {
                // The timeout was computed from the relative count and the profile speed.
                ucontext.Controller.Operation.MotionInfo.WaitForTargetReached( motion_delay );
            }
            catch ( DeviceException e )
            {
                // Quick stop, then translate the timeout code or rethrow the original exception.
                ucontext.Controller.Operation.StateMachine.SetQuickStopState();

                if ( e.ErrorCode == 0x1000000B )
                    throw new MotorException( "The time taken for the motion exceeded the motion delay and an instument timeout has occured.  Check motor is free to move, if so exend the motion delay parameter." );

                throw;
            }
        }

        public AngleDifference MoveToPosition( IUnlimitedStepperMotorConnectionContext context , AngleDifference target_position , bool reset_motion )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            UnlimitedECMotorConnectionContext ucontext = validateMovementContext( context );

            if (reset_motion)
            {
                // remap current position
                double true_target = target_position.InRadians;
                // Raw position; it stays within half a turn only while MapCurrentPosition keeps
                // folding it.
                double current = CurrentPosition( context ).InRadians;
                double difference = true_target - current;

                // Takes the shorter way round. Example: current 170 degrees and target -170
                // degrees gives -340 degrees, which becomes +20 degrees. Only one 2π is added or
                // removed.
                if ( difference > Math.PI ) difference = -2 * Math.PI + difference;
                else if ( difference < -Math.PI ) difference = 2 * Math.PI + difference;

                // Math.Floor rounds toward negative infinity, so negative moves can overshoot by
                // one quad and positive moves can fall short by one quad.
                int quads = ( int ) Math.Floor( difference / AngularResolution.InRadians );

                moveFixedMovement( context , quads );

                // force into range again
                MapCurrentPosition( ucontext );
                Console.WriteLine();
                return CurrentPosition( context );
            }
            else
            {
                // if reset motion is false, we move to the place by absolute quads
                int position = ( int ) Math.Round( target_position.InRadians / _angular_resolution );

                // Absolute quads in the homed frame, so this path requires a prior home search.
                moveToPosition( context , position );

                return CurrentPosition( context );
            }
        }

        /// <summary>
        /// Redefines the position label without moving the shaft. Positions in [-midpoint,
        /// midpoint) are left alone.
        /// </summary>
        public void MapCurrentPosition( IUnlimitedStepperMotorConnectionContext context )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            UnlimitedECMotorConnectionContext ucontext = validateMovementContext( context );

            // this will , by virtue, happen in the middle of the turn.
            int midpoint = _counts_per_turn /2;

            if ( ucontext.Manager.GetCurrentPositionInQuads() >= midpoint || ucontext.Manager.GetCurrentPositionInQuads() < -midpoint )
            {
                ucontext.Manager.TestMotion( _encoder_counts  );

                // Example: with 4000 quads per turn, position 4500 becomes (4500 + 2000) mod 4000
                // - 2000 = 500, and 2500 becomes -1500.
                int true_position = BasicMathsCS.TrueModulo( ucontext.Manager.GetCurrentPositionInQuads() + ( _counts_per_turn / 2 ) , _counts_per_turn  ) - ( _counts_per_turn /2 );

                // DefinePosition is a homing mode operation. Every move method reselects profile
                // position mode before moving.
                ucontext.Manager.SetHomingMode();
                
                ucontext.Controller.Operation.HomingMode.DefinePosition( true_position );

                ucontext.Manager.GetCurrentPositionInQuads();

                Console.WriteLine( "Mapped position: " + AngleDifference.CreateFromRadians( true_position * _angular_resolution ).InDegrees.ToString() );
            }
        }

        private void moveToPosition( IUnlimitedStepperMotorConnectionContext context , int target_position )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            if ( !_is_home_found )
                throw new MotorException( "Home position not yet found; need to call find home first." );

            // validate context
            UnlimitedECMotorConnectionContext ucontext = validateMovementContext( context );

            if ( ucontext.Manager.TestMotion( _encoder_counts ) )
                throw new MotorException( "Motor in motion.  Please ensure the motor is stationary before attmpting to scan." );

            // enter profile position mode
            ucontext.Manager.SetProfilePositionMode();

            // calculate how long the move should take, taking into account the period for running up to
            // profile speed and running down again, in addition to some constant time for the ramp to get up
            int maximum_position_movement = target_position - ucontext.Manager.GetCurrentPositionInQuads();
            // The distance is signed and taken from the current position. The timeout scales with
            // it and with the profile speed.
            uint motion_delay = ucontext.Manager.CalculateMotionDelay( maximum_position_movement , _profile_speed , _encoder_counts );

            // test the position is reachable
            ucontext.Manager.TestUltimateLimits( target_position );

            ucontext.Manager.TestMotion( _encoder_counts );

            // send the command to move to the target
            ucontext.Controller.Operation.ProfilePositionMode.MoveToPosition( target_position , true , false );

            // wait for the target position to be reached
            try
            {
                // Absolute target; a timeout or device error leads to a quick stop below.
                ucontext.Controller.Operation.MotionInfo.WaitForTargetReached( motion_delay );
            }
            catch ( DeviceException e )
            {
                ucontext.Controller.Operation.StateMachine.SetQuickStopState();

                if ( e.ErrorCode == 0x1000000B )
                    throw new MotorException( "The time taken for the motion exceeded the motion delay and an instument timeout has occured.  Check motor is free to move, if so exend the motion delay parameter." );

                throw;
            }
        }

        /// <summary>
        /// Only a MotorException becomes a failure report; any other exception propagates.
        /// </summary>
        public MotorConnectionReport TestConnection()
        {
            try
            {
                // create context and dispose, giving thread time to output info
                using ( CreateConnectionContext() )
                {
                    Thread.Sleep( 1000 );
                }

                return MotorConnectionReport.CreateSucess();
            }
            catch ( MotorException e )
            {
                return MotorConnectionReport.CreateFail( e.Message );
            }
        }
        #endregion

        /// <summary>
        /// Reads encoder and speed settings only; motor and sensor type are not checked here. A
        /// DeviceException is rethrown as MotorException.
        /// </summary>
        private void setUpMotor( UnlimitedECMotorConnectionContext context )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            try
            {
                // retrieve the encoder sensor type and encoder count to make sure they are correct
                uint encoder_count = 0;
                int encoder_max = 0;

                context.Controller.Configuration.Advanced.Sensor.GetIncEncoderParameter( ref encoder_count , ref encoder_max );

                _encoder_counts = ( int ) encoder_count;

                // ENCODER COUNT PER TURN
                double counts_per_turn_double = _gear_ratio * _encoder_counts * 4;

                // Rejects both odd and fractional totals, because either leaves a remainder when
                // divided by 2. Example: gear 3.5 with 500 counts gives 7000 and is accepted; gear
                // 1.25 with 3 counts gives 15 and is rejected.
                if ( counts_per_turn_double % 2 != 0 )
                    throw new InvalidOperationException( "Number of counts per turn not an multiple of two interger" );

                _counts_per_turn = ( int ) counts_per_turn_double;

                _angular_resolution = 2 * Math.PI / _counts_per_turn;

                // find out the homing Speed
                byte[] homing_speed = context.Manager.GetControllerParameter( 0x6099 , 0x01 , 4 );
                _homing_speed = BitConverter.ToUInt32( homing_speed , 0 );

                //Find out the profile Speed
                byte[] profile_speed = context.Manager.GetControllerParameter( 0x6081 , 0x00 , 4 );
                _profile_speed = BitConverter.ToUInt32( profile_speed , 0 );

                // delete any prior limits from previous use of the controller,
                // applying a baseline absolute limit, so the card itself doesn't think it's unlimited
                byte[] forward_position_limit = BitConverter.GetBytes( int.MaxValue );
                // Homing later narrows only the forward limit, temporarily, and restores it to
                // int.MaxValue.
                context.Manager.SetControllerParameter( 0x607d , 0x02 , forward_position_limit );

                byte[] backward_position_limit = BitConverter.GetBytes( int.MinValue );
                context.Manager.SetControllerParameter( 0x607d , 0x01 , backward_position_limit );
            }
            catch ( DeviceException e )
            {
                throw new MotorException( "Motor has thrown a device exception.  Please check the connection." , e );
            }
        }

        /// <summary>
        /// Rejects contexts of another type and contexts created by a different motor instance.
        /// </summary>
        private UnlimitedECMotorConnectionContext validateMovementContext( IUnlimitedStepperMotorConnectionContext context )
        {
            if ( context == null )
                throw new ArgumentNullException( "context" );
            else if ( !( context is UnlimitedECMotorConnectionContext ) || !context.IsValidFor( this ) )
                throw new MotorException( "The movement context was not valid for this motor." );

            return ( UnlimitedECMotorConnectionContext ) context;
        }

        #region Nested private classes

        /// <summary>
        /// Owns one ECMotorManager from construction until Dispose. Manager is null after disposal
        /// or a failed construction.
        /// </summary>
        private sealed class UnlimitedECMotorConnectionContext : IUnlimitedStepperMotorConnectionContext
        {
            #region Fields

            // back reference to the motor that created this context
            private UnlimitedECMotor _motor;

            #endregion


            #region Wrappers

            internal ECMotorManager Manager
            {
                get; private set;
            }

            internal EposCmd.Net.Device Controller
            {
                get
                {
                    return Manager.Controller;
                }
            }


            #endregion


            #region Construction

            internal UnlimitedECMotorConnectionContext( UnlimitedECMotor motor )
            {
                if ( motor == null )
                    throw new ArgumentNullException( "motor" );

                _motor = motor;

                // set up the device via usb at node 1
                Manager = ECMotorManager.CreateUSBAtNode1();

                // setUpMotor runs before Enable, so the limits are cleared before the drive is
                // enabled.
                try
                {
                    // Set up the device state
                    _motor.setUpMotor( this );

                    // finally, make a device operational
                    Manager.Enable();

                    // report the state
                    if ( Controller.Operation.StateMachine.GetState() != EStates.StEnabled )
                        throw new MotorException( "Device in fault state." );
                }
                catch
                {
                    // Releases the opened device on any failure, then rethrows the original
                    // exception.
                    Manager.Dispose();
                    Manager = null;
                    throw;
                }
            }

            #endregion


            #region Implementation of IUnlimitedMovementContext

            public bool IsValidFor( IUnlimitedStepperMotor motor )
            {
                if ( motor == null ) throw new ArgumentNullException( "motor" );

                // Reference equality: a context only serves the motor object that created it.
                if ( motor == _motor ) return true;

                return false;
            }

            #endregion


            #region Implementation of IDisposable

            #region Fields

            private bool disposedValue = false; // To detect redundant calls

            #endregion


            #region Methods

            private void Dispose( bool disposing )
            {
                // Repeated Dispose calls do nothing. The drive is disabled before its manager is
                // released.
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
