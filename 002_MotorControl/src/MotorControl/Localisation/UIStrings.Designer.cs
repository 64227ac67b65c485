using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace MotorControl.Localisation
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    public class UIStrings
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal UIStrings()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("MotorControl.Localisation.UIStrings", typeof(UIStrings).Assembly);
                }

                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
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

        public static string CEILING_MOUNT_SCANNING_BELOW => ResourceManager.GetString("CEILING_MOUNT_SCANNING_BELOW", resourceCulture);

        public static string FLOOR_MOUNT_SCANNING_ABOVE => ResourceManager.GetString("FLOOR_MOUNT_SCANNING_ABOVE", resourceCulture);

        public static string REVERSED => ResourceManager.GetString("REVERSED", resourceCulture);

        public static string STANDARD => ResourceManager.GetString("STANDARD", resourceCulture);

        public static string UNDEFINED => ResourceManager.GetString("UNDEFINED", resourceCulture);

        public static string VERSION_1 => ResourceManager.GetString("VERSION_1", resourceCulture);

        public static string VERSION_2_OR_3 => ResourceManager.GetString("VERSION_2_OR_3", resourceCulture);

        public static string VERSION_2_OR_HIGHER => ResourceManager.GetString("VERSION_2_OR_HIGHER", resourceCulture);

        public static string WALL_MOUNT_SCANNING_ABOVE => ResourceManager.GetString("WALL_MOUNT_SCANNING_ABOVE", resourceCulture);

        public static string WALL_MOUNT_SCANNING_BELOW => ResourceManager.GetString("WALL_MOUNT_SCANNING_BELOW", resourceCulture);
    }
}
