using System;

namespace DataModel.Events
{
    /// <summary>
    /// The scan that a scan list added, removed or saw change.
    /// </summary>
    public class ScanEventArgs<T> : EventArgs
    {
        public ScanEventArgs(T scan)
        {
            Scan = scan;
        }

        public T Scan { get; }
    }
}
