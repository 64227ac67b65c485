/*
 * Command for neighbour-based segmentation of any target. It holds a minimum neighbour count, a
 * search radius and a partition scale, and the action passes all three to
 * Target.SegmentByNeighbours.
 */
using PointsLib.Localisation;
using System;
using System.Runtime.Serialization;

namespace PointsLib.Targets.ProcessTargetCommands
{
    [ProcessTargetCommandTargetTypeAttribute("General")]
    [DataContract]
    public class ProcessTargetSegmentByNeighbours : IProcessTargetCommand
    {
        /// <summary>
        /// These DataMember names are the stored keys. Deserialisation fills the fields directly,
        /// without the setter checks.
        /// </summary>
        [DataMember(Name="MinimumNumberOfNeighbours")]
        private int _minimum_number_of_neighbours;
        [DataMember(Name="SearchRadius")]
        private double _search_radius;
        [DataMember(Name="PartitionScale")]
        private double _partition_scale;

        public int MinimumNumberOfNeighbours
        {
            get
            {
                return _minimum_number_of_neighbours;
            }
            set
            {
                // Because of this check, the smallest allowed count is 1.
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("value", locals.MINIMUM_NEIGHBOURS_MUST_BE_GREATER_THAN_ZERO);
                }
                _minimum_number_of_neighbours = value;
            }
        }
        public double SearchRadius
        {
            get
            {
                return _search_radius;
            }
            set
            {
                // Only strictly positive radii pass; a radius of 0 throws.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", locals.RADIUS_MUST_BE_GREATER_THAN_ZERO);
                }
                _search_radius = value;
            }
        }
        public double PartitionScale
        {
            get
            {
                return _partition_scale;
            }
            set
            {
                // Partition scale also has to be strictly positive.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", locals.VALUE_MUST_BE_GREATER_THAN_ZERO);
                }
                _partition_scale = value;
            }
        }

        /// <summary>
        /// All fields stay at zero until the setters are called or data is deserialised.
        /// </summary>
        public ProcessTargetSegmentByNeighbours()
        {

        }

        /// <summary>
        /// Values are checked through the setters in the order count, radius, scale, and the first
        /// failure throws.
        /// </summary>
        public ProcessTargetSegmentByNeighbours(int minimum_number_of_neighbours, double search_radius, double partition_scale)
        {
            MinimumNumberOfNeighbours = minimum_number_of_neighbours;
            SearchRadius = search_radius;
            PartitionScale = partition_scale;
        }

        public Action<Target> CreateTargetProcessingAction()
        {
            // The lambda reads the properties each time it runs.
            return (t) =>
              {
                  t.SegmentByNeighbours(MinimumNumberOfNeighbours, SearchRadius, PartitionScale);
              };
        }

        /// <summary>
        /// Fields are copied directly, so a zero-valued instance clones without throwing.
        /// </summary>
        public IProcessTargetCommand DeepClone()
        {
            return new ProcessTargetSegmentByNeighbours()
            {
                _minimum_number_of_neighbours = this._minimum_number_of_neighbours,
                _partition_scale = this._partition_scale,
                _search_radius = this._search_radius
            };
        }
    }
}
