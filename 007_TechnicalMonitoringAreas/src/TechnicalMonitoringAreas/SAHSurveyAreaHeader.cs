/*
 * Gives the version of survey area header files, read from the shared FileFormat.VersionState
 * value of 1.1.
 */
using MathsLib;
using PointsLib;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Alarming;
using PointsLib.Rendering;
using PointsLib.Utility;
using static TechnicalMonitoringAreas.SiteMonitorIO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Quotations;
namespace TechnicalMonitoringAreas
{
	[CompilationMapping(SourceConstructFlags.Module)]
	internal static partial class SAHSurveyAreaHeader
	{
		/// <summary>
		/// A getter, so it returns whatever VersionState.CurrentVersion holds each time it is read.
		/// </summary>
		[CompilationMapping(SourceConstructFlags.Value)]
		internal static FileVersion currentVersion
		{
			get
			{
				return FileFormat.VersionState.CurrentVersion;
			}
		}
	}
}
