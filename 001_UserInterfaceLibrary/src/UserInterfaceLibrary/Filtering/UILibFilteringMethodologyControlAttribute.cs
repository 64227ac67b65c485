using System;

namespace UserInterfaceLibrary.Filtering
{
    /// <summary>
    /// Represents an association between a localised string that's found in the UI Library and an IPointFilter implementation.
    /// </summary>
    public class UILibFilteringMethodologyControlAttribute : FilteringMethodologyControlAttribute
    {
        /// <summary>
        /// The name of the IPointFilter implementation that this attribute is linking to.
        /// </summary>
        public override string FilterName => filterLocalisationString;

        /// <summary>
        /// Initializes an instance of UILibFilteringMethodologyControlAttribute
        /// </summary>
        /// <param name="filter_loc">The localised string for the associated IPointFilter implementation</param>
        public UILibFilteringMethodologyControlAttribute(string filter_loc) : base(filter_loc)
        {
            if (filter_loc == null) throw new ArgumentNullException(nameof(filter_loc));
        }
    }
}
