/*
 * Drives a 3D scan by stepping a motor through a series of vertical angles and taking one 2D
 * profile from the profiler at each angle. Each profile point is then converted to 3D using the
 * angle the motor reached. A scan context bundles one motor connection and one profiler
 * connection, and it is tied to the scanner instance that created it. The acquire method and the
 * motor-command methods check that tie before casting. Vertical angles arrive in GUI degrees and
 * are shifted into motor angles to build the position list, and each reported motor angle is
 * shifted back before conversion. Callers create a context, use it for acquisitions and commands,
 * and then dispose it.
 */
using MathsLib;
using MotorControl;
using PointsLib;
using PointsLib.Monitoring;
using ScannerControl.Localisation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ScannerControl
{
	public class AbsoluteAngleScanner : I3DScanner
	{
		public class AbsoluteAngleScannerContext : I3DScanContext, IDisposable
		{
			/// <summary>
			/// This is the scanner that created the context, and IsValidFor compares against it by
			/// reference.
			/// </summary>
			private AbsoluteAngleScanner m_Scanner;

			public IStepperMotorWithLimitsConnectionContext MotorContext { get; private set; }

			public IProfileScanContext ProfilerContext { get; private set; }

			private bool m_DisposedValue;

			public bool IsValidFor(I3DScanner scanner)
			{
				if (scanner == null) throw new ArgumentNullException("scanner");
				// Reference equality means a context from another instance is rejected, even one
				// of the same type.
				if (object.ReferenceEquals(scanner, m_Scanner)) return true;
				return false;
			}

			internal AbsoluteAngleScannerContext(AbsoluteAngleScanner scanner, IStepperMotorWithLimitsConnectionContext motorContext, IProfileScanContext profilerContext)
			{
				if (scanner == null) throw new ArgumentNullException("scanner");
				if (motorContext == null) throw new ArgumentNullException("motorContext");
				if (profilerContext == null) throw new ArgumentNullException("profilerContext");

				m_Scanner = scanner;
				MotorContext = motorContext;
				ProfilerContext = profilerContext;
			}

			/// <summary>
			/// Disposes the motor connection first, then the profiler connection, and nulls both.
			/// After the first call, m_DisposedValue makes any later call do nothing. Because
			/// MotorContext is null after disposal, InterruptMovement checks for that case.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
				if (!m_DisposedValue)
				{
					if (disposing)
					{
						MotorContext.Dispose();
						ProfilerContext.Dispose();
						MotorContext = null;
						ProfilerContext = null;
					}
					m_DisposedValue = true;
				}
			}

			public void Dispose()
			{
				this.Dispose(true);
			}
		}

		/// <summary>
		/// These are protected so that SR50Scanner can reuse the same converter, motor and profiler
		/// to build its own point type.
		/// </summary>
		protected AbsoluteAnglePointConverter m_PointConverter;

		protected IStepperMotorWithLimits m_Motor;

		protected IProfileScanner m_Profiler;

		/// <summary>
		/// The motor limits are converted to GUI degrees, the same space in which the vertical
		/// field of view is given.
		/// </summary>
		public double MinimumVerticalAngleInGUIDegrees
		{
			get { return m_Motor.ShiftMotorAngleToGUIAngle(m_Motor.BackwardLimit.InDegrees); }
		}

		public double MaximumVerticalAngleInGUIDegrees
		{
			get { return m_Motor.ShiftMotorAngleToGUIAngle(m_Motor.ForwardLimit.InDegrees); }
		}

		public bool IsConfigured
		{
			get { return m_Profiler.IsConfigured; }
		}

		public string Manufacturer
		{
			get { return "SICK"; }
		}

		public string Model
		{
			get { return "Absolute Angle"; }
		}
	
		/// <summary>
		/// Builds the motor from the mounting, position and network settings. The profiler is
		/// created with a data-reversal flag derived from the orientation.
		/// </summary>
		public AbsoluteAngleScanner(ScannerOrientations orientation, MotorTypes motorType, ScannerMotorMountings scannerMotorMount,
			double parkPositionInGUIDegrees, double cleaningPositionInGUIDegrees,
            AbsoluteAngleScannerNetworkSettings networkSettings, string logFolderParent)
		{
			m_PointConverter = new AbsoluteAnglePointConverter();

            IMotorBuilder builder = Motor.CreateBuilder(motorType);
            m_Motor = builder.SetOrientation(orientation).SetScannerMotorMount(scannerMotorMount)
                             .SetParkPositionInDegrees(parkPositionInGUIDegrees)
                             .SetCleaningPositionInDegrees(cleaningPositionInGUIDegrees)
                             .SetLogParentFolder(logFolderParent)
                             .SetMotorEndpoint(networkSettings.MotorIP, networkSettings.MotorPort)
                             .SetHostAddress(networkSettings.HostIP)
                             .Build();

			bool reverseData = AbsolutePositionMotor.ReverseData(orientation);
			m_Profiler = new ScannerControl.SICK.LMS.SickLMS500(reverseData, networkSettings.ScannerIP, networkSettings.ScannerPort);
		}

		public I3DPointSet<IMonitorable> AcquireScan(I3DScanContext context, IDifferentialFieldOfView fieldOfView, Action<double> progressUpdate, CancellationToken cancellationToken)
		{
			if (context == null) throw new ArgumentNullException("context");
			if (fieldOfView == null) throw new ArgumentNullException("fieldOfView");
			// The context must come from this instance's CreateScanContext, and this check runs
			// before the cast below.
			if (!context.IsValidFor(this)) throw new ThreeDScannerException("Context invalid");

			AbsoluteAngleScannerContext absoluteContext = (AbsoluteAngleScannerContext)context;

			// Only the vertical start is shifted from GUI degrees to a motor angle; the move and
			// increment are differences and are passed unchanged.
			Angle gui_vertical_start_angle_transaltion = Angle.CreateFromDegrees(m_Motor.ShiftGUIAngleToMotorAngle(fieldOfView.Vertical.Start.InDegrees));

			IEnumerable<Angle> motorPositions = CalculateMotorPositions(
				gui_vertical_start_angle_transaltion, fieldOfView.Vertical.Move, fieldOfView.Vertical.Increment);

			ProfileFieldOfView scanFOV = new ProfileFieldOfView(fieldOfView.Horizontal.Start,
				fieldOfView.Horizontal.Move, fieldOfView.Horizontal.Increment);

			// For ordinary inputs CalculateMotorPositions lists at least one position, so the
			// divisor is nonzero. With 4 positions each step adds 25, giving progress values of
			// 25, 50, 75 and 100.
			int numberOfScans = motorPositions.Count();
			double increment = 100.0 / numberOfScans;

			int percentCompleted = 0;

			List<IEnumerable<IMonitorable>> result = new List<IEnumerable<IMonitorable>>(numberOfScans);
			foreach (Angle motorPosition in motorPositions)
			{
				// Cancellation is checked before each move and again after it, so a cancelled scan
				// stops with the profiles taken so far.
				if (cancellationToken.IsCancellationRequested) break;

				// The angle the motor reports reaching, not the requested one, is shifted back to
				// GUI degrees and used to place this profile's points in 3D.
				Angle scanner_angle = m_Motor.MoveToPosition(absoluteContext.MotorContext, motorPosition);
				Angle new_scanner_angle = Angle.CreateFromDegrees(m_Motor.ShiftMotorAngleToGUIAngle(scanner_angle.InDegrees));

				if (progressUpdate != null)
				{
					// Progress is reported after the move and before the profile is taken.
					progressUpdate.Invoke(++percentCompleted * increment);
				}

				if (cancellationToken.IsCancellationRequested) break;

				if (context == null) break;

				result.Add(DoProfileScan(absoluteContext.ProfilerContext, scanFOV, new_scanner_angle));
			}

			// Profiles are flattened in the order the motor visited them, and a partial set is
			// still returned after cancellation.
			I3DPointSet<IMonitorable> pointSet = result.SelectMany(d => d).AsI3DPointSet();

            // The scan-finished motor actions run only when the scan was not cancelled.
            if (!cancellationToken.IsCancellationRequested)
            {
                m_Motor.PerformScanFinishedActions(absoluteContext.MotorContext);
            }

			return pointSet;
		}

		/// <summary>
		/// Lists the motor angles start + i × increment for i counting from 0, giving floor(|move|
		/// / |increment|) + 1 lines; the increment's sign sets the direction. For example, start
		/// 10°, move 20° and increment 5° give 10, 15, 20, 25 and 30. A move of 22° still gives
		/// five lines, ending at 30. A zero increment gives only the start angle.
		/// </summary>
		protected IEnumerable<Angle> CalculateMotorPositions(Angle startAngle, AngleDifference movementRange, AngleDifference increment)
		{
			if (increment.InRadians != 0)
			{
                // A nonzero increment finer than the motor's angular resolution throws.
                if (Math.Abs(increment.InRadians) < m_Motor.AngularResolution.InRadians)
				{
					throw new ArgumentOutOfRangeException("increment");
				}
			}

            int numberOfScanLines = 1;
			if (increment.InRadians != 0)
			{
                numberOfScanLines = (int)Math.Floor(Math.Abs(movementRange.InRadians) / Math.Abs(increment.InRadians)) + 1;
			}

			// The sequence is lazy, so the Any check here and the callers' Count and foreach each
			// recompute it from the captured values.
			IEnumerable<Angle> motorPositions = Enumerable.Range(0, numberOfScanLines).Select(i => startAngle.InRadians + i * increment.InRadians)
				.Select(ang => Angle.CreateFromRadians(ang));

			// Every position is checked before any movement, so an out-of-range position fails the
			// whole scan up front.
			if (motorPositions.Any(p => !m_Motor.IsPositionInRange(p)))
			{
                throw new InvalidOperationException(ErrorStrings.ACQUISITION_POSITIONS_OUT_OF_RANGE_OF_MOTOR_MOTION);
			}

			return motorPositions;
		}

		protected IEnumerable<IMonitorable> DoProfileScan(IProfileScanContext profilerContext, ProfileFieldOfView fieldOfView,
			Angle motorAngle)
		{
			if (profilerContext == null) throw new ArgumentNullException("profilerContext");
			if (fieldOfView == null) throw new ArgumentNullException("fieldOfView");

            // The profiler's AcquireScan is called here, but the conversion to 3D is a deferred
            // parallel query that runs only when the result is enumerated.
            var scannerPoints = m_Profiler.AcquireScan(profilerContext, fieldOfView);

            var output = scannerPoints.AsParallel().Select(point => m_PointConverter.ConvertToScannerCoordinates(point, motorAngle));
			return output;
		}

		public I3DScanContext CreateScanContext()
		{
			IStepperMotorWithLimitsConnectionContext motorContext = m_Motor.CreateConnectionContext();

			IProfileScanContext profilerContext;
			try
			{
				profilerContext = m_Profiler.CreateScanContext();
			}
			catch
			{ 
				// If the profiler context cannot be created, the motor context already created is
				// disposed before the exception is rethrown.
				motorContext.Dispose();
				throw;
			}

			return new AbsoluteAngleScannerContext(this, motorContext, profilerContext);
		}

		public Tuple<bool, string> TestConnection()
		{
			// The motor is tested first, and the profiler is tested only when the motor test
			// succeeds. A motor failure reports the motor's own message.
			MotorConnectionReport motorState = m_Motor.TestConnection();
			if (motorState.IsSucessful)
			{
				return m_Profiler.TestConnection();
			}
			else
			{
				return new Tuple<bool, string>(false, motorState.FailMessage);
			}
		}

		public Tuple<bool, string> TestExistingConnection(I3DScanContext scanContext)
		{
			// A context of any other type makes this cast throw InvalidCastException.
			AbsoluteAngleScannerContext absoluteContext = (AbsoluteAngleScannerContext)scanContext;

			try
			{
				// Reading the current position serves as a probe of the motor connection, and any
				// exception becomes a failed result carrying its message.
				m_Motor.CurrentPosition(absoluteContext.MotorContext);
			}
			catch (Exception e)
			{
				return new Tuple<bool, string>(false, e.Message);
			}

			return m_Profiler.TestExistingConnection(absoluteContext.ProfilerContext);
		}

		public IDifferentialFieldOfViewValidator ValidateFov(IDifferentialFieldOfView fieldOfView)
		{
			if (fieldOfView == null) throw new ArgumentNullException("fieldOfView");

            // The vertical field of view is in GUI angles: check it against the motor's limits as AcquireScan moves it.
            ProfileFieldOfView motorVertical = new ProfileFieldOfView(Angle.CreateFromDegrees(m_Motor.ShiftGUIAngleToMotorAngle(fieldOfView.Vertical.Start.InDegrees)),
                fieldOfView.Vertical.Move, fieldOfView.Vertical.Increment);
            // The two axis validators are combined into one, whose IsValid holds only when both
            // axes are valid.
            var verticalAngleLimitedFOVValidator = ProfileFiledOfViewValidator.AngleLimited(m_Motor.BackwardLimit, m_Motor.ForwardLimit, motorVertical);
			var horizontalFOVValidator = m_Profiler.ValidateFov(fieldOfView.Horizontal);

			return DifferentialFieldOfViewValidator.CreateFromProfiles(verticalAngleLimitedFOVValidator, horizontalFOVValidator);
		}

		/// <summary>
		/// This goes straight to the profiler and leaves the vertical range untouched.
		/// </summary>
		public void SetHorizontalRangeAndResolution(double horizontalStartAngle, double horizontalStopAngle, double horizontalResolution)
		{
			m_Profiler.SetRangeAndResolution(horizontalStartAngle, horizontalStopAngle, horizontalResolution);
		}

		public bool IsScannerPositionOutOfRange(I3DScanContext context, out string message)
		{
			message = "";
			if (context == null) throw new ArgumentNullException("context");
			if (!context.IsValidFor(this)) throw new ThreeDScannerException("Context invalid");

			AbsoluteAngleScannerContext absoluteContext = (AbsoluteAngleScannerContext)context;

			return m_Motor.IsScannerPositionOutOfRange(absoluteContext.MotorContext, out message);
		}

		public void GoToParkedPosition(I3DScanContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			if (!context.IsValidFor(this)) throw new ThreeDScannerException("Context invalid");

			AbsoluteAngleScannerContext absoluteContext = (AbsoluteAngleScannerContext)context;

			m_Motor.GoToParkedPosition(absoluteContext.MotorContext);
		}

		public void ApplyMotorBrake(I3DScanContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			if (!context.IsValidFor(this)) throw new ThreeDScannerException("Context invalid");

			AbsoluteAngleScannerContext absoluteContext = (AbsoluteAngleScannerContext)context;

			m_Motor.ApplyBrake(absoluteContext.MotorContext);
		}

		public void InterruptMovement(I3DScanContext context)
		{
			if (context == null) throw new ArgumentNullException("context");
			if (!context.IsValidFor(this)) throw new ThreeDScannerException("Context invalid");

			AbsoluteAngleScannerContext absoluteContext = (AbsoluteAngleScannerContext)context;

			// Once the context is disposed, MotorContext is null and the interrupt is skipped
			// instead of throwing.
			if(absoluteContext.MotorContext != null)
			{
				m_Motor.InterruptMovement(absoluteContext.MotorContext);
			}
		}
	}
}
