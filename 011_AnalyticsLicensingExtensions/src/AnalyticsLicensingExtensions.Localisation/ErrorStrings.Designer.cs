namespace AnalyticsLicensingExtensions.Localisation {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ErrorStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ErrorStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AnalyticsLicensingExtensions.Localisation.ErrorStrings", typeof(ErrorStrings).Assembly);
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
        ///   Looks up a localized string similar to Could not find the licence manager location..
        /// </summary>
        public static string COULD_NOT_FIND_LICENCE_MANAGER_LOCATION {
            get {
                return ResourceManager.GetString("COULD_NOT_FIND_LICENCE_MANAGER_LOCATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not open the licence manager..
        /// </summary>
        public static string COULD_NOT_OPEN_LICENCE_MANAGER {
            get {
                return ResourceManager.GetString("COULD_NOT_OPEN_LICENCE_MANAGER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid licence found..
        /// </summary>
        public static string NO_VALID_LICENCE_FOUND {
            get {
                return ResourceManager.GetString("NO_VALID_LICENCE_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The registry key could not be found..
        /// </summary>
        public static string REGISTRY_KEY_COULD_NOT_BE_FOUND {
            get {
                return ResourceManager.GetString("REGISTRY_KEY_COULD_NOT_BE_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The registry key is empty..
        /// </summary>
        public static string REGISTRY_KEY_IS_EMPTY {
            get {
                return ResourceManager.GetString("REGISTRY_KEY_IS_EMPTY", resourceCulture);
            }
        }
    }
}
