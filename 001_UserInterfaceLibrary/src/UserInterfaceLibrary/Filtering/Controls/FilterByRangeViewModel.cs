using PointsLib;
using PointsLib.Filtering;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib;

namespace UserInterfaceLibrary.Filtering.Controls
{
    /// <summary>
    /// Represents a view model for a <see cref="FilterByRangeView"/>.
    /// </summary>
    internal class FilterByRangeViewModel : ViewModel, IFilterViewModel
    {
        private double _range;
        private string _selected_threshold_option;
        private const string s_ThresholdGreaterThan = "Threshold greater than";
        private const string s_ThresholdLessThan = "Threshold less than";

        /// <summary>
        /// States whether this view model can create a filter.
        /// </summary>
        public bool CanCreate => true;

        /// <summary>
        /// The range that the filter <see cref="FilterSelection"/> is applied to.
        /// </summary>
        public double Range
        {
            get { return _range; }
            set
            {
                _range = value;
                notifyPropertyChanged(nameof(Range));
            }
        }

        /// <summary>
        /// The user's selection of a threshold option type.
        /// </summary>
        public string SelectedThresholdOption
        {
            get { return _selected_threshold_option; }
            set
            {
                _selected_threshold_option = value;
                notifyPropertyChanged(nameof(SelectedThresholdOption));
            }
        }

        /// <summary>
        /// Returns a set of all the threshold option menu items for selection.
        /// </summary>
        public IReadOnlyList<string> ThresholdOptions { get; } = new List<string> { s_ThresholdGreaterThan, s_ThresholdLessThan };

        /// <summary>
        /// Initializes a new instance of FilterByRangeViewModel.
        /// </summary>
        public FilterByRangeViewModel() : base (false)
        {
        }

        /// <summary>
        /// Creates an instance of IPointFilter&lt;T&gt; based on this viem model's state.
        /// </summary>
        /// <typeparam name="T">The type of points the filter is to be applied to.</typeparam>
        /// <returns>An IPointFilter to be applied to the input points.</returns>
        public IPointFilter<T> CreateFilter<T>() where T : I3DCoordinate
        {
            return createFilter(typeof(T)) as IPointFilter<T>;
        }

        // Using reflection to resolve the generic types of points, this method will
        // create an instance of IPointFilter<T>.
        private object createFilter(Type type)
        {
            return typeof(FilteringFactory)
                .GetMethod(nameof(FilteringFactory.CreateFilterByRange), new Type[]{ typeof(double), typeof(FilterSelection) })
                .MakeGenericMethod(new Type[]{ type })
                .Invoke(null, new object[]{ Range, getThresholdOption() });
        }

        // Get the threshold option from the selected threshold option in the menu.
        private FilterSelection getThresholdOption()
        {
            return SelectedThresholdOption == s_ThresholdGreaterThan ? FilterSelection.Above : FilterSelection.Below;
        }
    }
}
