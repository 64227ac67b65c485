using System;
using System.Collections.Generic;
using DataModel.Events;
using DataModel.Scans;

namespace DataModel.ScanLists
{
    /// <summary>
    /// The scans of a project, with events as they are added and removed.
    /// </summary>
    public interface IScanList<T> : IDisposable where T : IScan
    {
        IReadOnlyCollection<T> Scans { get; }

        event EventHandler<ScanEventArgs<T>> ScanAdded;

        event EventHandler<ScanEventArgs<T>> ScanRemoved;

        void AddScan(T scan);

        void RemoveScan(T scan);

        bool Contains(T scan);

        T GetByFileName(string filename);

        T GetByUniqueReference(Guid uniqueReference);
    }

    /// <summary>
    /// Scans of which one is the reference and some are comparisons.
    /// </summary>
    public interface IComparableScanList<T> : IScanList<T> where T : IComparableScan
    {
        IReadOnlyCollection<T> SelectedComparisons { get; }

        event EventHandler<ScanEventArgs<T>> ReferenceScanSelectionChanged;

        event EventHandler<ScanEventArgs<T>> ComparisonScanSelectionChanged;

        void ClearSelectedComparisons();
    }

    /// <summary>
    /// Scans that can be selected.
    /// </summary>
    public interface ISelectableScanList<T> : IScanList<T> where T : ISelectableScan
    {
        event EventHandler<ScanEventArgs<T>> ScanSelectionChanged;
    }

    /// <summary>
    /// The change maps of a project.
    /// </summary>
    public interface IChangeDataList
    {
        IReadOnlyCollection<IChangeMap> ChangeMaps { get; }

        event EventHandler<IChangeMap> ScanAdded;

        event EventHandler<IChangeMap> ScanRemoved;

        void AddScan(IChangeMap scan);
    }
}
