/*
 * Lets the user choose the scan data folder, and optionally archive settings, then writes the
 * confirmed values back to the IDataProvider. The view model is built from the provider. When
 * archive settings are shown, it also receives the provider's current auto-resume flag. Nothing is
 * written on cancel or when the chosen data folder is empty.
 */
using DataModel;
using System;
using System.Windows;
using UserInterfaceLibrary.Dialog;
using UtilitiesLib.Extensions;

namespace UserInterfaceLibrary.WindowServices
{
    public class SetDataFolderWindow : IWindowDialogService
    {
        #region SetDataFolder

        private IDataProvider m_DataProvider;
        private System.Windows.Style m_WindowStyle;
        private bool m_ShowArchiveSettings;
        private bool m_Result;

        public bool Result
        {
            get { return m_Result; }
        }

        internal SetDataFolderWindow(IDataProvider dataProvider, System.Windows.Style windowStyle, bool showArchiveSettings)
        {
            if (dataProvider == null)
            {
                throw new ArgumentNullException("dataProvider");
            }

            m_DataProvider = dataProvider;
            m_WindowStyle = windowStyle;
            m_ShowArchiveSettings = showArchiveSettings;
        }

        public void ShowDialog()
        {
            var win = new SetDataFolderView();
            // Read before the window opens, so the dialog starts from the provider's state at that
            // moment.
            var isAutoResumeActive = m_DataProvider.IsAutoResumeActive;

            win.Style = m_WindowStyle;
            if (m_ShowArchiveSettings)
            {
                // This constructor overload includes the archive fields, seeded with the current
                // auto-resume flag.
                win.DataContext = new SetDataFolderViewModel(m_DataProvider, isAutoResumeActive);
            }
            else
            {
                win.DataContext = new SetDataFolderViewModel(m_DataProvider);
            }

            var context = (SetDataFolderViewModel)win.DataContext;
            m_Result = win.ShowDialog().GetValueOrDefault();

            if (m_Result && context.ScanDataFolder.NotNullOrEmpty())
            {
                // The archiving flag and the data folder are written on every confirmation, even
                // when the archive settings were hidden.
                m_DataProvider.EnableArchivingSettings = context.EnableArchivingSettings;
                m_DataProvider.DataFolder = context.ScanDataFolder;
                if (m_ShowArchiveSettings)
                {
                    // MaxScans arrives as text. For example, "200" sets 200, while "abc" fails to
                    // parse and leaves the provider's value unchanged; the other settings are
                    // still applied.
                    if (int.TryParse(context.MaxScans, out int maxScans))
                        m_DataProvider.MaxScans = maxScans;
                    m_DataProvider.ArchiveFolder = context.ArchiveDataFolder;
                    m_DataProvider.IsAutoResumeActive = context.AutoResumeEnabled;
                }
            }
        }

        #endregion
    }
}
