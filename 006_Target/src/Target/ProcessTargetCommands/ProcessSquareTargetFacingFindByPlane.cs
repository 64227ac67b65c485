using PointsLib.Localisation;
using System;

namespace PointsLib.Targets.ProcessTargetCommands
{
    public class ProcessSquareTargetFacingFindByPlane : IProcessTargetCommand
    {
        public Action<Target> CreateTargetProcessingAction()
        {
            return (t) =>
            {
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
