using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using PointsLib;
using PointsLib.Filtering;
using UserInterfaceLibrary.MVVMComponents;
using UtilitiesLib;

namespace UserInterfaceLibrary.Filtering.Controls
{
    /// <summary>
    /// Represents a view model for a <see cref="FilterByDeviationView"/>.
    /// </summary>
    internal class FilterByDeviationViewModel : ViewModel, IFilterViewModel
    {
        private double _deviation;
        private string _selected_threshold_option;
        private const string s_ThresholdGreaterThan = "Threshold greater than";
        private const string s_ThresholdLessThan = "Threshold less than";

        /// <summary>
        /// States whether this view model can create a filter.
        /// </summary>
        public bool CanCreate => true;

        /// <summary>
        /// The deviation that the filter <see cref="FilterSelection"/> is applied to.
        /// </summary>
        public double Deviation
        {
            get { return _deviation; }
            set
            {
                _deviation = value;
                notifyPropertyChanged(nameof(Deviation));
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
        /// Initializes a new instance of FilterByDeviationViewModel.
        /// </summary>
        public FilterByDeviationViewModel() : base (false)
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
                .GetMethod(nameof(FilteringFactory.CreateFilterByDeviation), new Type[]{ typeof(double), typeof(FilterSelection) })
                .MakeGenericMethod(new Type[]{ type })
                .Invoke(null, new object[]{ Deviation, getThresholdOption() });
        }

        // Get the threshold option from the selected threshold option in the menu.
        private FilterSelection getThresholdOption()
        {
            return SelectedThresholdOption == s_ThresholdGreaterThan ? FilterSelection.Above : FilterSelection.Below;
        }
    }
}
