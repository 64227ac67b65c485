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
    /// Represents a view model for a <see cref="FilterByReflectanceView"/>.
    /// </summary>
    internal class FilterByReflectanceViewModel : ViewModel, IFilterViewModel
    {
        private double _reflectance;
        private string _selected_threshold_option;
        private double _refl_sds;
        private bool _sd_filter;
        private const string s_ThresholdGreaterThan = "Threshold greater than";
        private const string s_ThresholdLessThan = "Threshold less than";

        /// <summary>
        /// States whether this view model can create a filter.
        /// </summary>
        public bool CanCreate => true;

        /// <summary>
        /// Indicates whether the application should filter based on an absolute value.
        /// </summary>
        public bool IsAbsoluteValueFilter
        {
            get
            {
                return !_sd_filter;
            }
            set
            {
                _sd_filter = !value;
                notifyPropertyChanged(() => IsStandardDeviationFilter);
                notifyPropertyChanged(nameof(IsAbsoluteValueFilter));
            }
        }

        /// <summary>
        /// Indicates whether the application should filter based on a standard deviation value.
        /// </summary>
        public bool IsStandardDeviationFilter
        {
            get
            {
                return _sd_filter;
            }
            set
            {
                _sd_filter = value;
                notifyPropertyChanged(() => IsAbsoluteValueFilter);
                notifyPropertyChanged(nameof(IsStandardDeviationFilter));
            }
        }

        /// <summary>
        /// The reflectance that the filter <see cref="FilterSelection"/> is applied to.
        /// </summary>
        public double Reflectance
        {
            get { return _reflectance; }
            set
            {
                _reflectance = value;
                notifyPropertyChanged(nameof(Reflectance));
            }
        }

        /// <summary>
        /// The number of standard deviations that the reflectance must be over/under to be filtered.
        /// </summary>
        public double ReflectanceStandardDeviations
        {
            get { return _refl_sds; }
            set
            {
                _refl_sds = value;
                notifyPropertyChanged(nameof(ReflectanceStandardDeviations));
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
        /// Initializes a new instance of FilterByReflectanceViewModel.
        /// </summary>
        public FilterByReflectanceViewModel() : base (false)
        {
            _reflectance = 1000;
            _refl_sds = 2.0;
            IsAbsoluteValueFilter = true;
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
            MethodInfo min = typeof(FilteringFactory)
                .GetMethod(nameof(FilteringFactory.CreateFilterByReflectance), new Type[] { typeof(double), typeof(FilterSelection) });

            return IsAbsoluteValueFilter ? min.MakeGenericMethod(new Type[] { type })
                .Invoke(null, new object[] { Reflectance, getThresholdOption() }) :
                min.MakeGenericMethod(new Type[] { type })
                .Invoke(null, new object[] { ReflectanceStandardDeviations, FilterSelection.StandardDeviation });
        }

        // Get the threshold option from the selected threshold option in the menu.
        private FilterSelection getThresholdOption()
        {
            return SelectedThresholdOption == s_ThresholdGreaterThan ? FilterSelection.Above : FilterSelection.Below;
        }
    }
}
