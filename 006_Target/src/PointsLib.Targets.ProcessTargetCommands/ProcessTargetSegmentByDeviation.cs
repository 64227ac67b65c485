/*
 * Command with a single deviation threshold. Its action passes the threshold to
 * Target.SegementByDeviation for any kind of target.
 */
using PointsLib.Localisation;
using System;
using System.Runtime.Serialization;

namespace PointsLib.Targets.ProcessTargetCommands
{
    [ProcessTargetCommandTargetTypeAttribute("General")]
    [DataContract]
    public class ProcessTargetSegmentByDeviation : IProcessTargetCommand
    {
        [DataMember(Name="DeviationThreshold")]
        private double _deviation_threshold;

        public double DeviationThreshold
        {
            get
            {
                return _deviation_threshold;
            }
            set
            {
                // Only negative values throw, so a threshold of exactly 0 is accepted.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value", locals.DEVIATION_THRESHOLD_MUST_BE_GREATER_THAN_ZERO);
                }
                _deviation_threshold = value;
            }
        }

        /// <summary>
        /// Leaves the threshold at 0, which the setter also accepts.
        /// </summary>
        public ProcessTargetSegmentByDeviation()
        {

        }

        public ProcessTargetSegmentByDeviation(double deviation_threshold)
        {
            DeviationThreshold = deviation_threshold;
        }

        public Action<Target> CreateTargetProcessingAction()
        {
            // DeviationThreshold is read each time the action runs, not when the action is
            // created.
            return (t) =>
              {
                  t.SegementByDeviation(DeviationThreshold);
              };
        }

        /// <summary>
        /// Copies the field itself, which avoids running the setter check again.
        /// </summary>
        public IProcessTargetCommand DeepClone()
        {
            return new ProcessTargetSegmentByDeviation()
            {
                _deviation_threshold = this._deviation_threshold
            };

        }
    }
}
