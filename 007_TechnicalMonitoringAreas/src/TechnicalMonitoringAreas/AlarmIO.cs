/*
 * Reads and writes a list of alarms in a binary stream as a 32-bit count followed by one entry per
 * alarm. Writing saves each alarm into the given directory and records only the resulting file
 * name. Reading takes the count and builds an F# list by calling AlarmReader once per index over
 * the same reader, so entries are consumed in stream order.
 */
using System.Collections.Generic;
using System.IO;
using PointsLib.Monitoring.Alarming;
using PointsLib;
using PointsLib.Monitoring;

namespace TechnicalMonitoringAreas {
    public static partial class AlarmIO {
        internal static Microsoft.FSharp.Collections.FSharpList<PointsLib.Monitoring.Alarming.IAlarm> readAlarmsV1(PointsLib.I3DCalibratedPointSet<PointsLib.Monitoring.IMonitorable> refPoints, string directory, System.IO.BinaryReader reader) {
            // The count is read first, so the stream must be positioned at the start of a block
            // that writeAlarms produced. ListModule.Initialize then calls AlarmReader for indices
            // 0 to count-1 in order.
            return Microsoft.FSharp.Collections.ListModule.Initialize<PointsLib.Monitoring.Alarming.IAlarm>(reader.ReadInt32(), new AlarmIO.AlarmReader(refPoints, directory, reader));
        }

        internal static void writeAlarms(System.Collections.Generic.IEnumerable<PointsLib.Monitoring.Alarming.IAlarm> alarms, string directory, System.IO.BinaryWriter writer) {
            // The sequence is enumerated twice, once here for the count and once by Iterate. It
            // must yield the same alarms both times, or the count will not match the entries.
            writer.Write(Microsoft.FSharp.Collections.SeqModule.Length<PointsLib.Monitoring.Alarming.IAlarm>(alarms));
            Microsoft.FSharp.Collections.SeqModule.Iterate<PointsLib.Monitoring.Alarming.IAlarm>(new AlarmWriter(directory, writer), alarms);
        }

        [System.Serializable]
        internal sealed partial class AlarmReader : Microsoft.FSharp.Core.FSharpFunc<int, PointsLib.Monitoring.Alarming.IAlarm> {
            public PointsLib.I3DCalibratedPointSet<PointsLib.Monitoring.IMonitorable> refPoints;
            public string directory;
            public System.IO.BinaryReader reader;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AlarmReader(PointsLib.I3DCalibratedPointSet<PointsLib.Monitoring.IMonitorable> refPoints, string directory, System.IO.BinaryReader reader) {
                this.refPoints = refPoints;
                this.directory = directory;
                this.reader = reader;
            }
        }

        [System.Serializable]
        internal sealed class AlarmWriter : Microsoft.FSharp.Core.FSharpFunc<PointsLib.Monitoring.Alarming.IAlarm, Microsoft.FSharp.Core.Unit> {
            public string directory;
            public System.IO.BinaryWriter writer;
            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal AlarmWriter(string directory, System.IO.BinaryWriter writer) {
                this.directory = directory;
                this.writer = writer;
            }
            public override Microsoft.FSharp.Core.Unit Invoke(PointsLib.Monitoring.Alarming.IAlarm alm) {
                string filename = alm.Save(directory);
                // Only the file name part of the saved path is written, with its directory
                // stripped.
                writer.Write(System.IO.Path.GetFileName(filename));

                return null;
            }
        }
    }
}
