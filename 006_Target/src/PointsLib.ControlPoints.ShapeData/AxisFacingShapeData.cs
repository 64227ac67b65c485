using MathsLib;
using System.Runtime.Serialization;

namespace PointsLib.ControlPoints.ShapeData
{
    /// <summary>
    /// Abstract class for <see cref="ITargetShapeData"/>s that revolve about a rotation axis
    /// e.g. A cylinder which can be attached to a tripod, does not need to know its <see cref="RotationAboutFacing"/>
    /// but does need to know its <see cref="FacingShapeData.HorizontalFacingAngle"/> and <see cref="FacingShapeData.VetricalFacingAngle"/>
    /// </summary>
    [DataContract]
    public abstract class AxisFacingShapeData : FacingShapeData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AxisFacingShapeData"/> class.
        /// </summary>
        public AxisFacingShapeData() : base()
        {
        }


        /// <summary>
        /// Stored under the name "RotationAboutFacing", so changing this Name breaks existing
        /// serialized data. The field is a double but the property exposes an Angle, so the two
        /// convert both ways.
        /// </summary>
        [DataMember(Name = "RotationAboutFacing")]
        private double _rotation_about_facing = 0;
        /// <summary>
        /// For an Axis rotating Axis - When facing on the the simplist way to determine facing and
        /// determining the estimated positions of the axis after translation using matrix transforms is by facing in a orthogal manner to an angle that
        /// aligns with either the axis in the x or z of the object.
        /// </summary>
        /// <returns></returns>
        public virtual Angle RotationAboutFacing
        {
            get
            {
                // rotation about facing angle should be between 0.0f >= RAF < 90.0f
                // not because it would not work but because this angle is one 
                // parameter of the rotation matrix functions
                return _rotation_about_facing;

            }
            set
            {
                // Assigning an equal value returns early, so listeners only hear about real
                // changes.
                if (value == _rotation_about_facing) return;
                else
                {
                    // The field is set before notifying so that handlers reading the property see
                    // the new value.
                    _rotation_about_facing = value;
                    notifyPropertyChanged("RotationAboutFacing");
                }
            }
        }
    }
}
