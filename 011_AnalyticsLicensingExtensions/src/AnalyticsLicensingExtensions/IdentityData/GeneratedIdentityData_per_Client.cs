namespace AnalyticsLicensingExtensions.IdentityData {
    /// <summary>
    /// Identity bytes for one client, visible only inside this assembly.
    /// </summary>
    internal static class ProductionOEMSecureLiteIdentityClient {
		internal static readonly byte[] IdentityData = new byte[]{ /* IDENTITY_DATA_PLACEHOLDER: generated client identity bytes */ 0 };
	}
}
