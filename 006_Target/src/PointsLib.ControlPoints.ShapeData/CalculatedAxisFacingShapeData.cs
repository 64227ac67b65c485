/*
 * Holds facing and rotation angles that are derived from measured vectors rather than given, and
 * refuses to hand back any angle until it has been assigned. Each of the three angle overrides
 * pairs a getter that throws InvalidOperationException while its flag is false with a setter that
 * stores through the base class and raises that flag. updateAngles turns facing, axis and
 * scanner-direction vectors into angles, and DeepClone copies only the angles whose flags are set.
 */
using System;
using MathsLib;
using System.Runtime.Serialization;

namespace PointsLib.ControlPoints.ShapeData
{
    [DataContract]
    public class CalculatedAxisFacingShapeData
        : AxisFacingShapeData, ICalculatedShapeData
    {
        #region ICalculatedShapeData Properties
        /// <summary>
        /// The flags are serialised alongside the angles and have private setters. After
        /// construction they are set only by the angle setters below, which only ever set them to
        /// true.
        /// </summary>
        [DataMember(Name = "IsRotationAboutFacingCalculated")]
        public bool IsRotationAboutFacingCalculated { get; private set; }
        [DataMember(Name = "IsHorizontalFacingAngleCalculated")]
        public bool IsHorizontalFacingAngleCalculated { get; private set; }
        [DataMember(Name = "IsVetricalFacingAngleCalculated")]
        public bool IsVetricalFacingAngleCalculated { get; private set; }
        #endregion
        #region Overrides of calculated only set if bool is true
        public override Angle RotationAboutFacing
        {
            get
            {
                if (!IsRotationAboutFacingCalculated) throw new InvalidOperationException("Vaule not calculated");
                return base.RotationAboutFacing;
            }
            set
            {
                // The flag is raised even when the base setter returns early because the value is
                // unchanged, so assigning the default 0 still counts as calculated.
                base.RotationAboutFacing = value;
                IsRotationAboutFacingCalculated = true;
            }
        }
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
        #endregion
        /// <summary>
        /// Initializes a new instance of the CalculatedAxisFacingShapeData class.
        /// </summary>
        public CalculatedAxisFacingShapeData()
        {
            IsRotationAboutFacingCalculated = false;
            IsHorizontalFacingAngleCalculated = false;
            IsVetricalFacingAngleCalculated = false;
        }
        /// <summary>
        /// Updates the angles.
        /// </summary>
        /// <param name="facing">The facing.</param>
        /// <param name="axis">The axis.</param>
        /// <param name="direction_of_scanner">The direction of scanner.</param>
        /// <exception cref="ArgumentNullException">
        /// facing
        /// or
        /// direction_of_scanner
        /// or
        /// axis
        /// </exception>
        public void updateAngles(Vector3d facing, Vector3d axis, Vector3d direction_of_scanner)
        {
            // A null axis is allowed and skips only the rotation step, leaving RotationAboutFacing
            // and its flag as they were. If a conversion throws, the angles assigned before it
            // keep their new values and flags.
            if (facing == null) throw new ArgumentNullException("facing");
            if (direction_of_scanner == null) throw new ArgumentNullException("direction_of_scanner");

            HorizontalFacingAngle = VectorAngleConversion.GetHorizontalFacingAngle(facing, direction_of_scanner);
            VetricalFacingAngle = VectorAngleConversion.GetVerticalFacingAngle(facing, direction_of_scanner);
            if (axis != null)
            {
                RotationAboutFacing = VectorAngleConversion.GetRotationAboutFacingAngle(facing, axis, direction_of_scanner);
            }
        }

        public ICalculatedShapeData DeepClone()
        {
            CalculatedAxisFacingShapeData clone = new CalculatedAxisFacingShapeData();
            // Each copy is guarded because reading an uncalculated angle would throw. Copying
            // through the setters also raises the matching flag on the clone, so the clone reports
            // the same set of calculated angles.
            if (IsHorizontalFacingAngleCalculated) clone.HorizontalFacingAngle = this.HorizontalFacingAngle;
            if (IsVetricalFacingAngleCalculated) clone.VetricalFacingAngle = this.VetricalFacingAngle;
            if (IsRotationAboutFacingCalculated) clone.RotationAboutFacing = this.RotationAboutFacing;
            return clone;
        }
    }
}
