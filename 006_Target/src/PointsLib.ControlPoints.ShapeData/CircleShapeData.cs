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
    /// Used in defining control points on a target of circular plan section, e.g. cylinder
    /// for regestering scanned datasets
    /// </summary>
    [DataContract]
    public class CircleShapeData : FacingShapeData, ITargetShapeData
    {

        /// <summary>
        /// The serialized name "ProcessingCommands" must stay stable to read stored data.
        /// </summary>
        [DataMember(Name = "ProcessingCommands")]
        private List<IProcessTargetCommand> _processing_commands = new List<IProcessTargetCommand>();
        /// <summary>
        /// This returns the live list rather than a copy, so callers can change it directly.
        /// </summary>
        public List<IProcessTargetCommand> ProcessingCommands { get { return _processing_commands; } }

        
        public void AddProcessingCommand(IProcessTargetCommand command) { _processing_commands.Add(command); }
        /// <summary>
        /// This removes only the first matching command and does nothing if the command is absent.
        /// </summary>
        public void RemoveProcessingCommand(IProcessTargetCommand command) { _processing_commands.Remove(command); }


        [DataMember(Name = "Radius")]
        private double _radius;
        /// <summary>
        /// Gets or sets the radius of the circle; must be greater than zero
        /// </summary>
        /// <value>
        /// The radius.
        /// </value>
        public double Radius
        {
            get { return _radius; }
            set
            {
                // _radius starts at 0, so assigning 0 to a fresh instance takes neither branch and
                // neither throws nor notifies.
                if (value != _radius)
                {
                    // The value is checked before assignment, so a rejected value leaves the old
                    // radius in place.
                    if (value <= 0) throw new ArgumentOutOfRangeException("radius", locals.RADIUS_MUST_BE_GREATER_THAN_ZERO);
                    _radius = value;
                    notifyPropertyChanged("Radius");
                }
            }
        }

        /// <summary>
        /// Creates a target that will perform COP anlaysis on point types of <see cref="ITargetPoint">Target Point</see>
        /// </summary>
        /// <param name="time_assoc">The time association the target is created for.</param>
        public Target CreateTarget(ControlPoints.TimeAssociation.IControlPointTimeAssociation time_assoc)
        {
            return new CircularTarget(time_assoc);
        }

        public ICalculatedShapeData CreateCalculatedShapeData()
        {
            return new CalculatedFacingShapeData();
        }

        public double DefaultScanWidth
        {
            get 
            {
                 // This throws instead of returning 0 when the radius was never set. For example,
                 // a radius of 0.15 gives a width of 0.3.
                 if (Radius <= 0) 
                     throw new InvalidOperationException(locals.RADIUS_MUST_BE_GREATER_THAN_ZERO);

                 return _radius * 2;
            }
        }

        public double DefaultScanHeight
        {
            get
            {
                if (Radius <= 0) 
                    throw new InvalidOperationException(locals.RADIUS_MUST_BE_GREATER_THAN_ZERO);

                return _radius * 2;
            }
        }


        public ITargetShapeData DeepClone()
        {
            // The initializer writes _radius directly, bypassing the setter's check, and
            // deep-clones each command so the copy shares no command instances.
            return new CircleShapeData()
            {
                _radius = this._radius,
                _processing_commands 
                    = _processing_commands.Select(pc => pc.DeepClone()).ToList(),
                HorizontalFacingAngle = HorizontalFacingAngle,
                VetricalFacingAngle = VetricalFacingAngle
            };
        }
    }
}
