using System;
using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using UserInterfaceLibrary.MVVMComponents;
using PointsLib;
using PointsLib.Filtering;
using UtilitiesLib;

namespace UserInterfaceLibrary.Filtering.Controls
{
    /// <summary>
    /// Represents a view for the "Filter By Range" functionality.
    /// </summary>
    [UILibFilteringMethodologyControl("FILTER_BY_RANGE")]
    public partial class FilterByRangeView : UserControl, IFilterControl
    {
        // This property returns the underlying view model this control has been data-bound to.
        /// <summary>
        /// The view model that backs this UI element.
        /// </summary>
        public IFilterViewModel FilterViewModel { get { return DataContext as IFilterViewModel; } }

        /// <summary>
        /// Creates an instance of FilterByRangeView.
        /// </summary>
        public FilterByRangeView()
        {
            InitializeComponent();
            this.DataContext = new FilterByRangeViewModel();
        }
    }
}
