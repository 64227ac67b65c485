using System.Windows;

namespace UserInterfaceLibrary.Filtering
{
    /// <summary>
    /// Interaction logic for FilteringWindow.xaml
    /// </summary>
    public partial class FilteringWindow : Window
    {
        /// <summary>
        /// Creates an instance of FilteringWindow.
        /// </summary>
        public FilteringWindow()
        {
            InitializeComponent();
        }
    }
}
