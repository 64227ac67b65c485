using System.Xml.Linq;
using UtilitiesLib.Extensions;

namespace Shotcrete.Settings
{
    using UtilitiesLib;
    using UtilitiesLib.Extensions;
    using System.Xml.Linq;
    using ScanToScan;

    /// <summary>
    /// Structure of parameters for the generalised ICP registration.
    /// </summary>
    public class GeneralisedICPNode
    {
        // Constants
        #region Constants
        public const string XMLName = "GeneralisedICP";

        /// <summary>
        /// Attribute names as stored in the settings XML. Renaming any of them stops existing files
        /// from loading that value, and the value silently falls back to its default.
        /// </summary>
        private static class XMLNames
        {
            public const string ScanEnvironmentType = "ScanEnvironmentType";
            public const string MaxIterations = "MaxIterations";
            public const string MaxSeparation = "MaxSeparation";
            public const string IsDownsamplingByPercentage = "IsDownsamplingByPercentage";
            public const string DownsamplingPercentageOfPoints = "DownsamplingPercentageOfPoints";
            public const string DownsamplingNumberOfPoints = "DownsamplingNumberOfPoints";
            public const string FinalOverlapPercentage = "FinalOverlapPercentage";
            public const string EnableDownsampling = "EnableDownsampling";
            public const string EnableFinalOverlap = "EnableFinalOverlap";
        }
        #endregion

        // Fields
        #region Fields
        private GeneralisedICPNodeDefaults s_Defaults;
        #endregion

        // Properties
        #region Properties
        public ScanEnvironmentTypes ScanEnvironmentType { get; }
        
        /// <summary>
        /// The maximum number of iterations the registration may conduct in order to find an optimal.
        /// Default value is 500.
        /// </summary>
        public int MaxIterations { get; set; }

        /// <summary>
        /// Maximum pair-wise point distance.
        /// </summary>
        public double MaxSeparation { get; set; }

        /// <summary>
        /// If this is true, we downsample the pointcloud by a percentage.
        /// Default value is true which implies sampling by percentage.
        /// </summary>
        public bool IsDownsamplingByPercentage { get; set; }

        /// <summary>
        /// Used if <see cref="IsDownsamplingByPercentage"/> = true. When downsampling by percentage this determines the percentage of data points to keep.
        /// </summary>
        public double DownsamplingPercentageOfPoints { get; set; }

        /// <summary>
        /// Used if <see cref="IsDownsamplingByPercentage"/> = false. When downsampling NOT by percentage this determines the exact number of data points to keep.
        /// Default value is 100,000.
        /// </summary>
        public int DownsamplingNumberOfPoints { get; set; }

        /// <summary>
        /// Represents the percentage of the registered point cloud that each new scan needs to overlap with. 
        /// </summary>
        public double FinalOverlapPercentage { get; set; }

        /// <summary>
        /// If false turns off downsampling of the inputs.
        /// Default value is true, which implies downsampling is enabled.
        /// </summary>
        public bool EnableDownsampling { get; set; }

        /// <summary>
        /// If false this turns off overlap calculations for the registered output. 
        /// Default value is false.
        /// </summary>
        public bool EnableFinalOverlap { get; set; }
        #endregion

        // Constructor
        #region Constructor
        internal GeneralisedICPNode(ScanEnvironmentTypes environmentType)
        {
            // Set defaults
            s_Defaults = GeneralisedICPNodeDefaults.GetDefaults(environmentType);
            // The type is taken from the defaults object, not from the argument. GetDefaults
            // throws ArgumentException for any type other than ClosedTunnel or OpenTunnel, so
            // construction fails for such a type.
            this.ScanEnvironmentType = s_Defaults.ScanEnvironmentType;
            this.MaxIterations = s_Defaults.MaxIterations;
            this.MaxSeparation = s_Defaults.MaxSeparation;
            this.IsDownsamplingByPercentage = s_Defaults.IsDownsamplingByPercentage;
            this.DownsamplingPercentageOfPoints = s_Defaults.DownsamplingPercentageOfPoints;
            this.DownsamplingNumberOfPoints = s_Defaults.DownsamplingNumberOfPoints;
            this.FinalOverlapPercentage = s_Defaults.FinalOverlapPercentage;
            this.EnableDownsampling = s_Defaults.EnableDownsampling;
            this.EnableFinalOverlap = s_Defaults.EnableFinalOverlap;
        }

        /// <summary>
        /// Every attribute is optional. A missing one keeps the default for this node's environment
        /// type, so a file holding only ScanEnvironmentType yields the full default set for that
        /// type.
        /// </summary>
        internal GeneralisedICPNode(XElement xml)
        {
            // A file with no ScanEnvironmentType attribute is treated as a closed tunnel.
            ScanEnvironmentTypes getValue = ScanEnvironmentTypes.ClosedTunnel; // Default value         
            xml.TryGetAttributeAsEnum(XMLNames.ScanEnvironmentType, ref getValue);
            ScanEnvironmentType = getValue;

            // This must follow the environment type read, because every default below depends on
            // it. Reading it earlier would apply the closed tunnel defaults to an open tunnel
            // node.
            s_Defaults = GeneralisedICPNodeDefaults.GetDefaults(ScanEnvironmentType); 

            int getValueAsInt = s_Defaults.MaxIterations; // Default value
            xml.TryGetAttributeAs<int>(XMLNames.MaxIterations, x => int.Parse(x), ref getValueAsInt);
            this.MaxIterations = getValueAsInt;

            double getValueAsDouble = s_Defaults.MaxSeparation; // Default value
            xml.TryGetAttributeAs<double>(XMLNames.MaxSeparation, x => double.Parse(x), ref getValueAsDouble);
            this.MaxSeparation = getValueAsDouble;

            bool getValueAsBool = s_Defaults.IsDownsamplingByPercentage;
            xml.TryGetAttributeAs<bool>(XMLNames.IsDownsamplingByPercentage, x => bool.Parse(x), ref getValueAsBool);
            this.IsDownsamplingByPercentage = getValueAsBool;

            getValueAsDouble = s_Defaults.DownsamplingPercentageOfPoints;
            xml.TryGetAttributeAs<double>(XMLNames.DownsamplingPercentageOfPoints, x => double.Parse(x), ref getValueAsDouble);
            this.DownsamplingPercentageOfPoints = getValueAsDouble;

            getValueAsInt = s_Defaults.DownsamplingNumberOfPoints;
            xml.TryGetAttributeAs<int>(XMLNames.DownsamplingNumberOfPoints, x => int.Parse(x), ref getValueAsInt); 
            this.DownsamplingNumberOfPoints = getValueAsInt;

            getValueAsDouble = s_Defaults.FinalOverlapPercentage;
            xml.TryGetAttributeAs<double>(XMLNames.FinalOverlapPercentage, x => double.Parse(x), ref getValueAsDouble);
            this.FinalOverlapPercentage = getValueAsDouble;

            getValueAsBool = s_Defaults.EnableDownsampling;
            xml.TryGetAttributeAs<bool>(XMLNames.EnableDownsampling, x => bool.Parse(x), ref getValueAsBool);
            this.EnableDownsampling = getValueAsBool;

            getValueAsBool = s_Defaults.EnableFinalOverlap;
            xml.TryGetAttributeAs<bool>(XMLNames.EnableFinalOverlap, x => bool.Parse(x), ref getValueAsBool);
            this.EnableFinalOverlap = getValueAsBool;
        }
        #endregion

        // Methods
        #region Methods
        internal XElement ToXML()
        {
            // This element name matches what RegistrationNode searches for when reading, so output
            // from here is read back by it.
            var xml = new XElement(GeneralisedICPNode.XMLName);

            // The type is written as its integer value, not its name. Renumbering
            // ScanEnvironmentTypes would therefore change what saved files mean.
            xml.SetAttributeValue(XMLNames.ScanEnvironmentType, (int) this.ScanEnvironmentType);
            xml.SetAttributeValue(XMLNames.MaxIterations, this.MaxIterations);
            xml.SetAttributeValue(XMLNames.MaxSeparation, this.MaxSeparation);
            // Booleans are written as "true" or "false", which bool.Parse accepts when the file is
            // read back.
            xml.SetAttributeValue(XMLNames.IsDownsamplingByPercentage, this.IsDownsamplingByPercentage);
            xml.SetAttributeValue(XMLNames.DownsamplingPercentageOfPoints, this.DownsamplingPercentageOfPoints);
            xml.SetAttributeValue(XMLNames.DownsamplingNumberOfPoints, this.DownsamplingNumberOfPoints);
            xml.SetAttributeValue(XMLNames.FinalOverlapPercentage, this.FinalOverlapPercentage);
            xml.SetAttributeValue(XMLNames.EnableDownsampling, this.EnableDownsampling);
            xml.SetAttributeValue(XMLNames.EnableFinalOverlap, this.EnableFinalOverlap);

            return xml;
        }

        /// <summary>
        /// Create a copy of this instance
        /// </summary>
        /// <returns></returns>
        public GeneralisedICPNode Copy()
        {
            // The constructor fills in the environment defaults first, and the initializer then
            // overwrites every settable property. A new settable property must be added here too,
            // or copies will carry the default instead of the current value.
            var node = new GeneralisedICPNode(ScanEnvironmentType)
            {
                DownsamplingNumberOfPoints = this.DownsamplingNumberOfPoints,
                DownsamplingPercentageOfPoints = this.DownsamplingPercentageOfPoints,
                EnableDownsampling = this.EnableDownsampling,
                EnableFinalOverlap = this.EnableFinalOverlap,
                FinalOverlapPercentage = this.FinalOverlapPercentage,
                IsDownsamplingByPercentage = this.IsDownsamplingByPercentage,
                MaxIterations = this.MaxIterations,
                MaxSeparation = this.MaxSeparation
            };

            return node;
        }
        #endregion
    }
}
