/*
 * Builds the list of drives offered for selection. It asks WMI for USB disk drives and follows
 * each one to its partitions and then to their logical disks, collecting root names such as "E:\".
 * Those names are matched against DriveInfo.GetDrives, and when no USB volume is found every fixed
 * drive is returned instead. GetDrivesForDisplay labels each drive with localized free-space text
 * built by GetBytesReadable, and the remaining helpers answer free-space questions for a given
 * path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using Shotcrete_Acquisition.Localisation;
using Shotcrete_Acquisition.ViewModels;
namespace Shotcrete_Acquisition.Service
{
    class DriveInfoService
    {
        private const long s_NumberOfBytesInMB = 1048576;

        public static IEnumerable<DriveSelectionViewModel> GetDrivesForDisplay()
        {
            return GetUsbDevices()
                .Select(drive => new DriveSelectionViewModel
                {
                    Drive = drive,
                    DisplayName = string.Format(UIStrings.SPACE_FREE, drive.Name, GetBytesReadable(drive.AvailableFreeSpace))
                })
                .ToList();
        }

        public static IEnumerable<DriveInfo> GetUsbDevices()
        {
            // Each logical disk name gets a trailing backslash so it has the same form as
            // DriveInfo.RootDirectory.Name, which the Contains check compares against. The
            // SelectMany chain is deferred, so Count and each Contains call walk the partition and
            // logical-disk relations again.
            var usbDrivesLetters = new ManagementObjectSearcher("select * from Win32_DiskDrive WHERE InterfaceType='USB'").Get()
                .Cast<ManagementObject>()
                .SelectMany(drive => drive.GetRelated("Win32_DiskPartition")
                    .Cast<ManagementObject>(), (drive, o) => new { drive, o })
                .SelectMany(c => c.o.GetRelated("Win32_LogicalDisk")
                    .Cast<ManagementObject>(), (c, i) => string.Format("{0}\\", i["Name"]));

            if (usbDrivesLetters.Count() <= 0)
            {
                // This is the fallback when no USB volume exists: fixed drives in reverse name
                // order, so D:\ is listed before C:\.
                return DriveInfo.GetDrives().Where(c => c.DriveType == DriveType.Fixed).OrderByDescending(d => d.Name);
            }
            else
            {
                return DriveInfo.GetDrives().Where(drive => usbDrivesLetters.Contains(drive.RootDirectory.Name));
            }
        }

        public static bool IsAvailableFreeDriveSpaceBelow(string path, long megaBytes)
        {
            // The limit is converted to bytes before comparing, so 500 gives 524,288,000 bytes,
            // and a drive with exactly that much free space is not below it.
            return GetAvailableFreeDriveSpace(path) < megaBytes * s_NumberOfBytesInMB;
        }

        public static long GetAvailableFreeDriveSpace(string path)
        {
            return new DriveInfo(path).AvailableFreeSpace;
        }

        public static string GetBytesReadable(long i)
        {
            // Get absolute value
            long absolute_i = (i < 0 ? -i : i);
            // Determine the suffix and readable value
            string suffix;
            double readable;
            // Each shift keeps 10 extra bits so the division by 1024 below leaves a fraction. For
            // example, 1,572,864 bytes passes the megabyte test, shifts to 1536 and divides to
            // 1.5, giving "1.5 MB". The sign comes from i, so negative input keeps its minus.
            if (absolute_i >= 0x1000000000000000) // Exabyte
            {
                suffix = "EB";
                readable = (i >> 50);
            }
            else if (absolute_i >= 0x4000000000000) // Petabyte
            {
                suffix = "PB";
                readable = (i >> 40);
            }
            else if (absolute_i >= 0x10000000000) // Terabyte
            {
                suffix = "TB";
                readable = (i >> 30);
            }
            else if (absolute_i >= 0x40000000) // Gigabyte
            {
                suffix = "GB";
                readable = (i >> 20);
            }
            else if (absolute_i >= 0x100000) // Megabyte
            {
                suffix = "MB";
                readable = (i >> 10);
            }
            else if (absolute_i >= 0x400) // Kilobyte
            {
                suffix = "KB";
                readable = i;
            }
            else
            {
                return i.ToString("0 B"); // Byte
            }
            // Divide by 1024 to get fractional value
            readable = (readable / 1024);
            return readable.ToString("0.### ") + suffix;
        }

    }
}
