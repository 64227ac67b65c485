using System;
using MathsLib;
using PointsLib;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// Dragging turns the camera (a drag across the whole control turns it by two radians); a double click moves
    /// the view's centre to the point clicked.
    /// </summary>
    internal class RotateAndWarpMouseBehaviour : IMouseButtonBehaviour
    {
        private const int s_MinMouseMoveRotation = 2;

        private readonly IViewable<ITranslatableViewModel> m_View;
        private I2DCoordinate m_LastPosition;

        internal RotateAndWarpMouseBehaviour(IViewable<ITranslatableViewModel> view)
        {
            m_View = view ?? throw new ArgumentNullException(nameof(view));
        }

        public void HandleMouseDown(I2DCoordinate position, int click_count, int control_width, int control_height)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            if (click_count == 2)
            {
                m_View.Model.SetViewCentreFrom2D(position);
            }

            m_LastPosition = position;
        }

        public void HandleMouseDragged(I2DCoordinate position, int control_width, int control_height)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            m_LastPosition = m_LastPosition ?? position;

            double deltaX = position.X - m_LastPosition.X;
            double deltaY = position.Y - m_LastPosition.Y;

            m_View.Camera.Rotate((Angle)(Math.Abs(deltaY) > s_MinMouseMoveRotation ? deltaY / control_height * 2 : 0),
                                 (Angle)(Math.Abs(deltaX) > s_MinMouseMoveRotation ? deltaX / control_width * 2 : 0));

            if (Math.Abs(deltaX) > s_MinMouseMoveRotation || Math.Abs(deltaY) > s_MinMouseMoveRotation)
            {
                m_LastPosition = position;
            }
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
