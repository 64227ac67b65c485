/*
 * Keeps an immutable header record for an SSH survey area and derives changed copies of it rather
 * than mutating it in place. Adding displacement data writes a .sar file next to the header file
 * and records its path under the measurement time; removing it deletes that file and drops the
 * entry. Saving goes through writeSSHFile, which checks the path before handing off to
 * SSHSurveyAreaHeader.writeFile. The FSharpFunc classes wrap these operations, with any captured
 * arguments, so they can be passed around as F# functions. The factory builds new site-monitor
 * survey areas with default settings and returns them with their metadata.
 */
using System;
using System.IO;
namespace TechnicalMonitoringAreas
{
    using System.Collections;
    using System.Collections.Generic;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    using System.Diagnostics;
    using Microsoft.FSharp.Quotations;
    using Microsoft.FSharp.Reflection;
    static partial class SSHSurveyAreaHeader
    {
        /// <summary>
        /// Reads the shared version from SurveyFileConstants, so the version lives in one place
        /// that both this header and the file-format code can see.
        /// </summary>
        internal static SiteMonitorIO.FileVersion currentVersion
        {
            get
            {
                return FileFormat.SurveyFileConstants.CurrentFileVersion;
            }
        }
    }
    /// <summary>
    /// Holds the SSH header record together with the hash function its equality members use.
    /// </summary>
    static class SSHSurveyAreaHeaderData
    {
        /// <summary>
        /// Immutable record: every update helper in SSHSurveyArea builds a new instance and copies
        /// across the fields it does not change. Equality and hashing are structural over all seven
        /// fields.
        /// </summary>
        [Serializable]
        internal sealed class SSHData : IEquatable<SSHData>, IStructuralEquatable
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal string FilePath;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Guid SurveyGuid;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ScanFieldOfViewInfo ScanFieldOfView;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpOption<PointsLib.Rendering.IColourMap> ColourMapOption;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PointsLib.I3DIndexedCalibratedPointSet<PointsLib.Monitoring.IMonitorable> ReferenceSet;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal PointsLib.Monitoring.ISlopeChangeDetector SlopeDetector;
            /// <summary>
            /// Maps each measurement time to the .sar file path written for it. A time can appear
            /// only once, because F# maps hold one value per key.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal FSharpMap<DateTime, string> DisplacementFiles;
            internal string Path
            {
                get
                {
                    return this.FilePath;
                }
            }
            internal Guid UniqueID
            {
                get
                {
                    return this.SurveyGuid;
                }
            }
            internal ScanFieldOfViewInfo ScanFOV
            {
                get
                {
                    return this.ScanFieldOfView;
                }
            }
            internal FSharpOption<PointsLib.Rendering.IColourMap> ColourMap
            {
                get
                {
                    return this.ColourMapOption;
                }
            }
            internal PointsLib.I3DIndexedCalibratedPointSet<PointsLib.Monitoring.IMonitorable> ReferencePoints
            {
                get
                {
                    return this.ReferenceSet;
                }
            }
            internal PointsLib.Monitoring.ISlopeChangeDetector ChangeDetector
            {
                get
                {
                    return this.SlopeDetector;
                }
            }
            internal FSharpMap<DateTime, string> DisplacementFileMap
            {
                get
                {
                    return this.DisplacementFiles;
                }
            }
            /// <summary>
            /// Stores the arguments as given, with no null or range checks. Any validation has to
            /// happen in the caller.
            /// </summary>
            internal SSHData(string path, Guid uniqueID, ScanFieldOfViewInfo scanFOV, FSharpOption<PointsLib.Rendering.IColourMap> colourMap, PointsLib.I3DIndexedCalibratedPointSet<PointsLib.Monitoring.IMonitorable> referencePoints, PointsLib.Monitoring.ISlopeChangeDetector changeDetector, FSharpMap<DateTime, string> displacementFileMap)
            {
                this.FilePath = path;
                this.SurveyGuid = uniqueID;
                this.ScanFieldOfView = scanFOV;
                this.ColourMapOption = colourMap;
                this.ReferenceSet = referencePoints;
                this.SlopeDetector = changeDetector;
                this.DisplacementFiles = displacementFileMap;
            }
            /// <summary>
            /// The %+A format prints the record's structure, including its field values, for
            /// debugging and logging.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SSHData, string>>(new PrintfFormat<FSharpFunc<SSHData, string>, Unit, string, string, SSHData>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Hashes with the supplied comparer so the result agrees with Equals(object,
            /// IEqualityComparer) under that same comparer.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null)
                    return 0;
                return SSHSurveyAreaHeaderData.ComputeHash(comp, this, null);
            }
            /// <summary>
            /// Uses F#'s generic equality comparer, so the plain hash is consistent with the
            /// structural Equals below.
            /// </summary>
            public override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Any object that is not an SSHData, including null, compares unequal.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this == null)
                    return obj == null;
                var candidate = obj as SSHData;
                if (candidate == null)
                    return false;
                else
                {
                    var other = candidate;
                    // The nested conditionals compare fields in a fixed order: path, GUID, field
                    // of view, colour map, reference set, detector, then displacement map. The
                    // first mismatch yields false. The path comparison is ordinal and treats two
                    // null paths as equal.
                    return string.Equals(this.FilePath, other.FilePath) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.SurveyGuid, other.SurveyGuid) ? this.ScanFieldOfView.Equals(other.ScanFieldOfView, comp) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.ColourMapOption, other.ColourMapOption) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.ReferenceSet, other.ReferenceSet) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.SlopeDetector, other.SlopeDetector) ? LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, this.DisplacementFiles, other.DisplacementFiles) : false : false : false : false : false : false;
                }
            }
            /// <summary>
            /// Typed equality that does not take an external comparer.
            /// </summary>
            public bool Equals(SSHData obj)
            {
                if (this == null)
                    return obj == null;
                if (obj == null)
                    return false;
                else
                {
                    var other = obj;
                    // Same field order as the comparer overload, but it uses F#'s ER equality,
                    // under which NaN values inside the fields compare equal to themselves.
                    return string.Equals(this.FilePath, other.FilePath) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.SurveyGuid, other.SurveyGuid) ? this.ScanFieldOfView.Equals(other.ScanFieldOfView) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.ColourMapOption, other.ColourMapOption) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.ReferenceSet, other.ReferenceSet) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.SlopeDetector, other.SlopeDetector) ? LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(this.DisplacementFiles, other.DisplacementFiles) : false : false : false : false : false : false;
                }
            }
            /// <summary>
            /// Routes through the typed Equals, so both object and typed equality give the same
            /// answer.
            /// </summary>
            public override bool Equals(object obj)
            {
                var other = obj as SSHData;
                return other != null ? Equals(other) : false;
            }
        }
        /// <summary>
        /// Folds the fields in reverse declaration order, mixing each field hash with shifted
        /// copies of the running value. For example, the first step starts from 0, so it gives the
        /// constant plus the displacement map's hash. Arithmetic is unchecked, so overflow wraps
        /// around instead of throwing.
        /// </summary>
        internal static int ComputeHash(IEqualityComparer comp, SSHData @this, Unit unitVar)
        {
            var hash = 0;
            // The displacement map is hashed through the comparer, so its keys and values all
            // contribute to the result.
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.DisplacementFiles) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.SlopeDetector) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.ReferenceSet) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.ColourMapOption) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (@this.ScanFieldOfView.GetHashCode(comp) + (hash << 6) + (hash >> 2));
            hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, @this.SurveyGuid) + (hash << 6) + (hash >> 2));
            // The path uses string.GetHashCode directly rather than the comparer, and a null path
            // contributes 0.
            hash = -1640531527 + ((@this.FilePath == null ? 0 : @this.FilePath.GetHashCode()) + (hash << 6) + (hash >> 2));
            return hash;
        }
    }
    static partial class SSHSurveyArea
    {
        /// <summary>
        /// Touching InitialisationFlag makes SurveyFileConstants run its static constructor, so
        /// CurrentFileVersion is set before any SSHSurveyArea member runs.
        /// </summary>
        static SSHSurveyArea()
        {
            FileFormat.SurveyFileConstants.InitialisationFlag = 0;
            var ignored = FileFormat.SurveyFileConstants.InitialisationFlag;
        }
        /// <summary>
        /// Writes the displacement file first and only then returns a new record with the map
        /// extended. If writeFile throws, the caller keeps the old record and its map is left
        /// unchanged.
        /// </summary>
        internal static SSHSurveyAreaHeaderData.SSHData addDisplacementDataToSSH(DateTime datetime, IDictionary<PointsLib.Monitoring.IMonitorable, PointsLib.Monitoring.IDisplacedPoint> changeMap, MathsLib.RealMatrix transformationMatrix, SSHSurveyAreaHeaderData.SSHData data)
        {
            var dataDirectory = Path.GetDirectoryName(data.FilePath);
            // The name is the header's base name, an underscore, DateTime.ToBinary and ".sar". For
            // example, site.ssh at a time whose binary value is 1234 gives site_1234.sar. ToBinary
            // also encodes the DateTime Kind, so equal ticks with different Kinds give different
            // names.
            var sarFileName = Path.GetFileNameWithoutExtension(data.FilePath) + "_" + datetime.ToBinary().ToString() + ".sar";
            var sarFilePath = Path.Combine(dataDirectory, sarFileName);
            // Writes the reference set, the per-point changes and the transformation matrix
            // together into the new .sar file.
            SARDisplacementData.writeFile(data.ReferenceSet, changeMap, transformationMatrix, sarFilePath);
            // F# Map.Add replaces an existing entry, so re-adding the same time points the key at
            // the newly written path.
            return new SSHSurveyAreaHeaderData.SSHData(data.FilePath, data.SurveyGuid, data.ScanFieldOfView, data.ColourMapOption, data.ReferenceSet, data.SlopeDetector, data.DisplacementFiles.Add(datetime, sarFilePath));
        }
        /// <summary>
        /// Deletes the file before building the new record. If the delete throws, no updated record
        /// is produced and the entry stays in the map.
        /// </summary>
        internal static SSHSurveyAreaHeaderData.SSHData removeDisplacementDataFromSSH(DateTime datetime, SSHSurveyAreaHeaderData.SSHData data)
        {
            // The indexer throws KeyNotFoundException for a time that is not in the map.
            // Path.Combine returns a rooted stored path unchanged, so a full path stored by
            // addDisplacementDataToSSH is used as is.
            File.Delete(Path.Combine(Path.GetDirectoryName(data.FilePath), data.DisplacementFiles[datetime]));
            return new SSHSurveyAreaHeaderData.SSHData(data.FilePath, data.SurveyGuid, data.ScanFieldOfView, data.ColourMapOption, data.ReferenceSet, data.SlopeDetector, data.DisplacementFiles.Remove(datetime));
        }
        /// <summary>
        /// Always stores the given map as Some, replacing any previous colour map. This helper has
        /// no way to go back to None.
        /// </summary>
        internal static SSHSurveyAreaHeaderData.SSHData updateColourMap(PointsLib.Rendering.IColourMap colourMap, SSHSurveyAreaHeaderData.SSHData data)
        {
            return new SSHSurveyAreaHeaderData.SSHData(data.FilePath, data.SurveyGuid, data.ScanFieldOfView, FSharpOption<PointsLib.Rendering.IColourMap>.Some(colourMap), data.ReferenceSet, data.SlopeDetector, data.DisplacementFiles);
        }
        /// <summary>
        /// Only path == null is checked here; the record itself is passed on as is.
        /// </summary>
        internal static void writeSSHFile(SSHSurveyAreaHeaderData.SSHData data, string path)
        {
            if (path == null)
            {
                PointsLib.Utility.ReflectionUtils.raiseReflectiveArgumentNullException<Unit>(FSharpExpr.ValueWithName<string>(path, "path"));
                return;
            }
            // The check is case-insensitive, so "Site.SSH" passes. A path with no extension gets
            // "" from GetExtension and is rejected, as is "site.ssh.bak".
            var extension = Path.GetExtension(path).ToLowerInvariant();
            if (!string.Equals(extension, ".ssh"))
                throw new FileFormatException("Specified file format was not recognised");
            // Header serialisation itself is done by SSHSurveyAreaHeader.writeFile.
            SSHSurveyAreaHeader.writeFile(data, path);
        }
    }
}
namespace FileFormat
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.FSharp.Core;
    /// <summary>
    /// F# function objects over the SSH record. The stateless ones are shared through a single
    /// Instance, while the others capture their arguments in public fields when they are
    /// constructed.
    /// </summary>
    internal static class SurveyAreaFunctions
    {
        [Serializable]
        internal sealed class GetPathFunc : FSharpFunc<TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData, string>
        {
            /// <summary>
            /// Created once in the static constructor and reused, since the function holds no
            /// state.
            /// </summary>
            internal static readonly GetPathFunc Instance;
            [DebuggerNonUserCode]
            internal GetPathFunc()
            {
            }
            public override string Invoke(TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData sa)
            {
                return sa.FilePath;
            }
            static GetPathFunc()
            {
                Instance = new GetPathFunc();
            }
        }
        /// <summary>
        /// A two-argument closure, so data and path can be passed in one Invoke call without
        /// currying.
        /// </summary>
        [Serializable]
        internal sealed class WriteSSHFileFunc : OptimizedClosures.FSharpFunc<TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData, string, Unit>
        {
            internal static readonly WriteSSHFileFunc Instance;
            [DebuggerNonUserCode]
            internal WriteSSHFileFunc()
            {
            }
            public override Microsoft.FSharp.Core.Unit Invoke(TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData data, string path)
            {
                TechnicalMonitoringAreas.SSHSurveyArea.writeSSHFile(data, path);
                // Null is how F# represents the unit value, so this is the normal return after the
                // write finishes.
                return null;
            }
            static WriteSSHFileFunc()
            {
                Instance = new WriteSSHFileFunc();
            }
        }
        [Serializable]
        internal sealed class IdentityFunc : FSharpFunc<TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData, TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData>
        {
            internal static readonly IdentityFunc Instance;
            [DebuggerNonUserCode]
            internal IdentityFunc()
            {
            }
            public override TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData Invoke(TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData x)
            {
                return x;
            }
            static IdentityFunc()
            {
                Instance = new IdentityFunc();
            }
        }
        /// <summary>
        /// Captures one colour map. Each call returns a copy of the given record with that map set
        /// as Some.
        /// </summary>
        [Serializable]
        internal sealed class UpdateColourMapFunc : FSharpFunc<TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData, TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData>
        {
            public PointsLib.Rendering.IColourMap value;
            [DebuggerNonUserCode]
            internal UpdateColourMapFunc(PointsLib.Rendering.IColourMap value)
            {
                this.value = value;
            }
            public override TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData Invoke(TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData data)
            {
                return TechnicalMonitoringAreas.SSHSurveyArea.updateColourMap(this.value, data);
            }
        }
        /// <summary>
        /// Captures the point changes, the time and the matrix, then forwards them to
        /// addDisplacementDataToSSH. Each call therefore writes a .sar file as a side effect.
        /// </summary>
        [Serializable]
        internal sealed class AddDisplacementDataFunc : FSharpFunc<TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData, TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData>
        {
            public IDictionary<PointsLib.Monitoring.IMonitorable, PointsLib.Monitoring.IDisplacedPoint> pointCorrespondance;
            public DateTime time;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MathsLib.RealMatrix transformationMatrix;
            [DebuggerNonUserCode]
            internal AddDisplacementDataFunc(IDictionary<PointsLib.Monitoring.IMonitorable, PointsLib.Monitoring.IDisplacedPoint> pointCorrespondance, DateTime time, MathsLib.RealMatrix transformationMatrix)
            {
                this.pointCorrespondance = pointCorrespondance;
                this.time = time;
                this.transformationMatrix = transformationMatrix;
            }
            public override TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData Invoke(TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData data)
            {
                return TechnicalMonitoringAreas.SSHSurveyArea.addDisplacementDataToSSH(this.time, this.pointCorrespondance, this.transformationMatrix, data);
            }
        }
        /// <summary>
        /// Behaves exactly like AddDisplacementDataFunc: it captures the same three values and
        /// forwards them the same way.
        /// </summary>
        [Serializable]
        internal sealed class AddDisplacementDataCopyFunc : FSharpFunc<TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData, TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData>
        {
            public IDictionary<PointsLib.Monitoring.IMonitorable, PointsLib.Monitoring.IDisplacedPoint> pointCorrespondance;
            public DateTime time;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public MathsLib.RealMatrix transformationMatrix;
            [DebuggerNonUserCode]
            internal AddDisplacementDataCopyFunc(IDictionary<PointsLib.Monitoring.IMonitorable, PointsLib.Monitoring.IDisplacedPoint> pointCorrespondance, DateTime time, MathsLib.RealMatrix transformationMatrix)
            {
                this.pointCorrespondance = pointCorrespondance;
                this.time = time;
                this.transformationMatrix = transformationMatrix;
            }
            public override TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData Invoke(TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData data)
            {
                return TechnicalMonitoringAreas.SSHSurveyArea.addDisplacementDataToSSH(this.time, this.pointCorrespondance, this.transformationMatrix, data);
            }
        }
        /// <summary>
        /// Predicate that is true when the captured displacement set's ContainsReference accepts
        /// the monitorable.
        /// </summary>
        [Serializable]
        internal sealed class DisplacedReferenceFilter : FSharpFunc<PointsLib.Monitoring.IMonitorable, bool>
        {
            public PointsLib.Monitoring.IDisplacedPointSet<PointsLib.Monitoring.IDisplacedPoint> displacementData;
            [DebuggerNonUserCode]
            internal DisplacedReferenceFilter(PointsLib.Monitoring.IDisplacedPointSet<PointsLib.Monitoring.IDisplacedPoint> displacementData)
            {
                this.displacementData = displacementData;
            }
            public override bool Invoke(PointsLib.Monitoring.IMonitorable mon)
            {
                return this.displacementData.ContainsReference(mon);
            }
        }
        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), SpecialName, CompilationMapping(SourceConstructFlags.Closure)]
        internal static class MonitorableIdentity
        {
            internal static PointsLib.Monitoring.IMonitorable Invoke(PointsLib.Monitoring.IMonitorable delegateArg0)
            {
                return delegateArg0;
            }
        }
        /// <summary>
        /// Maps a monitorable to its displaced point by calling Map on the captured displacement
        /// set.
        /// </summary>
        [Serializable, SpecialName, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), CompilationMapping(SourceConstructFlags.Closure)]
        internal sealed class DisplacementMapper
        {
            public PointsLib.Monitoring.IDisplacedPointSet<PointsLib.Monitoring.IDisplacedPoint> displacementData;
            public DisplacementMapper(PointsLib.Monitoring.IDisplacedPointSet<PointsLib.Monitoring.IDisplacedPoint> displacementData)
            {
                this.displacementData = displacementData;
            }
            internal PointsLib.Monitoring.IDisplacedPoint Invoke(PointsLib.Monitoring.IMonitorable mon)
            {
                return this.displacementData.Map(mon);
            }
        }
        /// <summary>
        /// Captures a time, and each call forwards it to removeDisplacementDataFromSSH. That
        /// deletes a file and throws if the time has no entry in the map.
        /// </summary>
        [Serializable]
        internal sealed class RemoveDisplacementDataFunc : FSharpFunc<TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData, TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData>
        {
            public DateTime time;
            [DebuggerNonUserCode]
            internal RemoveDisplacementDataFunc(DateTime time)
            {
                this.time = time;
            }
            public override TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData Invoke(TechnicalMonitoringAreas.SSHSurveyAreaHeaderData.SSHData data)
            {
                return TechnicalMonitoringAreas.SSHSurveyArea.removeDisplacementDataFromSSH(this.time, data);
            }
        }
    }
    /// <summary>
    /// InitialisationFlag holds no data of its own; reading or writing it only makes sure the
    /// static constructor has run.
    /// </summary>
    internal static class SurveyFileConstants
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly TechnicalMonitoringAreas.SiteMonitorIO.FileVersion CurrentFileVersion;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int InitialisationFlag;
        static SurveyFileConstants()
        {
            // Sets the version once per application domain, as version 1, 1.
            // SSHSurveyAreaHeader.currentVersion returns this value.
            CurrentFileVersion = new TechnicalMonitoringAreas.SiteMonitorIO.FileVersion(1, 1);
        }
    }
}
namespace TechnicalMonitoringAreas
{
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;
    public static partial class SiteMonitorSurveyAreaFactory
    {
        /// <summary>
        /// The new area starts with no colour map option, a non-scannable field of view, a
        /// ColourMapPPL built from -0.15 and 0.15, the default slope change detector, no
        /// displacement files and no alarms.
        /// </summary>
        public static Tuple<PointsLib.Monitoring.SurveyAreaMetadata, ISiteMonitorSurveyArea> CreateInDirectory(PointsLib.I3DCalibratedPointSet<PointsLib.Monitoring.IMonitorable> referenceSet, string directory, string name)
        {
            var surveyArea = new SiteMonitorSurveyArea(name, SurveyAreaPath.NewDirectory(directory), FSharpOption<PointsLib.Rendering.IColourMap>.None, ScanFieldOfViewInfo.NonScannable, new PointsLib.Monitoring.Colour.ColourMapPPL(-0.15, 0.15), referenceSet, PointsLib.Monitoring.SlopeChangeDetectorFactory.CreateDefaultChangeDetector(), MapModule.Empty<DateTime, string>(), SeqModule.Empty<PointsLib.Monitoring.Alarming.IAlarm>());
            // The metadata path is read from the area's sequential updater once construction has
            // finished, so it reflects whatever file path that construction set.
            return new Tuple<PointsLib.Monitoring.SurveyAreaMetadata, ISiteMonitorSurveyArea>(new PointsLib.Monitoring.SurveyAreaMetadata(SurveyAreaSequentialUpdate.currentData<SAHSurveyAreaHeaderData.SAHData>(surveyArea.saSequentialUpdater).FilePath, surveyArea.name), (ISiteMonitorSurveyArea)surveyArea);
        }
        /// <summary>
        /// Identical to CreateInDirectory except that the field of view is scannable, with the
        /// given fov and range.
        /// </summary>
        public static Tuple<PointsLib.Monitoring.SurveyAreaMetadata, ISiteMonitorSurveyArea> CreateInDirectoryWithScanFOV(PointsLib.I3DCalibratedPointSet<PointsLib.Monitoring.IMonitorable> referenceSet, string directory, string name, PointsLib.Acquisition.ScanFieldOfView fov, double range)
        {
            var surveyArea = new SiteMonitorSurveyArea(name, SurveyAreaPath.NewDirectory(directory), FSharpOption<PointsLib.Rendering.IColourMap>.None, ScanFieldOfViewInfo.NewScannable(fov, range), new PointsLib.Monitoring.Colour.ColourMapPPL(-0.15, 0.15), referenceSet, PointsLib.Monitoring.SlopeChangeDetectorFactory.CreateDefaultChangeDetector(), MapModule.Empty<DateTime, string>(), SeqModule.Empty<PointsLib.Monitoring.Alarming.IAlarm>());
            return new Tuple<PointsLib.Monitoring.SurveyAreaMetadata, ISiteMonitorSurveyArea>(new PointsLib.Monitoring.SurveyAreaMetadata(SurveyAreaSequentialUpdate.currentData<SAHSurveyAreaHeaderData.SAHData>(surveyArea.saSequentialUpdater).FilePath, surveyArea.name), (ISiteMonitorSurveyArea)surveyArea);
        }
    }
}
