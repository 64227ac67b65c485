using System;
using MathsLib;
using MotorControl.Localisation;

namespace MotorControl
{
	public abstract class AbsolutePositionMotor
	{
		#region FIELDS

		#region PROTECTED FIELDS

		protected double m_ParkedPositionInDegrees;

		protected double m_CleaningPositionInDegrees;
		protected double m_MotorAngleFromGUIAngle;

		#endregion PROTECTED FIELDS

		#region PRIVATE FIELDS

		/// <summary>
		/// Defines the angle read when the motor is at the zero (home) position (defined by a hard wired home switch).
		/// Value set at construction in class constructors.
		/// This is an (bizzare) edge case, if the motor is parked in the same position each time it could be used as an index,
		/// But this is not the case. There when the scanners and scanner rings are turned where ever they end up is their 'zero' and not a 
		/// fixed angle. The angle read when the ring is turned 180 degrees will be one of two possible angles -180 or +180 degrees, and this is
		/// used to align the scajnner for scanning - never clean exactly the same angle twice.
		/// </summary>
		protected double m_AngleReadAtZeroPosition = -20.0;

		/// <summary>
		/// The motor resolution 0.01(PRD), used to determine angle of motion requested. Value set at construction in class constructors.
		/// </summary>
		protected double m_AngularResolution = 1.0;

		/// <summary>
		/// The Negative Hardware Limit Value for the Scanener Rotation motor. Value set at construction in class constructors.
		/// </summary>
		protected double m_NegativeLimit = -165.0;

		/// <summary>
		/// The Positive Hardware Limit Value for the Scanener Rotation motor. Value set at construction in class constructors.
		/// </summary>
		protected double m_PositiveLimit = 165.0;

		/// <summary>
		/// Detemrines rotation of scanner ring relative to scanner mounting orientation and motor mounting orientation.
		/// Set jointly with m_AngleReadAtZeroPosition
		/// </summary>
		protected int m_RotationDirection = 1;

		#endregion PRIVATE FIELDS

		#endregion FIELDS

		#region METHODS

		#region CONSTRUCTION

		protected AbsolutePositionMotor(ScannerOrientations orientation,
				ScannerMotorMountings motorMountDirection,
			double parkPositionGUIDegrees,
			double cleaningPositionGUIDegrees)
		{
			CalculateParametersFromOrientation(orientation,
				motorMountDirection,
				parkPositionGUIDegrees,
				cleaningPositionGUIDegrees,
				out m_AngleReadAtZeroPosition,
				out m_RotationDirection,
				out m_MotorAngleFromGUIAngle,
				out m_ParkedPositionInDegrees,
				out m_CleaningPositionInDegrees,
				out m_NegativeLimit,
				out m_PositiveLimit);
		}

		protected AbsolutePositionMotor(Options options)
		{
			CalculateParametersFromOrientation(options.Orientation,
				options.MotorMountDirection,
				options.ParkPosition.InDegrees,
				options.CleaningPosition.InDegrees,
				out m_AngleReadAtZeroPosition,
				out m_RotationDirection,
				out m_MotorAngleFromGUIAngle,
				out m_ParkedPositionInDegrees,
				out m_CleaningPositionInDegrees,
				out m_NegativeLimit,
				out m_PositiveLimit);
		}

		#endregion CONSTRUCTION

		#region OPERATION

		/// <summary>
		/// This enables us to determine whether data read from the scanner requires reversal before use.
		/// Since the scanners are different for IOC missions yet they are inverted and mounted as precursors.
		/// This :)
		/// 1. allows the same read data functionality to be reused
		/// 2. though hacked, this is much easier to read than the alternatives and allows the pragmatic use of duplicated code
		/// </summary>
		/// <param name="orientation">Determines whether the data is to be reveresed or not based on scanner orientation at check time</param>
		/// <returns></returns>
		public static bool ReverseData(ScannerOrientations orientation)
		{
			return orientation == ScannerOrientations.PlusNinetyDegreesWallMountScanningUp
				|| orientation == ScannerOrientations.OneEightyDegreesCeilingMount;
		}

		/// <summary>
		/// The angle scale in the gui is dependant on the scanner orientation. When the scanner is mounted
		/// at 0 degrees (floor mounted) we want it to be 0 degrees in the GUI.
		/// </summary>
		/// <param name="orientation">Determines the maximum and minimum angle of operation of the motor.</param>
		/// <param name="motorMountDirection">Determines the offset of the angles for the gui to reflect the angles of operation</param>
		/// <param name="minimumVerticalAngle">The gui angle at the -ve limit of motion</param>
		/// <param name="maximumVerticalAngle">The gui angle at the +ve limit of motion</param>
		/// <returns></returns>
		public static bool CalculateGUIVerticalAngleLimits(ScannerOrientations orientation,
			ScannerMotorMountings motorMountDirection,
			out double minimumVerticalAngle,
			out double maximumVerticalAngle)
		{
			minimumVerticalAngle = 0.0;
			maximumVerticalAngle = 0.0;
			if (orientation == ScannerOrientations.Undefined) { return false; }
			double angleAtZeroPosition;
			int rotationDirection;
			double motorAngleFromGUIAngle;
			double dummy1, dummy2;
			double negativeLimit, positiveLimit;
			CalculateParametersFromOrientation(orientation,
				motorMountDirection,
				0,
				0,
				out angleAtZeroPosition,
				out rotationDirection,
				out motorAngleFromGUIAngle,
				out dummy1,
				out dummy2,
				out negativeLimit,
				out positiveLimit
				);
			minimumVerticalAngle = (ShiftMotorAngleToGUIAngle(negativeLimit, motorAngleFromGUIAngle));
			maximumVerticalAngle = (ShiftMotorAngleToGUIAngle(positiveLimit, motorAngleFromGUIAngle));
			return true;
		}

		/// <summary>
		/// The angle scale in the gui is dependant on the scanner orientation. When the scanner is mounted
		/// at 0 degrees (floor mounted) we want it to be 0 degrees in the GUI.
		/// </summary>
		/// <param name="orientation">Determines the maximum and minimum angle of operation of the motor.</param>
		/// <param name="motorMountDirection">Determines the offset of the angles for the gui to reflect the angles of operation</param>
		/// <param name="startVerticalAngle">The default gui angle at the start of the orientation</param>
		/// <param name="stopVerticalAngle">The default angle at the end of the orientation</param>
		/// <returns></returns>
		public static bool GetVerticalAngleDefaults(ScannerOrientations orientation,
			ScannerMotorMountings motorMountDirection,
			out double startVerticalAngle,
			out double stopVerticalAngle)
		{
			startVerticalAngle = 0.0;
			stopVerticalAngle = 0.0;
			if (orientation == ScannerOrientations.Undefined) { return false; }
			if (motorMountDirection == ScannerMotorMountings.ReversedIOCSpecial)
			{
				switch (orientation)
				{
				case ScannerOrientations.ZeroDegreesFloorMount:
					startVerticalAngle = -130.0;
					stopVerticalAngle = 50.0;
					break;
				case ScannerOrientations.PlusNinetyDegreesWallMountScanningUp:
					startVerticalAngle = -40.0;
					stopVerticalAngle = 140.0;
					break;
				case ScannerOrientations.OneEightyDegreesCeilingMount:
					startVerticalAngle = 130.0;
					stopVerticalAngle = 310.0;
					break;
				case ScannerOrientations.ZeroDegreesCeillingMount:
					break;
				case ScannerOrientations.MinusNinetyDegreesWallMountScanningDown:
					startVerticalAngle = 40.0;
					stopVerticalAngle = 220.0;
					break;
				}
			}
			else
			{
				switch (orientation)
				{
				case ScannerOrientations.ZeroDegreesFloorMount:
				case ScannerOrientations.ZeroDegreesCeillingMount:
					startVerticalAngle = -40.0;
					stopVerticalAngle = 120.0;
					break;
				case ScannerOrientations.PlusNinetyDegreesWallMountScanningUp:
				case ScannerOrientations.MinusNinetyDegreesWallMountScanningDown:
				case ScannerOrientations.OneEightyDegreesCeilingMount:
					startVerticalAngle = 90.0;
					stopVerticalAngle = 230.0;
					break;
				}
			}
			return true;
		}

		public double ShiftGUIAngleToMotorAngle(double angleFromGUI)
		{
			return ShiftGUIAngleToMotorAngle(angleFromGUI, m_MotorAngleFromGUIAngle);
		}

		public double ShiftMotorAngleToGUIAngle(double motorAngle)
		{
			return ShiftMotorAngleToGUIAngle(motorAngle, m_MotorAngleFromGUIAngle);
		}

		private static double ShiftMotorAngleToGUIAngle(double motorAngle, double shift)
		{
			return (motorAngle + shift);
		}

		private static double ShiftGUIAngleToMotorAngle(double angleFromGUI, double shift)
		{
			return (angleFromGUI - shift);
		}

		private static void CalculateParametersFromOrientation(ScannerOrientations orientation,
			ScannerMotorMountings motorMountDirection,
			double parkPositionInGUIDegrees,
			double cleaningPositionInGUIDegrees,
			out double angleAtZero,
			out int rotationDirection,
			out double motorAngleFromGUIAngle,
			out double parkedPositionInDegrees,
			out double cleaningPositionInDegrees,
			out double negativeLimit,
			out double positiveLimit)
		{
			rotationDirection = -1;
			negativeLimit = -170.0f;
			positiveLimit = 165.0f;
			angleAtZero = -20.0f;
			double dependantOrientationAngleFromZero = 0;
			switch (orientation)
			{
			case ScannerOrientations.ZeroDegreesFloorMount:
				//(-)0, limits -130 - 160
				rotationDirection = -1;
				negativeLimit = -130.0f;
				positiveLimit = 160.0f;
				break;

			case ScannerOrientations.PlusNinetyDegreesWallMountScanningUp:
				//(-)(+)90, limits -160 - 130
				rotationDirection = 1;
				dependantOrientationAngleFromZero = 90.0f;

				negativeLimit = -160.0f;
				positiveLimit = 130.0f;
				break;

			case ScannerOrientations.OneEightyDegreesCeilingMount:
				//(+)(+)180, limits -160 - 130
				rotationDirection = 1;
				dependantOrientationAngleFromZero = 180.0f;
				negativeLimit = -160.0f;
				positiveLimit = 130.0f;
				break;

			case ScannerOrientations.MinusNinetyDegreesWallMountScanningDown:
				//(+)(-)-90, limits -130 - 160
				rotationDirection = -1;
				dependantOrientationAngleFromZero = -90.0f;
				negativeLimit = -130.0f;
				positiveLimit = 160.0f;
				break;
			}

			if (motorMountDirection == ScannerMotorMountings.ReversedIOCSpecial)
			{
				//reverse motor direction and adjust sense
				rotationDirection *= -1;
				angleAtZero = -30;
				motorAngleFromGUIAngle = ((angleAtZero - dependantOrientationAngleFromZero) * rotationDirection);
			}
			else
			{
				motorAngleFromGUIAngle = ((dependantOrientationAngleFromZero + angleAtZero) * rotationDirection);
			}
			parkedPositionInDegrees = ShiftGUIAngleToMotorAngle(parkPositionInGUIDegrees, motorAngleFromGUIAngle);
			cleaningPositionInDegrees = ShiftGUIAngleToMotorAngle(cleaningPositionInGUIDegrees, motorAngleFromGUIAngle);
		}

		#region ANGLE CHECKING 

		public bool IsScannerPositionOutOfRange(IStepperMotorWithLimitsConnectionContext context, out string message)
		{
			message = "";
			var position = CurrentPosition(context);
			if (!IsPositionInRange(position))
			{
				message += (MessageStrings.THE_MOTOR_IS_OUTSIDE_OF_THE_PERMITTED_RANGE);
				if (position < BackwardLimit)
				{
					message += (MessageStrings.DO_YOU_WANT_TO_DRIVE_IN_THE_POSITIVE_FORWARD_DIRECTION_TO_THE_PARKED_POSITION);
				}
				else
				{
					message += MessageStrings.DO_YOU_WANT_TO_DRIVE_IN_THE_NEGATIVE_BACKWARD_DIRECTION_TO_THE_PARKED_POSITION;
				}
				return true;
			}
			return false;
		}

		public bool IsPositionInRange(Angle position)
		{
			string dummy;
			return IsRequiredPositionInRange(position, out dummy);
		}

		protected bool IsRequiredPositionInRange(Angle requiredPosition, out string errorMessage)
		{
			errorMessage = "";
			if (Math.Round(requiredPosition.InDegrees, 0) < Math.Round(BackwardLimit.InDegrees, 0) ||
				Math.Round(requiredPosition.InDegrees, 0) > Math.Round(ForwardLimit.InDegrees, 0))
			{
				errorMessage = ErrorStrings.THE_TARGET_POSITION_LIES_OUTSIDE_THE_PERMITTED_RANGE;
				return false;
			}
			return true;
		}

		protected bool IsRequiredPositionInRange(double requiredPosition, out string errorMessage)
		{
			return IsRequiredPositionInRange(Angle.CreateFromDegrees(requiredPosition), out errorMessage);
		}

		#endregion // ANGLE CHECKING

		#region PROPERTIES

		/// <summary>
		/// The position of the scanner ring (rotation axis) control rod. This is not the 'business end'
		/// of the scanner. Dependant upon the scanner motor, whether it is an incremental or absolute positiopn
		/// EPOS motor and so on, the current position has to be read from different sources.
		/// </summary>
		/// <param name="context">A defining 'context' for the motor using the Command pattern.</param>
		/// <returns>The position of the axis.</returns>
		public abstract Angle CurrentPosition(IStepperMotorWithLimitsConnectionContext context);

		/// <summary>
		/// The absolute angular resolution of a step.
		/// </summary>
		public AngleDifference AngularResolution
		{
			get { return AngleDifference.CreateFromRadians(m_AngularResolution); }
		}

		public Angle BackwardLimit
		{
			get { return Angle.CreateFromDegrees(m_NegativeLimit); }
		}

		public Angle ForwardLimit
		{
			get { return Angle.CreateFromDegrees(m_PositiveLimit); }
		}

		public double AngleAtZero
		{
			get { return m_AngleReadAtZeroPosition; }
		}

		#endregion // PROPERTIES

		#endregion

		#endregion METHODS

		public class Options
		{
			public ScannerOrientations Orientation { get; set; } = ScannerOrientations.ZeroDegreesFloorMount;

			public ScannerMotorMountings MotorMountDirection { get; set; } = ScannerMotorMountings.Standard;

			public Angle ParkPosition { get; set; } = Angle.Zero;

			public Angle CleaningPosition { get; set; } = Angle.Zero;
		}
	}
}
