using DataModel;

namespace Shotcrete_Acquisition.ViewModels
{
    /// <summary>
    /// The information of a raw scan shown in a scan-type item of the scanner screen: the scan's metadata and whether
    /// the scan is selected in that item.
    /// </summary>
    public class RawDataInfoViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel
    {
        private RawDataInfoViewModel(IDataMetaData metadata, bool isSelected) : base(false)
        {
            Metadata = metadata;
            IsSelected = isSelected;
        }

        /// <summary>
        /// The scan's information, not selected.
        /// </summary>
        public static RawDataInfoViewModel CreateUnselectedContainer(IDataMetaData metadata)
        {
            return new RawDataInfoViewModel(metadata, false);
        }

        public IDataMetaData Metadata { get; }

        public bool IsSelected { get; }
    }
}
