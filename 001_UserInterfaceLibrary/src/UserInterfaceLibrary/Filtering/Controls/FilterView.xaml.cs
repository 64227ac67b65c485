using System.Windows.Controls;

namespace UserInterfaceLibrary.Filtering.Controls
{
    /// <summary>
    /// Represents a user control that displays properties of a filter.
    /// </summary>
    public partial class FilterView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of FilterView.
        /// </summary>
        /// <param name="filter">The filter to display</param>
        public FilterView(PointsLib.Filtering.IPointFilter filter)
        {
            InitializeComponent();
            this.DataContext = new FilterViewModel(filter);
        }
    }
}
