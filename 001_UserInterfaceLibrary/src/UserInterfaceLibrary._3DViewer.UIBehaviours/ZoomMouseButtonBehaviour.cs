/*
 * Zooms the camera while the mouse is dragged. Each drag event compares its Y with the previous
 * position and moves the camera forward or back by 5% of the model's bounding radius. Mouse down
 * sets the starting position, and the other handlers do nothing.
 */
using System;
using PointsLib;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    public class ZoomMouseButtonBehaviour : IMouseButtonBehaviour
    {
        private readonly IViewable<IViewModel> m_view;

        private I2DCoordinate m_DownPosition;
        private const double s_ZoomIncrement = 0.05;
        private const double s_ZoomTolerance = 2;

        internal ZoomMouseButtonBehaviour(IViewable<IViewModel> view)
        {
            this.m_view = view ?? throw new ArgumentNullException(nameof(view));
        }

        public void HandleMouseDown(I2DCoordinate position, int clickCount, int controlWidth, int controlHeight)
        {
            this.m_DownPosition = position;
        }

        public void HandleMouseMoved(I2DCoordinate position, int control_width, int control_height)
        {
        }


        public void HandleMouseDragged(I2DCoordinate position, int control_width, int control_height)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            // Without a prior mouse down, the first drag starts from its own position and so does
            // not zoom.
            m_DownPosition = m_DownPosition ?? position;
            double verticalDelta = position.Y - m_DownPosition.Y;
            // The step grows with the model; e.g. a bounding radius of 200 gives steps of 10.
            double zoomIncrement = m_view.Model.BoundingRadius * s_ZoomIncrement;

            if (verticalDelta > s_ZoomTolerance)
            {
                m_view.Camera.MoveForwardAndBackward(zoomIncrement);
            }

            else if (verticalDelta < -s_ZoomTolerance)
            {
                m_view.Camera.MoveForwardAndBackward(-zoomIncrement);
            }

            // Reset on every event, so each event is judged only on its own movement. Moves of 2
            // or less per event never zoom, however long the drag.
            m_DownPosition = position;
        }

        public void HandleMouseUp(I2DCoordinate position, int clickCount, int controlWidth, int controlHeight)
        {
        }

        public void Interrupt()
        {
        }

        public void Paint2D(IGraphics context, int width, int height)
        {
        }

        #region IDisposable Support

        public void Dispose()
        {
        }

        #endregion
    }
}
