using System.Windows.Controls;

namespace UserInterfaceLibrary.Filtering
{
    /// <summary>
    /// The filter editor of the FilteringWindow: pick a filter, set it, add it to the chain, order or delete the
    /// chain's filters, save them to the provider or discard them.
    /// </summary>
    public partial class FilteringControl : UserControl
    {
        public FilteringControl()
        {
            InitializeComponent();
        }
    }
}
