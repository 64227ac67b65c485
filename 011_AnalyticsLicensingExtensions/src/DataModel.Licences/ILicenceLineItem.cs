using System.Collections.Generic;

namespace DataModel.Licences
{
    /// <summary>
    /// A licence line shown on the About screen: an activation ID and the features it holds.
    /// </summary>
    public interface ILicenceLineItem
    {
        string ActivationID { get; }

        IList<ILicensingLineItemFeature> GetFeatures();
    }
}
