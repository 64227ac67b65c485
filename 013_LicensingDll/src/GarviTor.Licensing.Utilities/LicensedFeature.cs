/*
 * Holds the identity of one licensed feature, built from a Flexera-style code, name and version,
 * from a Wibu product, or from a Flexera client feature. All properties are fixed at construction.
 */
using System;

namespace GarviTor.Licensing.Utilities
{
    public class LicensedFeature
    {
        public string FeatureCode { get; }
        public string FeatureName { get; }
        public string Version { get; }

        public WibuLicensing.Product WibuProduct { get; }

        public LicensedFeature(string featureCode, string featureName, string version)
        : this(featureCode, featureName, version, WibuLicensing.Product.Invalid)
        {
            
        }

        /// <summary>
        /// The product's enum name becomes the feature code, and the version is empty.
        /// </summary>
        public LicensedFeature(WibuLicensing.Product wibuProduct, string featureName)
        : this(wibuProduct.ToString(), featureName, "", wibuProduct)
        {

        }

        public LicensedFeature(string featureCode, string featureName, string version, WibuLicensing.Product wibuProduct)
        {
            FeatureCode = featureCode;
            FeatureName = featureName;
            Version = version;
            WibuProduct = wibuProduct;
        }

        /// <summary>
        /// Name fills both the code and the name, the version is fixed at "1", and WibuProduct is
        /// never assigned, so it keeps the enum's default.
        /// </summary>
        public LicensedFeature(FlxDotNetClient.IFeature feature)
        {
            FeatureCode = feature.Name;
            FeatureName = feature.Name;
            Version = "1";
        }
    }
}
