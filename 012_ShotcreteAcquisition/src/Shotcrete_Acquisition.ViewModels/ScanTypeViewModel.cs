using System;
using System.Windows;

using UserInterfaceLibrary;

namespace Shotcrete_Acquisition.ViewModels
{
    /// <summary>
    /// Viewmodel class for scan type data of particular scan
    /// </summary>
    public class ScanTypeViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel
    {

        #region Fields
        private string m_ScanName;

        private ScanTypes m_ScanType;

        private RawDataInfoViewModel m_ScanData;

        private bool m_isSelected;
        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of the ScanTypeViewModel class.
        /// </summary>
        public ScanTypeViewModel()
            : base(false)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Simple public string property that reflects the name of the scan being displayed in the ScanTypeDisplay control.
        /// </summary>
        public string ScanName
        {
            get { return m_ScanName; }
            set
            {
                m_ScanName = value;
                notifyPropertyChanged("ScanName");
            }
        }

        /// <summary>
        /// Simple public property that reflects the scan data of the scan being displayed in the ScanTypeDisplay control.
        /// </summary>
        public RawDataInfoViewModel ScanData
        {
            get { return m_ScanData; }
            set
            {
                m_ScanData = value;
                notifyPropertyChanged("ScanData");
            }
        }

        /// <summary>
        /// Simple public property that reflects the scan type of the scan being displayed in the ScanTypeDisplay control.
        /// </summary>
        public ScanTypes ScanType
        {
            get { return m_ScanType; }
            set
            {
                m_ScanType = value;
                notifyPropertyChanged("ScanType");
            }
        }

        /// <summary>
        /// True if the ScanTypeDisplay control has been selected, false if not.
        /// </summary>
        public bool IsSelected
        {
            get { return m_isSelected; }
            set
            {
                m_isSelected = value;
                notifyPropertyChanged("IsSelected");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Changes the IsSelected property to true and notifies all subscribers of PropertyChange event.
        /// </summary>
        internal void SetSelected()
        {
            IsSelected = true;
        }

        #endregion
    }
}
