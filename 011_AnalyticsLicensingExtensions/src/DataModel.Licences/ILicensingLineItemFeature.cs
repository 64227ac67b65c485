using System;

namespace DataModel.Licences
{
    /// <summary>
    /// A feature of a licence line, with the date its maintenance ends.
    /// </summary>
    public interface ILicensingLineItemFeature
    {
        string Code { get; }

        DateTime? MaintenanceExpiry { get; }
    }
}
