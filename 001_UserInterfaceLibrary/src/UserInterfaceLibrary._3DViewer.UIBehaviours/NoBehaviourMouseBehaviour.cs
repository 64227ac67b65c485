using PointsLib;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// This behaviour can be assigned to mouse buttons that have no respective behaviour.
    /// </summary>
    internal class NoBehaviourMouseBehaviour : IMouseButtonBehaviour
    {
        #region Implementation of IMouseButtonBehaviour

        #region Implementation of IMouseButtonHandler

        /// <summary>
        /// Called when the mouse button is pressed mouse down
        /// </summary>
        public void HandleMouseDown(I2DCoordinate position, int click_count, int control_width, int control_height)
        {
        }

        /// <summary>
        /// Called when the mouse button is pressed mouse drag
        /// </summary>
        public void HandleMouseDragged(I2DCoordinate position, int control_width, int control_height)
        {
        }

        /// <summary>
        /// Called when the mouse button is released
        /// </summary>
        public void HandleMouseUp(I2DCoordinate position, int click_count, int control_width, int control_height)
        {
        }

        /// <summary>
        /// Called when the mouse moves (Not button is pressed)
        /// </summary>
        public void HandleMouseMoved(I2DCoordinate position, int control_width, int control_height)
        {
        }

        /// <summary>
        /// Called when another button (behaviour) takes presidence
        /// Restore your viewer to a base state
        /// </summary>
        public void Interrupt()
        {
        }

        #endregion

        #region Implementation of IViewPaint

        /// <summary>
        /// Paint onto of the existing viewer scene in 2D mode
        /// </summary>
        public void Paint2D(IGraphics context, int width, int height)
        {
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// This behaviour holds no resources or event subscriptions, so disposing it releases
        /// nothing and may be repeated.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #endregion
    }
}
