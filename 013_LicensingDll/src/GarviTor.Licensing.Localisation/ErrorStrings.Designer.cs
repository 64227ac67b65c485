namespace GarviTor.Licensing.Localisation {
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GarviTor.Licensing.Localisation.ErrorStrings", typeof(ErrorStrings).Assembly);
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
        ///   Looks up a localized string similar to Could not acquire the requested feature: {0}.
        /// </summary>
        public static string COULD_NOT_ACQUIRE_REQUESTED_FEATURE_REASON {
            get {
                return ResourceManager.GetString("COULD_NOT_ACQUIRE_REQUESTED_FEATURE_REASON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not create the activation request..
        /// </summary>
        public static string COULD_NOT_CREATE_ACTIVATION_REQUEST {
            get {
                return ResourceManager.GetString("COULD_NOT_CREATE_ACTIVATION_REQUEST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not create the deactivation confirmation..
        /// </summary>
        public static string COULD_NOT_CREATE_DEACTIVATION_CONFIRMATION {
            get {
                return ResourceManager.GetString("COULD_NOT_CREATE_DEACTIVATION_CONFIRMATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not create the deactivation request..
        /// </summary>
        public static string COULD_NOT_CREATE_DEACTIVATION_REQUEST {
            get {
                return ResourceManager.GetString("COULD_NOT_CREATE_DEACTIVATION_REQUEST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not create the request file..
        /// </summary>
        public static string COULD_NOT_CREATE_REQUEST_FILE {
            get {
                return ResourceManager.GetString("COULD_NOT_CREATE_REQUEST_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not create the unique licensing ID..
        /// </summary>
        public static string COULD_NOT_CREATE_UNIQUE_LICENSING_ID {
            get {
                return ResourceManager.GetString("COULD_NOT_CREATE_UNIQUE_LICENSING_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not read the unique licensing ID from file..
        /// </summary>
        public static string COULD_NOT_READ_UNIQUE_LICENSING_ID_FROM_FILE {
            get {
                return ResourceManager.GetString("COULD_NOT_READ_UNIQUE_LICENSING_ID_FROM_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The details from this file have already been loaded..
        /// </summary>
        public static string DETAILS_FROM_FILE_ALREADY_LOADED {
            get {
                return ResourceManager.GetString("DETAILS_FROM_FILE_ALREADY_LOADED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty response from the server..
        /// </summary>
        public static string EMPTY_RESPONSE_FROM_THE_SERVER {
            get {
                return ResourceManager.GetString("EMPTY_RESPONSE_FROM_THE_SERVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error in the deactivation process steps..
        /// </summary>
        public static string ERROR_IN_DEACTIVATION_PROCESS_STEPS {
            get {
                return ResourceManager.GetString("ERROR_IN_DEACTIVATION_PROCESS_STEPS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred releasing the licence..
        /// </summary>
        public static string ERROR_OCCURRED_RELEASING_THE_LICENCE {
            get {
                return ResourceManager.GetString("ERROR_OCCURRED_RELEASING_THE_LICENCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file could not be found..
        /// </summary>
        public static string FILE_COULD_NOT_BE_FOUND {
            get {
                return ResourceManager.GetString("FILE_COULD_NOT_BE_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid trusted storage defined: {0}.
        /// </summary>
        public static string INVALID_TRUSTED_STORAGE_DEFINED_REASON {
            get {
                return ResourceManager.GetString("INVALID_TRUSTED_STORAGE_DEFINED_REASON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} must be populated..
        /// </summary>
        public static string ITEM_MUST_BE_POPULATED {
            get {
                return ResourceManager.GetString("ITEM_MUST_BE_POPULATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licence check failed. Clock windback detected..
        /// </summary>
        public static string LICENCE_CHECK_FAILED_CLOCK_WINDBACK_DETECTED {
            get {
                return ResourceManager.GetString("LICENCE_CHECK_FAILED_CLOCK_WINDBACK_DETECTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licence check failed. Could not enable clock windback detection..
        /// </summary>
        public static string LICENCE_CHECK_FAILED_COULD_NOT_ENABLE_CLOCK_WINDBACK_DETECTION {
            get {
                return ResourceManager.GetString("LICENCE_CHECK_FAILED_COULD_NOT_ENABLE_CLOCK_WINDBACK_DETECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licence check failed. No version number provided..
        /// </summary>
        public static string LICENCE_CHECK_FAILED_NO_VERSION_NUMBER_PROVIDED {
            get {
                return ResourceManager.GetString("LICENCE_CHECK_FAILED_NO_VERSION_NUMBER_PROVIDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licence check failed. The version number is invalid..
        /// </summary>
        public static string LICENCE_CHECK_FAILED_THE_VERSION_NUMBER_IS_INVALID {
            get {
                return ResourceManager.GetString("LICENCE_CHECK_FAILED_THE_VERSION_NUMBER_IS_INVALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licence information could not be obtained. Failed to initialise licensing..
        /// </summary>
        public static string LICENCE_INFORMATION_COULD_NOT_BE_OBTAINED_FAILED_TO_INITIALISE_LICENSING {
            get {
                return ResourceManager.GetString("LICENCE_INFORMATION_COULD_NOT_BE_OBTAINED_FAILED_TO_INITIALISE_LICENSING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licence not valid for this software version. The maintenance period expired on {0}..
        /// </summary>
        public static string LICENCE_NOT_VALID_FOR_THIS_VERISON_MAINTENANCE_PERIOD_EXPIRED_ON_DATE {
            get {
                return ResourceManager.GetString("LICENCE_NOT_VALID_FOR_THIS_VERISON_MAINTENANCE_PERIOD_EXPIRED_ON_DATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The licences for this activation ID have already expired..
        /// </summary>
        public static string LICENSES_FOR_THIS_ACTIVATION_ID_HAVE_ALREADY_EXPIRED {
            get {
                return ResourceManager.GetString("LICENSES_FOR_THIS_ACTIVATION_ID_HAVE_ALREADY_EXPIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licence check failed. {0}.
        /// </summary>
        public static string LICENSE_CHECK_FAILED_REASON {
            get {
                return ResourceManager.GetString("LICENSE_CHECK_FAILED_REASON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licensing could not be initialised..
        /// </summary>
        public static string LICENSING_COULD_NOT_BE_INITIALISED {
            get {
                return ResourceManager.GetString("LICENSING_COULD_NOT_BE_INITIALISED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licensing not initialised..
        /// </summary>
        public static string LICENSING_NOT_INITIALISED {
            get {
                return ResourceManager.GetString("LICENSING_NOT_INITIALISED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no features in the activation file..
        /// </summary>
        public static string NO_FEATURES_IN_ACTIVATION_FILE {
            get {
                return ResourceManager.GetString("NO_FEATURES_IN_ACTIVATION_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are no features in the response..
        /// </summary>
        public static string NO_FEATURES_IN_THE_RESPONSE {
            get {
                return ResourceManager.GetString("NO_FEATURES_IN_THE_RESPONSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No feature ID provided..
        /// </summary>
        public static string NO_FEATURE_ID_PROVIDED {
            get {
                return ResourceManager.GetString("NO_FEATURE_ID_PROVIDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No licences found..
        /// </summary>
        public static string NO_LICENSES_FOUND {
            get {
                return ResourceManager.GetString("NO_LICENSES_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No response from the server..
        /// </summary>
        public static string NO_RESPONSE_FROM_SERVER {
            get {
                return ResourceManager.GetString("NO_RESPONSE_FROM_SERVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid licences found. {0}.
        /// </summary>
        public static string NO_VALID_LICENSES_FOUND_REASON {
            get {
                return ResourceManager.GetString("NO_VALID_LICENSES_FOUND_REASON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The requested feature is not licensed..
        /// </summary>
        public static string REQUESTED_FEATURE_NOT_LICENSED {
            get {
                return ResourceManager.GetString("REQUESTED_FEATURE_NOT_LICENSED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected file is empty..
        /// </summary>
        public static string SELECT_FILE_IS_EMPTY {
            get {
                return ResourceManager.GetString("SELECT_FILE_IS_EMPTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The licence period of the requested feature has expired..
        /// </summary>
        public static string THE_REQUESTED_FEATURE_LICENCE_PERIOD_HAS_EXPIRED {
            get {
                return ResourceManager.GetString("THE_REQUESTED_FEATURE_LICENCE_PERIOD_HAS_EXPIRED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The time allowed to process the response data has elapsed..
        /// </summary>
        public static string THE_TIME_ALLOWED_TO_PROCESS_THE_RESPONSE_DATA_HAS_ELAPSED {
            get {
                return ResourceManager.GetString("THE_TIME_ALLOWED_TO_PROCESS_THE_RESPONSE_DATA_HAS_ELAPSED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to access file {0}..
        /// </summary>
        public static string UNABLE_TO_ACCESS_FILE {
            get {
                return ResourceManager.GetString("UNABLE_TO_ACCESS_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to find file {0}..
        /// </summary>
        public static string UNABLE_TO_FIND_FILE {
            get {
                return ResourceManager.GetString("UNABLE_TO_FIND_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to open file {0}..
        /// </summary>
        public static string UNABLE_TO_OPEN_FILE {
            get {
                return ResourceManager.GetString("UNABLE_TO_OPEN_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to read data from file {0}..
        /// </summary>
        public static string UNABLE_TO_READ_DATA_FROM_FILE {
            get {
                return ResourceManager.GetString("UNABLE_TO_READ_DATA_FROM_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to write data to file {0}..
        /// </summary>
        public static string UNABLE_TO_WRITE_DATA_TO_FILE {
            get {
                return ResourceManager.GetString("UNABLE_TO_WRITE_DATA_TO_FILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unidentified error in the response..
        /// </summary>
        public static string UNIDENTIFIED_ERROR_IN_RESPONSE {
            get {
                return ResourceManager.GetString("UNIDENTIFIED_ERROR_IN_RESPONSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The version of the unique licensing ID is invalid..
        /// </summary>
        public static string UNIQUE_LICENSING_ID_VERSION_IS_INVALID {
            get {
                return ResourceManager.GetString("UNIQUE_LICENSING_ID_VERSION_IS_INVALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user does not have access to the trusted source folder..
        /// </summary>
        public static string USER_DOES_NOT_HAVE_ACCESS_TO_TRUSTED_SOURCE_FOLDER {
            get {
                return ResourceManager.GetString("USER_DOES_NOT_HAVE_ACCESS_TO_TRUSTED_SOURCE_FOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty response. This usually indicates that no additional licences are available..
        /// </summary>
        public static string USUALLY_INDICATES_THAT_NOT_ADDITIONAL_LICENSES_ARE_AVAILABLE {
            get {
                return ResourceManager.GetString("USUALLY_INDICATES_THAT_NOT_ADDITIONAL_LICENSES_ARE_AVAILABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The requested version is not licensed..
        /// </summary>
        public static string VERSION_NOT_LICENSED {
            get {
                return ResourceManager.GetString("VERSION_NOT_LICENSED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong FNO server or secure anchoring selection for the current licences..
        /// </summary>
        public static string WRONG_FNO_SERVER_OR_SECURE_ANCHORING_SELECTION_FOR_CURRENT_LICENSES {
            get {
                return ResourceManager.GetString("WRONG_FNO_SERVER_OR_SECURE_ANCHORING_SELECTION_FOR_CURRENT_LICENSES", resourceCulture);
            }
        }
    }
}
