using System;

namespace DataModel.Scans
{
    /// <summary>
    /// A thickness change map between a reference (pre-spray) scan and a comparison (post-spray) scan.
    /// </summary>
    public interface IChangeMap
    {
        Guid UniqueReference { get; }

        string Name { get; }

        string DisplayName { get; }

        string FileName { get; }

        Guid ReferenceScanId { get; }

        Guid ComparisonScanId { get; }

        IDataMetaData ReferenceScan { get; }

        IDataMetaData ComparisonScan { get; }

        double AverageThickness { get; set; }

        bool IsCrop { get; }
    }
}
