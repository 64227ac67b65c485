namespace Shotcrete.Localisation {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Written for the resource file beside it (MessageStrings.resx), in the form of the StronglyTypedResourceBuilder
    // classes of this project, with the keys that the callers use.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MessageStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MessageStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Shotcrete.Localisation.MessageStrings", typeof(MessageStrings).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An attempt to connect to the scanner is already in progress..
        /// </summary>
        internal static string AN_ATTEMPT_TO_CONNECT_TO_THE_SCANNER_IS_ALREADY_IN_PROGRESS {
            get {
                return ResourceManager.GetString("AN_ATTEMPT_TO_CONNECT_TO_THE_SCANNER_IS_ALREADY_IN_PROGRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create the new project "{0}" in the directory "{1}"?.
        /// </summary>
        internal static string CREATE_NEW_PROJECT_IN_DIRECTORY {
            get {
                return ResourceManager.GetString("CREATE_NEW_PROJECT_IN_DIRECTORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please check that at least 4 targets are clearly visible..
        /// </summary>
        internal static string PLEASE_CHECK_THAT_AT_LEAST_4_TARGETS_ARE_CLEARLY_VISIBLE {
            get {
                return ResourceManager.GetString("PLEASE_CHECK_THAT_AT_LEAST_4_TARGETS_ARE_CLEARLY_VISIBLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please ensure that the align target control file is correct..
        /// </summary>
        internal static string PLEASE_CONFIRM_THAT_THE_TARGET_CONTROL_FILE_IS_CORRECT {
            get {
                return ResourceManager.GetString("PLEASE_CONFIRM_THAT_THE_TARGET_CONTROL_FILE_IS_CORRECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please confirm that the target control file is correct and check that the targets are visible..
        /// </summary>
        internal static string PLEASE_CONFIRM_THAT_THE_TARGET_CONTROL_FILE_IS_CORRECT_AND_CHECK_TARGETS_ARE_VISIBLE {
            get {
                return ResourceManager.GetString("PLEASE_CONFIRM_THAT_THE_TARGET_CONTROL_FILE_IS_CORRECT_AND_CHECK_TARGETS_ARE_VISIBLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report saved to {0}.
        /// </summary>
        internal static string REPORT_SAVED_TO {
            get {
                return ResourceManager.GetString("REPORT_SAVED_TO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Scanning is already in progress..
        /// </summary>
        internal static string SCANNING_IS_ALREADY_IN_PROGRESS {
            get {
                return ResourceManager.GetString("SCANNING_IS_ALREADY_IN_PROGRESS", resourceCulture);
            }
        }
    }
}
