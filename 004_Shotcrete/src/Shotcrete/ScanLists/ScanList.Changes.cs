using System.Collections.Generic;
using System.ComponentModel;
using DataModel.Events;

namespace Shotcrete.ScanLists
{
    /// <summary>
    /// The half of <see cref="ScanList{T}"/> that changes the list: a scan added or removed raises its event, and the
    /// list follows its scans' property changes (<see cref="OnScanPropertyChanged"/>) until it is disposed.
    /// </summary>
    public partial class ScanList<T>
    {
        public ScanList(ICollection<T> scans)
        {
            m_Scans = scans;
            foreach (T scan in m_Scans)
            {
                scan.PropertyChanged += OnScanPropertyChanged;
            }
        }

        public void AddScan(T scan)
        {
            m_Scans.Add(scan);
            scan.PropertyChanged += OnScanPropertyChanged;
            ScanAdded?.Invoke(this, new ScanEventArgs<T>(scan));
        }

        public void RemoveScan(T scan)
        {
            if (scan != null && m_Scans.Remove(scan))
            {
                scan.PropertyChanged -= OnScanPropertyChanged;
                ScanRemoved?.Invoke(this, new ScanEventArgs<T>(scan));
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    foreach (T scan in m_Scans)
                    {
                        scan.PropertyChanged -= OnScanPropertyChanged;
                    }
                }

                disposedValue = true;
            }
        }
    }
}
