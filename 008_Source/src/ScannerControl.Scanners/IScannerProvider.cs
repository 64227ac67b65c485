/*
 * Lists manufacturers and their models, builds a scanner from model info, then supplies a UI
 * control for that scanner.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace ScannerControl.Scanners
{
    public interface IScannerProvider
    {
        IEnumerable<string> GetManufacturers();
        IEnumerable<ScannerModelInfo> GetModelsForManufacturer(string manufacturer);
        I3DScanner GetScanner(ScannerModelInfo model_info);
        UserControl GetControlForScanner(I3DScanner scanner);
    }
}
