using PointsLib.Targets;

namespace PointsLib.ControlPoints.TimeAssociation
{
    /// <summary>
    /// A Client of a <see cref="ServerControlPointTimeAssociation"/>, does not hold its own points
    /// thus keeping memory usage down.
    /// </summary>
    public abstract class ClientControlPointTimeAssociation : ControlPointTimeAssociationBase
    {
        /// <summary>
        /// Only the control point and scanner position are passed to the base, and no point data is
        /// held here.
        /// </summary>
        public ClientControlPointTimeAssociation(ControlPoint control_point, I3DCoordinate scanner_position) : base(control_point, scanner_position)
        {
        }
    }
}
