using System.Windows.Controls;

namespace UserInterfaceLibrary.ColourMaps.Controls
{
    /// <summary>
    /// Shows the legend of a colour map (its DataContext, a ColourMapRendererViewModel).
    /// </summary>
    public partial class ColourMapRendererView : UserControl
    {
        public ColourMapRendererView()
        {
            InitializeComponent();
        }
    }
}
