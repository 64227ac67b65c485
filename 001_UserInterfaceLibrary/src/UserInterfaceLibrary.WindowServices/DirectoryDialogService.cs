/*
 * Shows a folder picker configured by a DirectoryDialogConfig and passes the chosen path to a
 * callback supplied at construction. The callback runs only when the user confirms with OK, so
 * cancelling produces no call.
 */
using System;

namespace UserInterfaceLibrary.WindowServices
{
    public class DirectoryDialogService : IWindowDialogService
    {
        private DirectoryDialogConfig _config;
        private Action<String> _directory_action;

        internal DirectoryDialogService(DirectoryDialogConfig config, Action<String> directory_action)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            if (directory_action == null)
            {
                throw new ArgumentNullException("directory_action");
            }

            _config = config;
            _directory_action = directory_action;
        }

        /// <summary>
        /// A fresh dialog is created on each call, so nothing from an earlier showing carries over.
        /// Configure must run before ShowDialog for the settings to take effect.
        /// </summary>
        public void ShowDialog()
        {
            System.Windows.Forms.FolderBrowserDialog diaglog = new System.Windows.Forms.FolderBrowserDialog();

            _config.Configure(diaglog);

            if (diaglog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                _directory_action.Invoke(diaglog.SelectedPath);
            }
        }
    }
}
