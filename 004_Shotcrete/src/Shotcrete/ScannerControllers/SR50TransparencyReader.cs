/*
 * Reads the SR50's contamination values over its own LMS500 connection and turns them into a
 * transparency state. It takes the lowest reading as the level, checks it against the Red and
 * Amber thresholds in the current acquisition settings, and raises OnTransparencyStateChanged each
 * time the state is assigned. StartReadingTransparency connects on a background task and can also
 * start a one-second poll. StopReadingTransparency, Dispose and a failed connection all tear the
 * connection down. A connect that finishes and a Dispose that runs at the same time are serialised
 * by m_ConnectLock.
 */
using ScannerControl.SICK.LMS;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using UtilitiesLib.Logs;

namespace Shotcrete.ScannerControllers
{
    /// <summary>
    /// Reads transparency for an SR50 scanner, and reports it upwards
    /// </summary>
    public class SR50TransparencyReader : IDisposable
    {
        #region Private Fields

        private const string s_LogSource = "SR50TransparencyReader";

        // Transparency Monitor
        private const int s_TransparencyReadingIntervalms = 1000;/*how often to check transparency, in ms*/
        /// <summary>
        /// The timer is created on the first timed start and set back to null by Dispose, so a
        /// later timed start builds a fresh one.
        /// </summary>
        private Timer m_TransparencyPoller;

        //sick scanner - internal object
        private SickLMS500 m_SICKScanner;
        private ScannerControl.IProfileScanContext m_ScannerContext;

        /// <summary>
        /// The setter below raises the event on every assignment, even when the value is unchanged.
        /// </summary>
        private TransparencyStates m_TransparencyState;

        /// <summary>
        /// Held while a finished connect hands its context over and while Dispose runs, so neither
        /// sees the fields half updated.
        /// </summary>
        private readonly object m_ConnectLock = new object();

        #endregion

        #region Public properties 

        /// <summary>
        /// This becomes true only after the connect task has stored its context, and it is false
        /// again after Dispose.
        /// </summary>
        public bool IsCurrentlyActive => m_SICKScanner != null && m_ScannerContext != null;
        public TransparencyStates TransparencyState
        {
            get => m_TransparencyState;
            private set
            {
                m_TransparencyState = value;
                // This can run on the connect task's thread or on the timer's thread-pool thread,
                // so handlers may not run on the UI thread.
                OnTransparencyStateChanged?.Invoke(this, m_TransparencyState);
            }
        }
        public int TransparencyLevel { get; private set; }

        #endregion

        #region Events

        public event EventHandler<TransparencyStates> OnTransparencyStateChanged;

        #endregion
        #region Public Methods

        /// <summary>
        /// When the reader is idle, this connects without a timer, reads once, then stops again.
        /// The listeners then see the reading's state followed by Empty.
        /// </summary>
        public void TakeSingleTransparencyReading()
        {
            bool transparencyIsCurrentlyActive = IsCurrentlyActive;
            if (!transparencyIsCurrentlyActive) { StartReadingTransparency(false); }
            ReadAndReportTransparencyValues();
            if (!transparencyIsCurrentlyActive) { StopReadingTransparency(); }
        }

        public void StartReadingTransparency(bool startTimer = true)
        {
            DebugAndLog("Starting transparency reader.", ApplicationLogType.Info);
            // Clearing the flag lets the connect task keep its context and lets a later Dispose
            // tear it down again after an earlier stop.
            disposedValue = false;

            //create a new SickLMS500
            ShotcreteAcquisitonSettings shotcreteAcquisitionSettings = ShotcreteAcquisitonSettings.Current;
            m_SICKScanner = new ScannerControl.SICK.LMS.SickLMS500(false, shotcreteAcquisitionSettings.NetworkSettings.ScannerIP, shotcreteAcquisitionSettings.NetworkSettings.ScannerPort);
            // The local copy lets the task tell whether a newer start or a Dispose has replaced
            // m_SICKScanner while it was connecting.
            var scanner = m_SICKScanner;
            TransparencyState = TransparencyStates.Connecting;
            var connecting = Task.Factory.StartNew(() =>
            {
                try
                {
                    // The connection is made outside the lock, so a stop is not blocked by a slow
                    // connect.
                    var context = scanner.CreateScanContextAndConnectOnly();
                    lock (m_ConnectLock)
                    {
                        // A connect that completes after a stop or restart throws its context away
                        // instead of overwriting the current state.
                        if (disposedValue || m_SICKScanner != scanner)
                        {
                            context?.Dispose();
                            return;
                        }
                        m_ScannerContext = context;

                        if (startTimer)
                        {
                            if (m_TransparencyPoller == null)
                            {
                                m_TransparencyPoller = new Timer(s_TransparencyReadingIntervalms);
                                m_TransparencyPoller.Elapsed += TransparencyPollerElapsed;
                            }
                            m_TransparencyPoller.Start();
                        }
                    }
                }
                catch (Exception ex)
                {
                    //the transparency reader failed
                    DebugAndLog("Transparency reader failed", ApplicationLogType.Info);
                    // On failure the state becomes Error and Dispose leaves it that way. Because
                    // the exception is caught here, the Wait below does not rethrow it.
                    ExceptionLogger.ReportAndLogException(ex, true);
                    TransparencyState = TransparencyStates.Error;
                    Dispose();
                }
            });
            // In timed mode this returns before the connection exists. In single-reading mode it
            // blocks until the task has finished.
            if (!startTimer)
            {
                connecting.Wait(); /*a single reading needs the connection*/
            }
        }

        public void StopReadingTransparency()
        {
            DebugAndLog("Stopping transparency reader.", ApplicationLogType.Info);
            // Dispose runs first, so Empty is the last state listeners see.
            Dispose();
            TransparencyState = TransparencyStates.Empty;
        }

        #endregion

        #region Private Methods

        private void TransparencyPollerElapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped while reading so slow reads never overlap. Callbacks that
            // arrive after Dispose has stopped the timer are skipped.
            if (m_TransparencyPoller.Enabled) /*if the timer is to stop executing is enabled //from microsoft docs https://msdn.microsoft.com/en-us/library/system.timers.timer.elapsed(v=vs.110).aspx*/
            {
                m_TransparencyPoller.Stop();
                ReadAndReportTransparencyValues();

                //always try to restart the timer if our scanner context is still alive
                if (m_SICKScanner != null && m_ScannerContext != null)
                {
                    m_TransparencyPoller.Start();
                }
            }
        }

        private void ReadAndReportTransparencyValues()
        {
            if (IsCurrentlyActive)
            {
                try
                {
                    (m_SICKScanner).ReadContaminationValues(m_ScannerContext, out int[] contaminationValues);
                    // The values are used only when the count exactly matches the telegram's
                    // reading count. Any other count, or null, gives Error.
                    if (contaminationValues != null && contaminationValues.Length == ReadContaminationTelegram.NumberOfReadings)
                    {
                        ShotcreteAcquisitonSettings shotcreteAcquisitionSettings = ShotcreteAcquisitonSettings.Current;
                        // The worst reading drives the state. For example, with thresholds Red 30
                        // and Amber 60, readings {80, 45, 90} give a level of 45. That is not
                        // below 30 but is below 60, so the state is Amber. A level equal to a
                        // threshold falls into the next, better band.
                        TransparencyLevel = contaminationValues.Min();
                        if (TransparencyLevel < shotcreteAcquisitionSettings.RedTransparencyLevel)
                        {
                            TransparencyState = TransparencyStates.Red;
                        }
                        else if (TransparencyLevel < shotcreteAcquisitionSettings.AmberTransparencyLevel)
                        {
                            TransparencyState = TransparencyStates.Amber;
                        }
                        else
                        {
                            TransparencyState = TransparencyStates.OK;
                        }
                    }
                    else
                    {
                        // TransparencyLevel keeps its previous value when the readings are
                        // rejected.
                        TransparencyState = TransparencyStates.Error;
                    }
                }
                catch
                {
                    // Read failures are swallowed as Error, so the poll keeps running if the
                    // context survives.
                    TransparencyState = TransparencyStates.Error;
                }
            }
            else
            {
                // With no scanner or no context, the state is set to Empty.
                TransparencyState = TransparencyStates.Empty;
            }
        }

        // Debug & Log Processes ////

        /// <summary>
        /// Helper method to write a debug message and log an application message
        /// </summary>
        private void DebugAndLog(string message, ApplicationLogType type)
        {
            Logger.Log(message, s_LogSource, type);
        }

        #endregion

        #region IDisposal

        private bool disposedValue = false; /*To detect redundant calls*/

        /// <summary>
        /// Setting the flag makes repeated calls do nothing until StartReadingTransparency clears
        /// it. The transparency state is left unchanged here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            lock (m_ConnectLock)
            {
                if (!disposedValue)
                {
                    if (disposing)
                    {
                        if (m_TransparencyPoller != null)
                        {
                            m_TransparencyPoller.Stop();
                            m_TransparencyPoller.Elapsed -= TransparencyPollerElapsed;
                            m_TransparencyPoller.Dispose();
                        }
                        m_TransparencyPoller = null;

                        m_ScannerContext?.Dispose();
                        m_ScannerContext = null;

                        m_SICKScanner = null;
                    }

                    disposedValue = true;
                }
            }
        }

        #endregion

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true/*managed and unmanaged resources*/);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
