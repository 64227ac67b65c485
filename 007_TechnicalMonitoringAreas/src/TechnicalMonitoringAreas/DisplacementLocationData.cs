/*
 * Writes a map from timestamps to displacement file paths as a 32-bit count followed by each
 * entry's timestamp, as a 64-bit binary DateTime, and its bare file name. FileLocationReader is a
 * function from an index to a timestamp and name pair over a shared reader, for the matching read
 * side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PointsLib;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Technical;

namespace TechnicalMonitoringAreas {
    internal static partial class DisplacementLocationData {

        internal static void writeDisplacementFileLocations(
            IDictionary<DateTime, string> fileMap, 
            System.IO.BinaryWriter writer) {
            writer.Write(fileMap.Count);
            // Iterate writes exactly one entry per pair, so the entries agree with the count
            // written above as long as the dictionary is not changed in between.
            SeqModule.Iterate<KeyValuePair<DateTime, string>>(new FileLocationWriter(writer), fileMap);
        }

        [Serializable]
        internal sealed partial class FileLocationReader : FSharpFunc<int, Tuple<DateTime, string>> {
            public System.IO.BinaryReader reader;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal FileLocationReader(System.IO.BinaryReader reader) {
                this.reader = reader;
            }
        }

        [Serializable]
        internal sealed class FileLocationWriter : FSharpFunc<KeyValuePair<DateTime, string>, Microsoft.FSharp.Core.Unit> {
            public System.IO.BinaryWriter writer;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal FileLocationWriter(System.IO.BinaryWriter writer) {
                this.writer = writer;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(KeyValuePair<DateTime, string> dtf) {
                var key = dtf.Key;
                // ToBinary keeps the DateTime Kind as well as the ticks, so DateTime.FromBinary
                // can restore the same value.
                writer.Write(key.ToBinary());
                // write the filename only
                writer.Write(System.IO.Path.GetFileName(dtf.Value));
                return null;
            }
        }
    }
}
