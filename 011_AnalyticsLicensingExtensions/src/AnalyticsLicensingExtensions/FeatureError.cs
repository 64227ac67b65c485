/*
 * Records one licence problem for a feature, which can be an error message, a nearly-expired
 * warning or both, and classifies it for display.
 */
using System;
using GarviTor.Licensing.Utilities;

namespace AnalyticsLicensingExtensions
{
    public class FeatureError
    {
        public LicensedFeature Feature { get; set; }
        public string ErrorMessage { get; set; }
        public string NearlyExpiredMessage { get; set; }

        public enum ErrorType { NotFound, OtherError, NearlyExpired, ActivationError, FileError, TokenInUseError }

        public ErrorType Type
        {
            get
            {
                // Checked first, so a not-found message wins over any other error text. A blank
                // error message falls through to NearlyExpired even when no warning is set.
                if (NotFound()) {
                    return ErrorType.NotFound;
                }
                if (!string.IsNullOrWhiteSpace(ErrorMessage)) {
                    return ErrorType.OtherError;
                }

                return ErrorType.NearlyExpired;
            }
        }

        public bool HasNearlyExpired()
        {
            return !string.IsNullOrWhiteSpace(NearlyExpiredMessage);
        }

        public override string ToString()
        {
            // Adds a space only when both messages are present, giving "Name: msg warn"; with only
            // a warning it gives "Name: warn".
            return Feature.FeatureName + ": " + ErrorMessage + (string.IsNullOrWhiteSpace(NearlyExpiredMessage) ? "" : ((!string.IsNullOrEmpty(ErrorMessage) ? " " : "") + NearlyExpiredMessage));
        }

        private bool NotFound()
        {
            return ErrorMessage != null && ErrorMessage.Contains(AnalyticsLicensingInfoDefaults.LicenceNotFoundErrorMessage);
        }
    }
}
