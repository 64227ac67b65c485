/*
 * Command whose action calls CentreFindByWeightedMean on any Target. It has no settings and no
 * type check, so DeepClone just returns a fresh instance.
 */
using System;
using System.Runtime.Serialization;

namespace PointsLib.Targets.ProcessTargetCommands
{
    [ProcessTargetCommandTargetTypeAttribute("General")]
    [DataContract]
    public class ProcessTargetCentreFindByWeightedMean : IProcessTargetCommand
    {
        public Action<Target> CreateTargetProcessingAction()
        {
            return (t) =>
              {
                  t.CentreFindByWeightedMean();
              };
        }

        public IProcessTargetCommand DeepClone()
        {
            return new ProcessTargetCentreFindByWeightedMean();
        }
    }
}
