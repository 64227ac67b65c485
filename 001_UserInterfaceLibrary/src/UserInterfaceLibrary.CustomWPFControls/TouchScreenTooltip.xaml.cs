/*
 * Popup subclass whose only addition is a bindable Text string dependency property, stored through
 * TextProperty.
 */
namespace UserInterfaceLibrary.CustomWPFControls
{
    using System.Windows;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Interaction logic for TouchScreenTooltip.xaml
    /// </summary>
    public partial class TouchScreenTooltip : Popup
    {
        /// <summary>
        /// Registered without metadata, so Text defaults to null.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(TouchScreenTooltip));

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }

        public TouchScreenTooltip()
        {
            InitializeComponent();
        }
    }
}
