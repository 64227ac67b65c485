/*
 * Defines option sets for user settings. Enums marked with ResourceLocation give each member a
 * TranslatableDescription key, looked up in the UI strings resource. Some members also carry a
 * plain Description: for PointSizes it holds a numeric size as text, and for ReportTypes a
 * readable name.
 */
using System.ComponentModel;
using Utilities.Attributes;

namespace Shotcrete.Settings
{
    /// <summary>
    /// This enum carries no resource or description attributes, unlike the others here.
    /// </summary>
    public enum DataFilterMode
    {
        None,
        ByDate,
        ByMostRecent
    }

    [ResourceLocation("Shotcrete.Localisation.UIStrings")]
    public enum PointSizes
    {
        /// <summary>
        /// The Description holds the size as text, so a consumer must parse it: Small is 0.5 and
        /// Large is 1.5.
        /// </summary>
        [TranslatableDescription("SMALL")]
        [Description("0.5")]
        Small = 0,

        [TranslatableDescription("LARGE")]
        [Description("1.5")]
        Large
    }


    [ResourceLocation("Shotcrete.Localisation.UIStrings")]
    public enum ScanEnvironmentTypes
    {

        [TranslatableDescription("HEADWALL")]
        ClosedTunnel,

        [TranslatableDescription("NO_HEADWALL")]
        OpenTunnel
    }

    [ResourceLocation("Shotcrete.Localisation.UIStrings")]
    public enum ICPAlignmentTypeOptions
    {
        [TranslatableDescription("OPTIMISED")]
        Optimised = 0,

        [TranslatableDescription("UNOPTIMISED")]
        Unoptimised
    }

    [ResourceLocation("Shotcrete.Localisation.UIStrings")]
    public enum DownSamplingOptions
    {
        [TranslatableDescription("YES")]
        Yes,

        [TranslatableDescription("NO")]
        No
    }


    [ResourceLocation("Shotcrete.Localisation.UIStrings")]
    public enum ReportTypes
    {
        /// <summary>
        /// Explicit values 0 to 2 fix each member's number, so reordering the members does not
        /// renumber them.
        /// </summary>
        [TranslatableDescription("TUNNEL")]
        [Description("Tunnel")]
        TunnelReport = 0,

        [TranslatableDescription("WALL")]
        [Description("Wall")]
        WallReport = 1,

        [TranslatableDescription("NO_AUTO_CROP")]
        [Description("No auto crop")]
        NoCrop = 2
    }

    [ResourceLocation("Shotcrete.Localisation.UIStrings")]
    public enum DataStorageMethods
    {
        [TranslatableDescription("UNDEFINED")]
        Undefined,

        [TranslatableDescription("AUTOMATICALLY_SELECT")]
        Automatic,

        [TranslatableDescription("MANUALLY_SELECT")]
        Manual
    }
}
