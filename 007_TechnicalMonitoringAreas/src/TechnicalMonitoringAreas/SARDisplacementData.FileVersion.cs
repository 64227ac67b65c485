/*
 * Gives the version of .sar displacement files through SARDisplacementData.currentVersion, which
 * reads FileFormat.FileFormatInfo. It also declares FileFormat.VersionState, the 1.1 value that
 * the header version reads.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics;
using PointsLib;
using PointsLib.Rendering;
using PointsLib.Utility;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Alarming;
using ScannerControl;
using static TechnicalMonitoringAreas.SiteMonitorIO;
using MathsLib;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Quotations;
using FSharp.Collections.ParallelSeq;

namespace TechnicalMonitoringAreas
{
	[CompilationMapping(SourceConstructFlags.Module)]
	internal static partial class SARDisplacementData
	{
		/// <summary>
		/// Reads FileFormatInfo, a different holder from VersionState, so header and displacement
		/// versions are set separately.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.Value)]
		internal static FileVersion currentVersion
		{
			get
			{
				return FileFormat.FileFormatInfo.CurrentVersion;
			}
		}
	}
}


namespace FileFormat
{
	internal static class VersionState
	{
		/// <summary>
		/// A static readonly field, created once when the type is first used and shared by every
		/// reader.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FileVersion CurrentVersion = new FileVersion(1, 1);
	}
}
