/*
 * Command with one range threshold. Its action calls Target.SegmentByRange with that threshold on
 * any target.
 */
using PointsLib.Localisation;
using System;
using System.Runtime.Serialization;

namespace PointsLib.Targets.ProcessTargetCommands
{
    [ProcessTargetCommandTargetTypeAttribute("General")]
    [DataContract]
    public class ProcessTargetSegmentByRange : IProcessTargetCommand
    {
        [DataMember(Name="RangeThreshold")]
        private double _range_threshold;

        public double RangeThreshold
        {
            get
            {
                return _range_threshold;
            }
            set
            {
                // Zero is rejected as well as negatives, so the threshold has to be strictly
                // positive.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException("value", locals.RANGE_THRESHOLD_MUST_BE_GREATER_THAN_ZERO);
                }
                _range_threshold = value;
            }
        }

        /// <summary>
        /// Leaves RangeThreshold at 0, a value its own setter would refuse.
        /// </summary>
        public ProcessTargetSegmentByRange()
        {

        }

        public ProcessTargetSegmentByRange(double threshold)
        {
            RangeThreshold = threshold;
        }

        public Action<Target> CreateTargetProcessingAction()
        {
            // RangeThreshold is read each time the action is invoked.
            return (t) =>
              {
                  t.SegmentByRange(RangeThreshold);
              };
        }

        /// <summary>
        /// Copies the field directly, skipping the setter's positivity check.
        /// </summary>
        public IProcessTargetCommand DeepClone()
        {
            return new ProcessTargetSegmentByRange()
            {
                _range_threshold = this._range_threshold
            };
        }
    }
}
