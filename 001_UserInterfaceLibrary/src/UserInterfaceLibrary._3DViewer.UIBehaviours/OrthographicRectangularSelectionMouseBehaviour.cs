using System;
using System.Collections.Generic;
using PointsLib;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// This behaviour selects points with a rectangular selection.
    /// </summary>
    internal class OrthographicRectangularSelectionMouseBehaviour : IMouseButtonBehaviour
    {
        private readonly IViewable<I3DSelectableViewModel> m_view;

        /// <summary>
        /// This is the press position in model coordinates. It stays null until the first press,
        /// and drags or releases before that are ignored.
        /// </summary>
        private I3DCoordinate m_DownPosition;
        private List<I3DCoordinate> m_BoxPoints;

        public bool IsOutlineVisible { get; set; }

        public OrthographicRectangularSelectionMouseBehaviour(IViewable<I3DSelectableViewModel> view)
        {
            m_view = view ?? throw new ArgumentNullException(nameof(view));
            IsOutlineVisible = false;
        }

        #region Implementation of IMouseButtonBehaviour

        #region Implementation of IMouseButtonHandler

        /// <summary>
        /// Called when the mouse button is pressed mouse down
        /// </summary>
        public void HandleMouseDown(I2DCoordinate position, int clickCount, int controlWidth, int controlHeight)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            m_DownPosition = m_view.Model.Transformation2DTo3D(position);
        }

        /// <summary>
        /// Called when the mouse button is pressed mouse drag
        /// </summary>
        public void HandleMouseDragged(I2DCoordinate position, int controlWidth, int controlHeight)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            // A drag with no recorded press leaves the box unchanged.
            if (m_DownPosition == null)
            {
                return;
            }

            UpdateSelectionBox(m_DownPosition, m_view.Model.Transformation2DTo3D(position));
        }

        /// <summary>
        /// Called when the mouse button is released
        /// </summary>
        public void HandleMouseUp(I2DCoordinate position, int clickCount, int controlWidth, int controlHeight)
        {
            var upPosition = m_view.Model.Transformation2DTo3D(position);
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            if (m_DownPosition == null)
            {
                return;
            }

            // Catch zero 'box' selections
            if (m_DownPosition.X == upPosition.X && m_DownPosition.Y == upPosition.Y)
            {
                // A press and release at exactly the same X and Y select the single point under
                // the cursor instead. The comparison is exact, so a one-unit move counts as a box.
                // With clickCount 1 the box update below still runs.
                m_BoxPoints = new List<I3DCoordinate>();
                m_view.Model.SelectionPoint(upPosition, false);
                m_view.Paint(false);
            }

            // Only single clicks redraw the box on release. m_DownPosition is kept, so later drags
            // use the same anchor until the next press.
            if (clickCount == 1)
            {
                UpdateSelectionBox(m_DownPosition, upPosition);
            }
        }

        /// <summary>
        /// Min and Max put the corners in order whatever the drag direction. For example, down
        /// (5,2) and up (1,7) give corners (1,2), (5,2), (5,7), (1,7). The list goes round the
        /// rectangle, so the polygon never crosses itself. Z is set to 0.
        /// </summary>
        private void UpdateSelectionBox(I3DCoordinate downPosition, I3DCoordinate position)
        {
            var bottomLeft = CoordinateFactory.Create3DCartesian(Math.Min(downPosition.X, position.X), Math.Min(downPosition.Y, position.Y), 0);
            var bottomRight = CoordinateFactory.Create3DCartesian(Math.Max(downPosition.X, position.X), Math.Min(downPosition.Y, position.Y), 0);
            var topLeft = CoordinateFactory.Create3DCartesian(Math.Min(downPosition.X, position.X), Math.Max(downPosition.Y, position.Y), 0);
            var topRight = CoordinateFactory.Create3DCartesian(Math.Max(downPosition.X, position.X), Math.Max(downPosition.Y, position.Y), 0);
            m_BoxPoints = new List<I3DCoordinate> { bottomLeft, bottomRight, topRight, topLeft };
            m_view.Model.DisplayOrthographicPolygonalSelection(m_BoxPoints);
        }

        /// <summary>
        /// Called when the mouse moves (Not button is pressed)
        /// </summary>
        public void HandleMouseMoved(I2DCoordinate position, int controlWidth, int controlHeight)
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

        public void Dispose()
        {
        }

        #endregion

        #endregion
    }
}
