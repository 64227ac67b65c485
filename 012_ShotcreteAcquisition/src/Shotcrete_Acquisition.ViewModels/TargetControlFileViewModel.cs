/*
 * Exposes a TargetControlFile for binding: FileName and Alias read and write through to it with a
 * change notice, and Save and Delete pass straight to its own methods.
 */
using Shotcrete;
using UserInterfaceLibrary;
using Shotcrete.DatabaseObjects;

using UtilitiesLib;

namespace Shotcrete_Acquisition.ViewModels
{
    public class TargetControlFileViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel
    {
        private TargetControlFile m_TargetControlFile;
        /// <summary>
        /// No null check is made, so a null file makes every member throw NullReferenceException.
        /// </summary>
        public TargetControlFileViewModel(TargetControlFile targetControlFile) : base(false)
        {
            m_TargetControlFile = targetControlFile;
        }

        public string FileName
        {
            get { return m_TargetControlFile.FileName; }
            set
            {
                m_TargetControlFile.FileName = value;
                notifyPropertyChanged("FileName");
            }
        }

        public string Alias
        {
            get { return m_TargetControlFile.Alias; }
            set
            {
                m_TargetControlFile.Alias = value;
                notifyPropertyChanged("Alias");
            }
        }

        #region Public Methods
        /// <summary>
        /// The setters never call Save, so edits reach m_TargetControlFile.Save only through this
        /// method.
        /// </summary>
        public void Save()
        {
            m_TargetControlFile.Save();
        }

        public void Delete()
        {
            m_TargetControlFile.Delete();
        }
        #endregion
     }
}
