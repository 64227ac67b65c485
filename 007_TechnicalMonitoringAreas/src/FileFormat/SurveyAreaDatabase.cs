/*
 * Function objects that wrap survey-area operations so they can be passed where F# functions are
 * expected. Most take SAHData and hand it to an SAHSurveyArea function together with values
 * captured by the constructor, such as a colour map, an alarm, displacement data or a date, and
 * return that function's result as the new data. Others write a file, select the file path, test
 * set membership or a date range, or compute displacement statistics for one date. The classes
 * with no fields expose a shared Instance so callers need not create new objects.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;
using TechnicalMonitoringAreas;
using PointsLib.Monitoring.Alarming;
using PointsLib.Rendering;
using MathsLib;
using static TechnicalMonitoringAreas.SAHSurveyArea;
using static TechnicalMonitoringAreas.SAHSurveyAreaHeaderData;
using PointsLib.Monitoring;

namespace FileFormat
{
    internal static partial class SiteMonitorSurveyAreaFunctions
    {
        /// <summary>
        /// Two-argument F# function object; deriving from OptimizedClosures lets callers pass data
        /// and path in one Invoke call instead of applying them one at a time.
        /// </summary>
        [global::System.Serializable]
        internal sealed class SahFileWriter : OptimizedClosures.FSharpFunc<SAHSurveyAreaHeaderData.SAHData, string, Microsoft.FSharp.Core.Unit>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SahFileWriter()
            {
            }

            /// <summary>
            /// Writes data to path through writeSAHFile, then returns null, which is how F#
            /// represents unit, so callers get no value back.
            /// </summary>
            public override Microsoft.FSharp.Core.Unit Invoke(SAHData data, string path)
            {
                writeSAHFile(data, path);
                return null;
            }

            /// <summary>
            /// One shared object is enough because the class holds no state.
            /// </summary>
            internal static readonly SiteMonitorSurveyAreaFunctions.SahFileWriter Instance = new SiteMonitorSurveyAreaFunctions.SahFileWriter();
        }

        [global::System.Serializable]
        internal sealed class SahIdentifierSelector : FSharpFunc<SAHData, string>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SahIdentifierSelector()
            {
            }

            public override string Invoke(SAHData sa)
            {
                // The file path is the value used to identify a survey area.
                return sa.FilePath;
            }

            internal static readonly SiteMonitorSurveyAreaFunctions.SahIdentifierSelector Instance = new SiteMonitorSurveyAreaFunctions.SahIdentifierSelector();
        }

        [global::System.Serializable]
        internal sealed class SahIdentity : FSharpFunc<SAHData, SAHData>
        {
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal SahIdentity()
            {
            }

            public override SAHData Invoke(SAHData x)
            {
                // Returns its argument unchanged, for callers that need an update function that
                // leaves the data as it is.
                return x;
            }

            internal static readonly SahIdentity Instance = new SahIdentity();
        }

        [global::System.Serializable]
        internal sealed class ColourMapUpdater : FSharpFunc<SAHData, SAHData>
        {
            /// <summary>
            /// Colour map captured at construction and used on every call.
            /// </summary>
            public IColourMap value;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ColourMapUpdater(IColourMap value)
            {
                this.value = value;
            }

            public override SAHData Invoke(SAHData data)
            {
                // Whatever updateColourMap returns is the new data, so the caller must keep the
                // returned value.
                return SAHSurveyArea.updateColourMap(value, data);
            }
        }

        [global::System.Serializable]
        internal sealed class AlarmAdder : FSharpFunc<SAHData, SAHData>
        {
            public IAlarm alarm;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AlarmAdder(IAlarm alarm)
            {
                this.alarm = alarm;
            }

            public override SAHData Invoke(SAHData data)
            {
                // Every call adds the same captured alarm object through addAlarmToSAH.
                return SAHSurveyArea.addAlarmToSAH(alarm, data);
            }
        }

        [global::System.Serializable]
        internal sealed class DisplacementDataAdder : FSharpFunc<SAHData, SAHData>
        {
            /// <summary>
            /// Maps each monitored object to its displaced point; it is passed on to
            /// addDisplacementDataToSAH together with datetime and transformationMatrix.
            /// </summary>
            public IDictionary<IMonitorable, IDisplacedPoint> pointCorrespondance;

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public DateTime datetime;

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public RealMatrix transformationMatrix;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DisplacementDataAdder(IDictionary<IMonitorable, IDisplacedPoint> pointCorrespondance, DateTime datetime, RealMatrix transformationMatrix)
            {
                this.pointCorrespondance = pointCorrespondance;
                this.datetime = datetime;
                this.transformationMatrix = transformationMatrix;
            }

            public override SAHData Invoke(SAHData data)
            {
                // The argument order differs from the constructor's: datetime comes first, then
                // the map and the matrix, and data comes last.
                return SAHSurveyArea.addDisplacementDataToSAH(datetime, pointCorrespondance, transformationMatrix, data);
            }
        }

        [global::System.Serializable]
        internal sealed class DisplacementContainsCheck : FSharpFunc<IMonitorable, bool>
        {
            public IDisplacedPointSet<IDisplacedPoint> displacementData;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DisplacementContainsCheck(IDisplacedPointSet<IDisplacedPoint> displacementData)
            {
                this.displacementData = displacementData;
            }

            public override bool Invoke(IMonitorable mon)
            {
                // True only when the captured set reports mon through ContainsReference.
                return displacementData.ContainsReference(mon);
            }
        }

        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal static class MonitorableIdentity
        {
            /// <summary>
            /// Identity on IMonitorable, for places that need a mapping function but no change.
            /// </summary>
            internal static IMonitorable Invoke(IMonitorable delegateArg0)
            {
                return delegateArg0;
            }
        }

        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        internal sealed class DisplacementMapper
        {
            public IDisplacedPointSet<IDisplacedPoint> displacementData;

            public DisplacementMapper(IDisplacedPointSet<IDisplacedPoint> displacementData)
            {
                this.displacementData = displacementData;
            }

            internal IDisplacedPoint Invoke(IMonitorable mon)
            {
                // Looks up the displaced point for mon through the captured set's Map.
                return displacementData.Map(mon);
            }
        }

        [global::System.Serializable]
        internal sealed class DateRangeFilter : FSharpFunc<DateTime, bool>
        {
            public DateTime startTime;
            public DateTime endTime;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DateRangeFilter(DateTime startTime, DateTime endTime)
            {
                this.startTime = startTime;
                this.endTime = endTime;
            }

            public override bool Invoke(DateTime dt)
            {
                // Both sides are converted to UTC first, so local and UTC values are compared on
                // the same clock, and both bounds are inclusive. Example: with start 10:00Z and
                // end 12:00Z, both 10:00Z and 12:00Z return true and 12:00:01Z returns false.
                if (LanguagePrimitives.HashCompare.GenericGreaterOrEqualIntrinsic(dt.ToUniversalTime(), startTime.ToUniversalTime()))
                {
                    return LanguagePrimitives.HashCompare.GenericLessOrEqualIntrinsic(dt.ToUniversalTime(), endTime.ToUniversalTime());
                }

                // A dt before startTime returns false without being checked against endTime.
                return false;
            }
        }

        [global::System.Serializable]
        internal sealed partial class DisplacementStatisticsByDate : FSharpFunc<DateTime, FSharpOption<global::System.Tuple<DateTime, DisplacementStatistics>>>
        {
            /// <summary>
            /// Survey area that is queried, with chRefSet passed along with each date to
            /// GetDisplacedPointsAtDateTime.
            /// </summary>
            public TechnicalMonitoringAreas.SiteMonitorSurveyArea @this;
            public ISet<IMonitorable> chRefSet;

            public override FSharpOption<global::System.Tuple<DateTime, DisplacementStatistics>> Invoke(DateTime dt)
            {
                IDisplacedPointSet<IDisplacedPoint> displacedPointsAtDateTime = this.@this.GetDisplacedPointsAtDateTime(dt, chRefSet);
                // Statistics are computed only when the point set is not empty.
                if (((PointsLib.I3DPointSet<IDisplacedPoint>)displacedPointsAtDateTime).Count > 0)
                {
                    return FSharpOption<global::System.Tuple<DateTime, DisplacementStatistics>>.Some(new global::System.Tuple<DateTime, DisplacementStatistics>(dt, DisplacementStatisticsExtensions.CalculateStatisticsForDisplacementSet((PointsLib.I3DPointSet<IDisplacedPoint>)displacedPointsAtDateTime)));
                }
                // null stands for F# None here and marks a date with no displaced points.
                return null;
            }
        }

        [global::System.Serializable]
        internal sealed class AlarmMatcher : FSharpFunc<IAlarm, bool>
        {
            public IAlarm alarm;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AlarmMatcher(IAlarm alarm)
            {
                this.alarm = alarm;
            }

            public override bool Invoke(IAlarm alm)
            {
                // Uses F# generic equality, so types that override Equals match by value and all
                // others match by reference.
                return LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(alm, alarm);
            }
        }

        [global::System.Serializable]
        internal sealed class AlarmRemover : FSharpFunc<SAHData, SAHData>
        {
            public IAlarm alarm;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal AlarmRemover(IAlarm alarm)
            {
                this.alarm = alarm;
            }

            public override SAHData Invoke(SAHData data)
            {
                // Removes the captured alarm through removeAlarmFromSAH and returns the resulting
                // data.
                return SAHSurveyArea.removeAlarmFromSAH(alarm, data);
            }
        }

        [global::System.Serializable]
        internal sealed class DisplacementDataRemover : FSharpFunc<SAHData, SAHData>
        {
            public DateTime time;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal DisplacementDataRemover(DateTime time)
            {
                this.time = time;
            }

            public override SAHData Invoke(SAHData data)
            {
                // Removes the displacement data for the captured time through
                // removeDisplacementDataFromSAH.
                return SAHSurveyArea.removeDisplacementDataFromSAH(time, data);
            }
        }
    }
}
