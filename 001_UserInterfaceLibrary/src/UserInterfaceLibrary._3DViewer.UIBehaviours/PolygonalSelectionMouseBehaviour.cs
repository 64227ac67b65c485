using System;
using System.Collections.Generic;
using System.Linq;
using PointsLib;
using UserInterfaceLibrary.Graphics;
using UserInterfaceLibrary.Styles;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// Clicks add the vertices of a polygon on the screen (drawn with a line to the mouse); a double click selects
    /// the points seen inside it.
    /// </summary>
    internal class PolygonalSelectionMouseBehaviour : IMouseButtonBehaviour
    {
        private const float s_LineWidth = 1.5f;

        private readonly IViewable<I3DSelectableViewModel> m_View;
        private PolygonalSelector m_Selector;
        private I2DCoordinate m_Mouse;

        internal PolygonalSelectionMouseBehaviour(IViewable<I3DSelectableViewModel> view)
        {
            m_View = view ?? throw new ArgumentNullException(nameof(view));
        }

        public void HandleMouseDown(I2DCoordinate position, int click_count, int control_width, int control_height)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            if (click_count >= 2)
            {
                if (m_Selector != null && m_Selector.CountPoints >= 3)
                {
                    var selector = m_Selector;
                    m_Selector = null;
                    m_View.Model.FinalisePolygonalSelection(selector);
                    m_View.Paint();
                }
            }
            else if (click_count == 1)
            {
                m_Selector = m_Selector ?? m_View.Model.CreatePolygonalSelector();
                m_Selector.AddPoint(CoordinateFactory.Create2DCartesian(Normalise(position.X, control_width), Normalise(position.Y, control_height)));
                m_Mouse = position;
                m_View.Paint(true);
            }
        }

        public void HandleMouseDragged(I2DCoordinate position, int control_width, int control_height)
        {
        }

        public void HandleMouseMoved(I2DCoordinate position, int control_width, int control_height)
        {
            if (m_Selector != null)
            {
                m_Mouse = position;
                m_View.Paint(true);
            }
        }

        public void HandleMouseUp(I2DCoordinate position, int click_count, int control_width, int control_height)
        {
        }

        public void Interrupt()
        {
            m_Selector = null;
            m_Mouse = null;
        }

        public void Paint2D(IGraphics context, int width, int height)
        {
            if (m_Selector == null)
            {
                return;
            }

            var vertices = m_Selector.Points.Select(pt => CoordinateFactory.Create2DCartesian((pt.X + 1) * width / 2, height - (pt.Y + 1) * height / 2)).ToList();
            if (m_Mouse != null)
            {
                vertices.Add(CoordinateFactory.Create2DCartesian(m_Mouse.X, height - m_Mouse.Y));
            }
            context.PaintLines(vertices, s_LineWidth, StyleComponent.DefaultViewerBoundaryColor);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// From pixels to the image's -1 to 1 (the frame of the projection camera's image).
        /// </summary>
        private static double Normalise(double position, int size)
        {
            return 2.0 * position / size - 1.0;
        }
    }
}
