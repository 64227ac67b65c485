using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary> Factory to controll the instatiation of IMouseButton behaviours</summary>
    public static class MouseButtonBehaviourFactory
    {
        /// <summary>
        /// Create a mouse button behaviour that does nothing
        /// </summary>
        public static IMouseButtonBehaviour CreateNoBehaviour()
        {
            // Returns a fresh no-op behaviour. UIHandlerAdapter calls Interrupt on every button
            // slot without a null check, so an unused button still needs a behaviour like this
            // one.
            return new NoBehaviourMouseBehaviour();
        }

        /// <summary>
        /// Create a mouse button behaviour that opens and closes the context menu
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateOpenCloseContextMenuBehaviour(IViewable<IContextMenuViewModel> view)
        {
            // The behaviour's constructor throws ArgumentNullException when view is null.
            return new OpenCloseContextMenuMouseBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour that polygonal selection
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreatePolygonalSelectionBehaviour(IViewable<I3DSelectableViewModel> view)
        {
            return new PolygonalSelectionMouseBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour that rectangular selection
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateRectangularSelectionBehaviour(IViewable<I3DSelectableViewModel> view)
        {
            return new RectangularSelectionMouseBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour that rectangular selection in an orthogonal view
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateOrthographicRectangularSelectionBehaviour(IViewable<I3DSelectableViewModel> view)
        {
            // The view is required; a null view throws ArgumentNullException in the behaviour's
            // constructor.
            return new OrthographicRectangularSelectionMouseBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour that polygonal selection in an orthogonal view
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateOrthographicPolygonalSelectionBehaviour(IViewable<I3DSelectableViewModel> view)
        {
            // The behaviour subscribes to view.ViewUpdated when it is constructed and unsubscribes
            // only in Dispose. Dispose it when it is replaced, or the view keeps it alive and
            // still drives it.
            return new OrthographicPolygonalSelectionMouseBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour that profile setup selection
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateProfileSelection2DBehaviour(IViewable<I3DSelectableViewModel> view)
        {
            return new ProfileSelection2DMouseBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour that profile setup selection
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        /// <param name="selectionWidth">Width of the selection</param>
        public static IMouseButtonBehaviour CreateProfileSelection2DBehaviour(IViewable<I3DSelectableViewModel> view, float selectionWidth)
        {
            return new ProfileSelection2DMouseBehaviour(view, selectionWidth);
        }

        /// <summary>
        /// Create a mouse button behaviour shift click point selection
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateShiftClickPointSelectionBehaviour(IViewable<ITranslatableViewModel> view)
        {
            return new ShiftClickPointSelectionBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour click point selection
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateClickPointSelectionBehaviour(IViewable<ITranslatableViewModel> view)
        {
            // This uses the same class as the shift-click behaviour, set through its properties.
            // Shift is not needed, the selection is not kept, and a point is taken only on a
            // stationary click.
            return new ShiftClickPointSelectionBehaviour(view)
            {
                UseShiftClick = false,
                MaintainSelection = false,
                MakePointSelectionOnStationaryClickOnly = true
            };
        }

        /// <summary>
        /// Create a mouse button click point reporting behaviour.
        /// </summary>
        /// <param name="view">view which allows point selection</param>
        public static IMouseButtonBehaviour CreateClickPointReportBehaviour(IViewable<ITranslatableViewModel> view)
        {
            // This matches CreateClickPointSelectionBehaviour except that ReportDontSelect is set.
            // That flag is the only difference between the two.
            return new ShiftClickPointSelectionBehaviour(view)
            {
                UseShiftClick = false,
                MaintainSelection = false,
                MakePointSelectionOnStationaryClickOnly = true,
                ReportDontSelect = true
            };
        }

        /// <summary>
        /// Create a mouse button behaviour rotate and warp
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateRotateAndWarpBehaviour(IViewable<ITranslatableViewModel> view)
        {
            return new RotateAndWarpMouseBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour for zooming
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateZoomBehaviour(IViewable<IViewModel> view)
        {
            return new ZoomMouseButtonBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour for panning
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreatePanBehaviour(IViewable<IViewModel> view)
        {
            // The default pan sensitivity is 0.1. Use the other overload for any other value.
            return new PanMouseBehaviour(view, 0.1);
        }

        /// <summary>
        /// Create a mouse button behaviour for panning
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreatePanBehaviour(IViewable<IViewModel> view, double sensitivity)
        {
            // The sensitivity is passed on unchecked. Any limits are up to PanMouseBehaviour.
            return new PanMouseBehaviour(view, sensitivity);
        }

        /// <summary>
        /// Create a mouse button behaviour for extruded polygon vertex movement
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateExtrudedVertexSelectionBehaviour(IViewable<IExtrudedPolygonViewModel> view)
        {
            return new ExtrudedPolygonVertexMoveSelectionMouseBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour for clearing the extruded polygon vertex selection
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateClearExtrudedVertexSelectionBehaviour(IViewable<IExtrudedPolygonViewModel> view)
        {
            return new ClearExtrudedPolygonVertexSelectionMouseBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour for extruded polygon vertex deletion
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateDeleteExtrudedVertexSelectionBehaviour(IViewable<IExtrudedPolygonViewModel> view)
        {
            return new ExtrudedPolygonVertexDeletionMouseBehaviour(view);
        }

        /// <summary>
        /// Create a mouse button behaviour for extruded polygon vertex insertion
        /// </summary>
        /// <param name="view">The view to add the behaviour to</param>
        public static IMouseButtonBehaviour CreateInsertExtrudedVertexBehaviour(IViewable<IExtrudedPolygonViewModel> view)
        {
            return new ExtrudedPolygonVertexInsertionMouseBehaviour(view);
        }
    }
}
