using System;

namespace PointsLib.PointCloudManipulation
{
    /// <summary>
    /// Names a scan-to-scan alignment methodology in the user's language.
    /// </summary>
    public abstract class BaseScanToScanMethodologyAttribute : Attribute
    {
        public abstract string LocalisedTypeName { get; }
    }
}
