/*
 * Command for a square target holding a local multiplier tolerance, a minimum neighbour count and
 * a search radius, each required to be positive. Its action checks that the target's exact type is
 * SquareTarget, then passes the values to SegmentByLocalStandardDeviation.
 */
using PointsLib.Localisation;
using System;
using System.Runtime.Serialization;

namespace PointsLib.Targets.ProcessTargetCommands
{
    [ProcessTargetCommandTargetTypeAttribute("Square")]
    [DataContract]
    public class ProecesSquareTargetSegmentByLocalStandardDeviation : IProcessTargetCommand
    {
        /// <summary>
        /// These DataMember names are the keys written to stored data, so changing them breaks
        /// loading. Deserialisation writes the fields without the setter checks.
        /// </summary>
        [DataMember(Name="LocalMultiplierTollerance")]
        private double _local_multipler_tollerance;
        [DataMember(Name="MinNumberOfNeighbours")]
        private int _min_number_of_points;
        [DataMember(Name="SerachRadius")]
        private double _serach_radius;

        public double LocalMultiplierTollerance
        {
            get
            {
                return _local_multipler_tollerance;
            }
            set
            {
                // Zero and negative tolerances both throw.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", locals.VALUE_MUST_BE_GREATER_THAN_ZERO);
                }
                _local_multipler_tollerance = value;
            }
        }

        public int MinNumberOfNeighbours
        {
            get
            {
                return _min_number_of_points;
            }
            set
            {
                // At least one neighbour is required.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", locals.MINIMUM_NEIGHBOURS_MUST_BE_GREATER_THAN_ZERO);
                }
                _min_number_of_points = value;
            }
        }

        public double SearchRadius
        {
            get
            {
                return _serach_radius;
            }
            set
            {
                // Only strictly positive radii pass.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", locals.RADIUS_MUST_BE_GREATER_THAN_ZERO);
                }
                _serach_radius = value;
            }
        }

        /// <summary>
        /// All three fields stay at zero, which no setter would accept.
        /// </summary>
        public ProecesSquareTargetSegmentByLocalStandardDeviation()
        {

        }

        /// <summary>
        /// Arguments come in the order tolerance, neighbour count, radius. They are checked through
        /// the setters in that order, and the first invalid one throws.
        /// </summary>
        public ProecesSquareTargetSegmentByLocalStandardDeviation(double local_muliplier_tolerance, int min_number_of_neighbours, double search_radius)
        {
            LocalMultiplierTollerance = local_muliplier_tolerance;
            MinNumberOfNeighbours = min_number_of_neighbours;
            SearchRadius = search_radius;
        }

        public Action<Target> CreateTargetProcessingAction()
        {
            return (t) =>
            {
                // Exact type comparison, so subclasses of SquareTarget throw as well.
                if (t.GetType() != typeof(SquareTarget))
                {
                    throw new TargetException("Target type must be square");
                }

                SquareTarget st = (SquareTarget)t;
                // The properties are read when the action runs, so later changes take effect.
                st.SegmentByLocalStandardDeviation(LocalMultiplierTollerance, MinNumberOfNeighbours, SearchRadius);
            };
        }

        /// <summary>
        /// Copies all three fields directly, so an instance still at zero clones without throwing.
        /// </summary>
        public IProcessTargetCommand DeepClone()
        {
            return new ProecesSquareTargetSegmentByLocalStandardDeviation()
            {
                _local_multipler_tollerance = this._local_multipler_tollerance,
                _min_number_of_points = this._min_number_of_points,
                _serach_radius = this. _serach_radius
            };
        }
    }
}
