/*
 * Keeps a profile scanner, a status, a frequency and a history of volumes keyed by DateTime.
 * LastVolumeChange reads the newest history entry, and scanLoop wraps the sleep-then-scan step for
 * a given ProfileData in a delayed async that does nothing until it is started.
 */
namespace TechnicalMonitoringAreas
{
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Control;
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections.Generic;

    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public partial class BeltProfiler
    {
        internal ScannerControl.IProfileScanner scanner2d;
        internal ProfilerStatus status;
        internal int frequency;
        internal FSharpMap<DateTime, double> historicVolume;

        public double LastVolumeChange
        {
            get
            {
                if (MapModule.IsEmpty<DateTime, double>(this.historicVolume))
                {
                    return 0.0;
                }
                FSharpMap<DateTime, double> source = this.historicVolume;
                // F# maps enumerate in ascending key order, so Last yields the entry with the
                // latest DateTime; the empty check above keeps Last from throwing on an empty
                // history.
                KeyValuePair<DateTime, double> pair = SeqModule.Last<KeyValuePair<DateTime, double>>((IEnumerable<KeyValuePair<DateTime, double>>) source);
                return pair.Value;
            }
        }

        internal FSharpAsync<Unit> scanLoop(ProfileData profData)
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay<Unit>(new FileFormat.ScanSteps.SleepThenScanStep(this, profData));
        }
    }
}
