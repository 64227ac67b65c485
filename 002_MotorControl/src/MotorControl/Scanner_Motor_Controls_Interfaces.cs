using System;
using System.Net;
using MathsLib;

namespace MotorControl
{
    /// <summary>
    /// Each setter returns the builder so calls can be chained before Build.
    /// </summary>
    public interface IMotorBuilder
    {
        IStepperMotorWithLimits Build();
        IMotorBuilder SetOrientation(ScannerOrientations value);
        IMotorBuilder SetScannerMotorMount(ScannerMotorMountings value);
        IMotorBuilder SetParkPositionInDegrees(double value);
        IMotorBuilder SetCleaningPositionInDegrees(double value);
        IMotorBuilder SetLogParentFolder(string value);
        IMotorBuilder SetMotorEndpoint(string ip, ushort port);
        IMotorBuilder SetHostAddress(string value);
    }

    /// <summary>
    /// T is covariant and T1 contravariant, so a builder of a concrete motor from general
    /// parameters can stand in where a more general result or a more specific parameter type is
    /// expected.
    /// </summary>
    internal interface IBuilder<out T, in T1>
    {
        T Build(T1 builder);
    }

    /// <summary>
    /// A null value means not set; the V1 builder rejects any null here with
    /// InvalidOperationException.
    /// </summary>
    public interface IMotorParameters
    {
        IPEndPoint MotorEndpoint { get; }   // Format is an IP, typically static, and its port
        IPAddress HostAddress { get; }      // Format is just an IP, typically Dynamic

        Angle? CleaningPosition { get; }
        Angle? ParkPosition { get; }
        ScannerMotorMountings? MotorMount { get; }
        ScannerOrientations? Orientation { get; }
        string LogParentFolder { get; }
    }

    // Template for both motors available,
    // changes between the two are effected in the implementation
    // The original motor is an absolute position motor.
    // The modbus motor is an incremental position motor, but not a hardware limited motor.
    public interface IStepperMotorWithLimits
    {
        #region External Members

        double ParkedPositionInDegrees { get; } // CA1044:Properties should not be write only (property is write only on derived type) suppressed as all implementations of these interface methods only need get functions as they are inputted by a builder and cannot be adjusted here
        double CleaningPositionInDegrees { get; } // CA1044:Properties should not be write only (property is write only on derived type) suppressed as all implementations of these interface methods only need get functions as they are inputted by a builder and cannot be adjusted here

        MotorConnectionReport TestConnection();

        void GoToParkedPosition(IStepperMotorWithLimitsConnectionContext context);          // CA1062:Validate arguments of public methods suppressed as each instance has a validate context function ValidateMotorContext which includes a null check For later development, the argument null check could be initiated in the base class
        void GoToCleaningPosition(IStepperMotorWithLimitsConnectionContext context);        // CA1062:Validate arguments of public methods suppressed as each instance has a validate context function ValidateMotorContext which includes a null check For later development, the argument null check could be initiated in the base class

        bool IsScannerPositionOutOfRange(IStepperMotorWithLimitsConnectionContext context, out string message);        // CA1062:Validate arguments of public methods suppressed as each instance has a validate context function ValidateMotorContext which includes a null check For later development, the argument null check could be initiated in the base class
        bool IsPositionInRange(Angle position);

        #endregion External Members

        #region IStepperMotorWithLimits Members

        // CA1062:Validate arguments of public methods field suppressed as each instance has a validate context function ValidateMotorContext which includes a null check For later development, the argument null check could be initiated in the base class

        // Just get the position now. Position could change while application is running so the position
        //  needs to be calculated over and over for use when needed
        Angle CurrentPosition(IStepperMotorWithLimitsConnectionContext context);            //  MethodSpecific

        /// <summary>
        /// V1 compares against a live reading using an open interval of ±0.05° by default.
        /// </summary>
        bool IsPositionWithinTolerance(IStepperMotorWithLimitsConnectionContext context, double targetAngleInDegrees);

        AngleDifference AngularResolution { get; }

        /// <summary>
        /// V1 opens a new controller connection for each context; disposing the context closes it.
        /// </summary>
        IStepperMotorWithLimitsConnectionContext CreateConnectionContext();
        void FindHomeForwards(IStepperMotorWithLimitsConnectionContext context, AngleDifference max_motion);
        /// <summary>
        /// V1 returns the position read back after the move, which can differ from the target.
        /// </summary>
        Angle MoveToPosition(IStepperMotorWithLimitsConnectionContext context, Angle target_position);      //  MethodSpecific

        void PerformScanFinishedActions(IStepperMotorWithLimitsConnectionContext context);
        void ApplyBrake(IStepperMotorWithLimitsConnectionContext context);

        Angle ForwardLimit { get; }
        Angle BackwardLimit { get; }
        double AngleAtZero { get; }
        double ShiftMotorAngleToGUIAngle(double angleFromGUI);
        double ShiftGUIAngleToMotorAngle(double motorAngle);

        void InterruptMovement(IStepperMotorWithLimitsConnectionContext context);
        #endregion IStepperMotorWithLimits Members
    }

    //This interface is a type marker to distinguish a valid connection object
    public interface IStepperMotorWithLimitsConnectionContext : IDisposable
    {
        /// <summary>
        /// V1 contexts only accept the exact motor instance that created them, compared by
        /// reference.
        /// </summary>
        bool IsValidFor(IStepperMotorWithLimits motor);
    }
}
