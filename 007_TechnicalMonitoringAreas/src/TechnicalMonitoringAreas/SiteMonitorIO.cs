/*
 * Provides binary writers for angles and timestamps, a major/minor version record with value
 * equality, and interfaces for survey areas. Angles are stored as a radian double and timestamps
 * as the 64-bit DateTime.ToBinary value, which DateTime.FromBinary turns back into a DateTime.
 * FileVersion equality and hashing use only Major and Minor. The interfaces describe areas that
 * add and remove timestamped datasets and report displaced points, with property-change and
 * progress notification. The shotcrete data interface also exposes a reference survey and its scan
 * time.
 */
using System;
using PointsLib;
using System.IO;
using MathsLib;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Alarming;
using System.Collections.Generic;

namespace TechnicalMonitoringAreas
{
	public static class SiteMonitorIO
	{
		internal static void writeAngle(Angle angl, BinaryWriter writer)
		{
			var angle = angl;
			// Only the radian value is stored, as one 8-byte double.
			writer.Write(angle.InRadians);
		}
		internal static void writeDateTime(DateTime dt, BinaryWriter writer)
		{
			var dtCout = dt;
			// ToBinary packs the ticks and the DateTimeKind into one 64-bit value.
			writer.Write(dtCout.ToBinary());
		}
		/// <summary>
		/// Immutable record of a major and a minor number. Two instances are equal when both
		/// numbers match, and no ordering is defined.
		/// </summary>
		[System.Serializable]
		[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
		[Microsoft.FSharp.Core.NoComparisonAttribute]
		[Microsoft.FSharp.Core.StructuralEqualityAttribute]
		public sealed class FileVersion : IEquatable<FileVersion>, System.Collections.IStructuralEquatable
		{
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal readonly int majorValue;
			[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
			internal readonly int minorValue;
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
			public int Major
			{
				get
				{
					return majorValue;
				}
			}
			[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
			public int Minor
			{
				get
				{
					return minorValue;
				}
			}
			public FileVersion(int major, int minor)
			{
				majorValue = major;
				minorValue = minor;
			}
			public override string ToString()
			{
				// The "%+A" format prints the record structurally, with its field names and
				// values.
				return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<FileVersion, string>>(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<FileVersion, string>, Microsoft.FSharp.Core.Unit, string, string, FileVersion>("%+A")).Invoke(this);
			}
			public int GetHashCode(System.Collections.IEqualityComparer comp)
			{
				if (this == null)
				{
					return 0;
				}
				var thisObjInst = this;
				var hashFold = 0;
				unchecked
				{
					// Folds Minor first and then Major with the same shift-and-add mixing used for
					// point hashes, and unchecked lets the sums wrap.
					hashFold = ((((-1640531527 + thisObjInst.Minor) + (hashFold << 6)) + (hashFold >> 2)));
					return ((((-1640531527 + thisObjInst.Major) + (hashFold << 6)) + (hashFold >> 2)));
				}
			}
			public sealed override int GetHashCode()
			{
				return GetHashCode(Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
			}
			public bool Equals(object obj, System.Collections.IEqualityComparer comp)
			{
				if (this == null)
				{
					return !(!(obj == null));
				}
				else
				{
					var thisObjInst = this;
					// A null or non-FileVersion obj gives false. The comparer argument is not
					// used.
					var objTemp = obj as FileVersion;
					if (objTemp != null)
					{
						var tupledArg = objTemp;
						if (thisObjInst.Major == tupledArg.Major)
						{
							return thisObjInst.Minor == tupledArg.Minor;
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
			}
			public bool Equals(FileVersion obj)
			{
				if (this == null)
				{
					return !(!(obj == null));
				}
				else if (obj == null)
				{
					return false;
				}
				else
				{
					var thisObjInst = this;
					var tupledArg = obj;
					if (thisObjInst.Major == tupledArg.Major)
					{
						return thisObjInst.Minor == tupledArg.Minor;
					}
					else
					{
						return false;
					}
				}
			}
			public sealed override bool Equals(object obj)
			{
				// A null obj or one of a different type gives false. Otherwise equality is decided
				// on Major and Minor.
				var tmpObj = obj as FileVersion;
				if (tmpObj != null)
				{
					var obj2 = tmpObj;
					return Equals(obj2);
				}
				else
				{
					return false;
				}
			}
		}
	}
	/// <summary>
	/// Read-only data of a shotcrete survey area: the timestamps of its surveys, the reference
	/// survey as a calibrated indexed point set, and when the reference scan was taken.
	/// </summary>
	[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
	public interface IShotcreteSurveyAreaData : IUniquelyIdentifiable
	{
		System.Collections.Generic.IReadOnlyList<System.DateTime> SurveyTimes { get; }
		I3DIndexedCalibratedPointSet<IMonitorable> ReferenceSurvey { get; }
		System.DateTime ReferenceScanTime { get; }
	}
	/// <summary>
	/// Site-monitor area that adds datasets and removes them by timestamp. It computes displaced
	/// points for a time, optionally restricted to selected points, and returns displacement
	/// statistics keyed by time over a start–end range. Alarms can be added and removed.
	/// </summary>
	[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
	public interface ISiteMonitorSurveyArea : System.ComponentModel.INotifyPropertyChanged, PointsLib.ILaserScannable, ISiteMonitorSurveyAreaData
	{
		PointsLib.Async.INotifyProgressTick ProgressTracker { get; }
		PointsLib.Rendering.IColourMap ColourMap { get; set; }
		void RemoveDatasetAtDateTime(System.DateTime dataSetDateTime);
		void AddNewDataset(PointsLib.I3DCalibratedPointSet<IMonitorable> dataSet);
		PointsLib.Monitoring.IDisplacedPointSet<IDisplacedPoint> GetDisplacedPointsAtDateTime(System.DateTime time);
		PointsLib.Monitoring.IDisplacedPointSet<IDisplacedPoint> GetDisplacedPointsAtDateTime(System.DateTime time, System.Collections.Generic.IEnumerable<IMonitorable> selectedPoints);
		System.Collections.Generic.IDictionary<System.DateTime, DisplacementStatistics> GetDisplacementStatistics(System.DateTime startTime, System.DateTime endTime);
		System.Collections.Generic.IDictionary<System.DateTime, DisplacementStatistics> GetDisplacementStatistics(System.DateTime startTime, System.DateTime endTime, System.Collections.Generic.IEnumerable<IMonitorable> selectedPoints);
		void AddAlarm(IAlarm alarm);
		void RemoveAlarm(IAlarm alarm);
	}
	/// <summary>
	/// Shotcrete area with the same dataset and displaced-point members but no statistics or
	/// alarms. AddNoChangeDataset also takes a set of displaced points as thickness readings and a
	/// callback that takes a string.
	/// </summary>
	[Microsoft.FSharp.Core.CompilationMappingAttribute(Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
	public interface IShotcreteSurveyArea : System.ComponentModel.INotifyPropertyChanged, PointsLib.ILaserScannable, IShotcreteSurveyAreaData
	{
		PointsLib.Async.INotifyProgressTick ProgressTracker { get; }
		PointsLib.Rendering.IColourMap ColourMap { get; set; }
		void RemoveDatasetAtDateTime(System.DateTime dataSetDateTime);
		void AddNewDataset(PointsLib.I3DCalibratedPointSet<IMonitorable> dataSet);
		void AddNoChangeDataset(PointsLib.I3DCalibratedPointSet<IMonitorable> dataSet, System.Collections.Generic.IEnumerable<IDisplacedPoint> thicknessReadings, System.Action<string> thicknessReadingsFoundCallback);
		PointsLib.Monitoring.IDisplacedPointSet<IDisplacedPoint> GetDisplacedPointsAtDateTime(System.DateTime time);
		PointsLib.Monitoring.IDisplacedPointSet<IDisplacedPoint> GetDisplacedPointsAtDateTime(System.DateTime time, System.Collections.Generic.IEnumerable<IMonitorable> selectedPoints);
	}
}
