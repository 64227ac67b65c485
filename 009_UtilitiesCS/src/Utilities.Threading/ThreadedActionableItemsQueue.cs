using System;
using System.Collections.Concurrent;
using System.Threading;
using UtilitiesLib.Logs;

namespace Utilities.Threading
{
    public sealed class ThreadedActionableItemsQueue<T> : IDisposable
    {
        private readonly AutoResetEvent s_ThreadStop;
        private readonly ConcurrentQueue<T> s_ItemQueue;
        private readonly Thread s_ActionThread;
        private readonly Action<T> s_Action;
        private volatile bool m_Stopping;

        //Constructor of an action queue. Pass an action to be performed on each item
        public ThreadedActionableItemsQueue(Action<T> action)
        {
            s_ThreadStop = new AutoResetEvent(true);
            s_ItemQueue = new ConcurrentQueue<T>();
            s_Action = action;
            s_ActionThread = new Thread(HandleItems) { IsBackground = true };
            s_ActionThread.Start();
        }

        public void Add(T item)
        {
            CheckThread();
            s_ItemQueue.Enqueue(item);
            s_ThreadStop.Set();
        }

        private void CheckThread()
        {
            if (!s_ActionThread.IsAlive)
                s_ActionThread.Start();
        }

        private void HandleItems()
        {
            while (!m_Stopping)
            {
                s_ThreadStop.WaitOne(); // wait for new data to dispatch
                try
                {
                    while (true)
                    {
                        T value;
                        if (m_Stopping || !s_ItemQueue.TryDequeue(out value))
                            break;

                        s_Action(value);
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(source: "ThreadedActionableItemsQueue", message: "Thread could not perform action " + e.Message, logType: ApplicationLogType.Error);
                    // Do not want to report exceptions caught and handled in the thread since they could be irrelevent to the main thread.
                    ExceptionLogger.ReportAndLogException(e, false);
                    // Wake the loop again so items still queued are handled.
                    if (!m_Stopping)
                        s_ThreadStop.Set();
                }
            }
        }


        public void Dispose()
        {
            // Thread.Abort throws on .NET 5+: ask the thread to stop and wait for it instead.
            m_Stopping = true;
            if (s_ActionThread.IsAlive)
            {
                s_ThreadStop.Set();
                if (Thread.CurrentThread != s_ActionThread)
                    s_ActionThread.Join();
            }
            s_ThreadStop.Dispose();
        }

    }
}
