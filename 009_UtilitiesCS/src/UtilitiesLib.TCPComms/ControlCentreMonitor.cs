using UtilitiesLib.Extensions;
using System;

namespace UtilitiesLib.TCPComms
{
    /// <summary>
    /// Lazily created singleton that polls Control Centre on a Scheduler and raises
    /// ControlCentreIsDown when a connection fails.
    /// </summary>
    public class ControlCentreMonitor
    {
        private static ControlCentreMonitor m_Instance;
        /// <summary>
        /// 900000 ms is 15 minutes.
        /// </summary>
        private const double s_DefaultInterval = 900000;

        private Scheduler m_MonitorScheduler;
        private double m_Interval = s_DefaultInterval; // Miliseconds

        /// <summary>
        /// The IP addess of Control Centre to poll
        /// </summary>
        public string ControlCentreIPAddress { get; set; }

        /// <summary>
        /// True if the scheduler is running, false otherwise.
        /// </summary>
        public bool IsActive
        {
            get { return m_MonitorScheduler.SchedulerOn; }
        }

        /// <summary>
        /// Is invoked whenever the Control Centre failed to respond in connection tests.
        /// </summary>
        public event EventHandler ControlCentreIsDown;

        /// <summary>
        /// Definition of the Interval that timer will change 
        /// </summary>
        public double Interval
        {
            set
            {
                // Zero or negative values are ignored and the previous interval is kept.
                if (value <= 0)
                    return;

                m_Interval = value;

                // While stopped, the new value takes effect at the next Start.
                if (IsActive)
                {
                    // Restart the scheduler so it recalculates the time
                    Stop();
                    Start();
                }

                return;
            }
        }



        public static ControlCentreMonitor Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new ControlCentreMonitor();
                }
                return m_Instance;
            }
        }


        #region Constructor

        private ControlCentreMonitor()
        {
            InitialiseScheduler();
        }

        #endregion Constructor

        /// <summary>
        /// Stops the monitor from running.
        /// </summary>
        public void Stop()
        {
            m_MonitorScheduler.Stop();
        }

        /// <summary>
        /// Starts the monitor running at the interval defined.
        /// </summary>
        public void Start()
        {
            m_MonitorScheduler.Stop(); // a replaced scheduler would otherwise keep polling
            InitialiseScheduler();
            m_MonitorScheduler.Start();
        }

        private void InitialiseScheduler()
        {
            // The interval is passed at construction, which is why Start rebuilds the scheduler.
            m_MonitorScheduler = new Scheduler(m_Interval, CheckLife);
        }

        private void CheckLife()
        {
            // An address that fails IsValidIPAddress skips the check, so no event is raised.
            if (ControlCentreIPAddress.IsValidIPAddress())
            {
                using (var client = new ControlCentreClient(ControlCentreIPAddress))
                {
                    // Only a failed Connect raises the event. The client is disposed either way.
                    if (!client.Connect())
                        ControlCentreIsDown?.Invoke(this, new EventArgs());
                }
            }
        }
    }
}
