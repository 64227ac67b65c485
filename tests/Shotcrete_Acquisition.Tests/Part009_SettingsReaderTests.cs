using System.Globalization;
using System.Xml;
using System.Xml.Linq;
using MotorControl;
using UtilitiesLib.Extensions;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part009
{
    public class SettingsReaderTests
    {
        [Fact]
        public void AttributesAreReadInvariantlyAndMissingOrBadOnesKeepTheDefault()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                var xml = XElement.Parse("<Scanner Resolution=\"0.25\" Interval=\"x\" Site=\"Tunnel A\" Motor=\"MclennanJVL\" />");

                var resolution = 1.0;
                Assert.True(xml.TryGetAttributeAs("Resolution", double.Parse, ref resolution));
                Assert.Equal(0.25, resolution);
                Assert.Equal(0.25, xml.GetAttributeAs("Resolution", x => double.Parse(x)));

                var interval = 7;
                Assert.False(xml.TryGetAttributeAs("Interval", int.Parse, ref interval));
                Assert.False(xml.TryGetAttributeAs("Missing", int.Parse, ref interval));
                Assert.Equal(7, interval);

                var site = "none";
                Assert.True(xml.TryGetAttributeAsString("Site", ref site));
                Assert.Equal("Tunnel A", site);

                // Old motor names in saved settings map to the current members (EnumMap of 002).
                var motor = MotorTypes.Undefined;
                Assert.True(xml.TryGetAttributeAsEnum("Motor", ref motor));
                Assert.Equal(MotorTypes.Version2OrHigher, motor);
                Assert.False(xml.TryGetAttributeAsEnum("Site", ref motor));
                Assert.Equal(MotorTypes.Version2OrHigher, motor);

                Assert.Throws<XmlException>(() => xml.GetAttributeAs("Missing", double.Parse));
                Assert.Throws<XmlException>(() => xml.GetAttributeAsEnum<MotorTypes>("Site"));
                Assert.Equal(CultureInfo.GetCultureInfo("de-DE"), CultureInfo.CurrentCulture);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
