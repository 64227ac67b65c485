using System;
using System.IO;
using System.Linq;
using MathsLib;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PointsLib.Acquisition;
using PointsLib.ColourMaps;
using PointsLib.Monitoring.Alarming;
using PointsLib.Monitoring.Colour;
using PointsLib.Rendering;

namespace TechnicalMonitoringAreas
{
    public static partial class FieldOfViewIO
    {
        internal static ScanFieldOfViewInfo readFieldOfView(BinaryReader reader)
        {
            if (!reader.ReadBoolean())
            {
                return ScanFieldOfViewInfo.NonScannable;
            }
            Angle startVertical = new Angle(reader.ReadDouble());
            Angle endVertical = new Angle(reader.ReadDouble());
            double verticalIncrement = reader.ReadDouble();
            Angle startHorizontal = new Angle(reader.ReadDouble());
            Angle endHorizontal = new Angle(reader.ReadDouble());
            double horizontalIncrement = reader.ReadDouble();
            ScanFieldOfView fov = new ScanFieldOfView(startVertical, endVertical, verticalIncrement, startHorizontal, endHorizontal, horizontalIncrement);
            return ScanFieldOfViewInfo.NewScannable(fov, reader.ReadDouble());
        }
    }

    /// <summary>
    /// A colour map is written as its kind's name and its range (minimum, maximum). The kinds are listed here: another
    /// kind of IColourMap plugs in with a line in the list (its name, its range, and how it is made from its name and
    /// range); a kind may take several names, e.g. one for each of its presets.
    /// </summary>
    public static partial class ColourMapIO
    {
        private static readonly ColourMapKind[] kinds =
        {
            ColourMapKind.Of<ColourMapPPL>(map => "PPL", map => map.Minimum, map => map.Maximum, (name, minimum, maximum) => name == "PPL" ? new ColourMapPPL(minimum, maximum) : null),
            ColourMapKind.Of<ColourMap>(map => map.Type.ToString(), map => map.Minimum, map => map.Maximum, CreateColourMap),
        };

        internal static void writeColourMap(FSharpOption<IColourMap> colourMap, BinaryWriter writer)
        {
            writer.Write(colourMap != null);
            if (colourMap != null)
            {
                ColourMapKind kind = kinds.FirstOrDefault(k => k.MapType.IsInstanceOfType(colourMap.Value));
                if (kind == null)
                {
                    throw new NotSupportedException("A colour map of type " + colourMap.Value.GetType().FullName + " cannot be stored: its kind is not listed in ColourMapIO.");
                }
                writer.Write(kind.Name(colourMap.Value));
                writer.Write(kind.Minimum(colourMap.Value));
                writer.Write(kind.Maximum(colourMap.Value));
            }
        }

        internal static IColourMap createColourMap(string name, double minimum, double maximum)
        {
            IColourMap colourMap = kinds.Select(k => k.Create(name, minimum, maximum)).FirstOrDefault(map => map != null);
            if (colourMap == null)
            {
                throw new InvalidDataException("Unknown colour map " + name);
            }
            return colourMap;
        }

        /// <summary>
        /// A map of PointsLib's colour-map kinds (the name is its ColourMapTypes member) with the range; null for another name.
        /// </summary>
        private static IColourMap CreateColourMap(string name, double minimum, double maximum)
        {
            if (!Enum.TryParse(name, out ColourMapTypes type) || !Enum.IsDefined(type))
            {
                return null;
            }
            ColourMap colourMap = ColourMapFactory.CreateColourMap(type);
            colourMap.ChangeLimits(minimum, maximum);
            return colourMap;
        }

        private sealed class ColourMapKind
        {
            internal Type MapType;
            internal Func<IColourMap, string> Name;
            internal Func<IColourMap, double> Minimum;
            internal Func<IColourMap, double> Maximum;
            internal Func<string, double, double, IColourMap> Create;

            /// <param name="create">The map of the name and range, or null when the name is not one of the kind's.</param>
            internal static ColourMapKind Of<TMap>(Func<TMap, string> name, Func<TMap, double> minimum, Func<TMap, double> maximum, Func<string, double, double, IColourMap> create) where TMap : IColourMap
            {
                return new ColourMapKind
                {
                    MapType = typeof(TMap),
                    Name = map => name((TMap)map),
                    Minimum = map => minimum((TMap)map),
                    Maximum = map => maximum((TMap)map),
                    Create = create,
                };
            }
        }
    }

    internal static partial class DisplacementLocationData
    {
        internal static FSharpMap<DateTime, string> readDisplacementFileLocations(BinaryReader reader)
        {
            return MapModule.OfList(ListModule.Initialize(reader.ReadInt32(), new FileLocationReader(reader)));
        }

        internal sealed partial class FileLocationReader
        {
            public override Tuple<DateTime, string> Invoke(int index)
            {
                DateTime time = DateTime.FromBinary(reader.ReadInt64());
                return new Tuple<DateTime, string>(time, reader.ReadString());
            }
        }
    }

    public static partial class AlarmIO
    {
        internal sealed partial class AlarmReader
        {
            public override IAlarm Invoke(int index)
            {
                return DisplacementAlarm.Load(Path.Combine(directory, reader.ReadString()));
            }
        }
    }
}
