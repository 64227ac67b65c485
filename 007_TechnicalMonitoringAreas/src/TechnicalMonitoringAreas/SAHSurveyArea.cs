/*
 * Updates survey area header records (SAHData) and saves them. Each update function takes a record
 * and returns a new one with one part changed, leaving the input untouched. Callers must keep the
 * returned record and later pass it to writeSAHFile for the change to reach disk. Displacement
 * results are the exception: adding one writes a .sar file beside the header at once and records
 * its path under its timestamp, and removing one deletes that file. Alarms are added to the front
 * of a list and removed by equality.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MathsLib;
using PointsLib;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Alarming;
using PointsLib.Rendering;
using PointsLib.Utility;
using static TechnicalMonitoringAreas.SiteMonitorIO;
using static TechnicalMonitoringAreas.SAHSurveyAreaHeaderData;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Quotations;
namespace TechnicalMonitoringAreas
{
	[CompilationMapping(SourceConstructFlags.Module)]
	internal static partial class SAHSurveyArea
	{
		[CompilationArgumentCounts(new int[]
		{
			1,
			1,
			1,
			1
		})]
		internal static SAHData addDisplacementDataToSAH(DateTime datetime, IDictionary<IMonitorable, IDisplacedPoint> changeMap, RealMatrix transformationMatrix, SAHData data)
		{
			// DateTime.ToBinary packs the ticks and the Kind into one long, so each distinct
			// timestamp gives its own file suffix.
			string str = datetime.ToBinary().ToString();
			string left = Path.Combine(Path.GetDirectoryName(data.Path), Path.GetFileNameWithoutExtension(data.Path));
			// For a header at C:\site\area.sah this builds C:\site\area_<binary>.sar in the same
			// folder.
			string text = left + "_" + str + ".sar";
			SARDisplacementData.writeFile(data.ReferencePoints, changeMap, transformationMatrix, text);
			// F# Map.Add replaces an existing key, so re-adding the same timestamp overwrites both
			// the file and the map entry.
			return new SAHData(data.Path, data.UniqueID, data.ScanFOV, data.ColourMap, data.ReferencePoints, data.ChangeDetector, data.DisplacementFileMap.Add(datetime, text), data.Alarms);
		}

		[CompilationArgumentCounts(new int[]
		{
			1,
			1
		})]
		internal static SAHData addAlarmToSAH(IAlarm alarm, SAHData data)
		{
			// Cons puts the new alarm at the head, so the list is newest-first and duplicates are
			// kept.
			return new SAHData(data.Path, data.UniqueID, data.ScanFOV, data.ColourMap, data.ReferencePoints, data.ChangeDetector, data.DisplacementFileMap, FSharpList<IAlarm>.Cons(alarm, data.Alarms));
		}

		[CompilationArgumentCounts(new int[]
		{
			1,
			1
		})]
		internal static SAHData removeAlarmFromSAH(IAlarm alarm, SAHData data)
		{
			// The filter drops every alarm equal to the given one, so all duplicates go in one
			// call; if none match, the list is unchanged.
			return new SAHData(data.Path, data.UniqueID, data.ScanFOV, data.ColourMap, data.ReferencePoints, data.ChangeDetector, data.DisplacementFileMap, ListModule.Filter<IAlarm>(new AlarmNotEqualFilter(alarm), data.Alarms));
		}

		[CompilationArgumentCounts(new int[]
		{
			1,
			1
		})]
		internal static SAHData removeDisplacementDataFromSAH(DateTime datetime, SAHData data)
		{
			// The map indexer throws KeyNotFoundException for an unknown timestamp, before any
			// file is deleted. The file is deleted before the entry is removed from the map.
			File.Delete(Path.Combine(Path.GetDirectoryName(data.Path), data.DisplacementFileMap[datetime]));
			return new SAHData(data.Path, data.UniqueID, data.ScanFOV, data.ColourMap, data.ReferencePoints, data.ChangeDetector, data.DisplacementFileMap.Remove(datetime), data.Alarms);
		}

		[CompilationArgumentCounts(new int[]
		{
			1,
			1
		})]
		internal static SAHData updateColourMap(IColourMap colourMap, SAHData data)
		{
			// Always stores Some, replacing any existing colour map.
			return new SAHData(data.Path, data.UniqueID, data.ScanFOV, FSharpOption<IColourMap>.Some(colourMap), data.ReferencePoints, data.ChangeDetector, data.DisplacementFileMap, data.Alarms);
		}

		[CompilationArgumentCounts(new int[]
		{
			1,
			1
		})]
		internal static void writeSAHFile(SAHData data, string path)
		{
			// A null path raises an argument-null exception that names "path".
			if (path != null)
			{
				// The extension is lower-cased first, so ".SAH" is accepted as well; any other
				// extension throws FileFormatException.
				string text = Path.GetExtension(path).ToLowerInvariant();
				if (string.Equals(text, ".sah"))
				{
					SAHSurveyAreaHeader.writeFile(data, path);
					return;
				}
				throw new FileFormatException("Specified file format was not recognised");
			}
			ReflectionUtils.raiseReflectiveArgumentNullException<Unit>(FSharpExpr.Cast<string>(FSharpExpr.ValueWithName<string>(path, "path")));
		}

		/// <summary>
		/// Predicate used by removeAlarmFromSAH: it keeps only alarms that are not equal to the
		/// captured one.
		/// </summary>
		[Serializable]
		internal sealed class AlarmNotEqualFilter : FSharpFunc<IAlarm, bool>
		{
			public IAlarm alarm;

			internal AlarmNotEqualFilter(IAlarm alarm)
			{
				this.alarm = alarm;
			}

			public override bool Invoke(IAlarm alm)
			{
				return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<IAlarm>(alm, this.alarm);
			}
		}
	}
}
