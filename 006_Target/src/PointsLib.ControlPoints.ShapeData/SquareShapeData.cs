using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using PointsLib.ControlPoints.TimeAssociation;
using PointsLib.Targets;
using PointsLib.Targets.ProcessTargetCommands;

namespace PointsLib.ControlPoints.ShapeData
{
    /// <summary>
    /// A flat square target of side <see cref="Length"/>; its scan region is the square.
    /// </summary>
    [DataContract]
    public class SquareShapeData : FacingShapeData, ITargetShapeData
    {
        [DataMember(Name = "ProcessingCommands")]
        private List<IProcessTargetCommand> _processing_commands = new List<IProcessTargetCommand>();

        public List<IProcessTargetCommand> ProcessingCommands { get { return _processing_commands; } }

        /// <summary>
        /// Side of the square [m].
        /// </summary>
        [DataMember(Name = "Length")]
        public double Length { get; set; }

        public Target CreateTarget(IControlPointTimeAssociation time_assoc)
        {
            return new SquareTarget(time_assoc);
        }

        public ICalculatedShapeData CreateCalculatedShapeData()
        {
            return new CalculatedFacingShapeData();
        }

        public double DefaultScanWidth { get { return Length; } }

        public double DefaultScanHeight { get { return Length; } }

        public ITargetShapeData DeepClone()
        {
            return new SquareShapeData()
            {
                Length = Length,
                _processing_commands = _processing_commands.Select(pc => pc.DeepClone()).ToList(),
                HorizontalFacingAngle = HorizontalFacingAngle,
                VetricalFacingAngle = VetricalFacingAngle
            };
        }
    }

    /// <summary>
    /// A rectangular target (named by the known-type lists of serialisation; no code uses it yet).
    /// </summary>
    [DataContract]
    public class RectangleShapeData : FacingShapeData
    {
    }
}
