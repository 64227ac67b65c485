using System;
using PointsLib;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// Dragging moves the view with the mouse: the camera pans by the drag in pixels times the sensitivity (the
    /// camera scales a pan by its distance to the target).
    /// </summary>
    internal class PanMouseBehaviour : IMouseButtonBehaviour
    {
        private readonly IViewable<IViewModel> m_View;
        private readonly double m_Sensitivity;
        private I2DCoordinate m_LastPosition;

        internal PanMouseBehaviour(IViewable<IViewModel> view, double sensitivity)
        {
            m_View = view ?? throw new ArgumentNullException(nameof(view));
            m_Sensitivity = sensitivity;
        }

        public void HandleMouseDown(I2DCoordinate position, int click_count, int control_width, int control_height)
        {
            m_LastPosition = position;
        }

        public void HandleMouseDragged(I2DCoordinate position, int control_width, int control_height)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            m_LastPosition = m_LastPosition ?? position;

            // The camera's "right" axis (world up x view direction) points to the left of the screen, and its up to
            // the top: the scene follows the mouse when the camera moves against the drag.
            m_View.Camera.Pan(moveUpDown: (position.Y - m_LastPosition.Y) * m_Sensitivity,
                              moveLeftRight: (position.X - m_LastPosition.X) * m_Sensitivity);

            m_LastPosition = position;
        }

        public void HandleMouseMoved(I2DCoordinate position, int control_width, int control_height)
        {
        }

        public void HandleMouseUp(I2DCoordinate position, int click_count, int control_width, int control_height)
        {
            m_LastPosition = null;
        }

        public void Interrupt()
        {
            m_LastPosition = null;
        }

        public void Paint2D(IGraphics context, int width, int height)
        {
        }

        public void Dispose()
        {
        }
    }
}
