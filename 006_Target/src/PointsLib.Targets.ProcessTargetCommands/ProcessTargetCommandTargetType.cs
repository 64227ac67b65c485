/*
 * Attribute that tags a command with a target type name such as "Square" or "General". The name is
 * stored as given and can be changed later.
 */
using System;

namespace PointsLib.Targets.ProcessTargetCommands
{
    public class ProcessTargetCommandTargetTypeAttribute : Attribute
    {
        private string _type;
        public string TypeName
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public ProcessTargetCommandTargetTypeAttribute(string type)
        {
            _type = type;
        }
    }
}
