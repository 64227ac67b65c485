/*
 * ToggleButton subclass with no added behaviour; its constructor body is empty.
 */
using System.Windows.Controls.Primitives;

namespace UserInterfaceLibrary.CustomWPFControls
{
    public class SliderToggleButton : ToggleButton
    {
        public SliderToggleButton()
        {
        }
    }
}
