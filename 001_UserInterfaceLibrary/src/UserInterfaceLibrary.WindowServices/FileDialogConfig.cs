/*
 * Holds the settings for a WinForms open-file dialog, including a filter that is either a fixed
 * string or a delegate evaluated on demand. The two filter forms exclude each other: setting one
 * clears the other and flips m_UseFilterAction, which GetFilter reads to decide which to use.
 * Configure copies every setting onto an OpenFileDialog just before it is shown.
 */
using System;

namespace UserInterfaceLibrary.WindowServices
{
    public class FileDialogConfig
    {
        /// <summary>
        /// True when the filter comes from m_FilterAction rather than m_Filter. The Filter and
        /// FilterAction setters keep it in step.
        /// </summary>
        private bool m_UseFilterAction;
        private string m_Filter;
        private Func<string> m_FilterAction;

        public bool CheckFileExists { get; set; }
        public bool CheckPathExists { get; set; }
        public bool Multiselect { get; set; }
        /// <summary>
        /// When a delegate filter is active, each read runs the delegate again, so the value may
        /// differ between reads.
        /// </summary>
        public string Filter
        {
            get
            {
                return GetFilter();
            }
            set
            {
                m_Filter = value;
                m_UseFilterAction = false;
                m_FilterAction = null;
            }
        }

        private Func<string> FilterAction
        {
            get
            {
                return m_FilterAction;
            }
            set
            {
                m_FilterAction = value;
                m_UseFilterAction = true;
                m_Filter = null;
            }
        }

        public FileDialogConfig(bool check_file_exists, bool check_path_exists, bool multiselect, string filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            CheckFileExists = check_file_exists;
            CheckPathExists = check_path_exists;
            Multiselect = multiselect;
            m_Filter = filter;
        }

        /// <summary>
        /// Passing a delegate defers building the filter string until the dialog is configured,
        /// rather than when the config is created.
        /// </summary>
        public FileDialogConfig(bool check_file_exists, bool check_path_exists, bool multiselect, Func<string> filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException("filter");
            }

            CheckFileExists = check_file_exists;
            CheckPathExists = check_path_exists;
            Multiselect = multiselect;
            FilterAction = filter;
        }

        public void Configure(System.Windows.Forms.OpenFileDialog diaglog)
        {
            diaglog.CheckFileExists = CheckFileExists;
            diaglog.CheckPathExists = CheckPathExists;
            diaglog.Multiselect = Multiselect;
            // Goes through GetFilter rather than m_Filter so that a delegate filter is evaluated
            // at this moment.
            diaglog.Filter = GetFilter();
        }

        private string GetFilter()
        {
            if (!m_UseFilterAction)
            {
                return m_Filter;
            }
            else
            {
                return FilterAction.Invoke();
            }

        }
    }
}
