/*
 * Extends the align workflow runner with three per-run difference matrices, their mean, and a
 * calculation that can leave out any run.
 */
using System.Threading;

namespace Shotcrete.Align
{
    public interface IAlignVerificationWorkflowRunner : IAlignWorkflowRunner
    {
        DiffMatrix Run1DiffMatrix { get; }
        DiffMatrix Run2DiffMatrix { get; }
        DiffMatrix Run3DiffMatrix { get; }
        DiffMatrix MeanDiffMatrix { get; }

        void CalculateMatrix(bool run1Included, bool run2Included, bool run3Included, CancellationToken token);
    }
}
