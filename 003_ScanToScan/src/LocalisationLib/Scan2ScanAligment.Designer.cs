namespace LocalisationLib {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written for the resource file beside it (Scan2ScanAligment.resx), in the form of the StronglyTypedResourceBuilder
    // classes of this project, with the keys that the callers use.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Scan2ScanAligment {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Scan2ScanAligment() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LocalisationLib.Scan2ScanAligment", typeof(Scan2ScanAligment).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generalised ICP Alignment.
        /// </summary>
        public static string GENERALISED_ICP_ALIGNMENT {
            get {
                return ResourceManager.GetString("GENERALISED_ICP_ALIGNMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non-Rigid Spin Image Alignment.
        /// </summary>
        public static string NONE_RIGID_SPIN_IMAGE_ALIGNMENT {
            get {
                return ResourceManager.GetString("NONE_RIGID_SPIN_IMAGE_ALIGNMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rapid Spin Image Alignment.
        /// </summary>
        public static string RAPID_SPIN_IMAGE_ALIGNMENT {
            get {
                return ResourceManager.GetString("RAPID_SPIN_IMAGE_ALIGNMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scale and Rotate Spin Image Alignment.
        /// </summary>
        public static string SCALE_AND_ROTATE_SPIN_IMAGE_ALIGNMENT {
            get {
                return ResourceManager.GetString("SCALE_AND_ROTATE_SPIN_IMAGE_ALIGNMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Alignment.
        /// </summary>
        public static string NO_ALIGNMENT {
            get {
                return ResourceManager.GetString("NO_ALIGNMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Simple ICP Alignment.
        /// </summary>
        public static string SIMPLE_ICP_ALIGNMENT {
            get {
                return ResourceManager.GetString("SIMPLE_ICP_ALIGNMENT", resourceCulture);
            }
        }
    }
}
