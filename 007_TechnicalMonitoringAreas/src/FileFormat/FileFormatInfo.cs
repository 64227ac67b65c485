/*
 * Holds the current file format version, 1.1, and a shared mutable integer of flags.
 */
using System;

namespace FileFormat {
    internal static class FileFormatInfo {
        internal static readonly TechnicalMonitoringAreas.SiteMonitorIO.FileVersion CurrentVersion = new TechnicalMonitoringAreas.SiteMonitorIO.FileVersion(1, 1);
        internal static int Flags;
    }
}
