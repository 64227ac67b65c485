using System.Collections.Generic;

namespace DataModel.Licences
{
    /// <summary>
    /// A perpetual licence line shown on the About screen: an activation ID and the features it holds.
    /// </summary>
    public interface IPerpetualLicenceLineItem
    {
        string ActivationID { get; }

        IList<IPerpetualLicensingLineItemFeature> GetFeatures();
    }
}
