/*
 * Shows an open-file dialog configured by a FileDialogConfig and reports the chosen path or paths
 * through a callback given at construction. Nothing is reported on cancel. With multiselect on,
 * the callback is invoked once per selected file, in the order the dialog returns them.
 */
using System;

namespace UserInterfaceLibrary.WindowServices
{
    public class FilePathDialogService : IWindowDialogService
    {
        private FileDialogConfig _config;
        private Action<String> _path_action;

        internal FilePathDialogService(FileDialogConfig config, Action<String> path_action)
        {
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }

            if (path_action == null)
            {
                throw new ArgumentNullException("path_action");
            }

            _config = config;
            _path_action = path_action;
        }

        public void ShowDialog()
        {
            System.Windows.Forms.OpenFileDialog diaglog = new System.Windows.Forms.OpenFileDialog();

            _config.Configure(diaglog);

            if (diaglog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Reads Multiselect back from the dialog, which Configure has just set from the
                // config.
                if (diaglog.Multiselect)
                {
                    foreach (string path in diaglog.FileNames)
                    {
                        _path_action.Invoke(path);
                    }
                }
                else
                {
                    _path_action.Invoke(diaglog.FileName);
                }
            }
        }
    }
}
