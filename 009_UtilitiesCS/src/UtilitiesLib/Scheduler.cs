using System;
using System.Threading;
using UtilitiesLib.Logs;

namespace UtilitiesLib
{
    /// <summary>
    /// Runs an action repeatedly, every interval, from Start until Stop. With a start time the action runs at that time
    /// and every interval after it (the next of those times after Start); without one, an interval after Start.
    /// </summary>
    public class Scheduler
    {
        private readonly Action m_Action;
        private readonly object m_Lock = new object();
        private TimeSpan m_Interval;
        private DateTime? m_StartTime;
        private DateTime m_NextRun;
        private Timer m_Timer;

        /// <summary>
        /// True while the scheduler is running.
        /// </summary>
        public bool SchedulerOn { get; private set; }

        /// <summary>
        /// True if the scheduler has an interval to run at (a zero interval means no schedule).
        /// </summary>
        public bool SchedulerExists => m_Interval > TimeSpan.Zero;

        /// <summary>
        /// The time until the action next runs (zero while the scheduler is off).
        /// </summary>
        public TimeSpan TimeLeft
        {
            get
            {
                lock (m_Lock)
                {
                    if (!SchedulerOn)
                        return TimeSpan.Zero;

                    var left = m_NextRun - DateTime.Now;
                    return left > TimeSpan.Zero ? left : TimeSpan.Zero;
                }
            }
        }

        /// <param name="interval">The interval in milliseconds.</param>
        public Scheduler(double interval, Action action)
            : this(TimeSpan.FromMilliseconds(interval), action)
        {
        }

        public Scheduler(TimeSpan interval, Action action)
        {
            m_Interval = interval;
            m_Action = action;
        }

        public Scheduler(DateTime startTime, TimeSpan interval, Action action)
            : this(interval, action)
        {
            m_StartTime = startTime;
        }

        public void Start()
        {
            lock (m_Lock)
            {
                StopTimer();
                if (!SchedulerExists)
                    return;

                var now = DateTime.Now;
                m_NextRun = m_StartTime.HasValue ? NextRunAfter(m_StartTime.Value, now) : now + m_Interval;
                m_Timer = new Timer(RunAction);
                SchedulerOn = true;
                Arm(now);
            }
        }

        public void Stop()
        {
            lock (m_Lock)
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Starts the scheduler if it is off, stops it if it is on.
        /// </summary>
        public void ToggleScheduler()
        {
            if (SchedulerOn)
                Stop();
            else
                Start();
        }

        /// <summary>
        /// Sets the interval; a running scheduler goes on at the new one.
        /// </summary>
        public void UpdateInterval(TimeSpan interval)
        {
            lock (m_Lock)
            {
                m_Interval = interval;
                if (SchedulerOn)
                    Start();
            }
        }

        /// <summary>
        /// Sets the start time; a running scheduler goes on from the new one.
        /// </summary>
        public void UpdateStartTime(DateTime startTime)
        {
            lock (m_Lock)
            {
                m_StartTime = startTime;
                if (SchedulerOn)
                    Start();
            }
        }

        private DateTime NextRunAfter(DateTime startTime, DateTime now)
        {
            if (startTime > now)
                return startTime;

            var intervals = (now - startTime).Ticks / m_Interval.Ticks + 1;
            return startTime + TimeSpan.FromTicks(intervals * m_Interval.Ticks);
        }

        private void Arm(DateTime now)
        {
            var due = m_NextRun - now;
            m_Timer.Change(due > TimeSpan.Zero ? due : TimeSpan.Zero, Timeout.InfiniteTimeSpan);
        }

        private void StopTimer()
        {
            m_Timer?.Dispose();
            m_Timer = null;
            SchedulerOn = false;
        }

        private void RunAction(object state)
        {
            lock (m_Lock)
            {
                // The state is the timer that fired: one replaced by Start or Stop is stale.
                if (!SchedulerOn || !ReferenceEquals(state, m_Timer))
                    return;

                var now = DateTime.Now;
                if (now < m_NextRun)
                {
                    Arm(now);
                    return;
                }

                m_NextRun = NextRunAfter(m_NextRun, now);
                Arm(now);
            }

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
