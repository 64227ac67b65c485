/*
 * Attribute that holds a resource key and turns it into LocalisedTypeName by looking the key up in
 * the localisation ResourceManager. The lookup runs again on every read of the property.
 */
using System.Text;

namespace PointsLib.PointCloudManipulation
{
    class PointsLibScanToScanAlignmentMethodologyAttribute : BaseScanToScanMethodologyAttribute
    {
        private readonly string _scan_to_scan_type_resource;

        public override string LocalisedTypeName
        {
            get { return Localisation.locals.ResourceManager.GetString(_scan_to_scan_type_resource); }
        }

        public PointsLibScanToScanAlignmentMethodologyAttribute(string scan_to_scan_type_resource)
        {
            this._scan_to_scan_type_resource = scan_to_scan_type_resource;
        }
    }
}
