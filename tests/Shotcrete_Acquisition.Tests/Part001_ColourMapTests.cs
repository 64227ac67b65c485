using System.Drawing;
using PointsLib.ColourMaps;
using PointsLib.Monitoring.Colour;
using PointsLib.Rendering;
using UserInterfaceLibrary.ColourMaps;
using UserInterfaceLibrary.ColourMaps.Controls;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part001
{
    // The colour-map selectors (SelectColourMapViewModel, SelectConfigurableColourMapViewModel) show their map in a WPF
    // ColourMapRendererView, so they cannot be made here; these are the calls they make on the maps they produce, in
    // their order, in metres (the user's millimetres / 1000).
    public class ColourMapTests
    {
        private static void Same(Color expected, Color actual) => Assert.Equal(expected.ToArgb(), actual.ToArgb());

        [Fact]
        public void ColourMaps_ByTypePresetCustomRangeAndNeutralZone_GiveTheRightColours()
        {
            // Configurable selector, type Strain, range 0 to 100 mm, neutral zone ±5 mm (RefreshColourMap).
            ColourMap strain = ColourMapFactory.CreateColourMap(ColourMapTypes.Strain);
            Assert.Equal(CustomColourMapTypes.MIN_MAX_RANGE, strain.AllowedCustomRangeType);
            strain.ChangeLimits(0, 0.1);
            strain.SetNeutralZone(0.005);
            Same(ColourMap.NeutralColour, strain.GetColor(0.004));
            Same(ColourMap.NeutralColour, strain.GetColor(-0.004));
            Same(Color.Yellow, strain.GetColor(0.025));
            Same(Color.Lime, strain.GetColor(0.05));
            Same(Color.Blue, strain.GetColor(0.1));
            Same(Color.Red, strain.GetColor(-0.02));
            Same(Color.Blue, strain.GetColor(0.3));

            // Type shotcrete thickness, target 50 mm (the range is twice it), neutral zone < 5 mm.
            ColourMap thickness = ColourMapFactory.CreateColourMapWithExistingProperties(ColourMapTypes.ShotcreteThicknessColourMap, strain);
            Assert.Equal(CustomColourMapTypes.SINGLE_VALUE_RANGE, thickness.AllowedCustomRangeType);
            Assert.Equal((0.0, 0.1, 0.005, 0.05), (thickness.Minimum, thickness.Maximum, thickness.NeutralZone, thickness.NominalRange));
            double[] steps = ((ColourMapShotcreteThickness)thickness).Steps;
            Assert.Equal(new[] { 0, 0.05, 0.075, 0.1 }, steps.Select(step => Math.Round(step, 12)));
            Same(ColourMap.NeutralColour, thickness.GetColor(0.004));
            Same(Color.Red, thickness.GetColor(0.005));
            Same(Color.FromArgb(0, 200, 0), thickness.GetColor(0.06));
            Same(Color.LightSkyBlue, thickness.GetColor(steps[2]));
            Same(Color.Blue, thickness.GetColor(0.12));

            // Simple selector: the gradient map's presets (in mm), a preset chosen, then a custom single value.
            var gradients = new ColourMapGradients();
            Assert.Equal(new[] { "10", "25", "50", "100", "200" }, gradients.Presets.Select(p => (p * 1000).ToString()));
            gradients.ChangeRange(100 / 1000.0);
            Assert.True(gradients.IsAPreset());
            Assert.Equal((-0.1, 0.1), (gradients.Minimum, gradients.Maximum));
            gradients.ChangeRange(30 / 1000.0);
            Assert.False(gradients.IsAPreset());
            Same(Color.Red, gradients.GetColor(-0.03));
            Same(Color.Cyan, gradients.GetColor(0.015));
            gradients.SetNeutralZone(0); // "no neutral zone": 0 takes the map's colour, not grey
            Same(Color.Lime, gradients.GetColor(0));

            // Custom minimum and maximum on the dynamic gradients.
            var dynamic = new ColourMapDynamicGradients();
            dynamic.ChangeLimits(-0.02, 0.06);
            Assert.Equal(0.04, dynamic.NominalRange, 12);
            Same(Color.Lime, dynamic.GetColor(0.02));
            Same(Color.FromArgb(128, 128, 128), new ColourMapGreyScale(0, 255).GetColor(127.5));

            // The legend the selectors show: the colours from the maximum down, labelled in mm.
            var legend = new ColourMapRendererViewModel(strain).Legend;
            Assert.Equal(new KeyValuePair<string, string>("100", "#0000FF"), legend.First());
            Assert.Equal(new KeyValuePair<string, string>("0", "#C0C0C0"), legend.Last());

            // The configurable selector's ranges: the defaults, and a map's range found among them by value.
            List<ColourMapRange> defaults = ColourMapRange.GetDefaults();
            Assert.Equal(new[] { 0.05, 0.1, 0.15, 0.2, 0.3 }, defaults.Select(r => r.Maximum));
            Assert.Same(defaults[1], defaults.FirstOrDefault(r => r.Equals(new ColourMapRange(strain.Minimum, strain.Maximum, strain.NeutralZone, true))));
        }
    }
}
