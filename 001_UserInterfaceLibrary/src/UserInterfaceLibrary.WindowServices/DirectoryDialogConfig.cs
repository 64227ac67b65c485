/*
 * Holds the settings for a folder picker and copies them onto a WinForms FolderBrowserDialog when
 * Configure is called. The start folder is applied only when one was given.
 */
using System;

namespace UserInterfaceLibrary.WindowServices
{
    public class DirectoryDialogConfig
    {
        private bool ShowNewFolderButton { get; set; }
        private string StartFolder { get; set; }

        public DirectoryDialogConfig(bool showNewFolder, string startFolder) : this(showNewFolder)
        {
            StartFolder = startFolder;
        }

        public DirectoryDialogConfig(bool showNewFolder)
        {
            ShowNewFolderButton = showNewFolder;
        }

        public void Configure(System.Windows.Forms.FolderBrowserDialog diaglog)
        {
            diaglog.ShowNewFolderButton = ShowNewFolderButton;
            // A null or empty start folder leaves the dialog's own initial selection untouched.
            if (!String.IsNullOrEmpty(StartFolder))
            {
                diaglog.SelectedPath = StartFolder;
            }
        }
    }
}
