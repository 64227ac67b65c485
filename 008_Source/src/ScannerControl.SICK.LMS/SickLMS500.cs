/*
 * Drives an LMS500 laser scanner over a session opened through its connection state. The scanner
 * object holds the configuration: connection, resolution, the frequency derived from it, and the
 * scan range. A nested scan context opens the session. Unless asked only to connect, it also sends
 * the configuration telegrams until the scanner reports measurement active. Scans, status checks
 * and contamination reads then go through that context's session, and disposing the context stops
 * measurement and closes the session. A context works only with the scanner instance that created
 * it.
 */
using MathsLib;
using PointsLib;
using ScannerControl.Localisation;
using ScannerControl.SICK.LMS.LMS500States;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
namespace ScannerControl.SICK.LMS
{
	public class SickLMS500 : IProfileScanner
	{
		/// <summary>
		/// Number of data requests AcquireScan makes before it gives up. Each failed attempt waits
		/// 15 ms, so the waiting alone is at most about 50 × 15 = 750 ms.
		/// </summary>
		private const int s_MaxScanAttempts = 50;
		/// <summary>
		/// Status polls before configuration. With 20 ms between polls, the wait is up to about 600
		/// × 20 = 12 s plus send times.
		/// </summary>
		private const int s_MaxLogInAttempts = 600;
		/// <summary>
		/// Status polls after configuration while waiting for measurement to start: up to about 200
		/// × 20 = 4 s of sleeping.
		/// </summary>
		private const int s_MaxCheckReadyAttempts = 200;
		private const int s_CheckReadyDelay = 20;
		private const string MODEL = "LMS500";
		private const string MANUFACTURER = "SICK";
		/// <summary>
		/// Defines MinimumAngle and MaximumAngle. It stays null after the public constructor until
		/// SetRangeAndResolution runs, which keeps IsConfigured false.
		/// </summary>
		private LMS500ScanAngleRange m_ScanRange;
		private IScanConnectionType m_ConnectionType;
		private bool m_ReverseData;
		private IScanFreqState m_FrequencyState;
		private IScanAngularRes m_ResolutionState;
		public AngleDifference AnglularResolution
		{
			get
			{
				return this.m_ResolutionState.AngularResolution;
			}
		}
		public string Manufacturer
		{
			get
			{
				return "SICK";
			}
		}
		public Angle MaximumAngle
		{
			get
			{
				return this.m_ScanRange.Start + this.m_ScanRange.Range;
			}
		}
		public Angle MinimumAngle
		{
			get
			{
				return this.m_ScanRange.Start;
			}
		}
		public string Model
		{
			get
			{
				return "LMS500";
			}
		}
		public string IPAddress
		{
			get
			{
				return this.m_ConnectionType.IPAddress;
			}
			set
			{
				this.m_ConnectionType.IPAddress = value;
			}
		}
		/// <summary>
		/// The constructors and this setter keep the stored port within 0..65535, so the cast does
		/// not wrap for values set through them.
		/// </summary>
		public ushort Port
		{
			get
			{
				return (ushort)this.m_ConnectionType.Port;
			}
			set
			{
				this.m_ConnectionType.Port = value;
			}
		}
		public IScanFreqState FrequencyState
		{
			get
			{
				return this.m_FrequencyState;
			}
			private set
			{
				this.m_FrequencyState = value;
			}
		}
		public IScanAngularRes ResolutionState
		{
			get
			{
				return this.m_ResolutionState;
			}
			// Setting a resolution also picks the scan frequency. A null or unrecognised
			// resolution leaves FrequencyState null.
			set
			{
				this.m_ResolutionState = value;
				this.FrequencyState = this.GetFrequencyFromResolution(value);
			}
		}
		internal IScanConnectionType ConnectionType
		{
			get
			{
				return this.m_ConnectionType;
			}
			set
			{
				this.m_ConnectionType = value;
			}
		}
		/// <summary>
		/// A full scan context refuses to open unless this is true.
		/// </summary>
		public bool IsConfigured
		{
			get
			{
				return this.m_ConnectionType != null && this.FrequencyState != null && this.ResolutionState != null && this.m_ScanRange != null;
			}
		}
		/// <summary>
		/// Sets only the connection. Resolution, frequency and scan range stay null until
		/// SetRangeAndResolution is called, so only a connect-only context can be created before
		/// then.
		/// </summary>
		public SickLMS500(bool dataReversed, string scannerIP, ushort scannerPort)
		{
			this.m_ReverseData = dataReversed;
			this.m_ConnectionType = new TCPConnectionState(scannerIP, (int)scannerPort);
		}
		/// <summary>
		/// Reached through CreateWithTCPConnection. It starts fully configured with the 0.5 degree
		/// step, its 50 Hz frequency and the default scan range, with data reversal off.
		/// </summary>
		private SickLMS500(IScanConnectionType connectionType)
		{
			if (connectionType == null)
			{
				throw new ArgumentNullException("connectionType");
			}
			this.ConnectionType = connectionType;
			this.ResolutionState = new AngularResPt5();
			this.m_ScanRange = new LMS500ScanAngleRange();
		}
		/// <summary>
		/// 0.3333, 0.5, 0.6667 and 1 degree map to 50 Hz; 0.1667 and 0.25 degree map to 25 Hz. Any
		/// other value, including null, gives null.
		/// </summary>
		private IScanFreqState GetFrequencyFromResolution(IScanAngularRes resolution)
		{
			IScanFreqState result = null;
			if (resolution is AngularResPt5 || resolution is AngularResPt3333 || resolution is AngularResPt667 || resolution is AngularRes1)
			{
				result = ScanFrequencyFactory.CreateScanFreq50Hz();
			}
			else
			{
				if (resolution is AngularResPt25 || resolution is AngularResPt1667)
				{
					result = ScanFrequencyFactory.CreateScanFreq25Hz();
				}
			}
			return result;
		}
		/// <summary>
		/// The caller owns the returned context and must dispose it to stop measurement and close
		/// the session.
		/// </summary>
		public IProfileScanContext CreateScanContext()
		{
			return new SickLMS500.LMS500ScanContext(this, true);
		}
		/// <summary>
		/// Opens the session without checking configuration or sending any telegram.
		/// </summary>
		public IProfileScanContext CreateScanContextAndConnectOnly()
		{
			return new SickLMS500.LMS500ScanContext(this, false);
		}
		public IProfileFieldOfViewValidator ValidateFov(IProfileFieldOfView fov)
		{
			if (fov == null)
			{
				throw new ArgumentNullException("fov");
			}
			return ProfileFiledOfViewValidator.AngleLimited(this.MinimumAngle, this.MaximumAngle, fov);
		}
		/// <summary>
		/// The resolution is assigned before it is checked. An unsupported value such as 0.3 leaves
		/// resolution and frequency null, and IsConfigured false, when the exception is thrown. The
		/// scan range is replaced only on success.
		/// </summary>
		public void SetRangeAndResolution(double startAngle, double stopAngle, double resolution)
		{
			this.ResolutionState = ScanAngularResFactory.CreateFromResolutionInDegrees(resolution);
			if (this.ResolutionState == null)
			{
				throw new SickScannerException(ErrorStrings.SCANNER_RESOLUTION_INVALID);
			}
			this.m_ScanRange = new LMS500ScanAngleRange(startAngle, stopAngle);
		}
		public I2DPointSet<I2DCoordinate> AcquireScan(IProfileScanContext scanContext, IProfileFieldOfView fov)
		{
			if (scanContext == null)
			{
				throw new ArgumentNullException("scanContext");
			}
			// One request object serves every attempt, so the points come from the reply that
			// passed the version check.
			GetScanData getDataRequest = new GetScanData(this.m_ReverseData);
			if (!scanContext.IsValidFor(this))
			{
				throw new SickScannerException("Invalid scan context");
			}
			SickLMS500.LMS500ScanContext context = (SickLMS500.LMS500ScanContext)scanContext;
			// Builds up to 50 attempts lazily. Each attempt starts, and is waited on through
			// Result, only when FirstOrDefault asks for it. So the attempts run one after another
			// and stop at the first reply whose version check passes. If all 50 fail, the result
			// is null.
			Tuple<string, bool> tuple = (from result in (from i in Enumerable.Range(0, s_MaxScanAttempts)
			select new Func<Task<Tuple<string, bool>>>(async delegate
			{
				string response = context.Session.Send(getDataRequest);
				bool check = getDataRequest.CheckResponseVersion(response);
				if (!check)
				{
					await Task.Delay(15).ConfigureAwait(false);
				}
				return new Tuple<string, bool>(response, check);
			})()).Select((Task<Tuple<string, bool>> tsk) => tsk.Result)
			where result.Item2
			select result).FirstOrDefault<Tuple<string, bool>>();
			if (tuple == null || !tuple.Item2)
			{
				throw new SickScannerException("Communication time out");
			}
			// Parsing the accepted reply fills Points.
			getDataRequest.ParseResponse(tuple.Item1);
			return getDataRequest.Points;
		}
		/// <summary>
		/// Opens and then disposes a fully initialised context. A success means every configuration
		/// telegram was accepted, measurement started, and it was stopped again. Only
		/// SickScannerException is turned into false; any other exception propagates.
		/// </summary>
		public Tuple<bool, string> TestConnection()
		{
			try
			{
				this.CreateScanContext().Dispose();
			}
			catch (SickScannerException ex)
			{
				return new Tuple<bool, string>(false, ex.Message);
			}
			return new Tuple<bool, string>(true, "");
		}
		/// <summary>
		/// Sends one status request on an open context without parsing the reply. A failure whose
		/// inner exception is a SocketException returns false with an empty message, and a scanner
		/// error returns false with its message. A null context throws ArgumentNullException, which
		/// is not caught here.
		/// </summary>
		public Tuple<bool, string> TestExistingConnection(IProfileScanContext scanContext)
		{
			Tuple<bool, string> result;
			try
			{
				if (scanContext == null)
				{
					throw new ArgumentNullException("scanContext");
				}
				if (!scanContext.IsValidFor(this))
				{
					throw new SickScannerException("Invalid scan context");
				}
				SickLMS500.LMS500ScanContext lMS500ScanContext = (SickLMS500.LMS500ScanContext)scanContext;
				GetStatusTelegram getStatusTelegram = new GetStatusTelegram();
				try
				{
					lMS500ScanContext.Session.Send(getStatusTelegram);
				}
				catch (Exception ex)
				{
					if (ex.InnerException is SocketException)
					{
						result = new Tuple<bool, string>(false, "");
						return result;
					}
					throw ;
				}
				result = new Tuple<bool, string>(true, "");
			}
			catch (SickScannerException ex2)
			{
				result = new Tuple<bool, string>(false, ex2.Message);
			}
			return result;
		}
		/// <summary>
		/// Rejects a field of view whose start or end lies outside the scanner limits, or whose
		/// move is not positive. The lower bound is compared in plain degrees and the upper bound
		/// against the InDegrees360 form of the maximum.
		/// </summary>
		private void ValidateFieldOfView(IProfileFieldOfView fov)
		{
			if (fov == null)
			{
				throw new ArgumentNullException("fov");
			}
			if (fov.Start.InDegrees < this.MinimumAngle.InDegrees || fov.Start.InDegrees > this.MaximumAngle.InDegrees360)
			{
				throw new SickScannerException("Start angle outside scanner limits.");
			}
			Angle angle = fov.Start + fov.Move;
			if (angle.InDegrees < this.MinimumAngle.InDegrees || (double)angle > this.MaximumAngle.InDegrees360)
			{
				throw new SickScannerException("Angle range causes scanner to exceed limits.");
			}
			if (fov.Move.InDegrees <= 0.0)
			{
				throw new SickScannerException("Angle range must be larger than zero.");
			}
		}
		/// <summary>
		/// Runs three stages on the context's session. First it waits until the scanner reports
		/// ready or measuring, then it sends the configuration telegrams, then it waits until the
		/// scanner reports measuring. A reply rejected at any stage throws and ends the sequence.
		/// </summary>
		private void InitialiseScanner(SickLMS500.LMS500ScanContext context)
		{
			if (!context.IsValidFor(this))
			{
				throw new SickScannerException("Invalid scan context.");
			}
			bool flag = false;
			for (int i = 0; i < s_MaxLogInAttempts; i++)
			{
				GetStatusTelegram getStatusTelegram = new GetStatusTelegram();
				string response = context.Session.Send(getStatusTelegram);
				getStatusTelegram.ParseResponse(response);
				flag = (getStatusTelegram.State == ScannerStatus.MEASUREMENTACTIVE || getStatusTelegram.State == ScannerStatus.READY);
				if (flag)
				{
					break;
				}
				Thread.Sleep(s_CheckReadyDelay);
			}
			if (!flag)
			{
				throw new SickScannerException("Scanner initialisation failed: Scanner not ready in time.");
			}
			// The log-on telegram is sent first and the start, store and run telegrams last. The
			// sector configuration uses the fixed range from CreateRangeForSectorConfiguration,
			// while the output telegram uses this scanner's own scan range. The clock is set from
			// local time.
			List<ISickTelegram> list = new List<ISickTelegram>
			{
				new LogOnTelegram(),
				new PRO6dash3FunTelegram(),
				new FrequencyAndResolutionTelegram(this.m_FrequencyState, this.m_ResolutionState, LMS500ScanAngleRange.CreateRangeForSectorConfiguration()),
				new SetDateTimeTelegram(DateTime.Now),
				new SetEchoFilterTelegram(),
				new ScanDataContentTelegram(),
				new ScanDataOutputTelegram(this.m_ResolutionState, this.m_ScanRange),
				new StartScannerTelegram(),
				new StoreParametersTelegram(),
				new RunTelegram()
			};
			foreach (ISickTelegram current in list)
			{
				string response2 = context.Session.Send(current);
				current.ParseResponse(response2);
			}
			// The caller blocks in Wait, so this poll never runs at the same time as other sends
			// on the session.
			Task<ScannerStatus> task = new Task<ScannerStatus>(delegate
			{
				GetStatusTelegram getStatusTelegram2 = new GetStatusTelegram();
				for (int j = 0; j < s_MaxCheckReadyAttempts; j++)
				{
					string response3 = context.Session.Send(getStatusTelegram2);
					getStatusTelegram2.ParseResponse(response3);
					if (getStatusTelegram2.State == ScannerStatus.MEASUREMENTACTIVE)
					{
						return getStatusTelegram2.State;
					}
					Thread.Sleep(s_CheckReadyDelay);
				}
				return getStatusTelegram2.State;
			});
			task.Start();
			try
			{
				task.Wait();
			}
			catch (AggregateException ex)
			{
				// Task.Wait wraps any exception from the poll, such as a status parse failure, in
				// an AggregateException. Its inner message and exception are passed on.
				throw new SickScannerException(ex.InnerException.Message, ex.InnerException);
			}
			// When the poll runs out of attempts, the task still completes normally and returns
			// the last state. This check turns that timeout into an error.
			if (task.IsFaulted || task.Result != ScannerStatus.MEASUREMENTACTIVE)
			{
				throw new SickScannerException("Scanner initialisation did not complete on time.");
			}
		}
		/// <summary>
		/// Union drops duplicates, so a type that implements more than one of the three interfaces
		/// is listed once.
		/// </summary>
		public static IEnumerable<Type> GetKnownTypes()
		{
			return GetStateTypes.GetScanAngularResTypes().Union(GetStateTypes.GetScanConnectionTypes()).Union(GetStateTypes.GetScanFreqeuncyTypes());
		}
		/// <summary>
		/// Checks the port range with the localised message; the factory then checks it again.
		/// </summary>
		public static IProfileScanner CreateWithTCPConnection(string IPAddress, int portNumber)
		{
			if (IPAddress == null)
			{
				throw new ArgumentNullException("IPAddress");
			}
			if (portNumber > 65535)
			{
				throw new ArgumentOutOfRangeException("portNumber", ErrorStrings.PORT_NUMBER_OUT_OF_RANGE);
			}
			if (portNumber < 0)
			{
				throw new ArgumentOutOfRangeException("portNumber", ErrorStrings.PORT_NUMBER_OUT_OF_RANGE);
			}
			return new SickLMS500(LMS500ConectionTypeFactory.CreateTCPConnection(IPAddress, portNumber));
		}
		public void ReadContaminationValues(IProfileScanContext scanContext, out int[] readings)
		{
			if (scanContext == null)
			{
				throw new ArgumentNullException("scanContext");
			}
			if (!scanContext.IsValidFor(this))
			{
				throw new SickScannerException(ErrorStrings.INVALID_SCAN_CONTEXT);
			}
			// The 'as' check also rejects a context that passes IsValidFor but is not this class.
			SickLMS500.LMS500ScanContext lMS500ScanContext = scanContext as SickLMS500.LMS500ScanContext;
			if (lMS500ScanContext == null)
			{
				throw new SickScannerException(ErrorStrings.INVALID_SCAN_CONTEXT);
			}
			ReadContaminationTelegram readContaminationTelegram = new ReadContaminationTelegram();
			string response = lMS500ScanContext.Session.Send(readContaminationTelegram);
			readContaminationTelegram.ParseResponse(response);
			readings = readContaminationTelegram.Readings;
		}
		/// <summary>
		/// Owns one session to the scanner. Creating it opens the session and, by default,
		/// initialises the scanner; disposing it stops measurement and closes the session.
		/// </summary>
		private class LMS500ScanContext : IProfileScanContext, IDisposable
		{
			private SickLMS500 m_Scanner;
			private bool m_IsDisposed;
			public ISickSession Session
			{
				get;
				private set;
			}
			/// <summary>
			/// With initialise false, configuration is not checked and no telegram is sent; only
			/// the connection is opened.
			/// </summary>
			public LMS500ScanContext(SickLMS500 scanner, bool initialise = true)
			{
				if (scanner == null)
				{
					throw new ArgumentNullException("scanner");
				}
				this.m_Scanner = scanner;
				if (initialise)
				{
					if (!this.m_Scanner.IsConfigured)
					{
						throw new SickScannerException(ErrorStrings.SCANNER_NOT_CONFIGURED);
					}
				}
				try
				{
					this.Session = this.m_Scanner.ConnectionType.CreateConnection();
					if (initialise)
					{
						try
						{
							this.m_Scanner.InitialiseScanner(this);
						}
						catch
						{
							this.Session.Dispose();
							this.Session = null;
							throw;
						}
					}
				}
				catch (SocketException innerException)
				{
					throw new SickScannerException(ErrorStrings.CONNECTION_FAILED, innerException);
				}
			}
			public bool IsValidFor(IProfileScanner scanner)
			{
				if (scanner == null)
				{
					throw new ArgumentNullException("scanner");
				}
				// This is a reference comparison, so only the exact instance that created the
				// context is accepted, not an equally configured copy.
				return scanner == this.m_Scanner;
			}
			/// <summary>
			/// Sends log-on, stop and run, then closes the session; a connect-only context sends
			/// them too. The finally block closes the session even when a telegram fails, and the
			/// exception still propagates. After a completed dispose, further calls do nothing.
			/// </summary>
			protected virtual void Dispose(bool disposing)
			{
				if (!this.m_IsDisposed)
				{
					if (disposing)
					{
						if (this.Session != null)
						{
							try
							{
								List<ISickTelegram> list = new List<ISickTelegram>();
								list.Add(new LogOnTelegram());
								list.Add(new StopScannerTelegram());
								list.Add(new RunTelegram());
								foreach (ISickTelegram current in list)
								{
									string response = this.Session.Send(current);
									current.ParseResponse(response);
								}
								this.Session.Dispose();
								this.Session = null;
							}
							finally
							{
								if (this.Session != null)
								{
									this.Session.Dispose();
								}
								this.Session = null;
							}
						}
					}
					this.m_IsDisposed = true;
				}
			}
			public void Dispose()
			{
				this.Dispose(true);
			}
		}
	}
}
