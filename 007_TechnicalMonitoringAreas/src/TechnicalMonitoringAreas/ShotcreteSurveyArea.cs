/*
 * Keeps one shotcrete survey area: its reference point set, a reference time, and a header record
 * that holds the scan field of view, the colour map and a map from survey time to displacement
 * file. The header is only read through retrieveSSHData and only changed by passing update
 * functions to the sequential updater, so header writes happen in the order they arrive. Adding a
 * dataset has the change detector turn the new points into displaced points. It then records them
 * under the current local time and raises SurveyTimes change notification. Reading a survey time
 * loads its displacement file lazily and caches it. The explicit interface members forward to the
 * public ones.
 */
namespace TechnicalMonitoringAreas
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using PointsLib;
    using PointsLib.Acquisition;
    using PointsLib.Async;
    using PointsLib.Monitoring;
    using PointsLib.Rendering;
    using PointsLib.Utility;
    using FileFormat;

    /// <summary>
    /// Represents a single survey area and the related survey information
    /// </summary>
    [Serializable]
    public partial class ShotcreteSurveyArea : BaseSurveyArea, IShotcreteSurveyArea
    {
        #region Fields
        /// <summary>
        /// The name of the survey area
        /// </summary>
        internal string name;

        /// <summary>
        /// The change detector used to compare new survey datasets to the reference data.
        /// </summary>
        internal ISlopeChangeDetector changeDetector;

        /// <summary>
        /// The reference time of the survey area.
        /// </summary>
        internal DateTime refTime;

        /// <summary>
        /// Holds displacement sets already read from disk, keyed by the exact survey time.
        /// GetDisplacedPointsAtDateTime fills it on the first read of a time. GetItem returns an F#
        /// option, and a null result means nothing is cached yet.
        /// </summary>
        internal MemoryCache<DateTime, IDisplacedPointSet<IDisplacedPoint>> displacementDataCache;

        /// <summary>
        /// Applies updates in the order they are received rather than allowing concurrent updates -
        /// used so that header data is written in a sensible manner rather than an arbitrary one
        /// </summary>
        internal SurveyAreaSequentialUpdater<SSHSurveyAreaHeaderData.SSHData> saSequentialUpdater;
        #endregion

        #region Public properties
        /// <summary>
        /// Gets a value indicating whether the survey area is scannable.
        /// </summary>
        /// <value><c>true</c> if it is scannable; otherwise, <c>false</c>.</value>
        public bool IsScannable
        {
            get
            {
                // The survey area is scannable unless the header's field-of-view value is the
                // NonScannable case. The explicit ILaserScannable implementation repeats this same
                // test.
                return !(retrieveSSHData().ScanFieldOfView is ScanFieldOfViewInfo._NonScannable);
            }
        }

        /// <summary>
        /// Returns the Shotcrete Survey Area metadata.
        /// </summary>
        /// <value>The metadata of the survey area.</value>
        public ShotcreteSurveyAreaMetadata Metadata
        {
            get
            {
                SSHSurveyAreaHeaderData.SSHData currentSurveydata = retrieveSSHData();
                // A new metadata object is built on every read. Only the file-name part of the
                // header path is kept, so "dir/area.ssh" gives "area.ssh".
                return new ShotcreteSurveyAreaMetadata(name, Path.GetFileName(currentSurveydata.FilePath), currentSurveydata.SurveyGuid);
            }
        }

        /// <summary>
        /// Returns the scanner field of view of the survey area.
        /// </summary>
        /// <value>The scanner parameters.</value>
        public ScanFieldOfView ScanFieldOfView
        {
            get
            {
                ScanFieldOfViewInfo scanInfo = retrieveSSHData().ScanFieldOfView;
                // A non-scannable area gives null. Otherwise the first item of the Scannable case
                // is returned.
                return (scanInfo is ScanFieldOfViewInfo._NonScannable) ? null : ((ScanFieldOfViewInfo.Scannable)scanInfo).item1;
            }
        }

        public double ScanRange
        {
            get
            {
                ScanFieldOfViewInfo scanInfo = retrieveSSHData().ScanFieldOfView;
                // A non-scannable area reports a range of 0. Otherwise the second item of the
                // Scannable case is used.
                return (scanInfo is ScanFieldOfViewInfo._NonScannable) ? 0 : ((ScanFieldOfViewInfo.Scannable)scanInfo).item2;
            }
        }
        #endregion

        #region Overrides
        public override DateTime ReferenceTime
        {
            get
            {
                return refTime;
            }
        }

        public override IReadOnlyList<DateTime> SurveyTimes
        {
            get
            {
                // Converting the F# Map gives (time, file) pairs sorted by key, so the returned
                // times are in ascending order.
                Tuple<DateTime, string>[] array = MapModule.ToArray(retrieveSSHData().DisplacementFiles);
                if (array == null)
                {
                    throw new ArgumentNullException("array");
                }
                DateTime[] result = new DateTime[array.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = array[i].Item1;
                }
                return result;
            }
        }

        public override IColourMap ColourMap
        {
            get
            {
                SSHSurveyAreaHeaderData.SSHData hd = retrieveSSHData();
                // The header is expected to carry a colour map; Value is read directly, with no
                // check for an empty option.
                return hd.ColourMapOption.Value;
            }
            set
            {
                // The new colour map goes through the sequential updater, so it is ordered with
                // other header writes. Listeners are notified only after the call returns.
                SSHSurveyAreaHeaderData.SSHData hd = SurveyAreaSequentialUpdate.op_BarGreaterAmpBang(saSequentialUpdater, new SurveyAreaFunctions.UpdateColourMapFunc(value));
                NotifyPropertyChanged(nameof(ColourMap));
            }
        }
        #endregion

        #region Methods
        public void AddNewDataset(I3DCalibratedPointSet<IMonitorable> newDataSet)
        {
            if (newDataSet == null)
            {
                throw new ArgumentNullException(nameof(newDataSet));
            }
            else if (Enumerable.Any(newDataSet))
            {
                // The change detector compares the indexed reference points with the new points.
                // It gives one displaced point for each monitorable point.
                IDictionary<IMonitorable, IDisplacedPoint> displaceddata = changeDetector.FindChangeInSlope(indexedReferencePoints, newDataSet);
                // The local clock time at this moment becomes the key of the new entry in the
                // displacement map, and so it is the value later seen in SurveyTimes.
                DateTime time = DateTime.Now;
                SurveyAreaSequentialUpdater<SSHSurveyAreaHeaderData.SSHData> saSequentialUpdater = this.saSequentialUpdater;
                // The displacement map, its timestamp and the dataset's transformation matrix are
                // stored together as one ordered header update.
                SSHSurveyAreaHeaderData.SSHData hd = SurveyAreaSequentialUpdate.op_BarGreaterAmpBang(saSequentialUpdater,
                    new SurveyAreaFunctions.AddDisplacementDataFunc(displaceddata, time, newDataSet.TransformationMatrix));
                NotifyPropertyChanged(nameof(SurveyTimes));
            }
            else
            {
                throw new ArgumentException("The dataset to add to the survey area cannot be empty", nameof(newDataSet));
            }
        }

        public void AddNoChangeDataset(
            I3DCalibratedPointSet<IMonitorable> newDataSet, 
            IEnumerable<IDisplacedPoint> changedata, 
            Action<string> action)
        {
            if (newDataSet == null)
            {
                throw new ArgumentNullException(nameof(newDataSet));
            }
            else if (Enumerable.Any(newDataSet))
            {
                // No comparison with the reference is made here. The detector builds the displaced
                // points from the supplied change data and the new dataset, and receives the
                // action callback as well.
                IDictionary<IMonitorable, IDisplacedPoint> displaceddata =
                    changeDetector.CreateNoChangePointSet(changedata, newDataSet, action);
                DateTime time = DateTime.Now;

                SurveyAreaSequentialUpdater<SSHSurveyAreaHeaderData.SSHData> saSequentialUpdater = this.saSequentialUpdater;
                // This uses the copy variant of the displacement update, which is different from
                // AddNewDataset, but it keeps the same timestamp and transformation matrix
                // pairing.
                SSHSurveyAreaHeaderData.SSHData hd = SurveyAreaSequentialUpdate.op_BarGreaterAmpBang(saSequentialUpdater,
                    new SurveyAreaFunctions.AddDisplacementDataCopyFunc(displaceddata, time, newDataSet.TransformationMatrix));
                NotifyPropertyChanged(nameof(SurveyTimes));
            }
            else
            {
                throw new ArgumentException("The dataset to add to the survey area cannot be empty", nameof(newDataSet));
            }
        }

        public IDisplacedPointSet<IDisplacedPoint> GetDisplacedPointsAtDateTime(
            DateTime time)
        {
            // One header snapshot is used for both the key check and the file-name lookup, so the
            // two agree with each other.
            SSHSurveyAreaHeaderData.SSHData hd = retrieveSSHData();
            // The time must match a stored key exactly. Any other time throws
            // InvalidOperationException.
            if (hd.DisplacementFiles.ContainsKey(time))
            {
                FSharpOption<IDisplacedPointSet<IDisplacedPoint>> dCachedItem = displacementDataCache.GetItem(time);
                if (dCachedItem == null)
                {
                    // Displacement file names are resolved relative to the header file's folder.
                    // For example, header "dir/area.ssh" and entry "d1.sar" give "dir/d1.sar".
                    string filepath = Path.Combine(Path.GetDirectoryName(hd.FilePath), hd.DisplacementFiles[time]);
                    // The file is read against the indexed reference points so that its
                    // displacements line up with the reference survey.
                    IDisplacedPointSet<IDisplacedPoint> displacementpoints = SSHSurveyArea.readSARFile(indexedReferencePoints, null, filepath);
                    displacementDataCache.AddItem(time, displacementpoints);
                    return displacementpoints;
                }
                else
                {
                    return dCachedItem.Value;
                }
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Times that are not in the header throw InvalidOperationException. Times that are present
        /// are removed by an ordered header update, followed by SurveyTimes notification.
        /// </summary>
        public void RemoveDatasetAtDateTime(DateTime time)
        {
            SSHSurveyAreaHeaderData.SSHData hd = retrieveSSHData();
            if (hd.DisplacementFiles.ContainsKey(time))
            {
                SSHSurveyAreaHeaderData.SSHData hd2 = SurveyAreaSequentialUpdate.op_BarGreaterAmpBang(saSequentialUpdater, new SurveyAreaFunctions.RemoveDisplacementDataFunc(time));
                NotifyPropertyChanged(nameof(SurveyTimes));
            }
            else
            {
                throw new InvalidOperationException();
            }
        }
        #endregion

        #region IShotcreteSurveyArea implementations
        IColourMap IShotcreteSurveyArea.ColourMap
        {
            get
            {
                return ColourMap;
            }
            set
            {
                ColourMap = value;
            }
        }

        bool ILaserScannable.IsScannable
        {
            get
            {
                return !(retrieveSSHData().ScanFieldOfView is ScanFieldOfViewInfo._NonScannable);
            }
        }

        INotifyProgressTick IShotcreteSurveyArea.ProgressTracker
        {
            get
            {
                // This survey area always reports no progress tracker.
                return null;
            }
        }

        DateTime IShotcreteSurveyAreaData.ReferenceScanTime
        {
            get
            {
                return ReferenceTime;
            }
        }

        I3DIndexedCalibratedPointSet<IMonitorable> IShotcreteSurveyAreaData.ReferenceSurvey
        {
            get
            {
                return indexedReferencePoints;
            }
        }

        ScanFieldOfView ILaserScannable.ScanFieldOfView
        {
            get
            {
                return ScanFieldOfView;
            }
        }

        double ILaserScannable.ScanRange
        {
            get
            {
                return ScanRange;
            }
        }

        IReadOnlyList<DateTime> IShotcreteSurveyAreaData.SurveyTimes
        {
            get
            {
                return SurveyTimes;
            }
        }

        Guid IUniquelyIdentifiable.UniqueReference
        {
            get
            {
                return uniqueID;
            }
        }

        void IShotcreteSurveyArea.AddNewDataset(I3DCalibratedPointSet<IMonitorable> newDataSet)
        {
            AddNewDataset(newDataSet);
        }

        void IShotcreteSurveyArea.AddNoChangeDataset(I3DCalibratedPointSet<IMonitorable> newDataSet, IEnumerable<IDisplacedPoint> changedata, Action<string> action)
        {
            AddNoChangeDataset(newDataSet, changedata, action);
        }

        IDisplacedPointSet<IDisplacedPoint> IShotcreteSurveyArea.GetDisplacedPointsAtDateTime(DateTime time)
        {
            return GetDisplacedPointsAtDateTime(time);
        }

        IDisplacedPointSet<IDisplacedPoint> IShotcreteSurveyArea.GetDisplacedPointsAtDateTime(DateTime time, IEnumerable<IMonitorable> chRefPoints)
        {
            return GetDisplacedPointsAtDateTime(time, chRefPoints);
        }

        void IShotcreteSurveyArea.RemoveDatasetAtDateTime(DateTime time)
        {
            RemoveDatasetAtDateTime(time);
        }
        #endregion

        #region Internal members
        /// <summary>
        /// Returns the header state the sequential updater currently holds. Callers that need
        /// consistent values across several reads store one result in a local.
        /// </summary>
        internal SSHSurveyAreaHeaderData.SSHData retrieveSSHData()
        {
            return SurveyAreaSequentialUpdate.currentData(saSequentialUpdater);
        }
        #endregion
    }
}
