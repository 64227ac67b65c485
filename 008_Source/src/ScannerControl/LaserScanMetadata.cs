using MathsLib;
using System;

namespace ScannerControl
{
    /// <summary>
    /// Object passed to layers above that contains information about the temporary files that have been acquired by
    /// a laser scanner during acquisistion that represent the actual image outcome. It is up to layers above to then correctly
    /// make sure these photos are saved where they are needed. Ids are not supplied because layers above often take responsibility
    /// for correct-id associations, once this has been managed they can simply move the laser in this metadata from temporary files
    /// to an acctual path on disk.
    /// </summary>
    public class LaserScanMetadata
    {
        /// <summary>
        /// Path to the laser scan data
        /// </summary>
        public string LaserScanPath { get; private set; }

        /// <summary>
        /// Represents the location (if it exists) of the photo data of the scan on disk, will return null if no data
        /// exitsts (checking Exists is dependant on knowlege of the illuminator's ability to capture images and does not
        /// reflect whether data was aquired).
        /// </summary>
        public string PhotoDataPath { get; private set; }

        /// <summary>
        /// True if a photo data path has been supplied
        /// </summary>
        public bool HasPhotoData { get { return PhotoDataPath != null; } }

        /// <summary>
        /// The phi rotational offset in the photo's coordinate space compared to the laser, represented in a AngleDifference.
        /// This property and others related to it can be used to calculate the would-be position of a scannible within the image.
        /// </summary>
        public AngleDifference PhotoPhiRotationalOffset { get; private set; }

        /// <summary>
        /// The theta rotational offset in the photo's coordinate space compared to the laser, represented in a AngleDifference.
        /// This property and others related to it can be used to calculate the would-be position of a scannible within the image.
        /// </summary>
        public AngleDifference PhotoThetaRotationalOffset { get; private set; }

        /// <summary>
        /// Constructs a scan meta data with a laser location and an optional photo location
        /// </summary>
        /// <param name="laser_path">path to laser on disk. Cannot be null</param>
        private LaserScanMetadata(string laser_path, string photo_dath_path, AngleDifference phi_offset, AngleDifference theta_offset)
        {
            // This constructor does no null checks. The factory methods below enforce them.
            LaserScanPath = laser_path;
            PhotoDataPath = photo_dath_path;
            PhotoPhiRotationalOffset = phi_offset;
            PhotoThetaRotationalOffset = theta_offset;
        }

        /// <summary>
        /// Creates a meta data with laser scan data only
        /// </summary>
        /// <param name="laser_path">path to laser on disk. Cannot be null</param>
        public static LaserScanMetadata CreateWithLaserData(string laser_path)
        {
            // Both factories require a laser path, so LaserScanPath is never null for metadata
            // built through them.
            if (laser_path == null)
                throw new ArgumentNullException("laser_path");

            // With no photo, PhotoDataPath stays null, so HasPhotoData is false. Both offsets are
            // zero because there is no photo to relate to the laser.
            return new LaserScanMetadata(laser_path, null, AngleDifference.Zero, AngleDifference.Zero);
        }

        /// <summary>
        /// Creates a meta data with laser scan data and photo data
        /// </summary>
        /// <param name="laser_path">path to laser on disk. Cannot be null</param>
        public static LaserScanMetadata CreateWithLaserAndPhotoData(string laser_path, string photo_data_path, AngleDifference phi_offset, AngleDifference theta_offset)
        {
            if (laser_path == null)
                throw new ArgumentNullException("laser_path");

            // A photo path is required here, so HasPhotoData is always true for metadata built
            // this way. The phi and theta offsets are stored as given, without checks.
            if (photo_data_path == null)
                throw new ArgumentNullException("photo_data_path");

            return new LaserScanMetadata(laser_path, photo_data_path, phi_offset, theta_offset);
        }
    }
}
