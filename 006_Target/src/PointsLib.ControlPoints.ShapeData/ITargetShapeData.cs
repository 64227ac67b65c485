using System.Collections.Generic;
using PointsLib.ControlPoints.TimeAssociation;
using PointsLib.Targets;
using PointsLib.Targets.ProcessTargetCommands;

namespace PointsLib.ControlPoints.ShapeData
{
    /// <summary>
    /// The surveyed shape of a control target.
    /// </summary>
    public interface ITargetShapeData
    {
        /// <summary>
        /// The commands that process a scan of the target, in order.
        /// </summary>
        List<IProcessTargetCommand> ProcessingCommands { get; }

        /// <summary>
        /// The target that finds this shape in a scan.
        /// </summary>
        Target CreateTarget(IControlPointTimeAssociation time_assoc);

        ICalculatedShapeData CreateCalculatedShapeData();

        /// <summary>
        /// Width of the region to scan [m].
        /// </summary>
        double DefaultScanWidth { get; }

        /// <summary>
        /// Height of the region to scan [m].
        /// </summary>
        double DefaultScanHeight { get; }

        ITargetShapeData DeepClone();
    }

    /// <summary>
    /// The shape of a target as found in a scan.
    /// </summary>
    public interface ICalculatedShapeData
    {
        ICalculatedShapeData DeepClone();
    }
}
