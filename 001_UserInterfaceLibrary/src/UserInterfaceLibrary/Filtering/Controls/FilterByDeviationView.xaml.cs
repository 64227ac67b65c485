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
    /// Represents a view for the "Filter By Deviation" functionality.
    /// </summary>
    [UILibFilteringMethodologyControl("FILTER_BY_DEVIATION")]
    public partial class FilterByDeviationView : UserControl, IFilterControl
    {
        // This property returns the underlying view model this control has been data-bound to.
        /// <summary>
        /// The view model that backs this UI element.
        /// </summary>
        public IFilterViewModel FilterViewModel { get { return DataContext as IFilterViewModel; } }

        /// <summary>
        /// Creates an instance of FilterByDeviationView.
        /// </summary>
        public FilterByDeviationView()
        {
            InitializeComponent();
            this.DataContext = new FilterByDeviationViewModel();
        }
    }
}
