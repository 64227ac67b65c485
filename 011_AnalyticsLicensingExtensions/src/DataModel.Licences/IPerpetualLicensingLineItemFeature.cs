namespace DataModel.Licences
{
    /// <summary>
    /// A feature of a perpetual licence line, with its maintenance expiry as shown to the user.
    /// </summary>
    public interface IPerpetualLicensingLineItemFeature
    {
        string Code { get; }

        string MaintenanceExpiryDisplayInfo { get; }
    }
}
