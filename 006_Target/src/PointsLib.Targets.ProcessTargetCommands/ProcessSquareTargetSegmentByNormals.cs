/*
 * Command holding three settings for segmenting a square target by normals: neighbour count,
 * search radius and threshold. The setters check the values, and the action passes them to
 * SquareTarget.SegmentByNormals.
 */
using PointsLib.Localisation;
using System;
using System.Runtime.Serialization;

namespace PointsLib.Targets.ProcessTargetCommands
{
    [ProcessTargetCommandTargetTypeAttribute("Square")]
    [DataContract]
    public class ProcessSquareTargetSegmentByNormals : IProcessTargetCommand
    {
        /// <summary>
        /// The DataMember names are what gets stored, so renaming them stops existing data from
        /// loading. Deserialisation writes these fields directly, without going through the
        /// setters' checks.
        /// </summary>
        [DataMember(Name="NumberOfNearestNeighbours")]
        private int _number_of_nearest_neighbours;

        [DataMember(Name="SearchRadius")]
        private double _search_radius;
        [DataMember(Name="Threshold")]
        private double _threshold;

        public int NumberOfNearestNeighbours
        {
            get
            {
                return _number_of_nearest_neighbours;
            }
            set
            {
                // Zero and negatives are rejected, so at least one neighbour is required.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", locals.VALUE_MUST_BE_GREATER_THAN_ZERO);
                }
                _number_of_nearest_neighbours = value;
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
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", locals.RADIUS_MUST_BE_GREATER_THAN_ZERO);
                }
                _search_radius = value;
            }
        }

        public double Threshold
        {
            get
            {
                return _threshold;
            }
            set
            {
                // Both ends are allowed: 0 and 1 pass, while -0.01 or 1.01 throw.
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("value", locals.THRESHOLD_MUST_BE_BETWEEN_0_AND_1);
                }
                _threshold = value;
            }
        }

        /// <summary>
        /// Leaves every field at zero, which the setters themselves would reject.
        /// </summary>
        public ProcessSquareTargetSegmentByNormals()
        {

        }
        /// <summary>
        /// Each value goes through its setter, so the first invalid one throws, checked in the
        /// order count, radius, threshold.
        /// </summary>
        public ProcessSquareTargetSegmentByNormals(int number_of_neighbours, double search_radius, double threshold)
        {
            NumberOfNearestNeighbours = number_of_neighbours;
            SearchRadius = search_radius;
            Threshold = threshold;
        }

        public Action<Target> CreateTargetProcessingAction()
        {
            // The lambda reads the properties when it runs, so changes made after the action is
            // created still take effect.
            return (t) =>
              {
                  if (t.GetType() != typeof(SquareTarget))
                  {
                      throw new TargetException("Target type must be square");
                  }

                  SquareTarget st = (SquareTarget)t;

                  st.SegmentByNormals(NumberOfNearestNeighbours, SearchRadius, Threshold);
              };
        }

        /// <summary>
        /// Copies the fields directly, so an instance built with the parameterless constructor,
        /// still at zero, can be cloned without throwing.
        /// </summary>
        public IProcessTargetCommand DeepClone()
        {
            return new ProcessSquareTargetSegmentByNormals()
            {
                _number_of_nearest_neighbours = this._number_of_nearest_neighbours,
                _search_radius = this._search_radius,
                _threshold = this._threshold
            };
        }
    }
}
