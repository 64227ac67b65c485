using System;

namespace PointsLib.Targets.ProcessTargetCommands
{
    /// <summary>
    /// One step of processing a target's points (segmenting them or finding the centre).
    /// </summary>
    public interface IProcessTargetCommand
    {
        Action<Target> CreateTargetProcessingAction();

        IProcessTargetCommand DeepClone();
    }
}
