/*
 * Describes where licence files and host ID files live for two licence formats, how each format
 * builds a host ID from machine hardware, and what application details the licence handlers read.
 * A format object resolves its top-level folder in the base constructor: it uses the fixed folder
 * if one is given, otherwise the format's default. The derived constructor then places the UUID
 * file under that folder. Host IDs join a UUID from the caller with the processor, motherboard and
 * system UUID values read through WMI.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Management;
using System.Security.Cryptography;
using System.Text;

using FlxDotNetClient;

namespace GarviTor.Licensing.Utilities
{
    #region Licence Version Options
    public abstract class LicenceVersionInformation
    {
        public abstract LicenceFormatVersion FormatVersion { get; }
        public abstract string DefaultTopLevelLicenceFolder { get; }

        public string TopLevelLicenceFolder { get; private set; }
        public abstract string LicenceFolderPath { get; }
        public string UuidFilePath { get; set; }

        /// <summary>
        /// This reads the overridden DefaultTopLevelLicenceFolder before the derived constructor
        /// body runs. That works because both overrides build paths only from the environment, not
        /// from derived fields. A null or empty argument selects the default.
        /// </summary>
        public LicenceVersionInformation(string fixedLicenceFolder)
        {
            if (string.IsNullOrEmpty(fixedLicenceFolder))
            {
                TopLevelLicenceFolder = DefaultTopLevelLicenceFolder;
            }
            else
            {
                TopLevelLicenceFolder = fixedLicenceFolder;
            }
        }


        public abstract string GetFullHostID(string uuid);


        protected static string GetProcessorID()
        {
            return GetSystemHardwareInfo("ProcessorId", "Win32_processor");
        }

        protected static string GetSystemUuid()
        {
            return GetSystemHardwareInfo("UUID", "Win32_ComputerSystemProduct");
        }

        protected static string GetMotherboardSerialNumber()
        {
            return GetSystemHardwareInfo("SerialNumber", "Win32_BaseBoard");
        }

        /// <summary>
        /// Takes the requested property from the first object the WMI query returns. No results, a
        /// null property value or any thrown exception all yield an empty string, so a host ID can
        /// still be built when a query fails.
        /// </summary>
        private static string GetSystemHardwareInfo(string property, string table)
        {
            try
            {
                ManagementObjectSearcher myProcessorObject = new ManagementObjectSearcher(@"Select " + property + " From " + table);
                ManagementObjectCollection myCollectionObject = myProcessorObject.Get();
                string vReturn = string.Empty;
                foreach (ManagementObject obj in myCollectionObject)
                {
                    vReturn = obj[property].ToString();
                    break;
                }
                return vReturn;
            }
            catch
            {
                return "";
            }
        }
    }

    public class V1LicenceInformation : LicenceVersionInformation
    {
        public override LicenceFormatVersion FormatVersion => LicenceFormatVersion.v1;
        public override string DefaultTopLevelLicenceFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "garvitor-data", "config");
            }
        }

        public override string LicenceFolderPath
        {
            get
            {
                return TopLevelLicenceFolder;
            }
        }

        // Note the difference in the licence folder between the V1/V2 licences
        public V1LicenceInformation(string fixedLicenceFolder) 
            : base(fixedLicenceFolder)
        {
            // The path derives from TopLevelLicenceFolder, so a fixed folder moves the UUID file
            // with it: fixed folder X gives X\host_id.txt.
            UuidFilePath = Path.Combine(TopLevelLicenceFolder, "host_id.txt");
        }

        /// <summary>
        /// The result is the hardware ID, an underscore, then the UUID; V2 puts the UUID first with
        /// no separator.
        /// </summary>
        public override string GetFullHostID(string uuid)
        {
            return GetHardwareID() + "_" + uuid;
        }

        /// <summary>
        /// Slashes become hyphens in the joined string. The order here differs from the V2 hash
        /// input, which puts the system UUID before the motherboard serial.
        /// </summary>
        private static string GetHardwareID()
        {
            // CPU ID + Mother Board Serial Number + System UUID
            return (GetProcessorID() + GetMotherboardSerialNumber() + GetSystemUuid()).Replace('/', '-');
        }
    }

    public class V2LicenceInformation : LicenceVersionInformation
    {
        public override LicenceFormatVersion FormatVersion => LicenceFormatVersion.v2;
        public override string DefaultTopLevelLicenceFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GarviTor Licensing");
            }
        }

        /// <summary>
        /// Licence files sit one level below the top folder: top folder X gives X\Licences, whereas
        /// in V1 they are the same folder.
        /// </summary>
        public override string LicenceFolderPath
        {
            get
            {
                return Path.Combine(TopLevelLicenceFolder, "Licences");
            }
        }

        public V2LicenceInformation(string fixedLicenceFolder) 
            : base(fixedLicenceFolder)
        {
            UuidFilePath = Path.Combine(TopLevelLicenceFolder, @"FLXUUID", "HostID.txt");
        }

        public override string GetFullHostID(string uuid)
        {
            return uuid + GetHashedHardwareID();
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of processor ID, system UUID and motherboard serial with SHA-1.
        /// The 20-byte digest becomes 40 uppercase hex characters, two per byte (byte 10 becomes
        /// "0A"). The length stays fixed even when every WMI lookup comes back empty.
        /// </summary>
        private static string GetHashedHardwareID()
        {
            string sHardwareKey = GetProcessorID() + GetSystemUuid() + GetMotherboardSerialNumber();

            byte[] hashresult;

            using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
            {
                hashresult = sha1.ComputeHash(Encoding.UTF8.GetBytes(sHardwareKey));
            }

            StringBuilder sb = new StringBuilder(40);

            foreach (byte item in hashresult)
            {
                sb.Append(item.ToString("X2"));
            }

            return sb.ToString();
        }
    }
    #endregion

    /// <summary>
    /// Each subclass describes one application. LicenceFeatureName and WibuProduct must be
    /// supplied; everything else has defaults. ServerType is not virtual and always returns
    /// Production.
    /// </summary>
    public abstract class ApplicationLicenceInfo
    {
        public virtual string ApplicationTitle => "GarviTor Application";
        public abstract string LicenceFeatureName { get; }
        public virtual string LicenceFeatureDescription => ApplicationTitle;
        public virtual string LicenceFeatureVersion => "1.0";
        // Either set this property
        public abstract WibuLicensing.Product WibuProduct { get; }
        // Or optionally override this propery. 
        // The 1st product in the list that is valid will be used
        public virtual List<WibuLicensing.Product> WibuProductSetNeedJustOneValid { get; }
        public LicensingType.FNOServerTypes ServerType { get { return LicensingType.FNOServerTypes.Production; } }
        // This defaults to REDUCED as that should work for 
        // Either Laptops (as previously) or Windows surface tablet
        // Override for windows surface tablet content only apps
        public virtual LicensingType.SecureAnchoringTypes AnchorType { get { return LicensingType.SecureAnchoringTypes.Reduced; } }
        /// <summary>
        /// The Flexera handler passes this and AnchorType on to LicensingType; the Wibu handler
        /// reads neither.
        /// </summary>
        public virtual bool CanCreateHostID { get { return false; } }
    }
}
