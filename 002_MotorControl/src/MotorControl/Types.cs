namespace MotorControl
{
    using System;
    using System.ComponentModel;
    using MathsLib;
    using Utilities.Attributes;
    using LocalisationAttribute = Utilities.Attributes.ResourceLocationAttribute;

    /// <summary> Represents the type of motor attached to a scanner. </summary>
    [LocalisationAttribute("MotorControl.Localisation.UIStrings")]
    public enum MotorTypes
    {
        /// <summary>  The motor type is not known. </summary>
        [TranslatableDescription("UNDEFINED")]
        [Description("Undefined")]
        Undefined,

        /// <summary>  A Version 2 or higher motor type. </summary>
        [TranslatableDescription("VERSION_2_OR_HIGHER")]
        [Description("Version 2 or Higher")]
        Version2OrHigher,

        /// <summary>  A version 1 motor type. </summary>
        [TranslatableDescription("VERSION_1")]
        [Description("Version 1")]
        Version1,

        /// <summary> The names 004's settings give these motors. </summary>
        None = Undefined, Unknown = Undefined, R2000i = Version2OrHigher, Optech = Version1
    }

    /// <summary>  Represents the mounting type of the scanner motor. </summary>
    [LocalisationAttribute("MotorControl.Localisation.UIStrings")]
    public enum ScannerMotorMountings
    {
        /// <summary>  The orientation is not known. </summary>
        [TranslatableDescription("UNDEFINED")]
        [Description("Undefined")]
        Undefined,

        /// <summary>  The motor is mounted normally. </summary>
        [TranslatableDescription("STANDARD")]
        [Description("Standard")]
        Standard,

        /// <summary> The motor is mounted reversed IOC special. </summary>
        [TranslatableDescription("REVERSED")]
        [Description("Reversed")]
        ReversedIOCSpecial,

        /// <summary> The mountings 004 and 012 name: none of them is reversed. </summary>
        Normal = Standard, Vertical = Standard, Horizontal = Standard, Quadruple = Standard, RampBed = Standard, External = Standard
    }

    /// <summary>  Represents the orientations available for the Scanner. </summary>
    [LocalisationAttribute("MotorControl.Localisation.UIStrings")]
    public enum ScannerOrientations
    {
        /// <summary>  The orientation is not known. </summary>
        [TranslatableDescription("UNDEFINED")]
        [Description("Undefined")]
        Undefined,

        /// <summary>  The scanner is floor mounted, scanning above. </summary>
        [TranslatableDescription("FLOOR_MOUNT_SCANNING_ABOVE")]
        [Description("0° (Floor Mount Scanning Above)")]
        ZeroDegreesFloorMount,

        /// <summary>  The scanner is wall mounted, scanning above. </summary>
        [TranslatableDescription("WALL_MOUNT_SCANNING_ABOVE")]
        [Description("90° (Wall Mount Scanning Above)")]
        PlusNinetyDegreesWallMountScanningUp,

        /// <summary>  The scanner is wall mounted, scanning below. </summary>
        [TranslatableDescription("WALL_MOUNT_SCANNING_BELOW")]
        [Description("-90° (Wall Mount Scanning Below)")]
        MinusNinetyDegreesWallMountScanningDown,
            
        /// <summary>  The scanner is ceiling mounted, scanning below. </summary>
        [TranslatableDescription("CEILING_MOUNT_SCANNING_BELOW")]
        [Description("180° (Ceiling Mount Scanning Below)")]
        OneEightyDegreesCeilingMount,

        /// <summary>  The scanner is ceiling mounted at 0° (used by AbsolutePositionMotor.GetVerticalAngleDefaults). </summary>
        [Description("0° (Ceiling Mount)")]
        ZeroDegreesCeillingMount,

        /// <summary> The orientations 004's settings name (a drum scanner's); the upright one is the floor mount. </summary>
        NormalDown, LeftMatrixDown, RightMatrixDown, InvertedDown, NotSet = Undefined, Unknown = Undefined, NormalUp = ZeroDegreesFloorMount
    }

    // Motor connection contexts are special to a particular stepper motor.  They are created in order to connect to a stepper motor.  
    // If the connection is broken then the context is no longer valid and therefore discarded.
    public interface IUnlimitedStepperMotorConnectionContext : IDisposable
    {
        // Indicates if the connection context is valid for the particular motor.
        // A connection context that is not valid must still be disposed and the connection properly terminated (use connection.Dispose() to achieve this).
        bool IsValidFor(IUnlimitedStepperMotor motor);
    }

    /// <summary>  Defines the interface for motor drivers.</summary>
    public interface IUnlimitedStepperMotor
    {
        /// <summary> Tests the connection of the motor control components to the motor.  A typical way this is done is to execute small motions and check the results.  </summary>
        MotorConnectionReport TestConnection();

        // This is the most likely calibration method we will use.  We need the current motor position to be given the context of what on the electro optical scanning
        // mechanism is being pointed at (e.g. the door-stop or post).
        /// <summary> Return the current position of the motor in the connection context. </summary>
        AngleDifference CurrentPosition(IUnlimitedStepperMotorConnectionContext context);

        /// <summary>  Get the minimum possible step motion that the motor can make. </summary>
        AngleDifference AngularResolution { get; }

        /// <summary>  Attempt to connect to the motor. </summary>
        /// <returns>  The connection context for the motor. </returns>
        IUnlimitedStepperMotorConnectionContext CreateConnectionContext();

        void FindHomeForwards(IUnlimitedStepperMotorConnectionContext context);

        bool IsConfigured { get; }

        /// <summary> Maps the current position of the motor as the position the motor should be considered at (e.g. at home). </summary>
        void MapCurrentPosition( IUnlimitedStepperMotorConnectionContext context);

        /// <summary>Moves to the specified position</summary>
        /// <param name="context"> The connection to the motor. </param>
        /// <param name="target_position">The angle position to move to. Note the angle difference of target_position
        /// relative to the markedHome position gives the angle position to move to!</param>
        /// <param name="reset_motion"> Whether to reset the motion, clearing the current position first.</param>
        /// <returns>The motion completed</returns>
        AngleDifference MoveToPosition(IUnlimitedStepperMotorConnectionContext context, AngleDifference target_position, bool reset_motion);

        /// <summary>Moves a specified angular motion</summary>
        ///
        /// <param name="context">The connection to the motor.</param>
        /// <param name="motion"> The motion.</param>
        /// <returns>The motion completed as an angle difference</returns>
        AngleDifference MoveFixedAngle(IUnlimitedStepperMotorConnectionContext context, AngleDifference motion);
    }
}
