using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using UserInterfaceLibrary.MVVMComponents;

namespace UserInterfaceLibrary.Filtering.Controls
{
    /// <summary>
    /// Represents a view for the "Filter By Echo" functionality.
    /// </summary>
    [UILibFilteringMethodologyControl("FILTER_BY_ECHO")]
    public partial class FilterByEchoView : UserControl, IFilterControl
    {
        // This property returns the underlying view model this control has been data-bound to.
        /// <summary>
        /// The view model that backs this UI element.
        /// </summary>
        public IFilterViewModel FilterViewModel { get { return DataContext as IFilterViewModel; } }

        /// <summary>
        /// Creates an instance of FilterByEchoView.
        /// </summary>
        public FilterByEchoView()
        {
            InitializeComponent();
            this.DataContext = new FilterByEchoViewModel();
        }
    }
}
