/*
 * Command that segments any target by reflectance, using either a fixed threshold or the
 * parameterless SegmentByReflectance overload. The UseOtsu flag picks between them. Setting a
 * threshold clears the flag, and the parameterless constructor sets it.
 */
using PointsLib.Localisation;
using System;
using System.Runtime.Serialization;

namespace PointsLib.Targets.ProcessTargetCommands
{
    [ProcessTargetCommandTargetTypeAttribute("General")]
    [DataContract]
    public class ProcessTargetSegmentByReflectance : IProcessTargetCommand
    {
        [DataMember(Name="ReflectanceThreshold")]
        private double _reflectance_treshold;
        [DataMember(Name="UseOtsu")]
        private bool _use_otsu;

        public double ReflectanceThreshold
        {
            get
            {
                return _reflectance_treshold;
            }
            set
            {
                if (value < 0 || value > 1)
                {
                    throw new ArgumentOutOfRangeException("value", locals.THRESHOLD_MUST_BE_BETWEEN_0_AND_1);
                }
                _reflectance_treshold = value;
                // Setting a threshold always turns Otsu mode off. Setting UseOtsu to true
                // afterwards turns it back on and keeps the stored threshold.
                UseOtsu = false;
            }
        }

        public bool UseOtsu
        {
            get
            {
                return _use_otsu;
            }
            set
            {
                _use_otsu = value;
            }
        }

        public ProcessTargetSegmentByReflectance(double reflectance_threshold)
        {
            ReflectanceThreshold = reflectance_threshold;
            UseOtsu = false;
        }
        /// <summary>
        /// Defaults to Otsu mode with the threshold left at 0.
        /// </summary>
        public ProcessTargetSegmentByReflectance()
        {
            UseOtsu = true;
        }
        public Action<Target> CreateTargetProcessingAction()
        {

            // The mode is chosen when the action is built, so changing UseOtsu later does not
            // affect an action already created. The threshold, though, is read only when the
            // action runs.
            if (UseOtsu)
            {
                return (t) =>
                  {
                      t.SegmentByReflectance();
                  };
            }
            else
            {

                return (t) =>
                  {
                      t.SegmentByReflectance(ReflectanceThreshold);
                  };
            }
        }

        /// <summary>
        /// The clone starts in Otsu mode. The threshold is copied only when Otsu is off, so a clone
        /// of an Otsu instance has a threshold of 0.
        /// </summary>
        public IProcessTargetCommand DeepClone()
        {
            ProcessTargetSegmentByReflectance pts = new ProcessTargetSegmentByReflectance();
            if (!_use_otsu)
            {
                pts._reflectance_treshold = this._reflectance_treshold;
                pts.UseOtsu = false;
            }
            return pts;
        }
    }
}
