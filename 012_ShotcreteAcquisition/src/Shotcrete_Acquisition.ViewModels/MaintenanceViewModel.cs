/*
 * Backs a maintenance window that sends a networked stepper motor to its cleaning or park
 * position, stops it, and closes the window. Each command first opens a connection through
 * CreateMotorObject, which builds the motor from the current settings and keeps it and its
 * connection context in shared fields until DestroyMotorObject disposes and clears them. Moves run
 * on a background task in PerformMotorMove, guarded by a cancellation token source that Stop and
 * each new move cancel. MotorNotBusy follows that lifecycle, becoming false when a context is
 * opened and true when it is released.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using UtilitiesLib;
using UtilitiesLib.Logs;

using MotorControl;
using Shotcrete;

using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;

using Shotcrete_Acquisition.Localisation;

namespace Shotcrete_Acquisition.ViewModels
{
	//
	//	Holds commands that operate on the motor.
	//
	public class MaintenanceViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel
	{
		#region Member Variables 

		/// <summary>
		/// Replaced on every move; cancelling it tells a running move and its continuations that
		/// Stop or a newer move has taken over, so they skip the move, the cleanup and the error
		/// dialog.
		/// </summary>
		CancellationTokenSource m_CancellationTokenSource = new CancellationTokenSource();
		private const string s_LogSource = "MaintenanceVM";

		private GeneralWindowService m_WindowService;
        private ShotcreteAcquisitonSettings m_SystemSettings;

		private IStepperMotorWithLimits m_Motor;
		private IStepperMotorWithLimitsConnectionContext m_MotorContext;
		/// <summary>
		/// Starts as an already completed task so Stop can chain its cleanup onto it before any
		/// move has been started.
		/// </summary>
		private Task m_MoveTask = Task.CompletedTask;

        #endregion

        #region Properties

        public ICommand CloseCommand { get; private set; }

		public ICommand CleanCommand { get; private set; }
		public ICommand ParkCommand { get; private set; }
		public ICommand StopCommand { get; private set; }

		public LaserMonitorViewModel LaserMonitorData { get; private set; }

		/// <summary>
		/// True whenever MotorErrorMessage holds text; a null or empty message gives false.
		/// </summary>
		public bool MotorErrorExists { get { return !string.IsNullOrEmpty(MotorErrorMessage); } }
		public bool MotorNotBusy 
        { 
            // The setter raises a change notification on every set, even when the value is
            // unchanged.
            get { return m_MotorNotBusy; } 
            set 
            { 
                m_MotorNotBusy = value;
                notifyPropertyChanged("MotorNotBusy");
            } 
        }
		private bool m_MotorNotBusy = true;

		/// <summary>
		/// Set only by the constructor when settings are not defined; its setter raises no
		/// notification, so the constructor raises both notifications itself.
		/// </summary>
		public string MotorErrorMessage { get; private set; } 

		#endregion

		public MaintenanceViewModel(GeneralWindowService windowService) : base (false)
		{
			Logger.Log("Initialising MaintenanceVM", s_LogSource, ApplicationLogType.Info);

			m_WindowService = windowService;

			CloseCommand = new GenericCommand(Close);

			CleanCommand = new GenericCommand(() => MoveToCleaningPosition());
			ParkCommand = new GenericCommand(() => Park());
			StopCommand = new GenericCommand(() => Stop());

            m_SystemSettings = ShotcreteAcquisitonSettings.Current;
            // Without defined settings no laser monitor is created, so LaserMonitorData stays null
            // and Close relies on its null check.
            if (ShotcreteAcquisitonSettings.Current.Defined)
            {
                LaserMonitorData = new LaserMonitorViewModel();
            }
            else
            {
                Logger.Log("System settings not configured. Maintenance window can't be shown.", s_LogSource, ApplicationLogType.Info);
                MotorErrorMessage = ErrorStrings.FUNCTIONS_NOT_AVAILABLE_UNTIL_CONFIGURED;
                notifyPropertyChanged("MotorErrorMessage");
                notifyPropertyChanged("MotorErrorExists");
            }
        }

		#region Motor Initialisation, Commands and General Error Handling

		/// Initialises the motor ready to be used. Used when settings have changed or the motor IP/Port has changed.
		private bool CreateMotorObject()
		{
			// The motor is built once and reused; new settings take effect only after
			// DestroyMotorObject clears it.
			if (m_Motor == null)
			{
				IMotorBuilder motorBuilder;
				
				// An unrecognised motor type leaves m_Motor null and returns false before any
				// connection is attempted.
				if (Motor.TryCreateBuilder(m_SystemSettings.MotorType, out motorBuilder))
				{
					m_Motor = motorBuilder.SetOrientation(m_SystemSettings.ScannerOrientation)
										  .SetScannerMotorMount(ScannerMotorMountings.Normal)
										  .SetParkPositionInDegrees(m_SystemSettings.ParkPosition)
										  .SetCleaningPositionInDegrees(m_SystemSettings.CleaningPosition)
										  .SetLogParentFolder(ShotcreteProject.ProgramDataFolder)
										  .SetMotorEndpoint(m_SystemSettings.NetworkSettings.MotorIP, m_SystemSettings.NetworkSettings.MotorPort)
										  .SetHostAddress(m_SystemSettings.NetworkSettings.HostIP)
										  .Build();

					Logger.Log($"Initialising {m_Motor}.", s_LogSource, ApplicationLogType.Info);
				}
				else
				{
					Logger.Log($"The motor type was not recognised ({ErrorStrings.MOTOR_TYPE_NOT_RECOGNISED}).", s_LogSource, ApplicationLogType.Error);
					return false;
				}
			}

			try
			{
				// An open context is reused, so repeated calls don't reconnect; opening a new one
				// marks the motor busy.
				if (m_MotorContext == null && m_Motor != null)
				{
					m_MotorContext = m_Motor.CreateConnectionContext();
					MotorNotBusy = false;
				}

				if (m_Motor == null || m_MotorContext == null)
				{
					// Turns a missing motor or context into the same logged false result as a
					// failing CreateConnectionContext.
					throw new Exception(ErrorStrings.MOTOR_CREATION_FAULT);
				}
			}
			catch (Exception e)
			{
				Logger.Log("Could not create motor connection.", s_LogSource, ApplicationLogType.Error, e);
				return false;
			}

			return true;
		}

		/// Used when communcations have been interrupted and a new motor object is required.
		private void DestroyMotorObject()
		{
			// The context is disposed before the references are dropped, and the next
			// CreateMotorObject then builds both afresh.
			m_MotorContext?.Dispose();

			m_MotorContext = null;
			m_Motor = null;

			MotorNotBusy = true;
		}

		#region Commands

		private void MoveToCleaningPosition()
		{
			if (!CreateMotorObject())
			{
				InformationDialogBox.Show(ErrorStrings.CHECK_MOTOR_POWER_NETWORK_CONNECTIONS_TRY_AGAIN, ErrorStrings.CONNECTION_TO_MOTOR_NOT_ESTABLISHED, MessageType.Error);
				return;
			}

			// When the motor is already at the target, only a dialog is shown and the connection
			// opened above is left open.
			if (IsMotorPositionWithinTolerance(m_Motor.CleaningPositionInDegrees))
			{
				InformationDialogBox.Show(MessageStrings.MOTOR_IS_ALREADY_IN_CLEANING_POSITION, UIStrings.CLEAN_MOTOR, MessageType.Info);
				Logger.Log("Motor already in cleaning position.", s_LogSource, ApplicationLogType.Info);
			}
			else
			{
				// Closes the connection used for the position check; PerformMotorMove reconnects
				// on its worker thread, and the lambda reads m_Motor and m_MotorContext only when
				// it runs, after that reconnect.
				DestroyMotorObject();

				Logger.Log("Moving motor to cleaning position.", s_LogSource, ApplicationLogType.Info);
				PerformMotorMove(() => m_Motor.GoToCleaningPosition(m_MotorContext), ErrorStrings.CLEAN_POSITION_FAILED);
			}
		}

		private void Park()
		{
			if (!CreateMotorObject())
			{
				InformationDialogBox.Show(ErrorStrings.CHECK_MOTOR_POWER_NETWORK_CONNECTIONS_TRY_AGAIN, ErrorStrings.CONNECTION_TO_MOTOR_NOT_ESTABLISHED, MessageType.Error);
				return;
			}

			if (IsMotorPositionWithinTolerance(m_Motor.ParkedPositionInDegrees))
			{
				InformationDialogBox.Show(MessageStrings.MOTOR_IS_ALREADY_PARKED, UIStrings.PARK_MOTOR, MessageType.Info);
				Logger.Log("Motor already in park position.", s_LogSource, ApplicationLogType.Info);
			}
			else
			{
				// Same sequence as the cleaning move, with the park target and the park failure
				// caption.
				DestroyMotorObject();

				Logger.Log("Moving motor to park position.", s_LogSource, ApplicationLogType.Info);
				PerformMotorMove(() => m_Motor.GoToParkedPosition(m_MotorContext), ErrorStrings.FAILED_TO_PARK);
			}
		}
		#endregion
		private bool IsMotorPositionWithinTolerance(double angleInDegrees)
		{
			bool isWithinTolerance = false;

			try
			{
				// A MotorException is shown to the user and treated as out of tolerance, so the
				// caller goes on to attempt the move; other exceptions reach the command.
				isWithinTolerance = m_Motor.IsPositionWithinTolerance(m_MotorContext, angleInDegrees);
			}
			catch (MotorException e)
			{
				InformationDialogBox.Show(e.Message, ErrorStrings.ERROR, MessageType.Error);
			}

			return isWithinTolerance;
		}

		/// Note: This function is independent of ShotcreteDispatcher, and this is a temporary fix.
		///       This is designed to stop the motor and clean/park/find a position on different threads.
		///       So clicking stop while the motor is moving to park/clean should always react quickly.
		///       There is still the chance that it might not respond, depending on where it is in
		///       its execution at that time.
		private void PerformMotorMove(Action moveCommand, string messageBoxCaption)
		{
			// Cancelling the previous source first stops an earlier move from running its move,
			// cleanup or error dialog once this one starts.
			m_CancellationTokenSource.Cancel();
			m_CancellationTokenSource = new CancellationTokenSource();
			CancellationToken cancellationToken = m_CancellationTokenSource.Token;

			// Because the token is passed to StartNew, a cancellation before the task starts keeps
			// the body from running at all.
			Task ProcessTask = m_MoveTask = Task.Factory.StartNew(() =>
			{
				if (!CreateMotorObject())
				{
					InformationDialogBox.Show(ErrorStrings.CHECK_MOTOR_POWER_NETWORK_CONNECTIONS_TRY_AGAIN, ErrorStrings.CONNECTION_TO_MOTOR_NOT_ESTABLISHED, MessageType.Error);
					return;
				}

				// Any motion in progress is interrupted before the range check and the new move.
				m_Motor.InterruptMovement(m_MotorContext);

				string motorPositionOutOfRangeMessage;
				if (m_Motor.IsScannerPositionOutOfRange(m_MotorContext, out motorPositionOutOfRangeMessage))
				{
					Logger.Log("Motor position out of range.", s_LogSource, ApplicationLogType.Warning);

					// This code runs on a worker thread, so dialogs go through the application
					// dispatcher; Invoke blocks until the user answers.
					if (System.Windows.Application.Current.Dispatcher.Invoke<bool>(() => YesNoConfirmationDialogBox.Show(motorPositionOutOfRangeMessage, ErrorStrings.MOTOR_POSITION_ERROR)))
					{
						Logger.Log("Moving motor to park position.", s_LogSource, ApplicationLogType.Info);
						m_Motor.GoToParkedPosition(m_MotorContext);
					}

					System.Windows.Application.Current.Dispatcher.Invoke(() =>
					{
						if (!YesNoConfirmationDialogBox.Show(ErrorStrings.ATTEMPT_TO_MOVE_TO_REQUESTED_POSITION, ErrorStrings.MOTOR_POSITION_ERROR))
						{
							Logger.Log("Abandoning movement.", s_LogSource, ApplicationLogType.Info);
							// Cancels the current source field, which is the one this move's token
							// came from unless a newer move has replaced it since.
							m_CancellationTokenSource.Cancel();
						}
					});
				}

				if (!cancellationToken.IsCancellationRequested)
				{
					// The brake is applied only after moveCommand returns; an exception from
					// either skips the brake and faults the task.
					moveCommand();

					Logger.Log("Applying brake.", s_LogSource, ApplicationLogType.Info);
					m_Motor.ApplyBrake(m_MotorContext);
				}
			}, cancellationToken);

			// Runs whatever the task's outcome; a cancelled move keeps its connection, leaving its
			// release to Stop.
			ProcessTask.ContinueWith(t =>
			{
				if (!cancellationToken.IsCancellationRequested)
				{
					DestroyMotorObject();
				}
			});

			ProcessTask.ContinueWith(t =>
			{
				// Reading Exception marks the fault as observed, even when the token is cancelled
				// and no dialog follows.
				var ignore = t.Exception;

				if (!cancellationToken.IsCancellationRequested)
				{
					System.Windows.Application.Current.Dispatcher.Invoke(() =>
					{
						Logger.Log("Cannot continue.", s_LogSource, ApplicationLogType.Error, t.Exception);
						InformationDialogBox.Show(ErrorStrings.CANNOT_CONTINUE, messageBoxCaption, MessageType.Error);
					});
				}
			}, TaskContinuationOptions.OnlyOnFaulted);
		}

		private void Stop()
		{
			Logger.Log("Stopping movement.", s_LogSource, ApplicationLogType.Info);
			// Cancelling first keeps a running move that has not reached moveCommand from starting
			// it, and suppresses its cleanup and error dialog.
			m_CancellationTokenSource.Cancel();

			try
			{
				if (!CreateMotorObject())
				{
					InformationDialogBox.Show(ErrorStrings.CHECK_MOTOR_POWER_NETWORK_CONNECTIONS_TRY_AGAIN, ErrorStrings.CONNECTION_TO_MOTOR_NOT_ESTABLISHED, MessageType.Error);
					return;
				}

				m_Motor.InterruptMovement(m_MotorContext);
			}
			catch (Exception e)
			{
				Logger.Log($"Cannot continue ({e.Message}).", s_LogSource, ApplicationLogType.Error, e);
				InformationDialogBox.Show(string.Format(ErrorStrings.CANNOT_CONTINUE_ERROR_MESSAGE, e.Message), ErrorStrings.FAILED_TO_STOP_MOTOR, MessageType.Error);
			}

			// Because m_MoveTask starts completed, when no move was ever started the release
			// follows without waiting.
			m_MoveTask.ContinueWith(t => DestroyMotorObject(), TaskContinuationOptions.ExecuteSynchronously); /*a move under way still uses the motor*/
		}

		public void StopReading()
		{
			// Called from Close; disposes any open context without clearing the m_MotorContext
			// field.
			MotorNotBusy = true;
			m_MotorContext?.Dispose();
		}
		#endregion

		public void Close()
		{
			// Releases the motor connection and the laser monitor before the window is flagged
			// cancelled and closed.
			StopReading();
			LaserMonitorData?.Close();

			m_WindowService.IsCancelled = true;
			m_WindowService.CloseWindow();
			Logger.Log("Maintenance window closed.", s_LogSource, ApplicationLogType.Info);
		}
	}
}
