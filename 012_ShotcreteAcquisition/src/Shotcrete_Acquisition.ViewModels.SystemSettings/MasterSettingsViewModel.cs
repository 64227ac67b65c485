/*
 * Exposes the shared settings object's test-mode flag for binding. Reads and writes go straight to
 * that object, so a change takes effect there at once, and the setter raises the change notice the
 * view listens for.
 */
using Shotcrete;
using UtilitiesLib.Logs;
using UserInterfaceLibrary.MVVMComponents;
using Logger = UtilitiesLib.Logs.Logger;

namespace Shotcrete_Acquisition.ViewModels.SystemSettings
{
    public class MasterSettingsViewModel : ViewModel
    {
        #region constructor

        public MasterSettingsViewModel(ShotcreteAcquisitonSettings systemSettings) : base(true)
        {
            m_SystemSettings = systemSettings;
        }

        #endregion constructor

        #region bindings

        [LoggableProperty(s_LogSource)]
        public bool TestModeEnabled
        {
            get => m_SystemSettings.TestModeEnabled;
            set
            {
                m_SystemSettings.TestModeEnabled = value;
                notifyPropertyChanged(nameof(TestModeEnabled));
            }
        }

        #endregion bindings
        #region fields

        private ShotcreteAcquisitonSettings m_SystemSettings;

        #endregion fields

        private const string s_LogSource = "s_MasterSettingsVM";
    }
}
