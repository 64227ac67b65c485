using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using PointsLib;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Alarming;
using PointsLib.Monitoring.Colour;
using PointsLib.Rendering;
using PointsLib.Utility;
using FileFormat;

namespace TechnicalMonitoringAreas
{
    internal partial class SurveyAreaSequentialUpdater<T>
    {
        /// <summary>
        /// Starts the queue that applies the updates of the data one after the other, writing the data to its path
        /// after each.
        /// </summary>
        internal SurveyAreaSequentialUpdater(T initial, FSharpFunc<T, FSharpFunc<string, Unit>> writeFunc, FSharpFunc<T, string> pathFunc)
        {
            this.writeFunc = writeFunc;
            this.pathFunc = pathFunc;
            fileUpdateQueue = FSharpMailboxProcessor<Tuple<SequentialDataCommand<T>, FSharpAsyncReplyChannel<T>>>.Start(
                new SequentialUpdateLoop.UpdateLoopStart<T> { @this = this, initial = initial }, null);
        }
    }

    public partial class SiteMonitorSurveyArea
    {
        /// <summary>
        /// A new area in the directory (its header written as &lt;name&gt;.sah), or the area of an existing .sah file
        /// (whose header gives all but the name and the change detector).
        /// </summary>
        /// <param name="colourMap">The colour map; None for the default one.</param>
        internal SiteMonitorSurveyArea(string name, SurveyAreaPath path, FSharpOption<IColourMap> colourMap, ScanFieldOfViewInfo scanFieldOfView, IColourMap defaultColourMap,
            I3DCalibratedPointSet<IMonitorable> referenceSet, ISlopeChangeDetector changeDetector, FSharpMap<DateTime, string> displacementFiles, IEnumerable<IAlarm> alarms)
        {
            SAHSurveyAreaHeaderData.SAHData data;
            if (path is SurveyAreaPath.ExistingFile existing)
            {
                data = SAHSurveyAreaHeader.readFile(existing.item, changeDetector);
                refTime = File.GetCreationTimeUtc(existing.item);
            }
            else
            {
                I3DIndexedCalibratedPointSet<IMonitorable> referencePoints = CalibratedPointSet.CreateIndexedCalibratedPointSet(referenceSet);
                referencePoints.TransformationMatrix = referenceSet.TransformationMatrix;
                data = new SAHSurveyAreaHeaderData.SAHData(Path.Combine(((SurveyAreaPath.Directory)path).item, name + ".sah"), Guid.NewGuid(), scanFieldOfView,
                    colourMap ?? FSharpOption<IColourMap>.Some(defaultColourMap), referencePoints, changeDetector, displacementFiles, ListModule.OfSeq(alarms));
                SAHSurveyArea.writeSAHFile(data, data.Path);
                refTime = DateTime.UtcNow;
            }
            this.name = name;
            this.changeDetector = data.ChangeDetector;
            uniqueID = data.UniqueID;
            indexedReferencePoints = data.ReferencePoints;
            displacementDataCache = new MemoryCache<DateTime, IDisplacedPointSet<IDisplacedPoint>>(4);
            saSequentialUpdater = new SurveyAreaSequentialUpdater<SAHSurveyAreaHeaderData.SAHData>(data, SiteMonitorSurveyAreaFunctions.SahFileWriter.Instance, SiteMonitorSurveyAreaFunctions.SahIdentifierSelector.Instance);
        }

        /// <summary>
        /// The displacements of the given reference points in the survey of the time.
        /// </summary>
        public IDisplacedPointSet<IDisplacedPoint> GetDisplacedPointsAtDateTime(DateTime time, ISet<IMonitorable> chRefPoints)
        {
            SAHSurveyAreaHeaderData.SAHData data = SurveyAreaSequentialUpdate.currentData(saSequentialUpdater);
            if (!data.DisplacementFileTable.ContainsKey(time))
                throw new InvalidOperationException();
            string filePath = Path.Combine(Path.GetDirectoryName(data.FilePath), Path.GetFileName(data.DisplacementFileTable[time]));
            return SAHSurveyArea.readSARFile(indexedReferencePoints, FSharpOption<ISet<IMonitorable>>.Some(chRefPoints), filePath);
        }
    }

    public partial class ShotcreteSurveyArea
    {
        /// <summary>
        /// A new area in the directory (its header written as &lt;name&gt;.ssh), or the area of an existing .ssh file
        /// (whose header gives all but the name).
        /// </summary>
        internal ShotcreteSurveyArea(string name, SurveyAreaPath path, FSharpOption<IColourMap> colourMap, ScanFieldOfViewInfo scanFieldOfView,
            I3DCalibratedPointSet<IMonitorable> referenceSet, ISlopeChangeDetector changeDetector, FSharpMap<DateTime, string> displacementFiles)
        {
            SSHSurveyAreaHeaderData.SSHData data;
            if (path is SurveyAreaPath.ExistingFile existing)
            {
                data = SSHSurveyAreaHeader.readFile(existing.item);
                refTime = File.GetCreationTime(existing.item);
            }
            else
            {
                I3DIndexedCalibratedPointSet<IMonitorable> referencePoints = CalibratedPointSet.CreateIndexedCalibratedPointSet(referenceSet);
                referencePoints.TransformationMatrix = referenceSet.TransformationMatrix;
                data = new SSHSurveyAreaHeaderData.SSHData(Path.Combine(((SurveyAreaPath.Directory)path).item, name + ".ssh"), Guid.NewGuid(), scanFieldOfView,
                    colourMap, referencePoints, changeDetector, displacementFiles);
                SSHSurveyArea.writeSSHFile(data, data.FilePath);
                refTime = DateTime.Now;
            }
            this.name = name;
            this.changeDetector = data.ChangeDetector;
            uniqueID = data.SurveyGuid;
            indexedReferencePoints = data.ReferenceSet;
            displacementDataCache = new MemoryCache<DateTime, IDisplacedPointSet<IDisplacedPoint>>(4);
            saSequentialUpdater = new SurveyAreaSequentialUpdater<SSHSurveyAreaHeaderData.SSHData>(data, SurveyAreaFunctions.WriteSSHFileFunc.Instance, SurveyAreaFunctions.GetPathFunc.Instance);
        }

        /// <summary>
        /// The displacements of the given reference points in the survey of the time.
        /// </summary>
        public IDisplacedPointSet<IDisplacedPoint> GetDisplacedPointsAtDateTime(DateTime time, IEnumerable<IMonitorable> chRefPoints)
        {
            if (chRefPoints == null)
            {
                throw new ArgumentNullException(nameof(chRefPoints));
            }
            SSHSurveyAreaHeaderData.SSHData hd = retrieveSSHData();
            if (!hd.DisplacementFiles.ContainsKey(time))
            {
                throw new InvalidOperationException();
            }
            string filepath = Path.Combine(Path.GetDirectoryName(hd.FilePath), hd.DisplacementFiles[time]);
            return SSHSurveyArea.readSARFile(indexedReferencePoints, FSharpOption<ISet<IMonitorable>>.Some(new HashSet<IMonitorable>(chRefPoints)), filepath);
        }
    }

    public partial class ShotcreteSurveyAreaMetadata
    {
        public ShotcreteSurveyAreaMetadata(string name, string fileName, Guid uniqueReference)
        {
            fieldName = name;
            fieldFileName = fileName;
            fieldID = uniqueReference;
        }

        public string Name
        {
            get { return fieldName; }
        }

        /// <summary>
        /// The name of the area's .ssh file (no folder).
        /// </summary>
        public string FileName
        {
            get { return fieldFileName; }
        }

        public Guid UniqueReference
        {
            get { return fieldID; }
        }
    }

    public static partial class SiteMonitorSurveyAreaFactory
    {
        /// <summary>
        /// The area of an existing .sah file, named after the file.
        /// </summary>
        public static Tuple<SurveyAreaMetadata, ISiteMonitorSurveyArea> CreateFromFile(string path)
        {
            var surveyArea = new SiteMonitorSurveyArea(Path.GetFileNameWithoutExtension(path), SurveyAreaPath.NewExistingFile(path), FSharpOption<IColourMap>.None, ScanFieldOfViewInfo.NonScannable, new ColourMapPPL(-0.15, 0.15), null, SlopeChangeDetectorFactory.CreateDefaultChangeDetector(), MapModule.Empty<DateTime, string>(), SeqModule.Empty<IAlarm>());
            return new Tuple<SurveyAreaMetadata, ISiteMonitorSurveyArea>(surveyArea.Metadata, surveyArea);
        }
    }

    public static class ShotcreteSurveyAreaFactory
    {
        /// <summary>
        /// A new shotcrete survey area in the directory, its header written as &lt;name&gt;.ssh, whose datasets are
        /// compared with the reference by the change detector.
        /// </summary>
        public static Tuple<ShotcreteSurveyAreaMetadata, IShotcreteSurveyArea> CreateInDirectoryWithChangeDetector(I3DCalibratedPointSet<IMonitorable> referenceSet,
            ISlopeChangeDetector changeDetector, string directory, string name, IColourMap colourMap)
        {
            var surveyArea = new ShotcreteSurveyArea(name, SurveyAreaPath.NewDirectory(directory), colourMap == null ? FSharpOption<IColourMap>.None : FSharpOption<IColourMap>.Some(colourMap),
                ScanFieldOfViewInfo.NonScannable, referenceSet, changeDetector, MapModule.Empty<DateTime, string>());
            return new Tuple<ShotcreteSurveyAreaMetadata, IShotcreteSurveyArea>(surveyArea.Metadata, surveyArea);
        }

        /// <summary>
        /// The area of an existing .ssh file.
        /// </summary>
        /// <param name="fileName">The file's name (the area is named after it).</param>
        /// <param name="fullPath">The file's path.</param>
        public static IShotcreteSurveyArea CreateFromFile(string fileName, string fullPath)
        {
            return new ShotcreteSurveyArea(Path.GetFileNameWithoutExtension(fileName), SurveyAreaPath.NewExistingFile(fullPath), FSharpOption<IColourMap>.None,
                ScanFieldOfViewInfo.NonScannable, null, null, MapModule.Empty<DateTime, string>());
        }
    }
}
