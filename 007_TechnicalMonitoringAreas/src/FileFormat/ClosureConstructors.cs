using System;
using System.Collections.Generic;
using Microsoft.FSharp.Control;
using PointsLib.Monitoring;
using TechnicalMonitoringAreas;

namespace FileFormat
{
    internal static partial class ScanSteps
    {
        internal sealed partial class ScanLoopStep
        {
            internal ScanLoopStep(BeltProfiler profiler, ProfileData profData)
            {
                this.profiler = profiler;
                this.profData = profData;
            }
        }

        internal sealed partial class ScanOnceStep
        {
            internal ScanOnceStep(BeltProfiler profiler, ProfileData profData)
            {
                this.profiler = profiler;
                this.profData = profData;
            }
        }

        internal sealed partial class ScanWhenReadyStep
        {
            internal ScanWhenReadyStep(BeltProfiler profiler, ProfileData profData)
            {
                this.profiler = profiler;
                this.profData = profData;
            }
        }

        internal sealed partial class SleepThenScanStep
        {
            internal SleepThenScanStep(BeltProfiler profiler, ProfileData profData)
            {
                this.profiler = profiler;
                this.profData = profData;
            }
        }
    }

    internal static partial class SequentialUpdateLoop
    {
        internal sealed partial class ReceiveStep<TData, TResult>
        {
            internal ReceiveStep(SurveyAreaSequentialUpdater<TData> @this, FSharpMailboxProcessor<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>> ioTaskBox, TData currentData, SurveyAreaSequentialUpdater<TData> updater)
            {
                this.@this = @this;
                this.ioTaskBox = ioTaskBox;
                this.currentData = currentData;
                this.updater = updater;
            }
        }

        internal sealed partial class ProcessCommand<TData, TResult>
        {
            internal ProcessCommand(SurveyAreaSequentialUpdater<TData> @this, FSharpMailboxProcessor<Tuple<SequentialDataCommand<TData>, FSharpAsyncReplyChannel<TData>>> ioTaskBox, TData currentData, SurveyAreaSequentialUpdater<TData> updater)
            {
                this.@this = @this;
                this.ioTaskBox = ioTaskBox;
                this.currentData = currentData;
                this.updater = updater;
            }
        }
    }

    internal static partial class SiteMonitorSurveyAreaFunctions
    {
        internal sealed partial class DisplacementStatisticsByDate
        {
            internal DisplacementStatisticsByDate(SiteMonitorSurveyArea @this, ISet<IMonitorable> chRefSet)
            {
                this.@this = @this;
                this.chRefSet = chRefSet;
            }
        }
    }
}
