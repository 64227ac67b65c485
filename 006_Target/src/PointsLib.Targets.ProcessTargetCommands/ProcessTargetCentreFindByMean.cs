/*
 * Command whose action calls CentreFindByMean on any Target. It carries no settings, so its clone
 * is simply a new instance.
 */
using System;
using System.Runtime.Serialization;

namespace PointsLib.Targets.ProcessTargetCommands
{
    [ProcessTargetCommandTargetTypeAttribute("General")]
    [DataContract]
    public class ProcessTargetCentreFindByMean : IProcessTargetCommand
    {
        public ProcessTargetCentreFindByMean()
        {

        }

        public Action<Target> CreateTargetProcessingAction()
        {
            // No type check is made, which fits the "General" tag.
            return (t) =>
              {
                  t.CentreFindByMean();
              };
        }

        public IProcessTargetCommand DeepClone()
        {
            return new ProcessTargetCentreFindByMean();
        }
    }
}
