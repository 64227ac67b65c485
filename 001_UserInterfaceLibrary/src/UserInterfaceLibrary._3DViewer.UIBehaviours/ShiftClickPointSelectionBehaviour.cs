/*
 * Rotates the camera while the mouse is dragged and recentres the view on a double click. On a
 * release at the press position, it selects or reports the point under the cursor. The public
 * flags choose four things: whether Shift is required, whether the existing selection is kept,
 * whether any movement cancels the selection, and whether the position is reported instead of
 * selected.
 */
using System;
using PointsLib;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    internal class ShiftClickPointSelectionBehaviour : IMouseButtonBehaviour
    {
        private I2DCoordinate m_DownPosition;
        private bool m_MouseMoved;

        private readonly IViewable<ITranslatableViewModel> m_view;

        /// <summary>
        /// A drag delta of this many pixels or fewer on an axis gives zero rotation on that axis.
        /// </summary>
        private const int s_MinMouseMoveRotation = 2;

        internal ShiftClickPointSelectionBehaviour(IViewable<ITranslatableViewModel> view)
        {
            m_view = view ?? throw new ArgumentNullException(nameof(view));
        }

        public bool UseShiftClick { get; set; } = true;

        public bool ReportDontSelect { get; set; }

        public bool MakePointSelectionOnStationaryClickOnly { get; set; }

        public bool MaintainSelection { get; set; } = true;

        public void HandleMouseMoved(I2DCoordinate position, int controlWidth, int controlHeight)
        {
        }

        public void HandleMouseDown(I2DCoordinate position, int clickCount, int controlWidth, int controlHeight)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            if (clickCount == 2)
            {
                // Marks the click as moved, so the following release does not select when
                // MakePointSelectionOnStationaryClickOnly is set.
                m_MouseMoved = true;
                m_view.Model.SetViewCentreFrom2D(position);
            }
            else if (clickCount == 1)
            {
                m_MouseMoved = false;
                m_DownPosition = position;
            }
        }

        public void HandleMouseDragged(I2DCoordinate position, int controlWidth, int controlHeight)
        {
            if (position == null)
            {
                throw new ArgumentNullException(nameof(position));
            }

            m_MouseMoved = true;

            m_DownPosition = m_DownPosition ?? position;

            var deltaX = position.X - m_DownPosition.X;
            var deltaY = position.Y - m_DownPosition.Y;

            // Vertical movement gives the first angle and horizontal movement the second. Each is
            // the delta divided by the control size, times two, so the same drag rotates less in a
            // larger control.
            m_view.Camera.Rotate((MathsLib.Angle)(Math.Abs(deltaY) > s_MinMouseMoveRotation ?
                deltaY / controlHeight * 2 : 0),
                (MathsLib.Angle)(Math.Abs(deltaX) > s_MinMouseMoveRotation ?
                    deltaX / controlWidth * 2 : 0));

            // The reference point moves to each drag position, so rotation follows incremental
            // deltas rather than the distance from the press.
            m_DownPosition = position;
        }

        public void HandleMouseUp(I2DCoordinate position, int clickCount, int controlWidth, int controlHeight)
        {
            // Drags move m_DownPosition, so a drag that ends at its last drag position also passes
            // this equality test, unless MakePointSelectionOnStationaryClickOnly rejects clicks
            // that moved.
            if (m_DownPosition != null && m_DownPosition.X == position.X && m_DownPosition.Y == position.Y &&
                (!MakePointSelectionOnStationaryClickOnly || !m_MouseMoved))
            {
                // Modifiers must equal Shift alone; Shift held with Ctrl does not select.
                if (!UseShiftClick || System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Shift)
                {
                    if (ReportDontSelect)
                    {
                        // Returns before the repaint below.
                        m_view.Model.ReportPosition(position);
                        return;
                    }
                    else
                    {
                        m_view.Model.SelectionPoint(position, MaintainSelection);
                    }
                }
            }

            m_view.Paint(false);
        }

        #region Implmentation of IUIHandler interface

        public void Interrupt()
        {
        }

        public void Paint2D(IGraphics context, int width, int height)
        {
        }

        #endregion

        #region Implementation of IDisposable

        public void Dispose()
        {
        }

        #endregion
    }
}
