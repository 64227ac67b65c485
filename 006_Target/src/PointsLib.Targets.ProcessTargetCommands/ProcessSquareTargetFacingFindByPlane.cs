/*
 * Builds an action that requires a SquareTarget and calls its FacingFindByPlane method. Anything
 * whose exact runtime type is not SquareTarget throws a TargetException.
 */
using PointsLib.Localisation;
using System;
using System.Runtime.Serialization;

namespace PointsLib.Targets.ProcessTargetCommands
{
    [DataContract]
    public class ProcessSquareTargetFacingFindByPlane : IProcessTargetCommand
    {
        public Action<Target> CreateTargetProcessingAction()
        {
            return (t) =>
            {
                // Compares exact types, so subclasses of SquareTarget are rejected too.
                if (t.GetType() != typeof(SquareTarget))
                {
                    throw new TargetException("Target type must be square");
                }

                SquareTarget st = (SquareTarget)t;
                st.FacingFindByPlane();
            };
        }

        public IProcessTargetCommand DeepClone()
        {
            return new ProcessSquareTargetFacingFindByPlane();
        }
    }
}
