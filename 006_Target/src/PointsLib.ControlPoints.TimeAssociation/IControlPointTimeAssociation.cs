using System.Collections.Generic;
using PointsLib.Acquisition;
using PointsLib.ControlPoints.ShapeData;
using PointsLib.Targets;
using PointsLib.Targets.ProcessTargetCommands;

namespace PointsLib.ControlPoints.TimeAssociation
{
    /// <summary>
    /// A control point as measured in one scan: its surveyed and calculated positions, shape and scan.
    /// </summary>
    public interface IControlPointTimeAssociation
    {
        I3DPointSet<ITargetPoint> RawPoints { get; }

        I3DCoordinate scannerPosition { get; }

        I3DCoordinate TruePosition { get; }

        I3DCoordinate CalculatedPosition { get; set; }

        ITargetShapeData TrueShapeData { get; }

        ICalculatedShapeData CalculatedShapeData { get; }

        List<IProcessTargetCommand> ProcessingCommands { get; }

        ScanFieldOfView ScanFieldOfView { get; }

        double ScanRange { get; }

        IControlPointTimeAssociation DeepClone();
    }
}
