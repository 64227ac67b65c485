/*
 * Wraps scan metadata for a compare view, where a scan can be flagged as the reference, the
 * comparison, or neither. Each flag raises PropertyChanged under a name exposed through the
 * matching *PropertyName property, so listeners can match the event argument without literal
 * strings. Equality and hashing use only the metadata's unique reference.
 */
using DataModel;
using DataModel.Scans;
using Shotcrete.Localisation;
using PointsLib;
using System.ComponentModel;

namespace Shotcrete.Scans
{
    /// <summary>
    /// Custom view model to wrap the scan and expose UI focused properties
    /// </summary>
    public class RawScan : IComparableScan
    {
        private bool m_IsReference;
        private bool m_IsComparison;

        public event PropertyChangedEventHandler PropertyChanged;

        public RawScan(IDataMetaData metaData)
        {
            Metadata = metaData;
        }

        public IDataMetaData Metadata { get; }

        public bool IsReference
        {
            get => m_IsReference;
            set
            {
                m_IsReference = value;
                // Fires on every set, including when the value does not change.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(IsReferencePropertyName));
            }
        }

        public bool IsComparison
        {
            get => m_IsComparison;
            set
            {
                m_IsComparison = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(IsComparisonPropertyName));
            }
        }

        public string DisplayName => $"{UIStrings.SCAN} {Metadata.CreationTime.ToString("dd MMM yyyy HH:mm")}";

        public string IsReferencePropertyName { get => nameof(IsReference); }

        public string IsComparisonPropertyName { get => nameof(IsComparison); }

        public bool IsCrop { get => Metadata.ParentScanID != null; }

        /// <summary>
        /// Any IScan with the same unique reference counts as equal, and GetHashCode uses the same
        /// key, so the two agree when scans are placed in sets and dictionaries.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is IScan scan && scan.Metadata.UniqueReference == this.Metadata.UniqueReference;
        }

        public override int GetHashCode()
        {
            return this.Metadata.UniqueReference.GetHashCode();
        }
    }
}
