/*
 * Scan list that tracks which scans are flagged as reference or comparison. It turns
 * property-change notifications from scans into separate reference and comparison selection
 * events.
 */
using System;
using System.ComponentModel;
using System.Linq;
using DataModel.Events;
using DataModel.ScanLists;
using DataModel.Scans;

namespace Shotcrete.ScanLists
{
    public class RawScanList<T> : ScanList<T>, IComparableScanList<T> where T : IComparableScan
    {
        public event EventHandler<ScanEventArgs<T>> ReferenceScanSelectionChanged;

        public event EventHandler<ScanEventArgs<T>> ComparisonScanSelectionChanged;

        public System.Collections.Generic.IReadOnlyCollection<T> SelectedComparisons
        {
            // Rebuilt on each read from the flags on the scans, so it is a snapshot rather than a
            // live view.
            get => Scans.Where(x => x.IsComparison).ToList().AsReadOnly();
        }

        public T SelectedReference
        {
            // SingleOrDefault returns the default when no scan is flagged and throws if two or
            // more scans are flagged.
            get => Scans.SingleOrDefault(x => x.IsReference);
        }

        public RawScanList()
        { }

        public RawScanList(System.Collections.Generic.ICollection<T> scans) : base(scans)
        { }

        protected override void OnScanPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast assumes the sender is a scan of type T. Property names other than the two
            // flags are ignored.
            var scan = (T)sender;
            if (e.PropertyName == "IsReference")
            {
                ReferenceScanSelectionChanged?.Invoke(this, new ScanEventArgs<T>(scan));
            }
            else if (e.PropertyName == "IsComparison")
            {
                ComparisonScanSelectionChanged?.Invoke(this, new ScanEventArgs<T>(scan));
            }
        }

        public void ClearSelectedComparisons()
        {
            foreach (var scan in m_Scans)
            {
                scan.IsComparison = false;
            }
        }

    }
}
