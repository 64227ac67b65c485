/*
 * Shows a file-open dialog filtered to the laser point file types and returns the chosen path, or
 * null when the user cancels.
 */
using Microsoft.Win32;
using PointsLib.FileTypes;
using System.Linq;

namespace UserInterfaceLibrary.Dialog
{
    public static class PointImportDialogFactory
    {
        public static string OpenLaserPointImportDialog()
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            fileDialog.DefaultExt = ".rxp";
            // Each entry adds "name(*ext)|*ext|", and the final '|' is trimmed; no entries give an
            // empty filter.
            fileDialog.Filter = LaserFile.LaserFileAttributes.Aggregate(string.Empty, (str, lfa) => str + $"{lfa.FileTypeName}(*{lfa.Extension})|*{lfa.Extension}|").TrimEnd('|');

            if (fileDialog.ShowDialog() == true)
            {
                return fileDialog.FileName;
            }

            return null;
        }
    }
}
