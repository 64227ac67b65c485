/*
 * Moves a limited stepper motor through a list of vertical angles while a profile scanner takes a
 * scan at each one, giving a 3D scanner. Callers first get a context from CreateScanContext, which
 * opens a motor connection, homes the motor and opens a profiler scan context. AcquireScan then
 * accepts only that same context, checked by reference, and passes its motor and profiler parts to
 * each step. Vertical field-of-view limits come from the motor, and horizontal ones come from the
 * profiler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PointsLib;
using PointsLib.Monitoring;
using MathsLib;
using MotorControl;
using System.Threading;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace ScannerControl
{
	/// <summary>
	/// Implementation of I3DScanner for a nodding scanner
	/// </summary>
	[DataContract]
	[KnownType ( "getKnownTypes" )]
	[ Obsolete ( "Scanner should not be used until issue with the nodding scanner mathematics is fixed.  This stype of scanner is also no longer in use" ,
				 false )]
	public class NoddingScanner : I3DScanner
	{
		#region Fields

		private const string MANUFACTURER = "SICK";
		private const string MODEL = "Nodding";

		/// <summary>
		/// Motor and profiler are held as interfaces, so the data contract serializer finds their
		/// concrete types through getKnownTypes; the Name values are the serialized element names,
		/// and renaming them stops earlier serialized data from loading.
		/// </summary>
		[DataMember ( Name = "Motor" )]
		private IStepperMotorWithLimits _motor;

		[DataMember ( Name = "Scanner" )]
		private IProfileScanner _profiler;

		[DataMember ( Name = "ROffset" )]
		private double _r_offset;

		[DataMember ( Name = "ThetaOffset" )]
		private double _theta_offset;

		private bool _is_disposed;
		#endregion


		#region Properties

		/// <summary>
		/// Gets a value indicating whether the scanner is configured with the latest settings.
		/// </summary>
		/// <value><c>true</c> if this instance is configured with the latest settings; otherwise, <c>false</c>.</value>
		public bool IsConfigured =>  _profiler.IsConfigured;
		public string Manufacturer => MANUFACTURER;

		public string Model => MODEL;
		#endregion

		#region Constructors
		public NoddingScanner ( IStepperMotorWithLimits motor, IProfileScanner profiler, double profile_laser_x_offset, double profile_laser_z_offset )
		{
			if ( motor == null )
			{
				throw new ArgumentNullException ( "motor" );
			}
			if ( profiler == null )
			{
				throw new ArgumentNullException ( "profiler" );
			}
			_motor = motor;
			_profiler = profiler;
			// Radius of the laser offset: x 3 and z 4 give 5.
			_r_offset = Math.Sqrt ( profile_laser_x_offset * profile_laser_x_offset + profile_laser_z_offset * profile_laser_z_offset );
			// With x 3 and z 4 this is π/2 + atan(4/3), about 2.498 radians; an x of zero gives 0
			// instead of dividing by zero.
			_theta_offset = profile_laser_x_offset == 0.0 ? 0.0 : 0.5 * Math.PI + Math.Atan ( profile_laser_z_offset / profile_laser_x_offset );
		}
		#endregion
		#region Methods

		/// <summary>
		/// Each call opens new motor and profiler connections and homes the motor, so it moves
		/// hardware; the returned context is disposable and holds both connections.
		/// </summary>
		public I3DScanContext CreateScanContext ()
		{
			if ( _is_disposed )
			{
				throw new ObjectDisposedException ( "Scanner has been disposed" );
			}
			NoddingScannerContextBulider bulider = new NoddingScannerContextBulider ( this );
			return bulider.BulidSync ();
		}

		/// <summary>
		/// Explicit interface implementation, so it can only be called through an I3DScanner
		/// reference; the profiler checks the horizontal part, the motor's backward and forward
		/// limits check the vertical part, and both results are combined.
		/// </summary>
		IDifferentialFieldOfViewValidator I3DScanner.ValidateFov ( IDifferentialFieldOfView fov )
		{
			if ( fov == null )
			{
				throw new ArgumentNullException ( "fov" );
			}

			IProfileFieldOfViewValidator horizontal = _profiler.ValidateFov ( fov.Horizontal );
			return DifferentialFieldOfViewValidator.CreateFromProfiles ( ProfileFiledOfViewValidator.AngleLimited ( _motor.BackwardLimit,_motor.ForwardLimit,fov.Vertical), horizontal);
		}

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
			// Rejects contexts built by another scanner instance, because the cast below assumes
			// this class created the context.
			if ( !context.IsValidFor( this ) )
			{
				throw new ThreeDScannerException ( "Context invalid" );
			}
			NoddingScannerContext cast_context = (NoddingScannerContext)context;

			IEnumerable<double> motor_positions = calculateMotorSteps ( fov.Vertical.Start, fov.Vertical.Move, fov.Vertical.Increment );

			ProfileFieldOfView profiler_fov = new ProfileFieldOfView ( fov.Horizontal.Start, fov.Horizontal.Move, fov.Horizontal.Increment );

			// With 5 positions this is 20, so progress reads 20, 40 and so on up to 100; each
			// value is reported after the move and before that position's profile.
			double percentageScalar = 100.0 / motor_positions.Count ();
			int scanPositionCount = 0;

			// Moves and profiles run while SelectMany is enumerated, one motor position at a time,
			// and each profile receives the angle it was taken at.
			return motor_positions.SelectMany ( mi =>
			{
				_motor.MoveToPosition ( cast_context.MotorContext, (Angle)mi );
				progressUpdate?.Invoke ( (++scanPositionCount) * percentageScalar );
				return doProfileScan ( cast_context.ProfilerContext, profiler_fov, (Angle)mi );
			} ).AsI3DPointSet<IMonitorable> ();
		}


		/// <summary>
		/// Builds evenly spaced angles: a move of 10° with an increment of 2° gives floor(5) + 1 =
		/// 6 angles, from start to start + 10°. An increment finer than the motor's resolution
		/// throws, and so does any angle beyond the motor limits, before the motor moves.
		/// </summary>
		protected virtual IEnumerable<double> calculateMotorSteps ( Angle start_angle, AngleDifference move, AngleDifference increment )
		{
			if ( increment.InRadians < _motor.AngularResolution.InRadians )
			{
				throw new ArgumentOutOfRangeException ( "increment" );
			}
			int steps_needed = (int)Math.Floor ( move.InRadians / increment.InRadians ) + 1;

			IEnumerable<double> steps = Enumerable.Range ( 0, steps_needed ).Select ( i => (double)start_angle + (i * increment.InRadians) );
			if ( steps.Any ( p => p < _motor.BackwardLimit || p > _motor.ForwardLimit ) )
			{
				throw new InvalidOperationException ( "Set vaule(s) out of range of motor motion" );
			}
			return steps;
		}

		private IEnumerable<IMonitorable> doProfileScan ( IProfileScanContext context, ProfileFieldOfView fov, Angle current_motor_angle )
		{
			throw new NotImplementedException ( "This code need to be check as it bare no resmblemce ot he rotating scanner" );
		}


		/// <summary>
		/// The motor is tested first; if it fails, the profiler is not tried and the motor's fail
		/// message is returned, otherwise the profiler's result is returned unchanged.
		/// </summary>
		public Tuple<bool, string> TestConnection ()
		{
			var motor_test = _motor.TestConnection ();
			if ( motor_test.IsSucessful )
			{
				return _profiler.TestConnection ();
			}
			return new Tuple<bool, string> ( false, motor_test.FailMessage );
		}

		/// <summary>
		/// The KnownType attribute names this method, so the data contract serializer calls it to
		/// learn the concrete motor and profiler types; renaming it breaks serialization. Union
		/// drops duplicate types.
		/// </summary>
		public static IEnumerable<Type> getKnownTypes ()
		{
			return GetMotorTypes.GetStepperMotorWithLimitTypes().Union( GetScannerKnownTypes.GetProfileScannerTypes());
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
			throw new NotImplementedException ();
		}

		public Tuple<bool, string> TestExistingConnection ( I3DScanContext scanContext )
		{
			throw new NotImplementedException ();
		}

		public void ApplyMotorBrake ( I3DScanContext context )
		{
			throw new NotImplementedException ();
		}

		public void InterruptMovement ( I3DScanContext context )
		{
			throw new NotImplementedException ();
		}
		#endregion Methods

		#region Private Classes
		private class NoddingScannerContextBulider
		{
			#region Constructors

			public NoddingScannerContextBulider ( NoddingScanner scanner )
			{
				if ( scanner == null )
				{
					throw new ArgumentNullException ( "scanner" );
				}
				_scanner = scanner;
			}

			#endregion Constructors

			#region Methods

			/// <summary>
			/// Order matters: the motor connection is opened and homed forwards with a 210°
			/// AngleDifference before the profiler context is created.
			/// </summary>
			public I3DScanContext BulidSync ()
			{
				IStepperMotorWithLimitsConnectionContext motor_context = _scanner._motor.CreateConnectionContext ();
				_scanner._motor.FindHomeForwards ( motor_context, AngleDifference.CreateFromDegrees ( 210.0 ) );
				IProfileScanContext profiler_context = _scanner._profiler.CreateScanContext ();
				return new NoddingScannerContext ( _scanner, motor_context, profiler_context );
			}

			public I3DScanContext CreateParallel ()
			{
				Task<IStepperMotorWithLimitsConnectionContext> motor_task = new Task<IStepperMotorWithLimitsConnectionContext> ( () =>
				  {
					  IStepperMotorWithLimitsConnectionContext motor_context = _scanner._motor.CreateConnectionContext ();
					  _scanner._motor.FindHomeForwards ( motor_context, AngleDifference.CreateFromDegrees ( 210.0 ) );
					  return motor_context;
				  } );

				Task<IProfileScanContext> profile_task = new Task<IProfileScanContext> ( () => _scanner._profiler.CreateScanContext () );

				new Task[] { motor_task, profile_task }.AsParallel ().ForAll ( tsk => tsk.Start () );

				return new NoddingScannerContext ( _scanner, motor_task.Result, profile_task.Result );
			}

			#endregion Methods

			#region Fields

			private NoddingScanner _scanner;

			#endregion Fields
		}

		private class NoddingScannerContext : I3DScanContext, IDisposable
		{
			#region Constructors

			internal NoddingScannerContext ( NoddingScanner scanner, IStepperMotorWithLimitsConnectionContext motor_context, IProfileScanContext profiler_context )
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
				this._scanner = scanner;
				MotorContext = motor_context;
				ProfilerContext = profiler_context;
			}

			#endregion Constructors

			#region Properties

			internal IStepperMotorWithLimitsConnectionContext MotorContext { get; private set; }

			internal IProfileScanContext ProfilerContext { get; private set; }

			#endregion Properties

			#region Methods

			/// <summary>
			/// Uses reference equality, so a context is valid only for the exact instance that
			/// built it, not for an equal or deserialized copy.
			/// </summary>
			public bool IsValidFor ( I3DScanner scanner )
			{
				if ( ReferenceEquals ( scanner, this._scanner ) )
				{
					return true;
				}
				return false;
			}

			#endregion Methods

			#region Other

			#region IDisposable Support

			private NoddingScanner _scanner;

			private bool disposedValue = false; // To detect redundant calls

			/// <summary>
			/// Runs its body once, because disposedValue makes later calls no-ops; the motor
			/// context is disposed before the profiler context, and both properties read null
			/// afterwards.
			/// </summary>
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
			#endregion

			#endregion Other
		}
		#endregion

	}
}
