/*
 * Holds the scanner settings that are saved as a single 'Scanner' XML element: scan angles, range
 * limits, resolution, colour range, report options and scheduling. The parameterless constructor
 * sets the defaults. The XML constructor chains to it and then overwrites values from attributes,
 * and ToXML writes them back out. On load, a resolution or colour range outside its allowed set
 * falls back to the default. Angles and ranges are not checked on load; callers check them through
 * the Is...Valid methods.
 */
using DataModel.Settings;
using Shotcrete.Localisation;
using PointsLib.Monitoring.Colour;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UtilitiesLib.Extensions;

namespace Shotcrete.Settings
{
    public class ShotcreteScannerNode
    {
        /// <summary>
        /// Allowed resolutions mapped to their localised labels. A loaded Resolution must equal one
        /// of these keys exactly, so 0.5 is accepted while 0.3 falls back to DefaultResolution.
        /// </summary>
        private readonly Dictionary<double, string> m_ValidResolutions = new Dictionary<double, string>
        {
            { 0.25, SettingsStrings.HIGH },
            { 0.50, SettingsStrings.MEDIUM }
        };

        public const string XMLName = "Scanner";

        #region XMLName

        /// <summary>
        /// Attribute names as stored in the XML. Some differ from the property names (StartAngle,
        /// StopAngle, ColorRange), and changing any of them would stop saved settings from being
        /// read back.
        /// </summary>
        private static class XMLNames
        {
            public const string SiteName = "SiteName";
            public const string Location = "Location";
            public const string RequiredThickness = "RequiredThickness";
            public const string ReportType = "ReportType";
            public const string ScanToScanMethod = "ScanToScanMethod";
            public const string VerticalStartAngle = "StartAngle";
            public const string VerticalStopAngle = "StopAngle";
            public const string HorizontalStartAngle = "HorizontalStartAngle";
            public const string HorizontalStopAngle = "HorizontalStopAngle";
            public const string Resolution = "Resolution";
            public const string ColourRange = "ColorRange";
            public const string SchedulerInterval = "SchedulerInterval";
            public const string SchedulerStartTime = "SchedulerStartTime";
            public const string MaxRange = "MaximumScannerRange";
            public const string MinRange = "MinimumScannerRange";
            public const string MatrixRequired = "MatrixRequired";
        }
        #endregion

        #region properties

        public string SiteName { get; set; }
        public string Location { get; set; }
        public uint RequiredThickness { get; set; }
        public ReportTypes ReportType { get; set; }
        public ScannerProcessingMethod ScanToScanMethod { get; set; }
        public double VerticalStartAngle { get; set; }
        public double VerticalStopAngle { get; set; }
        public double HorizontalStartAngle { get; set; }
        public double HorizontalStopAngle { get; set; }
        public double MinRange { get; set; }
        public double MaxRange { get; set; }
        public double Resolution { get; set; }
        public double ColourRange { get; set; }
        public int SchedulerInterval { get; set; }
        public DateTime SchedulerStartTime { get; set; }
        public double MinimumVerticalAngle { get; set; }
        public double MaximumVerticalAngle { get; set; }
        public double DefaultStartVerticalAngle { get; set; }
        public double DefaultStopVerticalAngle { get; set; }
        /// <summary>
        /// The horizontal and range limits are fixed. The vertical limits and defaults are settable
        /// and are copied by Copy, but they are not written to XML.
        /// </summary>
        public double MinimumHorizontalAngle => 0;
        public double MaximumHorizontalAngle => 180;
        public double MinimumRangeLimit => 1.0;
        public double MaximumRangeLimit => 80.0;

        /// <summary>
        /// Still read from and written to XML, so settings files keep this attribute.
        /// </summary>
        [Obsolete("This setting has been move to ShotcreteAcquisitonSettings", false)]
        public bool MatrixRequired { get; set; }

        public Dictionary<double, string> ValidResolutions => m_ValidResolutions;
        /// <summary>
        /// Uses the first key the dictionary enumerates; both constructors rely on it.
        /// </summary>
        private double DefaultResolution => m_ValidResolutions.First().Key;
        private double DefaultColourRange => ColourMapBlockedTargetCentered.DefaultMM;
        /// <summary>
        /// Only hours and minutes are stored. On load, DateTime.Parse of such text gives that time
        /// on the current day, so the stored date and seconds are not kept.
        /// </summary>
        private const string s_SchedulerStartTimeFormat = "HH:mm";

        #endregion

        /// <summary>
        /// Sets every default; the XML constructor runs this first, so any value it does not
        /// overwrite keeps its default. The vertical limits and defaults are assigned before the
        /// start and stop angles that copy them.
        /// </summary>
        internal ShotcreteScannerNode()
        {
            ScanToScanMethod = ScannerProcessingMethod.LeastSquares;

            MinimumVerticalAngle = -165;
            MaximumVerticalAngle = 165;

            DefaultStartVerticalAngle = -40;
            DefaultStopVerticalAngle = 120;

            ReportType = ReportTypes.NoCrop;
            VerticalStartAngle = DefaultStartVerticalAngle;
            VerticalStopAngle = DefaultStopVerticalAngle;
            HorizontalStartAngle = MinimumHorizontalAngle;
            HorizontalStopAngle = MaximumHorizontalAngle;
            ColourRange = DefaultColourRange;
            Resolution = DefaultResolution;
            SchedulerInterval = 0;

            MinRange = MinimumRangeLimit;
            MaxRange = MaximumRangeLimit;
            // The default scheduler start is the moment of construction; it is kept when the XML
            // has no start time.
            SchedulerStartTime = DateTime.Now;
            MatrixRequired = false;
        }

        internal ShotcreteScannerNode(XElement xml)
            : this()
        {
            // These three, along with Resolution and ColourRange, are read without a seed value,
            // unlike the Try... reads below, which are seeded through ref.
            ScanToScanMethod = xml.GetAttributeAsEnum<ScannerProcessingMethod>(XMLNames.ScanToScanMethod);
            VerticalStartAngle = xml.GetAttributeAs(XMLNames.VerticalStartAngle, double.Parse);
            VerticalStopAngle = xml.GetAttributeAs(XMLNames.VerticalStopAngle, double.Parse);

            // Each Try read is seeded with the value the default constructor already set, and the
            // result is copied back afterwards because a property cannot be passed by ref.
            var siteName = SiteName;
            xml.TryGetAttributeAsString(XMLNames.SiteName, ref siteName);
            SiteName = siteName;

            var location = Location;
            xml.TryGetAttributeAsString(XMLNames.Location, ref location);
            Location = location;

            // Seeded with NoCrop directly rather than from the property, which holds the same
            // default.
            var reportType = ReportTypes.NoCrop;
            xml.TryGetAttributeAsEnum(XMLNames.ReportType, ref reportType);
            ReportType = reportType;

            var requiredThickness = RequiredThickness;
            xml.TryGetAttributeAs(XMLNames.RequiredThickness, uint.Parse, ref requiredThickness);
            RequiredThickness = requiredThickness;

            var horizontalStartAngle = MinimumHorizontalAngle;
            xml.TryGetAttributeAs(XMLNames.HorizontalStartAngle, double.Parse, ref horizontalStartAngle);
            HorizontalStartAngle = horizontalStartAngle;

            var horizontalStopAngle = MaximumHorizontalAngle;
            xml.TryGetAttributeAs(XMLNames.HorizontalStopAngle, double.Parse, ref horizontalStopAngle);
            HorizontalStopAngle = horizontalStopAngle;

            // A value outside ValidResolutions is replaced rather than rejected; a stored 0.3, for
            // example, becomes DefaultResolution.
            Resolution = xml.GetAttributeAs(XMLNames.Resolution, double.Parse);
            if (!IsResolutionValid())
            {
                Resolution = DefaultResolution;
            }

            ColourRange = xml.GetAttributeAs(XMLNames.ColourRange, double.Parse);
            // Only a colour range that is one of the colour map's presets is kept; any other value
            // reverts to the map's default.
            if (!ColourMapBlockedTargetCentered.IsAPreset(ColourRange))
            {
                ColourRange = DefaultColourRange;
            }

            var schedulerInterval = 0;
            xml.TryGetAttributeAs(XMLNames.SchedulerInterval, int.Parse, ref schedulerInterval);
            SchedulerInterval = schedulerInterval;

            var schedulerStartTimeText = "";
            xml.TryGetAttributeAsString(XMLNames.SchedulerStartTime, ref schedulerStartTimeText);
            // An empty or absent attribute keeps the construction-time default.
            if (schedulerStartTimeText.NotNullOrEmpty())
            {
                SchedulerStartTime = DateTime.Parse(schedulerStartTimeText);
            }

            var minRange = MinRange;
            xml.TryGetAttributeAs(XMLNames.MinRange, double.Parse, ref minRange);
            MinRange = minRange;

            var maxRange = MaxRange;
            xml.TryGetAttributeAs(XMLNames.MaxRange, double.Parse, ref maxRange);
            MaxRange = maxRange;

            var matrixRequired = MatrixRequired;
            xml.TryGetAttributeAs(XMLNames.MatrixRequired, bool.Parse, ref matrixRequired);
            MatrixRequired = matrixRequired;
        }

        /// <summary>
        /// Writes each persisted setting as an attribute of a new 'Scanner' element, with enums
        /// written as their names. The vertical limits and defaults are not included.
        /// </summary>
        internal XElement ToXML()
        {
            var xml = new XElement(XMLName);
            xml.SetAttributeValue(XMLNames.SiteName, SiteName);
            xml.SetAttributeValue(XMLNames.Location, Location);
            xml.SetAttributeValue(XMLNames.ReportType, ReportType);
            xml.SetAttributeValue(XMLNames.RequiredThickness, RequiredThickness);
            xml.SetAttributeValue(XMLNames.ScanToScanMethod, ScanToScanMethod);
            xml.SetAttributeValue(XMLNames.VerticalStartAngle, VerticalStartAngle);
            xml.SetAttributeValue(XMLNames.VerticalStopAngle, VerticalStopAngle);
            xml.SetAttributeValue(XMLNames.HorizontalStartAngle, HorizontalStartAngle);
            xml.SetAttributeValue(XMLNames.HorizontalStopAngle, HorizontalStopAngle);
            xml.SetAttributeValue(XMLNames.Resolution, Resolution);
            xml.SetAttributeValue(XMLNames.ColourRange, ColourRange);
            xml.SetAttributeValue(XMLNames.SchedulerInterval, SchedulerInterval);
            xml.SetAttributeValue(XMLNames.SchedulerStartTime, SchedulerStartTime.ToString(s_SchedulerStartTimeFormat));
            xml.SetAttributeValue(XMLNames.MinRange, MinRange);
            xml.SetAttributeValue(XMLNames.MaxRange, MaxRange);
            xml.SetAttributeValue(XMLNames.MatrixRequired, MatrixRequired);

            return xml;
        }

        /// <summary>
        /// Inclusive check against the settable vertical limits, -165 to 165 by default, so both
        /// -165 and 165 pass.
        /// </summary>
        public bool IsVerticalAngleValid(double angle)
        {
            return angle >= MinimumVerticalAngle
                && angle <= MaximumVerticalAngle;
        }

        public bool IsVerticalStartAngleValid()
        {
            return IsVerticalAngleValid(VerticalStartAngle);
        }

        public bool IsVerticalStopAngleValid()
        {
            return IsVerticalAngleValid(VerticalStopAngle);
        }

        public bool IsHorizontalStartAngleValid()
        {
            return HorizontalStartAngle >= MinimumHorizontalAngle &&
                    HorizontalStartAngle <= MaximumHorizontalAngle;
        }

        public bool IsHorizontalStopAngleValid()
        {
            return HorizontalStopAngle >= MinimumHorizontalAngle &&
                    HorizontalStopAngle <= MaximumHorizontalAngle;
        }

        /// <summary>
        /// Also requires that start is not after stop: 30 to 150 passes, but 150 to 30 fails even
        /// though both ends lie within 0 to 180.
        /// </summary>
        public bool IsHorizontalRangeValid()
        {
            return IsHorizontalStartAngleValid() &&
                   IsHorizontalStopAngleValid() &&
                   HorizontalStartAngle <= HorizontalStopAngle;
        }

        public bool IsMinimumRangeValid()
        {
            return MinRange >= MinimumRangeLimit && MinRange <= MaximumRangeLimit;
        }

        public bool IsMaximumRangeValid()
        {
            return MaxRange >= MinimumRangeLimit && MaxRange <= MaximumRangeLimit;
        }

        /// <summary>
        /// Both ends must lie within 1.0 to 80.0 inclusive, and MinRange must not exceed MaxRange;
        /// equal values such as 5 and 5 pass.
        /// </summary>
        public bool IsRangeRangeValid()
        {
            return IsMinimumRangeValid() && IsMaximumRangeValid() && MinRange <= MaxRange;
        }

        public bool IsResolutionValid()
        {
            // Compares the double exactly against the dictionary keys.
            return ValidResolutions.Select(x => x.Key).Contains(Resolution);
        }

        /// <summary>
        /// Builds a new node through the default constructor, then overwrites each settable
        /// property. The copy therefore has its own ValidResolutions dictionary, and later changes
        /// to either node do not affect the other.
        /// </summary>
        public ShotcreteScannerNode Copy()
        {
            return new ShotcreteScannerNode
            {
                SiteName = SiteName,
                Location = Location,
                RequiredThickness = RequiredThickness,
                ReportType = ReportType,
                ScanToScanMethod = ScanToScanMethod,
                VerticalStartAngle = VerticalStartAngle,
                VerticalStopAngle = VerticalStopAngle,
                HorizontalStartAngle = HorizontalStartAngle,
                HorizontalStopAngle = HorizontalStopAngle,
                MinRange = MinRange,
                MaxRange = MaxRange,
                Resolution = Resolution,
                ColourRange = ColourRange,
                SchedulerInterval = SchedulerInterval,
                SchedulerStartTime = SchedulerStartTime,
                MatrixRequired = MatrixRequired,
                MinimumVerticalAngle = MinimumVerticalAngle,
                MaximumVerticalAngle = MaximumVerticalAngle,
                DefaultStartVerticalAngle = DefaultStartVerticalAngle,
                DefaultStopVerticalAngle = DefaultStopVerticalAngle
            };
        }
    }
}
