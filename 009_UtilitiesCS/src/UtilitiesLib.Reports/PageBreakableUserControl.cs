using System.Windows.Controls;

namespace UtilitiesLib.Reports
{
    /// <summary>
    /// An wrapper class for usercontrols containing the option of whether or not to break a page before using it
    /// </summary>
    public class PageBreakableUserControl
    {
        /// <summary>
        /// The usercontrol to show
        /// </summary>
        public UserControl Control { get; }
        
        /// <summary>
        /// Indicates if to create a new page for this usercontrol (together with the rest of controls in the same page)
        /// </summary>
        public bool PageBreakBefore { get; }

        /// <summary>
        /// Both values are fixed at construction. The first control's PageBreakBefore is ignored
        /// because it always opens the first page.
        /// </summary>
        public PageBreakableUserControl(UserControl userControl, bool pageBreakBefore)
        {
            Control = userControl;
            PageBreakBefore = pageBreakBefore;
        }
    }
}
