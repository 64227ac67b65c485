using System;
using System.ComponentModel;
using PointsLib.Monitoring.Colour;
using PointsLib.Rendering;

namespace PointsLib.ColourMaps
{
    /// <summary>
    /// The kinds of colour map (saved in settings by their number: new kinds go at the end).
    /// </summary>
    public enum ColourMapTypes
    {
        [Description("Gradient")] Gradient,
        [Description("Banded")] Banded,
        [Description("Manual")] Manual,
        [Description("Strain")] Strain,
        [Description("Shotcrete thickness")] ShotcreteThicknessColourMap,
        [Description("Shotcrete thickness (maximum)")] ShotcreteThicknessColourMapMax,
        [Description("Grey")] grey,
        [Description("Summer-cool")] summerCool,
        [Description("Solid")] Solid,
        [Description("Linear Z")] LinearZ,
        [Description("Linear intensity")] LinearIntensity,
    }

    /// <summary>
    /// How a colour map's custom range is given: by its minimum and maximum, or by one value (its nominal range).
    /// </summary>
    public enum CustomColourMapTypes { MIN_MAX_RANGE, SINGLE_VALUE_RANGE }

    public static class ColourMapFactory
    {
        /// <summary>
        /// A colour map of the type, with its default range.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">A type with no colour map.</exception>
        public static ColourMap CreateColourMap(ColourMapTypes type)
        {
            switch (type)
            {
                case ColourMapTypes.Gradient:
                    return new ColourMapGradients();
                case ColourMapTypes.Strain:
                    return new ColourMapDynamicGradients();
                case ColourMapTypes.ShotcreteThicknessColourMap:
                    return new ColourMapShotcreteThickness();
                case ColourMapTypes.summerCool:
                    return new ColourMapSummerCool();
                case ColourMapTypes.grey:
                    return new ColourMapGreyScale(0, 255);
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, "There is no colour map of this type.");
            }
        }

        /// <summary>
        /// A colour map of the type with the limits and neutral zone of another.
        /// </summary>
        public static ColourMap CreateColourMapWithExistingProperties(ColourMapTypes type, ColourMap existing)
        {
            ColourMap colourMap = CreateColourMap(type);
            colourMap.ChangeLimits(existing.Minimum, existing.Maximum);
            colourMap.SetNeutralZone(existing.NeutralZone);
            return colourMap;
        }
    }
}
