/*
 * Defines SAHData, the immutable record of a survey area header. It holds the path, ID, scan field
 * of view, optional colour map, reference points, change detector, a map from timestamps to
 * displacement files, and the alarms. Its fields are set only in the constructor, so updates build
 * a new record. Equality and hashing cover all eight fields. The IEqualityComparer overloads route
 * through ComputeHash and StructurallyEquals, while plain Equals(SAHData) compares each field
 * directly.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PointsLib;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Alarming;
using MathsLib;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using PointsLib.Rendering;
using PointsLib.Utility;
namespace TechnicalMonitoringAreas
{
	[CompilationMapping(SourceConstructFlags.Module)]
	internal static class SAHSurveyAreaHeaderData
	{
		/// <summary>
		/// Combines the field hashes from last to first, with Alarms first and Path last. Each step
		/// sets num to the constant, plus the field hash, plus num&lt;&lt;6 and num&gt;&gt;2.
		/// Starting from 0, the first step gives just the constant plus the Alarms hash, because
		/// both shifts of 0 are 0. In the default unchecked context the int arithmetic wraps on
		/// overflow.
		/// </summary>
		internal static int ComputeHash(IEqualityComparer comp, SAHSurveyAreaHeaderData.SAHData @this, Unit unitVar0)
		{
			int num = 0;
			num = -1640531527 + (@this.Alarms.GetHashCode(comp) + ((num << 6) + (num >> 2)));
			num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpMap<DateTime, string>>(comp, @this.DisplacementFileMap) + ((num << 6) + (num >> 2)));
			num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ISlopeChangeDetector>(comp, @this.ChangeDetector) + ((num << 6) + (num >> 2)));
			num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<I3DIndexedCalibratedPointSet<IMonitorable>>(comp, @this.ReferencePoints) + ((num << 6) + (num >> 2)));
			num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<FSharpOption<IColourMap>>(comp, @this.ColourMap) + ((num << 6) + (num >> 2)));
			num = -1640531527 + (@this.ScanFOV.GetHashCode(comp) + ((num << 6) + (num >> 2)));
			num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<Guid>(comp, @this.UniqueID) + ((num << 6) + (num >> 2)));
			int seed = -1640531527;
			// A null Path adds 0. Path uses string.GetHashCode rather than comp, so the comparer
			// has no effect on this field.
			string path = @this.Path;
			return seed + ((path != null) ? path.GetHashCode() : 0) + ((num << 6) + (num >> 2));
		}

		/// <summary>
		/// Checks fields in declaration order and stops at the first mismatch. Path uses ordinal
		/// string inequality, so two null paths count as equal. ScanFOV and Alarms use their own
		/// comparer-aware Equals.
		/// </summary>
		internal static bool StructurallyEquals(SAHSurveyAreaHeaderData.SAHData @this, SAHSurveyAreaHeaderData.SAHData that, IEqualityComparer comp, Unit unitVar0)
		{
			return !(@this.Path != that.Path) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<Guid>(comp, @this.UniqueID, that.UniqueID) && @this.ScanFOV.Equals(that.ScanFOV, comp) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpOption<IColourMap>>(comp, @this.ColourMap, that.ColourMap) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<I3DIndexedCalibratedPointSet<IMonitorable>>(comp, @this.ReferencePoints, that.ReferencePoints) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ISlopeChangeDetector>(comp, @this.ChangeDetector, that.ChangeDetector) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<FSharpMap<DateTime, string>>(comp, @this.DisplacementFileMap, that.DisplacementFileMap) && @this.Alarms.Equals(that.Alarms, comp);
		}
		/// <summary>
		/// Record of one survey area header; the SAHSurveyArea functions return new instances
		/// rather than changing one.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation), Serializable]
		internal sealed class SAHData : IEquatable<SAHData>, IStructuralEquatable
		{
			/// <summary>
			/// Backing fields, hidden from the debugger and set only by the constructor; the
			/// properties below read them.
			/// </summary>
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal string FilePath;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal Guid UniqueKey;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal ScanFieldOfViewInfo ScanFieldInfo;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal FSharpOption<IColourMap> ColourMapOption;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal I3DIndexedCalibratedPointSet<IMonitorable> ReferencePointSet;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal ISlopeChangeDetector ChangeDetectorRef;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal FSharpMap<DateTime, string> DisplacementFileTable;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal FSharpList<IAlarm> AlarmList;

			[CompilationMapping(SourceConstructFlags.Field, 0)]
			internal string Path
			{
				get
				{
					return this.FilePath;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 1)]
			internal Guid UniqueID
			{
				get
				{
					return this.UniqueKey;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 2)]
			internal ScanFieldOfViewInfo ScanFOV
			{
				get
				{
					return this.ScanFieldInfo;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 3)]
			internal FSharpOption<IColourMap> ColourMap
			{
				get
				{
					return this.ColourMapOption;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 4)]
			internal I3DIndexedCalibratedPointSet<IMonitorable> ReferencePoints
			{
				get
				{
					return this.ReferencePointSet;
				}
			}

			[CompilationMapping(SourceConstructFlags.Field, 5)]
			internal ISlopeChangeDetector ChangeDetector
			{
				get
				{
					return this.ChangeDetectorRef;
				}
			}

			/// <summary>
			/// Keys are the timestamps passed to addDisplacementDataToSAH and values are the .sar
			/// paths it built. F# maps keep keys sorted, so enumeration runs in time order.
			/// </summary>
			[CompilationMapping(SourceConstructFlags.Field, 6)]
			internal FSharpMap<DateTime, string> DisplacementFileMap
			{
				get
				{
					return this.DisplacementFileTable;
				}
			}

			/// <summary>
			/// Newest first, because addAlarmToSAH prepends.
			/// </summary>
			[CompilationMapping(SourceConstructFlags.Field, 7)]
			internal FSharpList<IAlarm> Alarms
			{
				get
				{
					return this.AlarmList;
				}
			}

			/// <summary>
			/// Stores the arguments as given with no null or range checks.
			/// </summary>
			internal SAHData(string path, Guid uniqueID, ScanFieldOfViewInfo scanFOV, FSharpOption<IColourMap> colourMap, I3DIndexedCalibratedPointSet<IMonitorable> referencePoints, ISlopeChangeDetector changeDetector, FSharpMap<DateTime, string> displacementFileMap, FSharpList<IAlarm> alarms)
			{
				this.FilePath = path;
				this.UniqueKey = uniqueID;
				this.ScanFieldInfo = scanFOV;
				this.ColourMapOption = colourMap;
				this.ReferencePointSet = referencePoints;
				this.ChangeDetectorRef = changeDetector;
				this.DisplacementFileTable = displacementFileMap;
				this.AlarmList = alarms;
			}

			public override string ToString()
			{
				// "%+A" prints the record's structure with every field named.
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SAHData, string>>(new PrintfFormat<FSharpFunc<SAHData, string>, Unit, string, string, SAHData>("%+A")).Invoke(this);
			}

			public int GetHashCode(IEqualityComparer comp)
			{
				// Null is passed for the unit argument, which F# represents as null.
				return SAHSurveyAreaHeaderData.ComputeHash(comp, this, null);
			}

			public override int GetHashCode()
			{
				// Uses F#'s generic equality comparer, so this matches what F# code gets when it
				// hashes the record.
				return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}

			public bool Equals(object obj, IEqualityComparer comp)
			{
				SAHData other = obj as SAHData;
				// Anything that is not an SAHData, including null, is unequal.
				return other != null && SAHSurveyAreaHeaderData.StructurallyEquals(this, other, comp, null);
			}

			public bool Equals(SAHData obj)
			{
				// Uses F# ER equality, under which NaN equals NaN inside fields, unlike the
				// comparer-based path. Path is compared ordinally.
				return obj != null && string.Equals(this.FilePath, obj.FilePath) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<Guid>(this.UniqueKey, obj.UniqueKey) && this.ScanFieldInfo.Equals(obj.ScanFieldInfo) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<IColourMap>>(this.ColourMapOption, obj.ColourMapOption) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<I3DIndexedCalibratedPointSet<IMonitorable>>(this.ReferencePointSet, obj.ReferencePointSet) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ISlopeChangeDetector>(this.ChangeDetectorRef, obj.ChangeDetectorRef) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpMap<DateTime, string>>(this.DisplacementFileTable, obj.DisplacementFileTable) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<IAlarm>>(this.AlarmList, obj.AlarmList);
			}

			public override bool Equals(object obj)
			{
				SAHData other = obj as SAHData;
				return other != null && this.Equals(other);
			}
		}
	}
}
