using PointsLib;

using System;
using ScannerControl.Localisation;

namespace ScannerControl
{
    public static class LaserScannerExtensions
    {
        public static I3DPointSet<ILaserPoint> AcquireScan(this ILaserScanner scanner, ILaserScannable scannable)
        {
            if (scanner == null) throw new ArgumentNullException("scanner");
            if (scannable == null) throw new ArgumentNullException("scannable");
            // The field of view and range are read only after the scannable reports it is
            // scannable. This overload throws without a message.
            if (!scannable.IsScannable) throw new InvalidOperationException();

            return scanner.AcquireScan(scannable.ScanFieldOfView, scannable.ScanRange);
        }

        /// <summary>
        /// Acquires a scan and uses the provided directory to store files.
        /// </summary>
        /// <param name="scanner">scanner instance on which to work</param>
        /// <param name="scannable">the scannable being scanned, should not be null and should represent as valid a scan</param>
        /// <param name="directory">the location to save items in, should not be null</param>
        public static LaserScanMetadata AcquireScanToFileIn(this ILaserScanner scanner, ILaserScannable scannable, string directory)
        {
            if (scanner == null) throw new ArgumentNullException("scanner");
            if (scannable == null) throw new ArgumentNullException("scannable");
            if (directory == null) throw new ArgumentNullException("directory");
            // Null checks run before the scannable check, so a null directory fails first.
            if (!scannable.IsScannable) throw new InvalidOperationException(ErrorStrings.SCAN_PARAMS_NOT_CONFIGURED);

            // Uses the directory overload of AcquireScan, which returns metadata rather than a
            // point set.
            return scanner.AcquireScan(directory, scannable.ScanFieldOfView, scannable.ScanRange);
        }
    }
}
