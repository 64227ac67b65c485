using PointsLib.Filtering;
using System;
using System.Linq;

namespace UserInterfaceLibrary.Filtering
{
    /// <summary>
    /// Represents state for linking a filter control to an IPointFilter implementation.
    /// </summary>
    public abstract class FilteringMethodologyControlAttribute : Attribute
    {
        /// <summary>
        /// The name of the IPointFilter implementation that this attribute is linking to.
        /// </summary>
        public abstract string FilterName { get; }

        /// <summary>
        /// The localisation string of the IPointFilter implementation that this attribute is linking to.
        /// </summary>
        protected string filterLocalisationString { get; private set; }

        /// <summary>
        /// Protected constructor to be invoked from subclasses.
        /// </summary>
        /// <param name="filter_loc">The localisation string of the IPointFilter implementation this attribute is linking to.</param>
        protected FilteringMethodologyControlAttribute(string filter_loc)
        {
            filterLocalisationString = filter_loc;
        }
    }
}
