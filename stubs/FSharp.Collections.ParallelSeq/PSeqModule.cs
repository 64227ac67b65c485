// STAND-IN for FSharp.Collections.ParallelSeq, the F# library of parallel sequences (PSeq), which no package
// registry serves here. It holds only the call 007_TechnicalMonitoringAreas makes (PSeq.choose, for the displacement
// statistics of a site-monitor area by date), done by PLINQ as the library itself does.
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Core;

namespace FSharp.Collections.ParallelSeq
{
    public static class PSeqModule
    {
        /// <summary>
        /// The values that the chooser gives (Some) for the items of the source, computed in parallel.
        /// </summary>
        public static ParallelQuery<TResult> choose<T, TResult>(FSharpFunc<T, FSharpOption<TResult>> chooser, IEnumerable<T> source)
        {
            return source.AsParallel().Select(item => chooser.Invoke(item)).Where(option => option != null).Select(option => option.Value);
        }
    }
}
