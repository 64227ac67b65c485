/*
 * Describes a cylindrical target by radius, height and the inherited facing and rotation angles.
 * From these it produces the target processor, the matching calculated-shape record and a default
 * scan window. Scan width and height both start from the distance between the cylinder's centre
 * and the rim of an end face, scaled by the largest sine or cosine of the rotation offset by four
 * diagonal directions. Radius and height start at zero, so the scan properties throw until both
 * have been given positive values.
 */
using MathsLib;
using PointsLib.Localisation;
using PointsLib.Targets;
using PointsLib.Targets.ProcessTargetCommands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace PointsLib.ControlPoints.ShapeData
{
    /// <summary>
    /// The <see cref="ControlPoints.ControlPoint.TrueShapeData">
    /// control stations genetic shape dimensional data</see> which encapsulates shape data for
    /// cylinder shaped <see cref="PointCloud{ITargetPoint}">point cloud</see> objects
    /// </summary>
    [DataContract]
    public class CylinderShapeData : AxisFacingShapeData, ITargetShapeData
    {
        /// <summary>
        /// ProcessingCommands hands this list out directly, so callers that edit it change this
        /// shape's commands. Remove drops only the first matching entry and does nothing when none
        /// matches.
        /// </summary>
        [DataMember(Name = "ProcessingCommands")]
        private List<IProcessTargetCommand> _processing_commands = new List<IProcessTargetCommand>();
        public List<IProcessTargetCommand> ProcessingCommands { get { return _processing_commands; } }


        public void AddProcessingCommand(IProcessTargetCommand command) { _processing_commands.Add(command); }
        public void RemoveProcessingCommand(IProcessTargetCommand command) { _processing_commands.Remove(command); }




        [DataMember(Name = "Radius")]
        private double _radius;
        /// <summary>
        /// Gets or sets the radius of the circle.
        /// </summary>
        /// <value>
        /// The radius.
        /// </value>
        public double Radius
        {
            get { return _radius; }
            set
            {
                // An unchanged value returns before the range check, so assigning 0 while the
                // field still holds its default 0 does not throw.
                if (value != _radius)
                {
                    if (value <= 0) throw new ArgumentOutOfRangeException("radius", locals.RADIUS_MUST_BE_GREATER_THAN_ZERO);
                    _radius = value;
                    notifyPropertyChanged("Radius");
                }
            }
        }
        [DataMember(Name = "Height")]
        private double _height;
        /// <summary>
        /// Gets or sets the height of the cylinder; must be greater than zero.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public double Height
        {
            get { return _height; }
            set
            {
                if (value != _height)
                {
                    if (value <= 0) throw new ArgumentOutOfRangeException("value", locals.HEIGHT_MUST_BE_GREATER_THAN_ZERO);
                    _height = value;
                    notifyPropertyChanged("Height");
                }
            }
        }


        /// <summary>
        /// Creates a target that will perform COP anlaysis on point types of <see cref="ITargetPoint">Target Point</see>
        /// </summary>
        /// <param name="time_assoc">The time association the target is created for.</param>
        public Target CreateTarget(ControlPoints.TimeAssociation.IControlPointTimeAssociation time_assoc)
        {
            return new CylinderTarget(time_assoc);
        }



      
        public ICalculatedShapeData CreateCalculatedShapeData()
        {
            // The axis-aware calculated type is used so that rotation about the facing can be
            // recorded alongside the two facing angles.
            return new CalculatedAxisFacingShapeData();
        }

        static readonly List<Angle> test_angles = new List<Angle>()
        {
            Angle.CreateFromDegrees(45),
            Angle.CreateFromDegrees(135),
            Angle.CreateFromDegrees(-45),
            Angle.CreateFromDegrees(-135)
        };

        public double DefaultScanWidth
        {
            get
            {
                // Example: radius 0.1 and height 0.4 give a half diagonal of √0.05 ≈ 0.224. With
                // zero rotation, and if the angle reaches Math.Sin in radians, the largest sine is
                // sin 45° ≈ 0.707, so the width is 4 × 0.224 × 0.707 ≈ 0.632.
                return 4 * halfDiagonal() * test_angles.Max(ag => Math.Sin(ag + RotationAboutFacing));
            }
        }

        public double DefaultScanHeight
        {
            get
            {
                return 4 * halfDiagonal() * test_angles.Max(ag => Math.Cos(ag + RotationAboutFacing));
            }
        }

        private double halfDiagonal()
        {
            if (Radius <= 0) throw new InvalidOperationException(locals.RADIUS_MUST_BE_GREATER_THAN_ZERO);
            if (Height <= 0) throw new InvalidOperationException(locals.HEIGHT_MUST_BE_GREATER_THAN_ZERO);

            // This is the centre-to-rim distance of an end face, √(r² + (h/2)²).
            return Math.Sqrt(Radius * Radius + (Height / 2) * (Height / 2));
        }

        public ITargetShapeData DeepClone()
        {
            // Radius and height are written straight into the private fields, skipping their
            // validation and change notification. Commands are deep-cloned, and the angles go
            // through their setters.
            return new CylinderShapeData()
            {
                _radius = this._radius,
                _height = this._height,
                _processing_commands 
                    = _processing_commands.Select(pc => pc.DeepClone()).ToList(),
                HorizontalFacingAngle = HorizontalFacingAngle,
                VetricalFacingAngle = VetricalFacingAngle,
                RotationAboutFacing = RotationAboutFacing
            };
        }
    }
}
