using System.Drawing;
using System.Linq;
using PointsLib.ColourMaps;
using PointsLib.Rendering;

namespace PointsLib.Monitoring.Colour
{
    /// <summary>
    /// Displacements from red (the minimum, a loss) through yellow, green (none), cyan to blue (the maximum, a gain),
    /// symmetric about zero; values within the neutral zone of zero are neutral.
    /// </summary>
    public class ColourMapGradients : ColourMap, IGradientColourMap
    {
        private static readonly double[] s_Presets = { 0.01, 0.025, 0.05, 0.1, 0.2 };
        private const double s_DefaultRange = 0.05;

        public ColourMapGradients()
            : this(s_DefaultRange)
        {
        }

        public ColourMapGradients(double range)
            : this(ColourMapTypes.Gradient, CustomColourMapTypes.SINGLE_VALUE_RANGE, range)
        {
        }

        protected ColourMapGradients(ColourMapTypes type, CustomColourMapTypes allowedCustomRangeType, double range)
            : base(type, allowedCustomRangeType, s_Presets, range)
        {
        }

        public override Color GetColor(double value)
        {
            if (NeutralZone > 0 && System.Math.Abs(value) <= NeutralZone)
            {
                return NeutralColour;
            }
            return Ramp(Fraction(value, Minimum, Maximum), Color.Red, Color.Yellow, Color.Lime, Color.Cyan, Color.Blue);
        }
    }

    /// <summary>
    /// The gradient of <see cref="ColourMapGradients"/> between any minimum and maximum (the strain map).
    /// </summary>
    public class ColourMapDynamicGradients : ColourMapGradients
    {
        public ColourMapDynamicGradients()
            : base(ColourMapTypes.Strain, CustomColourMapTypes.MIN_MAX_RANGE, 0.05)
        {
        }
    }

    /// <summary>
    /// Shotcrete thickness against a target (the nominal range; the map runs from 0 to twice it): below the target red
    /// (to orange near it), from the target green, above the step half way to the maximum light to dark blue; values
    /// within the neutral zone above the minimum (too thin to be shotcrete) are neutral.
    /// </summary>
    public class ColourMapShotcreteThickness : ColourMap
    {
        private static readonly double[] s_Presets = { 0.025, 0.05, 0.075, 0.1, 0.15 };
        private const double s_DefaultTarget = 0.05;
        private static readonly Color s_Green = Color.FromArgb(0, 200, 0);

        public ColourMapShotcreteThickness()
            : base(ColourMapTypes.ShotcreteThicknessColourMap, CustomColourMapTypes.SINGLE_VALUE_RANGE, s_Presets, s_DefaultTarget)
        {
        }

        /// <summary>
        /// The band limits: the minimum, the target, the start of the thick band and the maximum.
        /// </summary>
        public double[] Steps
        {
            get
            {
                double target = (Minimum + Maximum) / 2;
                return new[] { Minimum, target, (target + Maximum) / 2, Maximum };
            }
        }

        public override Color GetColor(double value)
        {
            double[] steps = Steps;
            if (value < Minimum + NeutralZone)
            {
                return NeutralColour;
            }
            if (value < steps[1])
            {
                return Ramp(Fraction(value, Minimum + NeutralZone, steps[1]), Color.Red, Color.Orange);
            }
            if (value < steps[2])
            {
                return s_Green;
            }
            return Ramp(Fraction(value, steps[2], steps[3]), Color.LightSkyBlue, Color.Blue);
        }

        protected override double MinimumForRange(double range) => 0;

        protected override double MaximumForRange(double range) => 2 * range;
    }

    /// <summary>
    /// The shotcrete-thickness map as the scanner settings know it (blocks of colour centred on the target thickness),
    /// with its default target and presets in millimetres.
    /// </summary>
    public class ColourMapBlockedTargetCentered : ColourMapShotcreteThickness
    {
        public static double DefaultMM => new ColourMapShotcreteThickness().NominalRange * 1000;

        public static bool IsAPreset(double millimetres)
        {
            return new ColourMapShotcreteThickness().Presets.Any(p => System.Math.Abs(p * 1000 - millimetres) < 1e-6);
        }
    }

    /// <summary>
    /// Thickness from the minimum (0 for a nominal range) to the maximum, in the summer colours (green to yellow) and
    /// then the cool ones (cyan to magenta); values within the neutral zone above the minimum are neutral. Its presets
    /// are the ranges the colour-map selectors offer by default (0 to 50, 100, 150, 200 and 300 mm).
    /// </summary>
    public class ColourMapSummerCool : ColourMap
    {
        private static readonly double[] s_Presets = { 0.05, 0.1, 0.15, 0.2, 0.3 };
        private static readonly Color[] s_Stops = { Color.FromArgb(0, 128, 102), Color.FromArgb(255, 255, 102), Color.Cyan, Color.Magenta };

        public ColourMapSummerCool()
            : base(ColourMapTypes.summerCool, CustomColourMapTypes.MIN_MAX_RANGE, s_Presets, 0.2)
        {
        }

        public override Color GetColor(double value)
        {
            if (value < Minimum + NeutralZone)
            {
                return NeutralColour;
            }
            return Ramp(Fraction(value, Minimum + NeutralZone, Maximum), s_Stops);
        }

        protected override double MinimumForRange(double range) => 0;
    }

    /// <summary>
    /// Black at the minimum to white at the maximum (e.g. intensities).
    /// </summary>
    public class ColourMapGreyScale : ColourMap
    {
        public ColourMapGreyScale(double minimum, double maximum)
            : base(ColourMapTypes.grey, CustomColourMapTypes.MIN_MAX_RANGE, new double[0], 1)
        {
            ChangeLimits(minimum, maximum);
        }

        public override Color GetColor(double value)
        {
            return Ramp(Fraction(value, Minimum, Maximum), Color.Black, Color.White);
        }
    }
}
