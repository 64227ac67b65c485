/*
 * Shows live contamination readings from a SICK LMS500 laser scanner and reports whether it can be
 * reached. The constructor starts a background task that connects using the scanner IP and port
 * from the current settings. It then starts a 1000 ms timer whose handler reads six contamination
 * values into string properties and raises change notifications for the view. The error message
 * drives the error flag and the display visibility. StopReading or Close must be called to stop
 * the timer and release the scanner context.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using System.Timers;

using UtilitiesLib;
using UtilitiesLib.Logs;

using ScannerControl;
using ScannerControl.SICK;
using ScannerControl.SICK.LMS;

using UserInterfaceLibrary;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.WindowServices;

using Shotcrete_Acquisition.Localisation;

namespace Shotcrete_Acquisition.ViewModels
{
    //
    //  Monitors the laser contamination by sampling it every few seconds.
    //
    public class LaserMonitorViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel
	{
		#region Member Variables 

		CancellationTokenSource m_CancellationTokenSource = new CancellationTokenSource();
		private const string s_LogSource = "LaserMonitorVM";

		SickLMS500 m_SICKScanner = null;
		IProfileScanContext m_ScannerContext = null;
		/// <summary>
		/// This period is handed to the timer. The handler stops the timer while it reads, so the
		/// real gap between reads is this period plus the time one read takes.
		/// </summary>
		private const double s_ContaminationReadingIntervalms = 1000;
		System.Timers.Timer m_ScannerContaminationPoller = null;

		#endregion

		#region Properties

		public string ContaminationAt5Degrees { get; private set; }
		public string ContaminationAt35Degrees { get; private set; }
		public string ContaminationAt70Degrees { get; private set; }
		public string ContaminationAt110Degrees { get; private set; }
		public string ContaminationAt145Degrees { get; private set; }
		public string ContaminationAt175Degrees { get; private set; }

		public bool ScannerErrorExists { get { return !string.IsNullOrEmpty(ScannerErrorMessage); } }
		public string ScannerErrorMessage { get; private set; }

		/// <summary>
		/// The display stays hidden while any error text is set. That includes the initialising
		/// message from the constructor, so readings only appear once the connection succeeds or a
		/// later poll clears the message.
		/// </summary>
		public Visibility ScannerDisplayVisibility
		{
			get
			{
				if (ScannerErrorExists)
				{
					return Visibility.Hidden;
				}
				else
				{
					return Visibility.Visible;
				}
			}
		}

		#endregion

		public LaserMonitorViewModel() : base (false)
        {
			Logger.Log("Initialising LaserMonitorVM.", s_LogSource, ApplicationLogType.Info);

			ScannerErrorMessage = MessageStrings.INITIALISING_SCANNER;
			StartReadingContamination();
		}

        #region Laser Monitor Initialisation and Scanner Updates

        public void StartReadingContamination() 
		{
			// Connecting runs on a thread-pool task so the constructor returns at once. If
			// connecting throws, the scanner is dropped and the timer is never created, so no
			// polling takes place.
			Task LaserMonitorTask = Task.Factory.StartNew(() =>
			{
				var settings = Shotcrete.ShotcreteAcquisitonSettings.Current;
				m_SICKScanner = new SickLMS500(false, settings.NetworkSettings.ScannerIP, settings.NetworkSettings.ScannerPort);
				try
				{
					m_ScannerContext = m_SICKScanner.CreateScanContextAndConnectOnly();
					ScannerErrorMessage = "";
					UpdateScannerErrorProperties();

					m_ScannerContaminationPoller = new System.Timers.Timer(s_ContaminationReadingIntervalms);
					m_ScannerContaminationPoller.Elapsed += ScannerContaminationPollerElapsed;
					m_ScannerContaminationPoller.Start();

					Logger.Log("Connected to scanner successfully.", s_LogSource, ApplicationLogType.Info);
				}
				catch (Exception e)
				{
					ScannerErrorMessage = ErrorStrings.LASER_CONNECTION_FAILED + "\n" + e.Message;
					Logger.Log("Laser connection failed.", s_LogSource, ApplicationLogType.Error, e);

					UpdateScannerErrorProperties();
					m_SICKScanner = null;
				}
			});


		}

		private void UpdateScannerErrorProperties()
		{
			notifyPropertyChanged("ScannerErrorExists");
			notifyPropertyChanged("ScannerErrorMessage");
			notifyPropertyChanged("ScannerDisplayVisibility");
		}

		private void UpdateScannerContaminationProperties()
		{
			notifyPropertyChanged("ContaminationAt5Degrees");
			notifyPropertyChanged("ContaminationAt35Degrees");
			notifyPropertyChanged("ContaminationAt70Degrees");
			notifyPropertyChanged("ContaminationAt110Degrees");
			notifyPropertyChanged("ContaminationAt145Degrees");
			notifyPropertyChanged("ContaminationAt175Degrees");
		}

		private void ScannerContaminationPollerElapsed(object sender, ElapsedEventArgs e)
		{
			// A tick that was queued before StopReading stopped the timer finds it disabled and
			// does nothing. During a read the timer is stopped and only restarted afterwards, so
			// reads never overlap. The timer is not restarted if the scanner or its context is
			// missing.
			if (m_ScannerContaminationPoller.Enabled)
			{
				m_ScannerContaminationPoller.Stop();
				if (m_SICKScanner != null && m_ScannerContext != null)
				{
					try
					{
						int[] readings;
						m_SICKScanner.ReadContaminationValues(m_ScannerContext, out readings);
						// Indexes 0 to 5 map to 5, 35, 70, 110, 145 and 175 degrees. A null or
						// wrong-length array leaves the previous values in place, but the error is
						// still cleared.
						if (readings != null && readings.Length == ReadContaminationTelegram.NumberOfReadings)
						{
							ContaminationAt5Degrees = readings[0].ToString();
							ContaminationAt35Degrees = readings[1].ToString();
							ContaminationAt70Degrees = readings[2].ToString();
							ContaminationAt110Degrees = readings[3].ToString();
							ContaminationAt145Degrees = readings[4].ToString();
							ContaminationAt175Degrees = readings[5].ToString();
						}

						ScannerErrorMessage = "";
					}
					catch (Exception ex)
					{
						// On a failed read all six values are blanked and the error is shown.
						// Polling carries on, so a later successful read clears the error again.
						ContaminationAt5Degrees = "";
						ContaminationAt35Degrees = "";
						ContaminationAt70Degrees = "";
						ContaminationAt110Degrees = "";
						ContaminationAt145Degrees = "";
						ContaminationAt175Degrees = "";
						ScannerErrorMessage = ErrorStrings.SCANNER_ERROR + ": " + ex.Message;
					}

					UpdateScannerContaminationProperties();
					UpdateScannerErrorProperties();
					m_ScannerContaminationPoller.Start();
				}
			}
		}

		public void StopReading()
		{
			Logger.Log("Stopping laser readings.", s_LogSource, ApplicationLogType.Info);

			m_ScannerContaminationPoller?.Stop();
			m_ScannerContext?.Dispose();

			m_SICKScanner = null;
		}

		#endregion

		public void Close()
		{
			StopReading();
		}
	}
}
