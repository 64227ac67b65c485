using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using UserInterfaceLibrary.MVVMComponents;
using PointsLib;
using PointsLib.Filtering;
using UtilitiesLib;

namespace UserInterfaceLibrary.Filtering.Controls
{
    // Represents a view for the "Filter By Reflectance" functionality.
    [UILibFilteringMethodologyControl("FILTER_BY_REFLECTANCE")]
    public partial class FilterByReflectanceView : UserControl, IFilterControl
    {
        // This property returns the underlying view model this control has been data-bound to.
        public IFilterViewModel FilterViewModel { get { return DataContext as IFilterViewModel; } }

        public FilterByReflectanceView()
        {
            InitializeComponent();
            this.DataContext = new FilterByReflectanceViewModel();
        }
    }
}
