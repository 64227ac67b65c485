/*
 * Builds a polygon on the model's plane from single clicks, previews it through
 * DisplayOrthographicPolygonalSelection as the cursor moves, and completes it on a double click.
 * Each click is mapped to 3D with Transformation2DTo3D and appended to m_PolygonPoints. A mouse
 * move appends the cursor point only for a single display call. The IsSelectingPolygon property
 * tracks whether a polygon is in progress, locks camera rotation while it is true and restores the
 * earlier lock state when it becomes false. From construction until Dispose, any ViewUpdated event
 * ends the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PointsLib;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// This behaviour selects points with a polygonal selection with orthographic view.
    /// </summary>
    internal class OrthographicPolygonalSelectionMouseBehaviour : IMouseButtonBehaviour
    {
        private bool m_IsSelectingPolygon;
        private List<I3DCoordinate> m_PolygonPoints;
        /// <summary>
        /// Camera rotation locks as they were when the current selection began. Null means no state
        /// has been captured since the last reset.
        /// </summary>
        private bool? OriginalHorizontalRotationLock = null;
        private bool? OriginalVerticalRotationLock = null;

        private bool IsSelectingPolygon
        {
            get { return m_IsSelectingPolygon; }
            // Setting true locks both rotations. Setting false releases only the locks that were
            // off when the selection started, so a lock that was already on stays on.
            set
            {
                m_IsSelectingPolygon = value;

                if (value)
                {
                    // The locks are captured only on the first transition to true. A later true
                    // assignment, such as the one in HandleMouseUp, does not record the lock this
                    // property applied itself.
                    if (OriginalHorizontalRotationLock == null)
                    {
                        OriginalHorizontalRotationLock = m_view.Camera.LockHorizontalRotation;
                        OriginalVerticalRotationLock = m_view.Camera.LockVerticalRotation;
                    }

                    m_view.Camera.Lock(CameraLocks.Rotation);
                }
                else
                {
                    if (OriginalHorizontalRotationLock != null && OriginalVerticalRotationLock != null)
                    {
                        if (!OriginalHorizontalRotationLock.Value)
                            m_view.Camera.Unlock(CameraLocks.HorizontalRotation);

                        if (!OriginalVerticalRotationLock.Value)
                            m_view.Camera.Unlock(CameraLocks.VerticalRotation);
                    }
                    else
                    {
                        // When no state was captured, as when ViewerChanged runs while no polygon
                        // is in progress, all rotation is unlocked.
                        m_view.Camera.Unlock(CameraLocks.Rotation);
                    }

                    OriginalHorizontalRotationLock = null;
                    OriginalVerticalRotationLock = null;
                }
            }
        }

        private readonly IViewable<I3DSelectableViewModel> m_view;

        public OrthographicPolygonalSelectionMouseBehaviour(IViewable<I3DSelectableViewModel> view)
        {
            m_view = view ?? throw new ArgumentNullException(nameof(view));
            m_IsSelectingPolygon = false;

            // The handler is removed in Dispose(bool).
            m_view.ViewUpdated += ViewerChanged;
        }

        public bool IsOutlineVisible { get; set; }

        #region Implementation of IMouseButtonBehaviour

        #region Implementation of IMouseButtonHandler

        /// <summary>
        /// Called when the mouse button is pressed mouse down
        /// </summary>
        public void HandleMouseDown(I2DCoordinate position, int click_count, int control_width, int control_height)
        {
            // On a double click, the first click has already added a vertex at the same spot, so
            // that vertex is dropped. Finishing needs more than three points before the removal,
            // so at least three remain. Example: three vertices plus the duplicate make four, and
            // three remain after removal.
            if (click_count >= 2)
            {
                if (m_PolygonPoints.Count() > 3)
                {
                    m_PolygonPoints.Remove(m_PolygonPoints.Last());
                    FinaliseSelection();
                }
            }
            else if (click_count == 1)
            {
                // The first single click starts a new list and locks rotation. Later clicks append
                // to that list.
                if (!IsSelectingPolygon)
                {
                    m_PolygonPoints = new List<I3DCoordinate>();
                    IsSelectingPolygon = true;
                }

                if (m_PolygonPoints != null)
                {
                    m_PolygonPoints.Add(m_view.Model.Transformation2DTo3D(CoordinateFactory.Create2DCartesian(position.X, position.Y)));
                    m_view.Model.DisplayOrthographicPolygonalSelection(m_PolygonPoints);
                }
            }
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
            // After the first vertex is placed, a release also selects points at the cursor.
            // Reassigning the property keeps the captured locks.
            if (m_PolygonPoints.Count == 1)
            {
                m_view.Model.SelectOrthographicPointsFrom2DPoint(position);
                IsSelectingPolygon = true;
            }
        }

        /// <summary>
        /// Called when the mouse moves (Not button is pressed)
        /// </summary>
        public void HandleMouseMoved(I2DCoordinate position, int control_width, int control_height)
        {
            // The cursor point is added only for this display call and then removed, so the stored
            // list holds clicked vertices only. Example: with two vertices stored, three are drawn
            // and two remain.
            if (IsSelectingPolygon)
            {
                m_PolygonPoints.Add(m_view.Model.Transformation2DTo3D(CoordinateFactory.Create2DCartesian(position.X, position.Y)));
                m_view.Model.DisplayOrthographicPolygonalSelection(m_PolygonPoints);
                m_PolygonPoints.Remove(m_PolygonPoints.Last());
            }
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

        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Detaches the handler added in the constructor, so view updates no longer
                    // reach this instance.
                    m_view.ViewUpdated -= ViewerChanged;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #endregion

        private void ViewerChanged(object sender, EventArgs e)
        {
            // Any view update abandons a polygon in progress and restores the rotation locks.
            IsSelectingPolygon = false;
        }

        private void FinaliseSelection()
        {
            // The state is set false first, which restores rotation before the polygon is shown.
            // With fewer than three points, only the view is repainted.
            if (IsSelectingPolygon && m_PolygonPoints != null)
            {
                IsSelectingPolygon = false;

                if (m_PolygonPoints.Count >= 3)
                {
                    m_view.Model.DisplayOrthographicPolygonalSelection(m_PolygonPoints);
                }
                else
                {
                    m_view.Paint(false);
                }
            }
        }

        /// <summary>
        /// Cancels any in progress selection
        /// </summary>
        public void CancelSelection()
        {
            IsSelectingPolygon = false;
        }
    }
}
