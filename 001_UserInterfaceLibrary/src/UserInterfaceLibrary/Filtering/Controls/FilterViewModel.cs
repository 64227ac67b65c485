using PointsLib.Filtering;
using System.Linq;
using UserInterfaceLibrary.MVVMComponents;

namespace UserInterfaceLibrary.Filtering.Controls
{
    // Represents a very simple view model for IPointFilter implementations that require
    // no configuration from the user.
    internal class FilterViewModel
    {
        // Represents the filter backing this view model.
        private IPointFilter _point_filter;

        /// <summary>
        /// Returns the name of the filter that has been selected.
        /// </summary>
        public string FilterName => _point_filter.FilterName;

        /// <summary>
        /// Returns a brief description of the filter's state.
        /// </summary>
        public string FilterState => _point_filter.FilterState;

        /// <summary>
        /// Initializes a new instance of FilterViewModel.
        /// </summary>
        /// <param name="filter">The filter this view model will represent.</param>
        public FilterViewModel(IPointFilter filter)
        {
            _point_filter = filter;
        }
    }
}
