using System;
using PointsLib;
using UserInterfaceLibrary.Graphics;
using UserInterfaceLibrary.Styles;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// Dragging draws a rectangle; on release the points seen inside it (in its frustum) are selected, or, for a
    /// click, the point nearest the ray under the mouse.
    /// </summary>
    internal class RectangularSelectionMouseBehaviour : IMouseButtonBehaviour
    {
        private const float s_LineWidth = 1.5f;

        private readonly IViewable<I3DSelectableViewModel> m_View;
        private I2DCoordinate m_Start;
        private I2DCoordinate m_Current;

        internal RectangularSelectionMouseBehaviour(IViewable<I3DSelectableViewModel> view)
        {
            m_View = view ?? throw new ArgumentNullException(nameof(view));
        }

        public void HandleMouseDown(I2DCoordinate position, int click_count, int control_width, int control_height)
        {
            m_Start = m_Current = position ?? throw new ArgumentNullException(nameof(position));
        }

        public void HandleMouseDragged(I2DCoordinate position, int control_width, int control_height)
        {
            if (m_Start == null)
            {
                return;
            }

            m_Current = position ?? throw new ArgumentNullException(nameof(position));
            m_View.Paint(true);
        }

        public void HandleMouseMoved(I2DCoordinate position, int control_width, int control_height)
        {
        }

        public void HandleMouseUp(I2DCoordinate position, int click_count, int control_width, int control_height)
        {
            if (m_Start == null || position == null)
            {
                return;
            }

            double left = Math.Min(m_Start.X, position.X), right = Math.Max(m_Start.X, position.X);
            double top = Math.Min(m_Start.Y, position.Y), bottom = Math.Max(m_Start.Y, position.Y);
            m_Start = m_Current = null;

            m_View.Model.SelectPointsFrom2D(CoordinateFactory.Create2DCartesian(left, top), CoordinateFactory.Create2DCartesian(right, top),
                                            CoordinateFactory.Create2DCartesian(left, bottom), CoordinateFactory.Create2DCartesian(right, bottom));
        }

        public void Interrupt()
        {
            m_Start = m_Current = null;
        }

        public void Paint2D(IGraphics context, int width, int height)
        {
            if (m_Start == null || m_Current == null)
            {
                return;
            }

            context.PaintLines(new[]
            {
                CoordinateFactory.Create2DCartesian(m_Start.X, height - m_Start.Y),
                CoordinateFactory.Create2DCartesian(m_Current.X, height - m_Start.Y),
                CoordinateFactory.Create2DCartesian(m_Current.X, height - m_Current.Y),
                CoordinateFactory.Create2DCartesian(m_Start.X, height - m_Current.Y),
                CoordinateFactory.Create2DCartesian(m_Start.X, height - m_Start.Y),
            }, s_LineWidth, StyleComponent.DefaultViewerBoundaryColor);
        }

        public void Dispose()
        {
        }
    }
}
