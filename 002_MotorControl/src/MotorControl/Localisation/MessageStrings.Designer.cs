using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace MotorControl.Localisation
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class MessageStrings
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal MessageStrings()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("MotorControl.Localisation.MessageStrings", typeof(MessageStrings).Assembly);
                }

                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }

            set
            {
                resourceCulture = value;
            }
        }

        internal static string DO_YOU_WANT_TO_DRIVE_IN_THE_NEGATIVE_BACKWARD_DIRECTION_TO_THE_PARKED_POSITION =>
            ResourceManager.GetString("DO_YOU_WANT_TO_DRIVE_IN_THE_NEGATIVE_BACKWARD_DIRECTION_TO_THE_PARKED_POSITION", resourceCulture);

        internal static string DO_YOU_WANT_TO_DRIVE_IN_THE_POSITIVE_FORWARD_DIRECTION_TO_THE_PARKED_POSITION =>
            ResourceManager.GetString("DO_YOU_WANT_TO_DRIVE_IN_THE_POSITIVE_FORWARD_DIRECTION_TO_THE_PARKED_POSITION", resourceCulture);

        internal static string THE_MOTOR_IS_OUTSIDE_OF_THE_PERMITTED_RANGE =>
            ResourceManager.GetString("THE_MOTOR_IS_OUTSIDE_OF_THE_PERMITTED_RANGE", resourceCulture);
    }
}
