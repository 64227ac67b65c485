using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// This behaviour can be assigned to a scroll wheel that has no respective behaviour.
    /// </summary>
    internal class NoScrollWheelBehaviour : IScrollWheelBehaviour
    {
        /// <summary>
        /// Scroll deltas in either direction are dropped. Interrupt and Paint2D are empty as well.
        /// </summary>
        public void HandleScrollDown(int delta)
        {
        }

        public void HandleScrollUp(int delta)
        {
        }

        public void Interrupt()
        {
        }

        public void Paint2D(IGraphics context, int width, int height)
        {
        }
    }
}
