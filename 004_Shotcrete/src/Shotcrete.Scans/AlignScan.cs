/*
 * Wraps the metadata of an alignment scan for a selection list. It builds a display name from the
 * creation time (day, short month, year, 24-hour time), reports whether the scan is a crop, and
 * raises PropertyChanged when IsSelected is set. It compares equal to any IScan with the same
 * unique reference.
 */
using DataModel;
using Shotcrete.Localisation;
using PointsLib;
using Shotcrete.Scans;
using System.ComponentModel;

namespace Shotcrete.Scans
{
    /// <summary>
    /// Custom view model to wrap the scan and expose UI focused properties
    /// </summary>
    public class AlignScan : DataModel.Scans.ISelectableScan
    {
        private bool m_IsSelected;

        public IDataMetaData Metadata { get; private set; }
        public string DisplayName => $"{UIStrings.ALIGN_SCAN} {Metadata.CreationTime.ToString("dd MMM yyyy HH:mm")}";

        public bool IsSelected
        {
            get => m_IsSelected;
            set
            {
                m_IsSelected = value;
                // Raised on every set, even when the value does not change.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        /// <summary>
        /// True whenever the metadata names a parent scan.
        /// </summary>
        public bool IsCrop { get => Metadata.ParentScanID != null; }

        public AlignScan(IDataMetaData metaData)
        {
            Metadata = metaData;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override bool Equals(object obj)
        {
            return obj is DataModel.Scans.IScan scan && scan.Metadata.UniqueReference == this.Metadata.UniqueReference;
        }

        public override int GetHashCode()
        {
            return this.Metadata.UniqueReference.GetHashCode();
        }
    }
}
