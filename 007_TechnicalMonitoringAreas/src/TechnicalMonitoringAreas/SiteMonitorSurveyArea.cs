/*
 * Keeps a site-monitoring survey area's header state (alarms, scan field of view, colour map, and
 * a table mapping survey times to displacement files) inside a sequential updater. Every read
 * takes the updater's current snapshot, and every change is handed to it as an update object. New
 * datasets are compared against the reference points from the base class by a slope-change
 * detector, and the result is stored under the current UTC time. Displaced-point sets are read
 * from files next to the header file and kept in a time-keyed memory cache. Statistics are
 * computed in parallel over survey times within a range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using FSPointsLibSite = PointsLib;
using FSLinq = FSharp.Collections.ParallelSeq;
using FSCollections = Microsoft.FSharp.Collections;
using FSCore = Microsoft.FSharp.Core;
using FSMonitoringSite = PointsLib.Monitoring;
using FSUtility = PointsLib.Utility;
using FSAcquisitionSite = PointsLib.Acquisition;
using FSMaths = MathsLib;
using FileFormat;
namespace TechnicalMonitoringAreas
{
    [Serializable]
    public partial class SiteMonitorSurveyArea : BaseSurveyArea, ISiteMonitorSurveyArea
    {
        #region Fields
        /// <summary>
        /// Display name passed into the metadata together with the header file path from the
        /// current snapshot.
        /// </summary>
        internal string name = null;
        /// <summary>
        /// Compares the reference points with each incoming dataset to produce the displaced points
        /// that are stored.
        /// </summary>
        FSMonitoringSite.ISlopeChangeDetector changeDetector;
        DateTime refTime;

        // Cache of displacement data
        FSUtility.MemoryCache<DateTime, FSMonitoringSite.IDisplacedPointSet<FSMonitoringSite.IDisplacedPoint>> displacementDataCache;

        /// <summary>
        /// Holds the header data. Reads go through currentData, and writes go through
        /// op_BarGreaterAmpBang with an update object, so callers never mutate the data directly.
        /// </summary>
        internal SurveyAreaSequentialUpdater<SAHSurveyAreaHeaderData.SAHData> saSequentialUpdater;
        #endregion
        #region Properties
        public IEnumerable<FSMonitoringSite.Alarming.IAlarm> Alarms => 
          SurveyAreaSequentialUpdate.currentData(saSequentialUpdater).AlarmList;

        public bool IsScannable => 
          !SurveyAreaSequentialUpdate.currentData(saSequentialUpdater).ScanFieldInfo.IsNonScannable;

        public FSMonitoringSite.SurveyAreaMetadata Metadata => 
          new FSMonitoringSite.SurveyAreaMetadata(SurveyAreaSequentialUpdate.currentData(saSequentialUpdater).FilePath, name);

        public FSAcquisitionSite.ScanFieldOfView ScanFieldOfView
        {
            get
            {
                // The scan info is a union: the Scannable case carries a tuple of field of view
                // and range, and the non-scannable case carries nothing.
                ScanFieldOfViewInfo fieldInfo = SurveyAreaSequentialUpdate.currentData(saSequentialUpdater).ScanFieldInfo;
                if (fieldInfo.IsNonScannable)
                    return null;
                // Safe cast because the non-scannable case returned above. Item1 is the field of
                // view.
                return ((ScanFieldOfViewInfo.Scannable)fieldInfo).Item1;
            }
        }

        public double ScanRange
        {
            get
            {
                // Same union as in ScanFieldOfView. A non-scannable area reports a range of 0.0
                // instead of throwing.
                ScanFieldOfViewInfo fieldInfo = SurveyAreaSequentialUpdate.currentData(saSequentialUpdater).ScanFieldInfo;
                if (fieldInfo.IsNonScannable)
                    return 0.0;
                return ((ScanFieldOfViewInfo.Scannable)fieldInfo).Item2;
            }
        }

        public override DateTime ReferenceTime => refTime;

        /// <summary>
        /// The keys of the displacement file table are the survey times. Converting an F# map to an
        /// array yields its entries in ascending key order, so the list is sorted.
        /// </summary>
        public override IReadOnlyList<DateTime> SurveyTimes => 
          FSCollections.MapModule.ToArray(SurveyAreaSequentialUpdate.currentData(saSequentialUpdater).DisplacementFileTable)
              .Select(entry => entry.Item1)
              .ToArray();

        public override FSPointsLibSite.Rendering.IColourMap ColourMap
        {
            get => SurveyAreaSequentialUpdate.currentData(saSequentialUpdater).ColourMapOption.Value;
            set
            {
                // Null is rejected before it reaches the updater.
                if (value == null)
                    throw new ArgumentNullException(nameof(value));
                SurveyAreaSequentialUpdate.op_BarGreaterAmpBang<SAHSurveyAreaHeaderData.SAHData>(saSequentialUpdater, new SiteMonitorSurveyAreaFunctions.ColourMapUpdater(value));
                NotifyPropertyChanged(nameof(ColourMap));
            }
        }
        #endregion
        #region Methods
        public void AddAlarm(FSMonitoringSite.Alarming.IAlarm alarm)
        {
            if (alarm == null)
                throw new ArgumentNullException(nameof(alarm));
            SurveyAreaSequentialUpdate.op_BarGreaterAmpBang<SAHSurveyAreaHeaderData.SAHData>(saSequentialUpdater, new SiteMonitorSurveyAreaFunctions.AlarmAdder(alarm));
            NotifyPropertyChanged(nameof(Alarms));
        }

        public void AddNewDataset(FSPointsLibSite.I3DCalibratedPointSet<FSMonitoringSite.IMonitorable> newDataSet)
        {
            if (newDataSet == null)
                throw new ArgumentNullException(nameof(newDataSet));
            if (!newDataSet.Any())
                throw new ArgumentException("The dataset to add to the survey area cannot be empty", nameof(newDataSet));

            // Change detection runs before anything is stored. If the detector throws, the header
            // data is left untouched.
            IDictionary<FSMonitoringSite.IMonitorable, FSMonitoringSite.IDisplacedPoint> changes = changeDetector.FindChangeInSlope(indexedReferencePoints, newDataSet);
            // The new survey is keyed by the time it is added, not by any time carried in the
            // dataset. Two adds within the same clock tick therefore share a key.
            DateTime updateTime = DateTime.UtcNow;
            FSMaths.RealMatrix transformation = newDataSet.TransformationMatrix;
            SurveyAreaSequentialUpdate.op_BarGreaterAmpBang<SAHSurveyAreaHeaderData.SAHData>(saSequentialUpdater, new SiteMonitorSurveyAreaFunctions.DisplacementDataAdder(changes, updateTime, transformation));
            NotifyPropertyChanged(nameof(SurveyTimes));
        }

        /// <summary>
        /// Fails with InvalidOperationException for a time that is not in the file table. A time is
        /// checked against the table before the cache is consulted.
        /// </summary>
        public FSMonitoringSite.IDisplacedPointSet<FSMonitoringSite.IDisplacedPoint> GetDisplacedPointsAtDateTime(DateTime time)
        {
            SAHSurveyAreaHeaderData.SAHData data = SurveyAreaSequentialUpdate.currentData(saSequentialUpdater);
            if (!data.DisplacementFileTable.ContainsKey(time))
                throw new InvalidOperationException();

            FSCore.FSharpOption<FSMonitoringSite.IDisplacedPointSet<FSMonitoringSite.IDisplacedPoint>> cached = displacementDataCache.GetItem(time);
            // An F# option that is None arrives here as null, which means a cache miss.
            if (cached != null)
                return cached.Value;

            // Only the file name from the table entry is kept and joined to the header file's
            // directory. For example, a header at D:\a\site.sah with the entry x\t1.sar resolves
            // to D:\a\t1.sar.
            string filePath = Path.Combine(Path.GetDirectoryName(data.FilePath), Path.GetFileName(data.DisplacementFileTable[time]));
            FSMonitoringSite.IDisplacedPointSet<FSMonitoringSite.IDisplacedPoint> displacedPoints = SAHSurveyArea.readSARFile(indexedReferencePoints, null, filePath);
            displacementDataCache.AddItem(time, displacedPoints);
            return displacedPoints;
        }

        /// <summary>
        /// Copies the chosen reference points into a hash set, so duplicates in the input are
        /// dropped before forwarding.
        /// </summary>
        public FSMonitoringSite.IDisplacedPointSet<FSMonitoringSite.IDisplacedPoint> GetDisplacedPointsAtDateTime(DateTime time, IEnumerable<FSMonitoringSite.IMonitorable> chRefPoints)
        {
            if (chRefPoints == null)
                throw new ArgumentNullException(nameof(chRefPoints));
            ISet<FSMonitoringSite.IMonitorable> refPointSet = new HashSet<FSMonitoringSite.IMonitorable>(chRefPoints);
            return this.GetDisplacedPointsAtDateTime(time, refPointSet);
        }

        /// <summary>
        /// Uses the full set of reference points from the base class as the chosen set.
        /// </summary>
        public IDictionary<DateTime, FSMonitoringSite.DisplacementStatistics> GetDisplacementStatistics(DateTime startTime, DateTime endTime) => 
          GetDisplacementStatistics(startTime, endTime, this.indexedReferencePoints);
        public IDictionary<DateTime, FSMonitoringSite.DisplacementStatistics> GetDisplacementStatistics(DateTime startTime, DateTime endTime, IEnumerable<FSMonitoringSite.IMonitorable> chRefPoints)
        {
            if (chRefPoints == null)
                throw new ArgumentNullException(nameof(chRefPoints));
            ISet<FSMonitoringSite.IMonitorable> refPointSet = new HashSet<FSMonitoringSite.IMonitorable>(chRefPoints);
            // Selects the survey times that the date-range filter accepts from the sorted
            // SurveyTimes list.
            IEnumerable<DateTime> timesInRange = FSCollections.SeqModule.Filter<DateTime>(new SiteMonitorSurveyAreaFunctions.DateRangeFilter(startTime, endTime), this.SurveyTimes);
            // Runs in parallel. Each time maps to an optional statistics entry, and times that
            // produce None are omitted from the result rather than causing an error.
            ParallelQuery<Tuple<DateTime, FSMonitoringSite.DisplacementStatistics>> statistics =
                FSLinq.PSeqModule.choose<DateTime, Tuple<DateTime, FSMonitoringSite.DisplacementStatistics>>(new SiteMonitorSurveyAreaFunctions.DisplacementStatisticsByDate(this, refPointSet), timesInRange);
            // Builds an immutable F# map, so the output is ordered by time whatever order the
            // parallel work finished in. Callers cannot add to or remove from it.
            return FSCollections.MapModule.OfSeq<DateTime, FSMonitoringSite.DisplacementStatistics>(statistics);
        }

        public void RemoveAlarm(FSMonitoringSite.Alarming.IAlarm alarm)
        {
            if (alarm == null)
                throw new ArgumentNullException(nameof(alarm));
            SAHSurveyAreaHeaderData.SAHData data = SurveyAreaSequentialUpdate.currentData(saSequentialUpdater);
            // Finds the first stored alarm that the matcher accepts, so the caller may pass an
            // equivalent alarm rather than the stored instance.
            FSCore.FSharpOption<FSMonitoringSite.Alarming.IAlarm> existingAlarm = FSCollections.ListModule.TryFind<FSMonitoringSite.Alarming.IAlarm>(new SiteMonitorSurveyAreaFunctions.AlarmMatcher(alarm), data.AlarmList);
            // A None result from TryFind is null, which means no stored alarm matched.
            if (existingAlarm == null)
                throw new InvalidOperationException();
            // Removes the stored instance that was found, not the argument.
            SurveyAreaSequentialUpdate.op_BarGreaterAmpBang<SAHSurveyAreaHeaderData.SAHData>(saSequentialUpdater, new SiteMonitorSurveyAreaFunctions.AlarmRemover(existingAlarm.Value));
            NotifyPropertyChanged(nameof(Alarms));
        }

        public void RemoveDatasetAtDateTime(DateTime time)
        {
            SAHSurveyAreaHeaderData.SAHData data = SurveyAreaSequentialUpdate.currentData(saSequentialUpdater);
            // Unknown times fail the same way as in GetDisplacedPointsAtDateTime, before any
            // update is queued.
            if (!data.DisplacementFileTable.ContainsKey(time))
                throw new InvalidOperationException();
            SurveyAreaSequentialUpdate.op_BarGreaterAmpBang<SAHSurveyAreaHeaderData.SAHData>(saSequentialUpdater, new SiteMonitorSurveyAreaFunctions.DisplacementDataRemover(time));
            NotifyPropertyChanged(nameof(SurveyTimes));
        }
        #endregion
        #region Interface Implementations
        /// <summary>
        /// The explicit interface members below forward to the public members, so both routes share
        /// the same validation and change notifications.
        /// </summary>
        IEnumerable<FSMonitoringSite.Alarming.IAlarm> ISiteMonitorSurveyAreaData.Alarms => this.Alarms;
        FSPointsLibSite.Rendering.IColourMap ISiteMonitorSurveyArea.ColourMap { get => this.ColourMap; set => this.ColourMap = value; }
        bool FSPointsLibSite.ILaserScannable.IsScannable => this.IsScannable;
        /// <summary>
        /// This area does not expose a progress tracker through the interface.
        /// </summary>
        FSPointsLibSite.Async.INotifyProgressTick ISiteMonitorSurveyArea.ProgressTracker => null;
        DateTime ISiteMonitorSurveyAreaData.ReferenceScanTime => this.ReferenceTime;
        FSPointsLibSite.I3DIndexedCalibratedPointSet<FSMonitoringSite.IMonitorable> ISiteMonitorSurveyAreaData.ReferenceSurvey => this.indexedReferencePoints;
        FSAcquisitionSite.ScanFieldOfView FSPointsLibSite.ILaserScannable.ScanFieldOfView => this.ScanFieldOfView;
        double FSPointsLibSite.ILaserScannable.ScanRange => this.ScanRange;
        IReadOnlyList<DateTime> ISiteMonitorSurveyAreaData.SurveyTimes => this.SurveyTimes;
        Guid FSPointsLibSite.IUniquelyIdentifiable.UniqueReference => this.uniqueID;
        void ISiteMonitorSurveyArea.AddAlarm(FSMonitoringSite.Alarming.IAlarm alarm) => this.AddAlarm(alarm);
        void ISiteMonitorSurveyArea.AddNewDataset(FSPointsLibSite.I3DCalibratedPointSet<FSMonitoringSite.IMonitorable> newDataSet) => this.AddNewDataset(newDataSet);
        FSMonitoringSite.IDisplacedPointSet<FSMonitoringSite.IDisplacedPoint> ISiteMonitorSurveyArea.GetDisplacedPointsAtDateTime(DateTime time) => this.GetDisplacedPointsAtDateTime(time);
        FSMonitoringSite.IDisplacedPointSet<FSMonitoringSite.IDisplacedPoint> ISiteMonitorSurveyArea.GetDisplacedPointsAtDateTime(DateTime time, IEnumerable<FSMonitoringSite.IMonitorable> chRefPoints) => this.GetDisplacedPointsAtDateTime(time, chRefPoints);
        /// <summary>
        /// Skips the two-argument public overload and passes the reference points in directly. The
        /// result is the same.
        /// </summary>
        IDictionary<DateTime, FSMonitoringSite.DisplacementStatistics> ISiteMonitorSurveyArea.GetDisplacementStatistics(DateTime startTime, DateTime endTime) => this.GetDisplacementStatistics(startTime, endTime, this.indexedReferencePoints);
        IDictionary<DateTime, FSMonitoringSite.DisplacementStatistics> ISiteMonitorSurveyArea.GetDisplacementStatistics(DateTime startTime, DateTime endTime, IEnumerable<FSMonitoringSite.IMonitorable> chRefPoints) => this.GetDisplacementStatistics(startTime, endTime, chRefPoints);
        void ISiteMonitorSurveyArea.RemoveAlarm(FSMonitoringSite.Alarming.IAlarm alarm) => this.RemoveAlarm(alarm);
        void ISiteMonitorSurveyArea.RemoveDatasetAtDateTime(DateTime time) => this.RemoveDatasetAtDateTime(time);
        #endregion
    }
}
