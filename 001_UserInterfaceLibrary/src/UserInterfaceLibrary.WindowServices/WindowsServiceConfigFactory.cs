/*
 * Static helpers that build FileDialogConfig and DirectoryDialogConfig objects. The file overloads
 * differ in whether the filter is a fixed string or a function.
 */
using System;

namespace UserInterfaceLibrary.WindowServices
{
    public static class WindowsServiceConfigFactory
    {
        public static FileDialogConfig CreateFileDialogConfig(bool checkFileExists, bool checkPathExists, bool multiSelect, string filter)
        {
            // The string filter is checked for null up front. The Func overload passes its
            // delegate through without a check.
            if (filter is null)
                throw new ArgumentNullException(nameof(filter));

            return new FileDialogConfig(checkFileExists, checkPathExists, multiSelect, filter);
        }

        public static FileDialogConfig CreateFileDialogConfig(bool checkFileExists, bool checkPathExists, bool multiSelect, Func<string> filter)
        {
            return new FileDialogConfig(checkFileExists, checkPathExists, multiSelect, filter);
        }

        public static DirectoryDialogConfig CreateDirectoryDialogConfig(bool show_new_folder)
        {
            return new DirectoryDialogConfig(show_new_folder);
        }

        /// <summary>
        /// Variant that also sets the folder the directory dialog starts in.
        /// </summary>
        public static DirectoryDialogConfig CreateDirectoryDialogConfig(bool showNewFolder, string startFolder)
        {
            return new DirectoryDialogConfig(showNewFolder, startFolder);
        }
    }
}
