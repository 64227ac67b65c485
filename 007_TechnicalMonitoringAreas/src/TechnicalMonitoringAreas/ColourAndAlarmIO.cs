/*
 * Reads an optional colour map: a boolean presence flag, then a name string and minimum and
 * maximum scale doubles handed to createColourMap. A false flag returns null, which is F# None.
 */
using PointsLib.Monitoring.Alarming;
using System.IO;
using PointsLib.Monitoring;
using Microsoft.FSharp.Core;

namespace TechnicalMonitoringAreas {
    public static partial class ColourMapIO {

        internal static FSharpOption<T> readColourMapV1<T>(System.IO.BinaryReader reader) where T : class {
            if (reader.ReadBoolean()) {
                string colourName = reader.ReadString();
                double minScale = reader.ReadDouble();
                double maxScale = reader.ReadDouble();
                var colourMap = createColourMap(colourName, minScale, maxScale) as T;
                return FSharpOption<T>.Some(colourMap);
            }
            return null;
        }
    }
}
