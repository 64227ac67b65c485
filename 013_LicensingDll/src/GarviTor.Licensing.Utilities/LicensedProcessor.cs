/*
 * Gates point cloud processing behind a licence check. Subclasses do the work in the protected
 * overload; the public overload runs the Wibu-based check first and calls the work only if it
 * passes.
 */
using System.Collections.Generic;

using GarviTor.Spatial;

namespace GarviTor.Licensing.Utilities
{
    public abstract class LicensedProcessor
    {
        public LicensedProcessor(ApplicationLicenceInfo applicationLicenceInfo)
        {
            m_ApplicationLicenceInfo = applicationLicenceInfo;
        }

        protected abstract bool DoProcessing(ref List<PointCloudPoint> cloudPoints, out string errorMessage);

        public bool IsLicensed(string trustedStorageFolder, string binaryReleaseDateString, out string errorMessage)
        {
            return LicenceChecks.CheckLicensing(m_ApplicationLicenceInfo, trustedStorageFolder, binaryReleaseDateString, out errorMessage);
        }

        // Main entry point for point cloud processing that only works if the user is licensed correctly
        public bool DoProcessing(string trustedStorageFolder, string binaryReleaseDateString, ref List<PointCloudPoint> cloudPoints, out string errorMessage)
        {
            errorMessage = "";

            // On failure the points are untouched and the check's error message is returned.
            if (!IsLicensed(trustedStorageFolder, binaryReleaseDateString, out errorMessage))
            {
                return false;
            }

            // The argument list selects the protected overload, which may replace the list through
            // the ref parameter.
            return DoProcessing(ref cloudPoints, out errorMessage);
        }

        private readonly ApplicationLicenceInfo m_ApplicationLicenceInfo;
    }
}
