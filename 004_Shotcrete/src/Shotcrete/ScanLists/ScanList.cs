/*
 * Generic scan collection with lookups by file name or unique reference and read-only snapshots of
 * its contents. Its finalizer and Dispose method both route cleanup through Dispose(bool).
 */
using System.Linq;
using PointsLib;
using System.Collections.Generic;
using DataModel.Scans;
using System;
using System.ComponentModel;
using DataModel.ScanLists;
using DataModel.Events;

namespace Shotcrete.ScanLists
{
    public partial class ScanList<T> : IScanList<T> where T : IScan
	{
		protected ICollection<T> m_Scans = new List<T>();

		public IReadOnlyCollection<T> Scans => m_Scans.ToList().AsReadOnly();

		public event EventHandler<ScanEventArgs<T>> ScanAdded;

		public event EventHandler<ScanEventArgs<T>> ScanRemoved;

		public ScanList()
		{ }

		public void RemoveScan(string scanFileName)
		{
			// SingleOrDefault throws when two scans share the file name, unlike the FirstOrDefault
			// lookups below, which take the first match.
			var scanToRemove = Scans.SingleOrDefault(x => x.Metadata.Filename == scanFileName);
			RemoveScan(scanToRemove);
		}

		public bool Contains(T scan)
		{
			return m_Scans.Contains(scan);
		}

		private bool disposedValue = false;

		public bool FileExists(string filename)
		{
			return Scans.FirstOrDefault(x => x.Metadata.Filename == filename) != null;
		}

		public T GetByFileName(string filename)
		{
			return Scans.FirstOrDefault(x => x.Metadata.Filename == filename);
		}

		public T GetByUniqueReference(System.Guid uniqueReference)
		{
			return Scans.FirstOrDefault(x => x.Metadata.UniqueReference == uniqueReference);
		}

		/// <summary>
		/// Empty hook for subclasses; RawScanList overrides it to raise selection events.
		/// </summary>
		protected virtual void OnScanPropertyChanged(object sender, PropertyChangedEventArgs e)
		{ }

		~ScanList()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			// Stops the finalizer from running again once cleanup has been done explicitly.
			System.GC.SuppressFinalize(this);
		}

	}
}
