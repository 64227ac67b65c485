/*
 * Asks the user for one existing file matching the given filter and loads it as a PointFile, all
 * on the WPF dispatcher. Returns null when the user cancels. If anything throws, the exception
 * message is first shown in an error dialog and then null is returned.
 */
using PointsLib.FileTypes;
using System;
using System.IO;
using UserInterfaceLibrary.Localisation;

namespace UserInterfaceLibrary.WindowServices
{
    public static class LoadPointFileDialogBox
    {
        public static PointFile Show(string filter)
        {
            return System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    FileDialogConfig dialog_config = WindowsServiceConfigFactory.CreateFileDialogConfig(true, true, false, filter);

                    // Starts empty and is set only by the callback, which runs only on OK, so a
                    // blank value after the dialog means it was cancelled.
                    string scanPath = string.Empty;
                    IWindowDialogService dialog = WindowsServiceFactory.CreateFileDialogService(dialog_config, (string path) => { scanPath = path; });
                    dialog.ShowDialog();

                    if (scanPath == null || string.IsNullOrWhiteSpace(scanPath))
                    {
                        return null;
                    }
                    PointFile result = PointFile.GetPointFile(new FileInfo(scanPath));
                    return result;
                }
                catch (Exception e)
                {
                    InformationDialogBox.Show(e.Message, ErrorStrings.FAILED_TO_IMPORT_DATA, MessageType.Error);
                    return null;
                }
            });
        }
    }
}
