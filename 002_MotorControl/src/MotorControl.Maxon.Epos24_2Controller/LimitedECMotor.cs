using System;
using MathsLib;
using MotorControl.Localisation;

namespace MotorControl.Maxon.Epos24_2Controller
{
    // The members of IStepperMotorWithLimits that LimitedECMotor, written against an older form of the
    // interface, lacks; completed from the motors beside it (AbsolutePositionMotor, V1.ControlledMotor).
    public sealed partial class LimitedECMotor
    {
        // Allowed deviation from a target, as for the V1 motor.
        private const double s_AllowedDeviationInDegrees = 0.05;

        #region Positions

        // The motor has no park or cleaning position of its own: both are its home position, which
        // FindHomeForwards defines as 0, and the angle read there.
        public double ParkedPositionInDegrees => 0.0;

        public double CleaningPositionInDegrees => 0.0;

        public double AngleAtZero => 0.0;

        #endregion


        #region Movement

        public void GoToParkedPosition( IStepperMotorWithLimitsConnectionContext context )
        {
            MoveToPosition( context , Angle.CreateFromDegrees( ParkedPositionInDegrees ) );
        }

        public void GoToCleaningPosition( IStepperMotorWithLimitsConnectionContext context )
        {
            MoveToPosition( context , Angle.CreateFromDegrees( CleaningPositionInDegrees ) );
        }

        // Switches the controller off, as the other motors do (V2: passive mode, V1: motor off).
        public void ApplyBrake( IStepperMotorWithLimitsConnectionContext context )
        {
            if ( context == null ) throw new ArgumentNullException( "context" );

            validateMovementContext( context ).Manager.Disable();
        }

        #endregion


        #region Angle checking

        public bool IsPositionInRange( Angle position )
        {
            return Math.Round( position.InDegrees , 0 ) >= Math.Round( _set_up_backward_limit.InDegrees , 0 )
                && Math.Round( position.InDegrees , 0 ) <= Math.Round( _set_up_forward_limit.InDegrees , 0 );
        }

        public bool IsPositionWithinTolerance( IStepperMotorWithLimitsConnectionContext context , double targetAngleInDegrees )
        {
            double degrees = CurrentPosition( context ).InDegrees;

            return ( degrees > targetAngleInDegrees - s_AllowedDeviationInDegrees )
                && ( degrees < targetAngleInDegrees + s_AllowedDeviationInDegrees );
        }

        public bool IsScannerPositionOutOfRange( IStepperMotorWithLimitsConnectionContext context , out string message )
        {
            message = "";
            Angle position = CurrentPosition( context );
            if ( !IsPositionInRange( position ) )
            {
                message += MessageStrings.THE_MOTOR_IS_OUTSIDE_OF_THE_PERMITTED_RANGE;
                if ( position.InDegrees < _set_up_backward_limit.InDegrees )
                    message += MessageStrings.DO_YOU_WANT_TO_DRIVE_IN_THE_POSITIVE_FORWARD_DIRECTION_TO_THE_PARKED_POSITION;
                else
                    message += MessageStrings.DO_YOU_WANT_TO_DRIVE_IN_THE_NEGATIVE_BACKWARD_DIRECTION_TO_THE_PARKED_POSITION;
                return true;
            }
            return false;
        }

        #endregion
    }
}
