/*
 * Holds horizontal and vertical facing angles derived from a facing vector and the scanner's
 * direction, and blocks reads of either angle until it has been assigned. Each getter throws
 * InvalidOperationException while its serialised flag is false, and each setter writes through the
 * base class and sets the flag. updateAngles fills both angles, and DeepClone reproduces only the
 * assigned ones.
 */
using System;
using MathsLib;
using System.Runtime.Serialization;

namespace PointsLib.ControlPoints.ShapeData
{
    [DataContract]
    public class CalculatedFacingShapeData : FacingShapeData, ICalculatedShapeData
    {
        [DataMember(Name = "IsHorizontalFacingAngleCalculated")]
        public bool IsHorizontalFacingAngleCalculated { get; private set; }
        [DataMember(Name = "IsVetricalFacingAngleCalculated")]
        public bool IsVetricalFacingAngleCalculated { get; private set; }

        public override Angle HorizontalFacingAngle
        {
            get
            {
                if (!IsHorizontalFacingAngleCalculated) throw new InvalidOperationException("Vaule not calculated");
                return base.HorizontalFacingAngle;
            }
            set
            {
                base.HorizontalFacingAngle = value;
                IsHorizontalFacingAngleCalculated = true;
            }
        }
        public override Angle VetricalFacingAngle
        {
            get
            {
                if (!IsVetricalFacingAngleCalculated) throw new InvalidOperationException("Vaule not calculated");
                return base.VetricalFacingAngle;
            }
            set
            {
                base.VetricalFacingAngle = value;
                IsVetricalFacingAngleCalculated = true;
            }
        }

        public CalculatedFacingShapeData()
        {
            IsHorizontalFacingAngleCalculated = false;
            IsVetricalFacingAngleCalculated = false;
        }

        /// <summary>
        /// Both vectors are checked before either angle is written, so a null argument leaves both
        /// angles and both flags unchanged.
        /// </summary>
        public void updateAngles(Vector3d facing /*in scanners frame*/, Vector3d direction_of_scanner)
        {
            if (facing == null) throw new ArgumentNullException("facing");
            if (direction_of_scanner == null) throw new ArgumentNullException("direction_of_scanner");

            HorizontalFacingAngle = VectorAngleConversion.GetHorizontalFacingAngle(facing, direction_of_scanner);
            VetricalFacingAngle = VectorAngleConversion.GetVerticalFacingAngle(facing, direction_of_scanner);
        }


        public ICalculatedShapeData DeepClone()
        {
            // A fresh instance starts with both flags false. Guarding each copy avoids the
            // throwing getters and leaves the clone's flags matching this object's.
            CalculatedFacingShapeData clone = new CalculatedFacingShapeData();
            if (IsHorizontalFacingAngleCalculated) clone.HorizontalFacingAngle = this.HorizontalFacingAngle;
            if (IsVetricalFacingAngleCalculated) clone.VetricalFacingAngle = this.VetricalFacingAngle;
            return clone;
        }
    }
}
