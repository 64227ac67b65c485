/*
 * A list of selectable scans that exposes whichever scans are currently selected and raises
 * ScanSelectionChanged when a scan reports a change to its IsSelected property. The base class
 * forwards property changes to the override below, which filters them down to selection changes.
 */
using DataModel.Events;
using DataModel.Scans;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Shotcrete.ScanLists
{
    public class AlignScanList<T> : ScanList<T>, DataModel.ScanLists.ISelectableScanList<T> where T : ISelectableScan
    {
        #region Properties

        /// <summary>
        /// SingleOrDefault returns null or default when no scan is selected, and throws
        /// InvalidOperationException if two or more scans are selected at once.
        /// </summary>
        public T SelectedScan => Scans.SingleOrDefault(x => x.IsSelected);

        public IReadOnlyCollection<T> SelectedScans => Scans.Where(x => x.IsSelected).ToList().AsReadOnly(); //for the alignscanlist, only one scan can be selected, so this is just easy

        #endregion

        #region Events

        public event EventHandler<ScanEventArgs<T>> ScanSelectionChanged;

        #endregion

        #region Constructors

        public AlignScanList() : base() { }

        public AlignScanList(ICollection<T> scans) : base(scans) { }

        #endregion

        #region Scan Selected Listener

        protected override void OnScanPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var scan = (T)sender; /*changes to a scan object in the scanlist alert everyone*/

            // Changes to any other property are ignored, so only a change to IsSelected reaches
            // ScanSelectionChanged subscribers.
            if (e.PropertyName == nameof(ISelectableScan.IsSelected))
            {
                ScanSelectionChanged?.Invoke(this, new ScanEventArgs<T>(scan));
            }
        }

        #endregion

        #region Public methods

        public void ClearSelectedScans()
        {
            foreach (T scan in m_Scans)
            {
                scan.IsSelected = false;
            }
        }

        #endregion
    }
}
