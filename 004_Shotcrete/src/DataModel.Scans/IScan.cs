using System.ComponentModel;

namespace DataModel.Scans
{
    /// <summary>
    /// A scan of a project as the lists and screens show it.
    /// </summary>
    public interface IScan : INotifyPropertyChanged
    {
        IDataMetaData Metadata { get; }

        string DisplayName { get; }

        bool IsCrop { get; }
    }

    /// <summary>
    /// A scan that can be chosen as the reference (pre-spray) or a comparison (post-spray) of a change map.
    /// </summary>
    public interface IComparableScan : IScan
    {
        bool IsReference { get; set; }

        bool IsComparison { get; set; }

        string IsReferencePropertyName { get; }

        string IsComparisonPropertyName { get; }
    }

    /// <summary>
    /// A scan that can be selected (an Align scan).
    /// </summary>
    public interface ISelectableScan : IScan
    {
        bool IsSelected { get; set; }
    }
}
