/*
 * Wraps a ShotcreteAcquisitonSettings instance for binding. Each property reads from and writes
 * straight through to that object, and each setter then calls notifyPropertyChanged with its own
 * name. No copy of the values is kept here, so the wrapped settings object holds the only state.
 */
using Shotcrete;
using UserInterfaceLibrary;
using UtilitiesLib;

namespace Shotcrete_Acquisition.ViewModels
{
    /// <summary>
    /// A viewmodel class for the ShotcreteAquisitionSettings model
    /// </summary>
    public class ShotcreteAquisitionSettingsViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel
    {
        private ShotcreteAcquisitonSettings m_AdvancedSettings;

        /// <summary>
        /// The argument is not checked for null; with null, the first property get or set throws
        /// NullReferenceException.
        /// </summary>
        public ShotcreteAquisitionSettingsViewModel(ShotcreteAcquisitonSettings advancedSettings)
            : base(false)
        {
            m_AdvancedSettings = advancedSettings;
        }
        /// <summary>
        /// Any int is accepted, including zero or negative values, and the notification follows
        /// every set even when the value is unchanged; this class makes no range check.
        /// </summary>
        public int ScansToShow
        {
            get{ return m_AdvancedSettings.ScansToShow; }
            set
            {
                m_AdvancedSettings.ScansToShow = value;
                notifyPropertyChanged("ScansToShow");
            }
        }

        public bool AutoNameProjects
        {
            get { return m_AdvancedSettings.AutoNameProjects; }
            set
            {
                m_AdvancedSettings.AutoNameProjects = value;
                notifyPropertyChanged("AutoNameProjects");
            }
        }

        public bool AppendUserNameToProject
        {
            get { return m_AdvancedSettings.AppendUserNameToProject; }
            set
            {
                m_AdvancedSettings.AppendUserNameToProject = value;
                notifyPropertyChanged("AppendUserNameToProject");
            }
        }

        /// <summary>
        /// Like RedTransparencyLevel, the value is passed through unchecked, so any limits rest
        /// with the settings object.
        /// </summary>
        public int AmberTransparencyLevel
        {
            get { return m_AdvancedSettings.AmberTransparencyLevel; }
            set
            {
                m_AdvancedSettings.AmberTransparencyLevel = value;
                notifyPropertyChanged("AmberTransparencyLevel");
            }
        }

        public int RedTransparencyLevel
        {
            get { return m_AdvancedSettings.RedTransparencyLevel; }
            set
            {
                m_AdvancedSettings.RedTransparencyLevel = value;
                notifyPropertyChanged("RedTransparencyLevel");
            }
        }
    }
}
