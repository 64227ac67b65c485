using System;
using System.Threading;
using UtilitiesLib.Logs;

namespace UtilitiesLib
{
    /// <summary>
    /// Runs an action repeatedly, every interval (in milliseconds), from Start until Stop.
    /// </summary>
    public class Scheduler
    {
        private readonly double m_Interval;
        private readonly Action m_Action;
        private Timer m_Timer;

        /// <summary>
        /// True while the scheduler is running.
        /// </summary>
        public bool SchedulerOn { get; private set; }

        public Scheduler(double interval, Action action)
        {
            m_Interval = interval;
            m_Action = action;
        }

        public void Start()
        {
            Stop();
            var interval = TimeSpan.FromMilliseconds(m_Interval);
            m_Timer = new Timer(RunAction, null, interval, interval);
            SchedulerOn = true;
        }

        public void Stop()
        {
            m_Timer?.Dispose();
            m_Timer = null;
            SchedulerOn = false;
        }

        private void RunAction(object state)
        {
            try
            {
                m_Action();
            }
            catch (Exception e)
            {
                ExceptionLogger.ReportAndLogException(e, false);
            }
        }
    }
}
