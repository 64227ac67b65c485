/*
 * Button subclass with no added behaviour; its constructor body is empty.
 */
using System.Windows.Controls;

namespace UserInterfaceLibrary.CustomWPFControls
{
    public class RedButton : Button
    {
        public RedButton()
        {
        }
    }
}
