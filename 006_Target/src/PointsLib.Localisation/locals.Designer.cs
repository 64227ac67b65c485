namespace PointsLib.Localisation {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class locals {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal locals() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("PointsLib.Localisation.locals", typeof(locals).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The candidate point set is empty.
        /// </summary>
        public static string CANDIDATE_POINT_SET_EMPTY {
            get {
                return ResourceManager.GetString("CANDIDATE_POINT_SET_EMPTY", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The deviation threshold must be greater than zero.
        /// </summary>
        public static string DEVIATION_THRESHOLD_MUST_BE_GREATER_THAN_ZERO {
            get {
                return ResourceManager.GetString("DEVIATION_THRESHOLD_MUST_BE_GREATER_THAN_ZERO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Georeferencing was cancelled.
        /// </summary>
        public static string GEOREFERENCING_WAS_CANCELLED {
            get {
                return ResourceManager.GetString("GEOREFERENCING_WAS_CANCELLED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The height must be greater than zero.
        /// </summary>
        public static string HEIGHT_MUST_BE_GREATER_THAN_ZERO {
            get {
                return ResourceManager.GetString("HEIGHT_MUST_BE_GREATER_THAN_ZERO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The minimum number of neighbours must be greater than zero.
        /// </summary>
        public static string MINIMUM_NEIGHBOURS_MUST_BE_GREATER_THAN_ZERO {
            get {
                return ResourceManager.GetString("MINIMUM_NEIGHBOURS_MUST_BE_GREATER_THAN_ZERO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} targets were detected in the scan; at least {1} are needed.
        /// </summary>
        public static string NOT_ENOUGH_TARGETS_DETECTED {
            get {
                return ResourceManager.GetString("NOT_ENOUGH_TARGETS_DETECTED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} of the detected targets match the control points; at least {1} are needed.
        /// </summary>
        public static string NOT_ENOUGH_TARGETS_MATCHED {
            get {
                return ResourceManager.GetString("NOT_ENOUGH_TARGETS_MATCHED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The point spacing must be greater than zero.
        /// </summary>
        public static string POINT_SPACEING_MUST_BE_GREATER_THAN_ZERO {
            get {
                return ResourceManager.GetString("POINT_SPACEING_MUST_BE_GREATER_THAN_ZERO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The radius must be greater than zero.
        /// </summary>
        public static string RADIUS_MUST_BE_GREATER_THAN_ZERO {
            get {
                return ResourceManager.GetString("RADIUS_MUST_BE_GREATER_THAN_ZERO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The range must be greater than zero.
        /// </summary>
        public static string RANGE_MUST_BE_GREATER_THAN_ZERO {
            get {
                return ResourceManager.GetString("RANGE_MUST_BE_GREATER_THAN_ZERO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The range threshold must be greater than zero.
        /// </summary>
        public static string RANGE_THRESHOLD_MUST_BE_GREATER_THAN_ZERO {
            get {
                return ResourceManager.GetString("RANGE_THRESHOLD_MUST_BE_GREATER_THAN_ZERO", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The scan has no points away from the scanner.
        /// </summary>
        public static string SCAN_HAS_NO_POINTS {
            get {
                return ResourceManager.GetString("SCAN_HAS_NO_POINTS", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The target must be square.
        /// </summary>
        public static string TARGET_MUST_BE_SQAURE {
            get {
                return ResourceManager.GetString("TARGET_MUST_BE_SQAURE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The threshold must be between 0 and 1.
        /// </summary>
        public static string THRESHOLD_MUST_BE_BETWEEN_0_AND_1 {
            get {
                return ResourceManager.GetString("THRESHOLD_MUST_BE_BETWEEN_0_AND_1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The type of the geographic coordinate must match the converter.
        /// </summary>
        public static string TYPE_OF_GEO_COORDINATE_MUST_MATCH_CONVERTER {
            get {
                return ResourceManager.GetString("TYPE_OF_GEO_COORDINATE_MUST_MATCH_CONVERTER", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The value must be greater than zero.
        /// </summary>
        public static string VALUE_MUST_BE_GREATER_THAN_ZERO {
            get {
                return ResourceManager.GetString("VALUE_MUST_BE_GREATER_THAN_ZERO", resourceCulture);
            }
        }
    }
}
