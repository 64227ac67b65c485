/*
 * Pairs a drive with the text shown for it, so a drive picker can list names and hand back the
 * drive itself.
 */
using System.IO;
using UserInterfaceLibrary.MVVMComponents;

namespace Shotcrete_Acquisition.ViewModels
{
    public class DriveSelectionViewModel : ViewModel
    {
        public string DisplayName { get; set; }
        public DriveInfo Drive { get; set; }
        public DriveSelectionViewModel() : base(false)
        {
        }
    }
}
