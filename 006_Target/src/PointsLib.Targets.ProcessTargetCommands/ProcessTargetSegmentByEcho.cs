/*
 * Command with no settings. Its action calls SegmentByEcho on any Target, and its clone is a new
 * instance.
 */
using System;
using System.Runtime.Serialization;

namespace PointsLib.Targets.ProcessTargetCommands
{
    [ProcessTargetCommandTargetTypeAttribute("General")]
    [DataContract]
    public class ProcessTargetSegmentByEcho : IProcessTargetCommand
    {
        public ProcessTargetSegmentByEcho()
        {

        }

        public Action<Target> CreateTargetProcessingAction()
        {
            return (t) =>
              {
                  t.SegmentByEcho();
              };
        }

        public IProcessTargetCommand DeepClone()
        {
            return new ProcessTargetSegmentByEcho();
        }
    }
}
