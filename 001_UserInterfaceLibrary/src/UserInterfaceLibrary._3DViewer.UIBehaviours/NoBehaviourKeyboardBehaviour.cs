using System.Windows.Forms;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// This behaviour can be assigned to keyboard inputs that have no respective behaviour.
    /// </summary>
    internal class NoBehaviourKeyboardBehaviour : IKeyboardBehaviour
    {
        /// <summary>
        /// Key presses and releases routed here have no effect. That lets a keyboard slot be filled
        /// without any action.
        /// </summary>
        public void HandleKeyDown(Keys key)
        {
        }

        public void HandleKeyUp(Keys key)
        {
        }
    }
}
