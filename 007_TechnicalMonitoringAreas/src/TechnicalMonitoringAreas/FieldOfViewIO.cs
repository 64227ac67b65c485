/*
 * Writes a scan field of view as a boolean flag: false for a non-scannable view, with nothing
 * after it, or true followed by seven numeric values.
 */
using System.IO;
using MathsLib;
using PointsLib;
using PointsLib.Acquisition;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Technical;

namespace TechnicalMonitoringAreas {
    public static partial class FieldOfViewIO {
        internal static void writeFieldOfView(ScanFieldOfViewInfo fovi, System.IO.BinaryWriter writer) {
            if (fovi is ScanFieldOfViewInfo._NonScannable) {
                writer.Write(false);
                return;
            }
            var scannable = (ScanFieldOfViewInfo.Scannable)fovi;
            var targetRangeDistance = scannable.item2;
            var fov = scannable.item1;
            writer.Write(true);
            // The order is fixed: vertical start, end and increment, then horizontal start, end
            // and increment, then the target range distance from item2. The start and end angles
            // are written in radians.
            writer.Write(fov.StartVertical.InRadians);
            writer.Write(fov.EndVertical.InRadians);
            writer.Write(fov.VerticalIncrement);
            writer.Write(fov.StartHorizontal.InRadians);
            writer.Write(fov.EndHorizontal.InRadians);
            writer.Write(fov.HorizontalIncrement);
            writer.Write(targetRangeDistance);
        }
    }
}
