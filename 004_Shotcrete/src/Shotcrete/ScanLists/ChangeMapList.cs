/*
 * Holds change maps in a collection and raises an event when one is added or is actually removed,
 * so listeners can follow the list's contents.
 */
using System.Collections.Generic;
using System.Linq;
using DataModel.ScanLists;
using DataModel.Scans;

namespace Shotcrete.ScanLists
{
    public class ChangeMapList : IChangeDataList
    {
        private ICollection<IChangeMap> m_ChangeMaps = new List<IChangeMap>();

        /// <summary>
        /// Each read builds a new read-only copy, so callers cannot change the list through it and
        /// later changes do not show in an earlier copy.
        /// </summary>
        public IReadOnlyCollection<IChangeMap> ChangeMaps => m_ChangeMaps.ToList().AsReadOnly();

        public event System.EventHandler<IChangeMap> ScanAdded;
        public event System.EventHandler<IChangeMap> ScanRemoved;

        public ChangeMapList(ICollection<IChangeMap> changeMaps)
        {
            // Keeps the caller's collection itself rather than a copy, so adds and removes here
            // change that collection too.
            m_ChangeMaps = changeMaps;
        }

        public ChangeMapList()
        { }

        public void AddScan(IChangeMap scan)
        {
            m_ChangeMaps.Add(scan);
            ScanAdded?.Invoke(this, scan);
        }

        public void RemoveScan(IChangeMap scan)
        {
            if(m_ChangeMaps.Remove(scan))
            {
                ScanRemoved?.Invoke(this, scan);
            }
        }

        public void RemoveScan(string scanFileName)
        {
            var scanToRemove = ChangeMaps.SingleOrDefault(x => x.FileName == scanFileName);
            if (m_ChangeMaps.Remove(scanToRemove))
            {
                ScanRemoved?.Invoke(this, scanToRemove);
            }
        }
    }
}
