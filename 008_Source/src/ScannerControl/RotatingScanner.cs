using System;
using System.Collections.Generic;
using System.Linq;
using PointsLib;
using PointsLib.Monitoring;
using MathsLib;
using MotorControl;
using System.Threading;
using System.Runtime.Serialization;

namespace ScannerControl
{
	/// <summary>
	/// This a a specific type of 3DScanner. This type has a Rotatation motor  and a profile scanner. Profile scanner in this instance is a object implementing IProfileScanner. This is passed in as a constructor paramet.
	/// </summary>
	[DataContract]
	[KnownType ( "getKnownTypes" )]
	[ApplicationDevelopment("Scanner calibration" , "The is an issue with updating the position of the motor detailed in the acquire scan code")]
	public class RotatingScanner : I3DScanner
	{
		#region Fields

		private const string MANUFACTURER = "";
		private const string MODEL = "Rottaing";

		[DataMember ( Name = "Motor" )]
		private IUnlimitedStepperMotor _motor;

		[DataMember ( Name = "Scanner" )]
		private IProfileScanner _profiler;

		[DataMember ( Name = "PointConverter" )]
		private RotatingScannerPointConverter _point_converter;
		
		#endregion
		#region Properties

		/// <summary>
		/// Gets the manufacturer of the scanner.
		/// </summary>
		/// <value>String representation of the name of the manufacturer of the scanner.</value>
		public string Manufacturer { get { return MANUFACTURER; } }

		/// <summary>
		/// Gets the model name of the scanner.
		/// </summary>
		/// <value>String representation of the model name of the scanner.</value>
		public string Model { get { return MODEL; } }

		/// <summary>
		/// Gets a value indicating whether the scanner is configured with the latest settings.
		/// </summary>
		/// <value><c>true</c> if this instance is configured with the latest settings; otherwise, <c>false</c>.</value>
		public bool IsConfigured => _profiler.IsConfigured;

		#endregion
		#region Constructors


		private RotatingScanner ( IUnlimitedStepperMotor motor, IProfileScanner profiler, RotatingScannerPointConverter point_converter )
		{
			if ( motor == null )
			{
				throw new ArgumentNullException ( "motor" );
			}
			if ( profiler == null )
			{
				throw new ArgumentNullException ( "profiler" );
			}
			if ( point_converter == null )
			{
				throw new ArgumentNullException ( "point_converter" );
			}
			_motor = motor;
			_profiler = profiler;
			_point_converter = point_converter;
		}
		#endregion
		#region Methods

		/// <summary>
		/// Creates a I3DScanner from given parameters
		/// </summary>
		/// <param name="motor">StepperMotor used in the system.</param>
		/// <param name="profiler">The ProfileScanner used in the system.</param>
		/// <param name="point_converter">Converter from profiler points to scanner coordinates.</param>
		/// <returns>A RotatingScanner.</returns>
		public static I3DScanner Create ( IUnlimitedStepperMotor motor, IProfileScanner profiler, RotatingScannerPointConverter point_converter )
		{
			return new RotatingScanner ( motor, profiler, point_converter );
		}

		/// <summary>
		/// Acquires a scan from the given attribute parameters.
		/// </summary>
		/// <param name="fov">IDifferentialFieldOfView containing the start position, movement, and step of the high-level scan</param>
		/// <param name="progressUpdate">Pass in a delgate to get asyn progrees updates.. Provides a 0-100% indictation of how much the scan has progressed</param>
		/// <returns>Point cloud based on the high-level attribtues passed in</returns>
		[ApplicationDevelopment ( "Scanner calibration" , "The is an issue with updating the position of the motor when _motor.MapCurrentPosition() is called" )]
		public I3DPointSet<IMonitorable> AcquireScan ( I3DScanContext context, IDifferentialFieldOfView fov, Action<double> progressUpdate, CancellationToken cancellationToken )
		{
			if ( context == null )
			{
				throw new ArgumentNullException ( "context" );
			}
			if ( fov == null )
			{
				throw new ArgumentNullException ( "fov" );
			}
			if ( !context.IsValidFor( this ) )
			{
				throw new ThreeDScannerException ( "Context invalid" );
			}

				RotatingScannerContext cast_context = (RotatingScannerContext)context;

				IEnumerable<AngleDifference> motor_positions = calculateMotorSteps ( fov.Vertical );

				double percentageScalar = 100.0 / motor_positions.Count ();
				int scanPositionCount = 0;

				ProfileFieldOfView profiler_fov = new ProfileFieldOfView ( fov.Horizontal.Start, fov.Horizontal.Move, fov.Horizontal.Increment );

				I3DPointSet<IMonitorable> built_cloud = motor_positions.SelectMany ( mi =>
				{
					//get increment motor positition of blank fov
					AngleDifference current_motor_angle = _motor.MoveToPosition ( cast_context.MotorContext, mi, false );
					progressUpdate?.Invoke ( (++scanPositionCount) * percentageScalar );
					//Perform scan
					return doProfileScan ( cast_context.ProfilerContext, profiler_fov, current_motor_angle );
				} ).AsI3DPointSet<IMonitorable> ();

				_motor.MapCurrentPosition( cast_context.MotorContext);
				return built_cloud;
		}



		private IEnumerable<AngleDifference> calculateMotorSteps ( IProfileFieldOfView fov )
		{
			if ( fov == null )
			{
				throw new ArgumentNullException ( "fov" );
			}
			if ( fov.Increment.InRadians < _motor.AngularResolution.InRadians )
			{
				throw new ArgumentOutOfRangeException ( "Increment" );
			}
			int stepNeeded = (int)Math.Floor ( fov.Move.InRadians / fov.Increment.InRadians ) + 1;

			return Enumerable.Range ( 0, stepNeeded ).Select ( i => fov.Start.InRadians + (i * fov.Increment.InRadians) ).Select(ang=>AngleDifference.CreateFromRadians(ang));
		}

		private IEnumerable<IMonitorable> doProfileScan ( IProfileScanContext context, ProfileFieldOfView fov, AngleDifference current_motor_angle )
		{
			if ( context == null )
			{
				throw new ArgumentNullException ( "context" );
			}
			if ( fov == null )
			{
				throw new ArgumentNullException ( "fov" );
			}

			return _profiler.AcquireScan ( context, fov ).AsParallel ().Select ( pt => _point_converter.ConvertToScannerCoordinates ( pt, current_motor_angle ) );
		}


		public I3DScanContext CreateScanContext ()
		{
			IUnlimitedStepperMotorConnectionContext motor_context = _motor.CreateConnectionContext ();
			_motor.MoveFixedAngle ( motor_context, AngleDifference.CreateFromDegrees(-90) );
			_motor.FindHomeForwards ( motor_context );
			return new RotatingScannerContext ( this, motor_context, _profiler.CreateScanContext () );
		}


		public Tuple<bool, string> TestConnection ()
		{
			var motor_test = _motor.TestConnection ();
			if ( motor_test.IsSucessful )
			{
				return _profiler.TestConnection ();
			}
			return new Tuple<bool, string> ( false, motor_test.FailMessage );
		}
		public IDifferentialFieldOfViewValidator ValidateFov ( IDifferentialFieldOfView fov )
		{
			if ( fov == null )
			{
				throw new ArgumentNullException ( "fov" );
			}
			IProfileFieldOfViewValidator p = _profiler.ValidateFov ( fov.Horizontal );
			return DifferentialFieldOfViewValidator.CreateFromProfiles ( ProfileFiledOfViewValidator.NotLimited (), p );
		}

		public static IEnumerable<Type> getKnownTypes ()
		{
		return GetMotorTypes.GetUnlimitedStepperMotorTypes ().Union ( GetScannerKnownTypes.GetProfileScannerTypes () );
		}


		public void SetHorizontalRangeAndResolution ( double horizontalStartAngle, double horizontalStopAngle, double horizontalResolution )
		{
			_profiler.SetRangeAndResolution ( horizontalStartAngle, horizontalStopAngle, horizontalResolution );
		}

		public bool IsScannerPositionOutOfRange ( I3DScanContext context, out string message )
		{
			message = string.Empty;
			return false;
		}

		public void GoToParkedPosition ( I3DScanContext context )
		{
		}

		public Tuple<bool, string> TestExistingConnection ( I3DScanContext scanContext )
		{
			return new Tuple<bool, string> ( true, "" );
		}

		public void ApplyMotorBrake ( I3DScanContext context )
		{
			throw new NotImplementedException ();
		}

		public void InterruptMovement ( I3DScanContext context )
		{
			throw new NotImplementedException ();
		}
		#endregion

		#region Classes

		/// <summary>
		/// Scan context holding the motor and profiler connections of a rotating scanner.
		/// </summary>
		public class RotatingScannerContext : I3DScanContext, IDisposable
		{
			#region Fields

			private RotatingScanner _scanner;

			private bool disposedValue;

			#endregion Fields

			#region Properties

			public IUnlimitedStepperMotorConnectionContext MotorContext { get; private set; }

			public IProfileScanContext ProfilerContext { get; private set; }

			#endregion Properties

			#region Constructors

			internal RotatingScannerContext ( RotatingScanner scanner, IUnlimitedStepperMotorConnectionContext motor_context, IProfileScanContext profiler_context )
			{
				if ( scanner == null )
				{
					throw new ArgumentNullException ( "scanner" );
				}
				if ( motor_context == null )
				{
					throw new ArgumentNullException ( "motor_context" );
				}
				if ( profiler_context == null )
				{
					throw new ArgumentNullException ( "profiler_context" );
				}
				_scanner = scanner;
				MotorContext = motor_context;
				ProfilerContext = profiler_context;
			}

			#endregion Constructors

			#region Methods

			public bool IsValidFor ( I3DScanner scanner )
			{
				if ( scanner == null )
				{
					throw new ArgumentNullException ( "scanner" );
				}
				if ( ReferenceEquals ( scanner, _scanner ) )
				{
					return true;
				}
				return false;
			}

			protected virtual void Dispose ( bool disposing )
			{
				if ( !disposedValue )
				{
					if ( disposing )
					{
						MotorContext.Dispose ();
						ProfilerContext.Dispose ();
						MotorContext = null;
						ProfilerContext = null;
					}

					disposedValue = true;
				}
			}

			public void Dispose ()
			{
				Dispose ( true );
			}

			#endregion Methods
		}

		#endregion Classes
	}
}
