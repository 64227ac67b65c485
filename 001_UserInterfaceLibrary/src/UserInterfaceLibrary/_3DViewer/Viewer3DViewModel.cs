/*
 * Holds the state behind a 3D point viewer and turns screen-space mouse input into selections on
 * its layers. That state covers the point layers, separate boundary and floor layers, point sizes,
 * the context menu and the mouse and keyboard behaviours. Create builds the instance with its
 * first layers, and SetViewable must follow before any camera-dependent member is used, because
 * the Camera property throws while no view is attached. Screen positions go through
 * Transformation2DTo3D into world coordinates, then into rays, plane selectors or outlines that
 * the layers apply to their own points, and the results are raised through PointSelectionUpdated.
 * The mode methods swap the mouse behaviours and camera locks, and RestoreDefaultSelectionMethod
 * puts back the behaviours captured in SetViewable. Layer changes come back through
 * LayerViewLayerChanged, which recomputes the view centre and bounding radius and repaints.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using UserInterfaceLibrary.Graphics;
using UserInterfaceLibrary.Menus;
using System.Diagnostics.Contracts;
using PointsLib;
using MathsLib;
using System.Windows;
using System.Windows.Media.Media3D;
using UserInterfaceLibrary._3DViewer.UIBehaviours;
using PointsLib.Rendering;
using UserInterfaceLibrary._3DViewer.Layers;
using System.Drawing;
using PointsLib.Shapes;
using PointsLib.Monitoring;
using System.Windows.Controls.Primitives;
using PointsLib.Maths;
using UserInterfaceLibrary.Enumerations;
using UserInterfaceLibrary.Styles;


namespace UserInterfaceLibrary._3DViewer
{
    public class Viewer3DViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel, IPoint3DViewModel
    {
        //Events
        public event EventHandler CurrentBoundaryUpdated;
        /// <summary>
        /// Raised after click, specific-point, position-report and polygonal selections with the
        /// world coordinates involved. FinalisePolygonalSelection also checks whether it has
        /// subscribers to decide whether to gather points at all.
        /// </summary>
        public event EventHandler<PointSelectionUpdatedEventArgs> PointSelectionUpdated;
        /// <summary>
        /// Raised by SelectAndDeleteVertexFromExtrudedPolygonLayers to say whether a click selected
        /// a vertex, deleted it, or was refused because too few vertices remain.
        /// </summary>
        public event EventHandler<VertexDeletionResult> VertexDeletionStatusChanged;

        #region Private Members

        /// <summary>
        /// Backing for the Viewer property.
        /// </summary>
        private IViewable<IPoint3DViewModel> m_view;

        /// <summary>
        /// Reapplied to CurrentBoundaryColour whenever BoundarySelectionModeOn is called without an
        /// override.
        /// </summary>
        private readonly Color s_DefaultBoundaryColour = StyleComponent.DefaultViewerBoundaryColor;
        private MathsLib.Vector3d m_CentralCoordinate;
        /// <summary>
        /// Recomputed by UpdateViewCentre together with the centre; it is 0 when nothing visible
        /// contributes.
        /// </summary>
        private double m_BoundingRadius;
        private IReadOnlyList<WPFMenuItem> m_ContextMenuItems;
        /// <summary>
        /// Point layers in display order. TryAddLayers inserts at the front, so the most recently
        /// added layer is enumerated first.
        /// </summary>
        private readonly List<IViewLayer> m_Layers = new List<IViewLayer>();
        /// <summary>
        /// The vertex editing methods search only these layers for highlighted extruded polygons.
        /// The view model is subscribed to their change events while it holds them.
        /// </summary>
        private readonly List<IViewLayer> m_Boundaries = new List<IViewLayer>();
        /// <summary>
        /// Used for the view centre only when no visible point layer has points. The Floors setter
        /// does not subscribe to their change events.
        /// </summary>
        private readonly List<IViewLayer> m_Floors = new List<IViewLayer>();
        /// <summary>
        /// Kept at 0.25 or above when set through PointSize; the constructor starts it at 0.5.
        /// </summary>
        private float m_PointSize;
        private const float s_SelectedPointSize = 10.0f;
        private const float s_DefaultPointSize = 0.5f;
        private bool m_IsLayerSelectorEnabled;
        private bool m_IsContextMenuVisible;
        /// <summary>
        /// Sensitivity used to build the default right-button pan. SetPanSensitivity can replace
        /// it.
        /// </summary>
        private double m_DefaultPanSensitivity = 0.1;
        /// <summary>
        /// Captured in SetViewable, and the right-button one is rebuilt by SetPanSensitivity.
        /// RestoreDefaultSelectionMethod puts both back after any mode change.
        /// </summary>
        private IMouseButtonBehaviour m_DefaultLeftClickBehaviour;
        private IMouseButtonBehaviour m_DefaultRightClickBehaviour;
        /// <summary>
        /// Holds NaN when UpdateBoundingBox was given no limit, which makes BoundingBoxMaxZ and
        /// BoundingBoxMinZ fall back to the visible extent.
        /// </summary>
        private float m_BoundingBoxMaxZ;
        private float m_BoundingBoxMinZ;
        private bool m_BoundingBoxVisible;
        /// <summary>
        /// Projection recorded by SetTopDownOrthgraphicView before it forces orthographic. It stays
        /// null until that first happens, and RestoreDefaultSelectionMethod reapplies it once it is
        /// set.
        /// </summary>
        private bool? m_ProjectionPriorToBoundarySelection;
        //The vertex selection precision is defined as the ratio between the size of the screen and the spatial distance between the corners of the viewport
        private const double s_VertexSelectionTolerance = 110;
        /// <summary>
        /// Layer holding the vertex picked by the last successful vertex selection or insertion.
        /// MoveSelectedVertexTo and the two-click deletion work on it, and it is null when nothing
        /// is selected.
        /// </summary>
        private IExtrudedPolygonLayer<IColourable3DPoint> m_LayerWithSelectedVertex;
        /// <summary>
        /// Lock state captured by SetDefaultCameraLockBehaviour. While it is null,
        /// RestoreDefaultSelectionMethod unlocks the camera completely instead.
        /// </summary>
        private CameraLockState m_DefaultCameraBehaviour;
        #endregion

        #region Component Instantiations

        /// <summary>
        /// Private Constructor to prevent direct instantiation. Use factory method Create() instead.
        /// </summary>
        Viewer3DViewModel() : base(validate: false)
        {
            // Assigning through the property copies into a fresh list and raises a change
            // notification, so the getter has a list from construction onwards.
            ContextMenuItems = new List<WPFMenuItem>(Enumerable.Empty<WPFMenuItem>());
            
            m_PointSize = s_DefaultPointSize;
            m_BoundingBoxMaxZ = 0;
            m_BoundingBoxMinZ = 0;
            m_BoundingBoxVisible = false;
            // Selected points start at the normal point size. The point-selection modes raise it
            // to 10, and RestoreDefaultSelectionMethod brings it back.
            SelectedPointSize = s_DefaultPointSize;
            m_IsLayerSelectorEnabled = false;
            CurrentBoundaryColour = s_DefaultBoundaryColour;
        }

        /// <summary>
        /// Convenience factory method with same name as that used in the Viewer3DModel for consistency.
        /// </summary>
        public static Viewer3DViewModel Create(ICollection<IViewLayer> layers = null)
        {
            // No view is attached yet, so the view centre and the mouse behaviours stay unset
            // until SetViewable is called.
            var result = new Viewer3DViewModel();

            // A null collection or null entries add nothing. Layers are inserted at the front, so
            // their order ends up reversed.
            result.TryAddLayers(layers);

            return result;
        }
        
        /// <summary>
        /// Internal function for setting the IViewable component after object has been instanitated.
        /// </summary>
        internal void SetViewable(IViewable<IPoint3DViewModel> view)
        {
            // Every camera access goes through m_view, so this must happen before any
            // camera-dependent member is used.
            m_view = view ?? throw new ArgumentNullException("view");
            
            // Computes the centre and radius from the layers Create added, because adding them
            // through TryAddLayers did not trigger LayerViewLayerChanged.
            UpdateViewCentre();

            // Default mapping: right drag pans, both buttons zoom, left drag rotates, the wheel
            // zooms and the keyboard gets the standard bindings.
            UIBehaviour = new ViewerUIBehaviour
            {
                RightMouseButtonBehaviour = MouseButtonBehaviourFactory.CreatePanBehaviour(view, m_DefaultPanSensitivity),
                BothMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateZoomBehaviour(view),
                LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateRotateAndWarpBehaviour(view),
                ScrollWheelBehaviour = new ZoomScrollWheelBehaviour(view),
                KeyboardBehaviour = KeyboardBehaviourFactory.CreateStandardKeyboardBehaviour(view),
            };

            // Kept so RestoreDefaultSelectionMethod can return to these exact instances after a
            // mode swaps them out.
            m_DefaultLeftClickBehaviour = UIBehaviour.LeftMouseButtonBehaviour;
            m_DefaultRightClickBehaviour = UIBehaviour.RightMouseButtonBehaviour;
        }
        #endregion
        #region Public Components
        
        /// <summary>
        /// The camera associated with the viewer.
        /// </summary>
        private ICamera Camera
        {
            get
            {
                // The null-conditional makes a missing view and a view without a camera fail the
                // same way below.
                var result = m_view?.Camera;

                if (result == null)
                {
                    throw new NullReferenceException("View is not set");
                }

                return result;
            }
        }

        /// <summary>
        /// The colour of the current boundary selector. This should be updated via the BoundarySelectionModeOn method
        /// whenever a boundary selection is performed.
        /// </summary>
        public Color CurrentBoundaryColour { get; private set; }

        /// <summary>
        /// The current selection box used for planar boundary selections.
        /// </summary>
        public PlanarSelector CurrentSelectionBox { get; private set; }

        /// <summary>
        /// The total point count of all layers.
        /// </summary>
        public long TotalPointCount => Layers.Sum(x => x.PointCount);

        /// <summary>
        /// The extent of all three dimensions of the volume of the visible Layers.
        /// </summary>
        public I3DExtent VisibleExtent => Extent3D.From((I3DViewerViewModel)this);
        
        /// <summary>
        /// Without a visible bounding box, or when no Z limit was supplied (stored as NaN), the top
        /// of the visible extent is used. For example, UpdateBoundingBox(true, false, 12f) makes
        /// this 12 while BoundingBoxMinZ still follows the extent.
        /// </summary>
        public float BoundingBoxMaxZ => !m_BoundingBoxVisible || Single.IsNaN(m_BoundingBoxMaxZ) ? VisibleExtent.MaxZ: m_BoundingBoxMaxZ;
        public float BoundingBoxMinZ => !m_BoundingBoxVisible || Single.IsNaN(m_BoundingBoxMinZ) ? VisibleExtent.MinZ : m_BoundingBoxMinZ;

        /// <summary>
        /// The size that individual points in the Layers should be rendered at.
        /// </summary>
        public float PointSize
        {
            get { return m_PointSize; }
            set
            {
                // Sizes below 0.25 are clamped, so setting 0.1 stores 0.25 while 0.3 is kept as
                // given.
                m_PointSize = value < 0.25 ? 0.25f : value;

                notifyPropertyChanged();
            }
        }

        /// <summary>
        /// The rendering pointsize for selected points.
        /// </summary>
        public float SelectedPointSize { get; private set; }

        /// <summary>
        /// A list of the context menu items that will configure the right click context menu when it is open.
        /// </summary>
        public IReadOnlyCollection<WPFMenuItem> ContextMenuItems
        {
            get { return m_ContextMenuItems; }
            set
            {
                // Copies the incoming items, so later changes to the caller's collection do not
                // reach the menu. A null value throws here.
                m_ContextMenuItems = value.ToList();

                notifyPropertyChanged();
            }
        }

        /// <summary>
        /// The current visibility status of the context menu.
        /// </summary>
        public bool IsContextMenuVisible
        {
            get { return m_IsContextMenuVisible; }
            set
            {
                m_IsContextMenuVisible = value;

                notifyPropertyChanged();
            }
        }

        /// <summary>
        /// Determines whether the Layer selector is visible. Setting to True does not mean it will always be visible.
        /// The Layer selector will only be visible if the number of Layers is greater than 1.
        /// </summary>
        public bool IsLayerSelectorVisible => (m_IsLayerSelectorEnabled && Layers.Count() > 1);

        public bool IsLayerSelectorEnabled
        {
            get { return m_IsLayerSelectorEnabled; }
            set 
            { 
                m_IsLayerSelectorEnabled = value;

                notifyPropertyChanged();
                // IsLayerSelectorVisible is derived from this flag, so bindings to it must be
                // notified separately.
                notifyPropertyChanged(() => IsLayerSelectorVisible);
            }
        }

        /// <summary>
        /// All the Layers that are currently being rendered by the viewer.
        /// </summary>
        public IEnumerable<IViewLayer> Layers => m_Layers;
        
        public IEnumerable<IViewLayer> Boundaries
        {
            get => m_Boundaries;
            set
            {
                // Detaches from the outgoing boundaries first, so they stop triggering recentring
                // and repaints once replaced.
                foreach(var boundary in m_Boundaries)
                {
                    boundary.ViewLayerChanged -= LayerViewLayerChanged;
                }
                
                m_Boundaries.Clear();
                // Assigning null leaves no boundaries.
                m_Boundaries.AddRange(value ?? Enumerable.Empty<IViewLayer>());

                foreach (var boundary in m_Boundaries)
                {
                    boundary.ViewLayerChanged += LayerViewLayerChanged;
                }
                
                m_view?.Paint();
                notifyPropertyChanged();
            }
        }
        
        public IEnumerable<IViewLayer> Floors
        {
            get => m_Floors;
            set
            {
                m_Floors.Clear();
                m_Floors.AddRange(value ?? Enumerable.Empty<IViewLayer>());

                // Recentres only when there are no point layers at all, hidden ones included.
                // Otherwise the floors stay out of the centre calculation until those layers are
                // gone.
                if (CanUpdateViewCentreForFloor)
                {
                    UpdateViewCentre();
                }

                m_view?.Paint();
                notifyPropertyChanged();
            }
        }

        /// <summary>
        /// Outline currently drawn as the boundary. It is set by polygonal selections and the
        /// bounding box, and cleared by RestoreDefaultSelectionMethod.
        /// </summary>
        public I3DPointSet<IColourable3DPoint> CurrentBoundaryPoints { get; set; }

        public bool CanUpdateViewCentreForFloor => !Layers.Any();

        /// <summary>
        /// Determines whether subsampling of points should be forced by the viewer, if subsampling is used.
        /// </summary>
        public bool ForceDownsample { get; set; }

        public IViewerUIBehaviour UIBehaviour { get; private set; }

        /// <summary>
        /// Gets whether the view port is currently set to Orthographic or Perspective view.
        /// Set this property to true to set the viewport to Orthographic.
        /// Set this property to false to set the viewport to Perspective.
        /// </summary>
        public bool IsOrthographic
        {
            // Reads live from the camera each time, so it reflects projection changes made
            // elsewhere.
            get { return Camera.ProjectionMode == ProjectionType.Othographic; }
            set
            {
                var projectionType = value ? ProjectionType.Othographic : ProjectionType.Perspective;

                // Skips SetProjection when the camera is already in the requested mode.
                if (projectionType != Camera.ProjectionMode)
                {
                    Camera.SetProjection(projectionType);
                }
            }
        }
        #endregion

        #region IPOintViewModelBindings
        public double BoundingRadius => m_BoundingRadius;
                
        /// <summary>
        /// The central point of the object that is being modelled.
        /// </summary>
        public MathsLib.Vector3d CentralCoordinate => m_CentralCoordinate;
        
        public void SetDefaultCameraLockBehaviour()
        {
            // Snapshot of the camera's current locks, restored later by
            // RestoreDefaultSelectionMethod when fixView is false.
            m_DefaultCameraBehaviour = new CameraLockState(Camera);
        }

        public void UpdateLayersFromList(Dictionary<string, I3DViewerSettablePointProvider<IMonitorable>> updateLayers, bool deleteLayers = false)
        {
            // Layers whose names are not keys in updateLayers. The query is lazy and is evaluated
            // against the current list each time it is used.
            var toChange = Layers.Where(l => !updateLayers.ContainsKey(l.LayerName));

            if (deleteLayers == true)
            {
                // TryRemoveLayers takes a snapshot of this query before removing, so the list is
                // not changed while the query walks it.
                TryRemoveLayers(toChange);
            }
            else
            {
                // Without deletion the unmatched layers are only hidden, and they stay in the list
                // where a later update with the same name can show them again.
                toChange.Iterate(x => x.IsVisible = false);
            }

            // Layers already matched by name are shown again and keep their existing data. The
            // providers given for them in updateLayers are not applied.
            Layers.Where(l => updateLayers.ContainsKey(l.LayerName)).Iterate(l => l.IsVisible = true);

            var existingKeys = new HashSet<string>(Layers.Select(x => x.LayerName));

            // Only keys with no layer of that name get a new layer. For example, existing {A,B}
            // with updateLayers {B,C} hides or deletes A, shows B and creates C.
            var newLayers = updateLayers.Where(ul => !existingKeys.Contains(ul.Key));

            // Each provider is cast to I3DViewerPointProvider; a value that is not one throws
            // here.
            TryAddLayers(newLayers.Select(kv => ViewLayerFactory.CreateViewLayerForPoints(kv.Key, (I3DViewerPointProvider<IMonitorable>)kv.Value)));

            notifyPropertyChanged(() => Layers);
            notifyPropertyChanged(() => IsLayerSelectorVisible);

            // Called directly so the whole batch is recentred and repainted once.
            LayerViewLayerChanged();

            // Forces a full garbage collection after layers may have been disposed or replaced.
            GC.Collect();
        }

        public void AddLayer(IViewLayer layer)
        {
            // Notifies and repaints only when the layer was non-null and actually added.
            if (TryAddLayers(new IViewLayer[] { layer }) > 0)
            {
                notifyPropertyChanged(() => Layers);
                notifyPropertyChanged(() => IsLayerSelectorVisible);

                LayerViewLayerChanged();
            }
        }

        public void RemoveLayer(string name)
        {
            if (String.IsNullOrEmpty(name))
            {
                // Empty names are rejected as well as null.
                throw new ArgumentNullException(nameof(name));
            }

            // Take(1) removes only the first layer with this name if several share it.
            var layerToRemove = Layers.Where(x => x.LayerName == name).Take(1);

            if (TryRemoveLayers(layerToRemove))
            {
                notifyPropertyChanged(() => Layers);
                notifyPropertyChanged(() => IsLayerSelectorVisible);

                LayerViewLayerChanged();
            }
        }

        public void RemoveAllLayers()
        {
            // Unsubscribes and disposes the layers. Unlike RemoveLayer, it does not recentre or
            // repaint.
            DisposeAllLayers();
            
            notifyPropertyChanged(() => Layers);
            notifyPropertyChanged(() => IsLayerSelectorVisible);
        }

        public void SelectPointsFrom2D(I2DCoordinate topLeft, I2DCoordinate topRight, I2DCoordinate bottomLeft, I2DCoordinate bottomRight)
        {
            // A drag whose corners differ in both X and Y becomes an area selection. A click, or a
            // drag collapsed onto a line, is treated as a single point selection at topLeft that
            // replaces the current selection.
            if (topLeft.X != bottomRight.X && topLeft.Y != bottomRight.Y)
            {
                SelectionArea(topLeft, topRight, bottomLeft, bottomRight);
            }
            else
            {
                SelectionPoint(topLeft, false);
            }

            m_view?.Paint();
        }

        public void SelectOrthographicPointsFrom2D(I2DCoordinate topLeft, I2DCoordinate topRight, I2DCoordinate bottomLeft,
            I2DCoordinate bottomRight)
        {
            if (topLeft.X != bottomRight.X && topLeft.Y != bottomRight.Y)
            {
                // The corners are ordered around the rectangle (top-left, top-right, bottom-right,
                // bottom-left), so the outline closes as a loop instead of crossing itself.
                var vertices = new[]
                {
                    Transformation2DTo3D(topLeft),
                    Transformation2DTo3D(topRight),
                    Transformation2DTo3D(bottomRight),
                    Transformation2DTo3D(bottomLeft)
                };
                DisplayOrthographicPolygonalSelection(vertices);
            }
            else
            {
                SelectOrthographicPointsFrom2DPoint(topLeft);
            }
        }

        public void SelectOrthographicPointsFrom2DPoint(I2DCoordinate point)
        {
            var coordinate = Transformation2DTo3D(point);

            foreach (var layer in Layers)
            {
                // Only X and Y of the unprojected point are passed, so each layer matches from the
                // top-down position regardless of depth.
                layer.SingleSelectionFromXY(CoordinateFactory.Create2DCartesian(coordinate.X, coordinate.Y));
            }

            m_view?.Paint();
        }

        public void DisplayOrthographicPolygonalSelection(IEnumerable<I3DCoordinate> vertices)
        {
            // Each vertex takes the current boundary colour, so an override given to
            // BoundarySelectionModeOn decides how the outline is drawn.
            var selectionBoundary = vertices.Select(x => CoordinateFactory.CreateColourable3DCartesian(x.X, x.Y, x.Z,
                CurrentBoundaryColour.R, CurrentBoundaryColour.G, CurrentBoundaryColour.B));

            CurrentBoundaryPoints = selectionBoundary.AsI3DPointSet();

            // Subscribers receive null for both sender and arguments here, unlike
            // RestoreDefaultSelectionMethod, which passes this and EventArgs.Empty.
            CurrentBoundaryUpdated?.Invoke(null, null);
            
            m_view?.Paint();
        }

        public void UpdateBoundingBox(bool isBoundingBoxVisible, bool suppress, float? maxZ = null, float? minZ = null)
        {
            // Without any visible layer the box is removed, even when it was requested.
            var visibleLayers = Layers.Any(l => l.IsVisible);
            if (visibleLayers && isBoundingBoxVisible)
            {
                var extent = VisibleExtent;
                
                // Draws the XY footprint of the visible extent as a green rectangle at z = 0.
                // Height is carried separately by the Z limits below.
                CurrentBoundaryPoints = new IColourable3DPoint[]
                {
                    CoordinateFactory.CreateColourable3DCartesian(extent.MinX,extent.MinY,0,0,255,0),
                    CoordinateFactory.CreateColourable3DCartesian(extent.MinX,extent.MaxY,0,0,255,0),
                    CoordinateFactory.CreateColourable3DCartesian(extent.MaxX,extent.MaxY,0,0,255,0),
                    CoordinateFactory.CreateColourable3DCartesian(extent.MaxX,extent.MinY,0,0,255,0),
                }.AsI3DPointSet();

                // Missing limits are stored as NaN so the BoundingBoxMaxZ and BoundingBoxMinZ
                // getters fall back to the visible extent.
                m_BoundingBoxMaxZ = maxZ ?? Single.NaN;
                m_BoundingBoxMinZ = minZ ?? Single.NaN;
                m_BoundingBoxVisible = true;
            }
            else
            {
                CurrentBoundaryPoints = null;
                m_BoundingBoxVisible = false;
            }

            // suppress lets callers batch several updates before one repaint.
            if (!suppress)
            {
                m_view?.Paint();
            }
        }

        public PolygonalSelector CreatePolygonalSelector()
        {
            // The selector uses a projection built from the current camera and view, so it
            // reflects the camera at the moment of creation.
            return new PolygonalSelector(Camera.CreateProjectionCamera(m_view));
        }

        public void FinalisePolygonalSelection(PolygonalSelector poly, bool reportPointsOnly = false)
        {
            if (poly == null)
            {
                throw new ArgumentNullException(nameof(poly));
            }

            // With no subscriber there is nobody to report to, so a report-only request does
            // nothing at all.
            if (reportPointsOnly && PointSelectionUpdated == null)
            {
                return;
            }

            // Without subscribers the layers update their own selection and no points are
            // gathered.
            if (PointSelectionUpdated == null)
            {
                Layers.Iterate(layer =>
                {
                    layer.UpdateSelectionFromPolygonalSelector(poly);
                });
            }
            else
            {
                var selectedPoints = new List<I3DCoordinate>();

                if (reportPointsOnly)
                {
                   // Report-only collects the points inside the polygon without changing any
                   // layer's selection.
                   Layers.Iterate(layer =>
                   {
                       selectedPoints.AddRange(layer.GetSelectionFromPolygonSelector(poly));
                   });
                }
                else
                {
                    Layers.Iterate(layer =>
                    {
                        selectedPoints.AddRange(layer.UpdateSelectionFromPolygonalSelectorWithReturn(poly));
                    });
                }

                // Raised even when no layer returned points, in which case the list is empty.
                PointSelectionUpdated?.Invoke(this, new PointSelectionUpdatedEventArgs(selectedPoints));
            }
        }

        public void SetViewCentreFrom2D(I2DCoordinate point)
        {
            var worldPosition = Transformation2DTo3D(point);

            // Builds a ray from the camera through the unprojected click position.
            var direction = (worldPosition.AsVector3d() - Camera.CameraPosition).Normalised;
            var origin = Camera.CameraPosition;

            // If no visible layer has a defined centre, the camera target is left unchanged.
            if (Layers.Any(ly => ly.HasDefinedCentre && ly.IsVisible))
            {
                // Each visible layer with a defined centre gives the point where the ray meets it.
                // The point chosen has the smallest squared distance from the ray, found by
                // removing from (origin - vec) its component along direction. For example, with
                // the ray along +X from the origin, a point at (5,2,0) scores 4 and one at (9,1,0)
                // scores 1, so the second wins.
                var bestIntersection = Layers.Where(ly => ly.HasDefinedCentre && ly.IsVisible)
                    .Select(ly => ly.GetLineIntersectionPoint(origin, direction))
                    .MinElement(vec => (origin - vec - (origin - vec).Dot(direction) * direction).SqMagnitude);
                Camera.SetTarget(bestIntersection);
            }
        }

        public void SetViewCentreFrom3D(I3DCoordinate point)
        {
            Camera.SetTarget(point.AsVector3d());
        }

        public void SetView(MathsLib.Vector3d cameraPosition, MathsLib.Vector3d target)
        {
            Camera.SetPosition(cameraPosition);
            Camera.SetTarget(target);
        }

        public void ReleaseView()
        {
            // Clears every camera lock, including those set by fixView or by the top-down view.
            Camera.Unlock(CameraLocks.All);
        }

        public void SetPanSensitivity(double sensitivity, bool updateDefaultSensitivity = false)
        {
            if (updateDefaultSensitivity)
            {
                // Also rebuilds the stored default pan, so RestoreDefaultSelectionMethod keeps the
                // new sensitivity.
                m_DefaultPanSensitivity = sensitivity;
                m_DefaultRightClickBehaviour = MouseButtonBehaviourFactory.CreatePanBehaviour(m_view, m_DefaultPanSensitivity);
            }

            // The active right-button behaviour is replaced in either case, including in modes
            // that had set their own right-button behaviour.
            UIBehaviour.RightMouseButtonBehaviour = MouseButtonBehaviourFactory.CreatePanBehaviour(m_view, sensitivity);
        }

        /// <summary>
        /// Builds a selector bounded by four planes, each passing through camera_position and two
        /// unprojected corners, and keeps it as CurrentSelectionBox.
        /// </summary>
        public PlanarSelector CreatePlanarSelector(I2DCoordinate topLeft, I2DCoordinate topRight, I2DCoordinate bottomLeft,
            I2DCoordinate bottomRight, I3DCoordinate camera_position)
        {
            //All points need to be projected onto the 3D environment 
            var t_r = Transformation2DTo3D(bottomRight);
            var t_l = Transformation2DTo3D(topRight);
            var b_l = Transformation2DTo3D(topLeft);
            var b_r = Transformation2DTo3D(bottomLeft);
            var cam = camera_position;

            //Some calculations are based on the central point, this will approximate the model the best
            var centralPoint = new[] { t_l, b_r, t_r, b_l }.Average(pt => pt.AsVector3d());
            var direction = centralPoint - cam.AsVector3d();

            //Create the four planes based on the calculations
            var leftPlane = PlaneFitting.FitPlaneToPoints(new[] { cam, b_l, t_l }.AsI3DPointSet());
            var rightPlane = PlaneFitting.FitPlaneToPoints(new[] { cam, b_r, t_r }.AsI3DPointSet());
            var upPlane = PlaneFitting.FitPlaneToPoints(new[] { cam, b_l, b_r }.AsI3DPointSet());
            var downPlane = PlaneFitting.FitPlaneToPoints(new[] { cam, t_l, t_r }.AsI3DPointSet());

            //Depending on the direction of the normal for the plane, it needs to be reversed
            downPlane =
                Math.Sign(downPlane.Normal.Dot(downPlane.PointOnPlane.AsVector3d() - centralPoint)) !=
                Math.Sign(upPlane.Normal.Dot(upPlane.PointOnPlane.AsVector3d() - centralPoint))
                    ? downPlane
                    : new PointsLib.Maths.Plane(downPlane.PointOnPlane, -downPlane.Normal);
            // As with downPlane above, a plane's normal is reversed when it faces the central
            // point with the same sign as its partner's, so left/right and up/down each end with
            // opposite signs. For example, if left gives +3 and right gives +2, right's normal is
            // negated and gives -2.
            rightPlane = Math.Sign(rightPlane.Normal.Dot(rightPlane.PointOnPlane.AsVector3d() - centralPoint)) !=
                         Math.Sign(leftPlane.Normal.Dot(leftPlane.PointOnPlane.AsVector3d() - centralPoint))
                ? rightPlane
                : new PointsLib.Maths.Plane(rightPlane.PointOnPlane, -rightPlane.Normal);

            //Create the selector based on the 4 planes, camera direction and camera origin
            var sel = new PlanarSelector(leftPlane, rightPlane, upPlane, downPlane,
                direction, Camera.CameraPosition);
            // Stores the screen corners and camera position the selector was built from alongside
            // its planes.
            sel.SetCreationInfo(topLeft, topRight, bottomLeft, bottomRight, camera_position);
            // Also kept on the view model so it can be read after the call.
            CurrentSelectionBox = sel;

            return sel;
        }

        public System.Drawing.Bitmap GetScreenshot()
        {
            // Returns null without a view. When the view gives no image, a blank bitmap of the
            // view's size is returned instead.
            return m_view == null ? null : m_view.TakeScreenShot() ?? new System.Drawing.Bitmap(m_view.Width, m_view.Height);
        }

        public void RectangularSelectionModeOn(bool fixView = false)
        {
            if (fixView)
            {
                // fixView locks all camera movement. The lock lasts until
                // RestoreDefaultSelectionMethod or ReleaseView changes it.
                Camera.Lock(CameraLocks.All);
            }

            UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateRectangularSelectionBehaviour(m_view);
        }

        public void PolygonalSelectionModeOn(bool fixView = false)
        {
            if (fixView)
            {
                Camera.Lock(CameraLocks.All);
            }

            UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreatePolygonalSelectionBehaviour(m_view);
        }

        public void BoundarySelectionModeOn(System.Drawing.Color? boundaryColourOverride = null, bool fixView = false, bool isPolygonalSelection = false)
        {
            // Without an override the colour goes back to the default, so an earlier override does
            // not carry over.
            CurrentBoundaryColour = boundaryColourOverride ?? s_DefaultBoundaryColour;

            // Boundary selection happens looking straight down, in orthographic projection, with
            // rotation locked.
            SetTopDownOrthgraphicView();

            if (isPolygonalSelection)
            {
                UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateOrthographicPolygonalSelectionBehaviour(m_view);
            }
            else
            {
                UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateOrthographicRectangularSelectionBehaviour(m_view);
            }
        }

        public void ProfileSelectionModeOn(System.Drawing.Color? boundaryColourOverride = null, bool fixView = false, float selectionWidth = 0.1f)
        {
            // Selected points are drawn larger while in profile mode.
            SelectedPointSize = s_SelectedPointSize;

            if (fixView)
            {
                Camera.Lock(CameraLocks.All);
            }

            var profileSelectionBehaviour = (ProfileSelection2DMouseBehaviour) MouseButtonBehaviourFactory.CreateProfileSelection2DBehaviour(m_view, selectionWidth);
            profileSelectionBehaviour.IsSelectionAreaOutlineVisible = true;
            // The behaviour shows the outline of its selection area and runs with ReportPointsOnly
            // set.
            profileSelectionBehaviour.ReportPointsOnly = true;

            // The behaviour keeps its own colour unless one is supplied.
            if (boundaryColourOverride.HasValue)
            {
                profileSelectionBehaviour.SetBoundaryColour(boundaryColourOverride.Value);
            }

            UIBehaviour.LeftMouseButtonBehaviour = profileSelectionBehaviour;

        }

        public void UpdateProfileWidth(float selectionWidth)
        {
            // Uses an exact type comparison, so a subclass of ProfileSelection2DMouseBehaviour
            // does not count. Outside profile mode the width change is ignored.
            if (UIBehaviour.LeftMouseButtonBehaviour.GetType() != typeof(ProfileSelection2DMouseBehaviour))
            {
                return;
            }

            ((ProfileSelection2DMouseBehaviour) UIBehaviour.LeftMouseButtonBehaviour).SelectionWidth = selectionWidth;
        }

        public Line3D GetProfileLine()
        {
            // Returns null whenever the left button is not in profile mode.
            if (UIBehaviour.LeftMouseButtonBehaviour.GetType() != typeof(ProfileSelection2DMouseBehaviour))
            {
                return null;
            }

            return ((ProfileSelection2DMouseBehaviour)UIBehaviour.LeftMouseButtonBehaviour).Profile;
        }

        public void SetNoLeftClickBehaviour()
        {
            UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateNoBehaviour();
        }

        public void SetTopDownOrthgraphicView()
        {
            // Points the camera down the negative Z axis and locks rotation, so the view stays
            // top-down.
            Camera.SetDirection(new Vector3d(0, 0, -1));
            Camera.Lock(CameraLocks.Rotation);

            // Recorded before switching, so RestoreDefaultSelectionMethod can return to the
            // previous projection.
            m_ProjectionPriorToBoundarySelection = IsOrthographic;

            IsOrthographic = true;
        }

        public void ExtrudedVertexSelectionModeOn()
        {
            UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateExtrudedVertexSelectionBehaviour(m_view);
            // The right button reverts to a pan built without passing m_DefaultPanSensitivity.
            UIBehaviour.RightMouseButtonBehaviour = MouseButtonBehaviourFactory.CreatePanBehaviour(m_view);
        }

        public void ExtrudedVertexDeletionModeOn()
        {
            UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateDeleteExtrudedVertexSelectionBehaviour(m_view);
            // In this mode a right click clears the vertex selection instead of panning.
            UIBehaviour.RightMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateClearExtrudedVertexSelectionBehaviour(m_view);
        }

        public void ExtrudedVertexInsertionModeOn()
        {
            UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateInsertExtrudedVertexBehaviour(m_view);
            UIBehaviour.RightMouseButtonBehaviour = MouseButtonBehaviourFactory.CreatePanBehaviour(m_view);
        }

        public void PanOnlyModeOn()
        {
            UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateNoBehaviour();
            UIBehaviour.RightMouseButtonBehaviour = MouseButtonBehaviourFactory.CreatePanBehaviour(m_view);
        }

        public void ShiftClickPointSelectionMode()
        {
            UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateShiftClickPointSelectionBehaviour(m_view);
            // The point-selection modes enlarge selected points to 10 until
            // RestoreDefaultSelectionMethod resets them.
            SelectedPointSize = s_SelectedPointSize;
        }

        public void ClickPointSelectionMode()
        {
            UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateClickPointSelectionBehaviour(m_view);
            SelectedPointSize = s_SelectedPointSize;
        }

        public void ClickPointReportMode()
        {
            UIBehaviour.LeftMouseButtonBehaviour = MouseButtonBehaviourFactory.CreateClickPointReportBehaviour(m_view);
            SelectedPointSize = s_SelectedPointSize;
        }

        public void RestoreDefaultSelectionMethod(bool fixView = false)
        {
            // fixView takes precedence over any stored lock state. Otherwise the state captured by
            // SetDefaultCameraLockBehaviour is restored, or all locks are released if none was
            // captured.
            if (fixView)
            {
                Camera.Lock(CameraLocks.All);
            }
            else if (m_DefaultCameraBehaviour != null)
            {
                Camera.ResetLocks(m_DefaultCameraBehaviour);
            }
            else
            {
                Camera.Unlock(CameraLocks.All);
            }

            // Undoes the orthographic switch made by SetTopDownOrthgraphicView, if one was ever
            // recorded.
            if (m_ProjectionPriorToBoundarySelection.HasValue)
            {
                IsOrthographic = m_ProjectionPriorToBoundarySelection.Value;
            }

            // Removes any boundary or bounding-box outline and tells listeners it is gone.
            CurrentBoundaryPoints = null;

            CurrentBoundaryUpdated?.Invoke(this, EventArgs.Empty);

            // The outgoing behaviour is interrupted before it is replaced, so a half-finished drag
            // or selection is ended first.
            UIBehaviour.LeftMouseButtonBehaviour.Interrupt();
            SelectedPointSize = s_DefaultPointSize;

            // Restores the instances captured in SetViewable, or the pan rebuilt by
            // SetPanSensitivity.
            UIBehaviour.LeftMouseButtonBehaviour = m_DefaultLeftClickBehaviour;
            UIBehaviour.RightMouseButtonBehaviour = m_DefaultRightClickBehaviour;

            m_view?.Paint();
        }

        public void ClearSelectedPoints()
        {
            // Clears the selection on hidden layers as well, and does not repaint.
            Layers.Iterate(vl => vl.ClearSelectedPoints());
        }

        public void SelectionPoint(I2DCoordinate point, bool maintainCurrentSelection)
        {
            var coordinate = Transformation2DTo3D(point);
            // The screen position is unprojected first, then turned into a ray by the overload
            // below.
            SelectionPoint(coordinate, maintainCurrentSelection);
        }

        public void SelectionPoint(I3DCoordinate point, bool maintainCurrentSelection)
        {
            // The ray depends on the projection; see CalculateCorrectedPointAndDirection.
            CalculateCorrectedPointAndDirection(point, out MathsLib.Vector3d correctedOrigin, out MathsLib.Vector3d correctedDirection);

            SelectPoint(correctedOrigin, correctedDirection, maintainCurrentSelection);
        }

        /// <summary>
        /// Selects a point in the viewer. If the point exists in the viewer it will be selected. If the point is not found
        /// in the viewer the return value will be false.
        /// </summary>
        public bool TrySelectSpecificPoint<T>(T point, bool maintainCurrentSelection) where T : I3DCoordinate
        {
            var selectedPoints = new List<I3DCoordinate>();

            // Only visible layers are searched.
            Layers.Where(x => x.IsVisible).Iterate(vl =>
            {
                if (vl.TryUpdateSelectionUsingSpecificPoint(point, maintainCurrentSelection, out var result))
                {
                    selectedPoints.AddRange(result);
                }
            });

            // Nothing is raised when no layer found the point.
            if (selectedPoints.Count == 0)
            {
                return false;
            }

            PointSelectionUpdated?.Invoke(this, new PointSelectionUpdatedEventArgs(selectedPoints));

            return true;
        }

        public void ReportPosition(I2DCoordinate point)
        {
            var coordinate = Transformation2DTo3D(point);
            ReportPosition(coordinate);
        }

        public void ReportPosition(I3DCoordinate point)
        {
            CalculateCorrectedPointAndDirection(point, out MathsLib.Vector3d correctedOrigin, out MathsLib.Vector3d correctedDirection);

            ReportPosition(correctedOrigin, correctedDirection);
        }

        public void CalculateCorrectedPointAndDirection(I3DCoordinate point, out MathsLib.Vector3d originPoint,
            out MathsLib.Vector3d direction)
        {
            // Orthographic rays run parallel to the view direction and start at the point itself.
            // Perspective rays start at the camera and pass through the point.
            if (IsOrthographic)
            {
                direction = Camera.GetCameraDirection();
                originPoint = point.AsVector3d();
            }
            else
            {
                direction = (point.AsVector3d() - Camera.CameraPosition).Normalised;
                originPoint = Camera.CameraPosition;
            }
        }

        private void SelectPoint(MathsLib.Vector3d point, MathsLib.Vector3d direction, bool maintainCurrentSelection)
        {
            var selectedPoints = new List<I3DCoordinate>();

            Layers.Where(x => x.IsVisible).Iterate(vl =>
               {
                   // Each visible layer returns the points it selected along the ray. The event is
                   // raised afterwards even if nothing was hit.
                   selectedPoints.AddRange(vl.UpdateSelectionFromPoint(point, direction, maintainCurrentSelection));
               });

            PointSelectionUpdated?.Invoke(this, new PointSelectionUpdatedEventArgs(selectedPoints));
        }

        private void ReportPosition(MathsLib.Vector3d point, MathsLib.Vector3d direction)
        {
            var selectedPoints = new List<I3DCoordinate>();

            Layers.Where(x => x.IsVisible).Iterate(vl =>
            {
                // Adds one intersection per visible layer, so the event carries as many positions
                // as there are visible layers.
                selectedPoints.Add(new PointXYZ(vl.GetLineIntersectionPoint(point, direction)));
            });

            PointSelectionUpdated?.Invoke(this, new PointSelectionUpdatedEventArgs(selectedPoints));
        }

        public I3DCoordinate Transformation2DTo3D(I2DCoordinate point2d)
        {
            // Returns the world origin when there is no view or the view cannot map the position.
            // The null-conditional also means Camera is not read when m_view is null, so this does
            // not throw.
            var result = m_view?.MouseToWorld(Camera, point2d) ?? new PointXYZ(0, 0, 0);

            return result;
        }

        public bool SelectVertexFromExtrudedPolygonLayers(I2DCoordinate screenPositionSelection)
        {
            // Only highlighted extruded polygon boundaries are candidates.
            var boundaries = GetHighlightedBoundaryLayers().ToList();

            if (boundaries == null || boundaries.Count() == 0)
            {
                return false;
            }

            var worldPosition = Transformation2DTo3D(screenPositionSelection);

            //Since the selection can only ever be made on the ground, a flat z value should always exist even if it
            //falls outside the boundary. We do this to ensure the position on the ground can always correctly
            //selected for highlighting.
            worldPosition = CoordinateFactory3D.createCartesian(worldPosition.X, worldPosition.Y, 0);

            // Picks the boundary whose nearest vertex is closest to the flattened click. OrderBy
            // is stable, so ties go to the earliest boundary in m_Boundaries.
            var layer = boundaries.Select(boundary => (boundary, boundary.DistanceToClosestVertex(worldPosition)))
                .OrderBy(x => x.Item2).First();

            // A click farther than the viewport-based tolerance from the nearest vertex selects
            // nothing.
            if (!CheckAcceptableClickDistanceTolerance(layer.Item2))
            {
                return false;
            }

            layer.boundary.SelectVertex(worldPosition);
            // The as cast leaves the field null for a layer that does not implement the coloured
            // interface.
            m_LayerWithSelectedVertex = layer.boundary as IExtrudedPolygonLayer<IColourable3DPoint>;

            // Calls Paint on m_view directly, so this needs an attached view.
            m_view.Paint();

            return true;
        }

        public void MoveSelectedVertexTo(I2DCoordinate screenPosition)
        {
            // Works only on the layer from the last successful selection or insertion. The click
            // keeps the Z it was unprojected with, unlike selection, which flattens Z to 0.
            var layer = m_LayerWithSelectedVertex as IExtrudedPolygonLayer<IColourable3DPoint>;
            var worldPosition = Transformation2DTo3D(screenPosition);

            if (layer == null)
            {
                return;
            }

            layer.MoveSelectedVertexTo(worldPosition);
        }

        public void ClearVertexSelection()
        {
            // Clears highlighted boundaries only; boundaries that are not highlighted keep any
            // vertex selection.
            foreach (var layer in GetHighlightedBoundaryLayers())
            {
                layer.ClearSelection();
            }

            m_LayerWithSelectedVertex = null;
        }

        public void SelectAndDeleteVertexFromExtrudedPolygonLayers(I2DCoordinate screenPositionSelection)
        {
            // Two-click deletion: the first hit selects a vertex, a second hit on the same vertex
            // of the same layer deletes it, and a hit elsewhere moves the selection.
            if (m_LayerWithSelectedVertex == null)
            {
                if (SelectVertexFromExtrudedPolygonLayers(screenPositionSelection))
                {
                    VertexDeletionStatusChanged?.Invoke(this, VertexDeletionResult.VertexSelected);
                }
            }
            else
            {
                var previousSelectedVertex = m_LayerWithSelectedVertex.SelectedVertex;
                var previousSelectedVertexLayerName = m_LayerWithSelectedVertex.LayerName;

                // A miss keeps the current selection and skips the repaint.
                if(!SelectVertexFromExtrudedPolygonLayers(screenPositionSelection))
                {
                    return;
                }

                // The same layer name and the very same vertex object count as the same vertex.
                if (m_LayerWithSelectedVertex.LayerName == previousSelectedVertexLayerName &&
                    ReferenceEquals(m_LayerWithSelectedVertex.SelectedVertex, previousSelectedVertex))
                {
                    // A polygon with three points or fewer keeps its vertex, and the event reports
                    // why. For example, a triangle cannot lose a corner, but a square can drop to
                    // three.
                    if (m_LayerWithSelectedVertex.PointCount <= 3)
                    {
                        VertexDeletionStatusChanged?.Invoke(this, VertexDeletionResult.NotEnoughVerticesLeft);
                    }
                    else
                    {
                        m_LayerWithSelectedVertex.DeleteSelectedVertex();
                        // Cleared after deletion so the next hit starts a new selection.
                        m_LayerWithSelectedVertex = null;

                        VertexDeletionStatusChanged?.Invoke(this, VertexDeletionResult.VertexDeleted);
                    }
                }
                else
                {
                    VertexDeletionStatusChanged?.Invoke(this, VertexDeletionResult.VertexSelected);
                }
            }

            // Leaves at most one highlighted boundary holding a selected vertex.
            if (m_LayerWithSelectedVertex != null)
            {
                //Clear any other vertices that were not hit in this selection
                var layersToClear = GetHighlightedBoundaryLayers()
                    .Where(x => x.HasSelectedVertex && !ReferenceEquals(x, m_LayerWithSelectedVertex));
                foreach (var layer in layersToClear)
                {
                    layer.ClearSelection();
                }
            }

            m_view?.Paint();
        }

        public void InsertVertexIntoExtrudedPolygonLayer(I2DCoordinate screenPositionSelection)
        {
            var boundaries = GetHighlightedBoundaryLayers().ToList();
            // Holds the unprojected world position of the click; only its X and Y are used below.
            var screenPosition = Transformation2DTo3D(screenPositionSelection);

            if (boundaries.Count == 0)
            {
                return;
            }

            // Each boundary reports its closest line (Item2.Item1) and the distance to it
            // (Item2.Item2), and the nearest over all boundaries is kept.
            var closestLine = boundaries.Select(x => (x, x.DistanceToClosestLine(CoordinateFactory.Create2DCartesian(screenPosition.X,screenPosition.Y))))
                .OrderBy(x => x.Item2.Item2).First();

            if (!CheckAcceptableClickDistanceTolerance(closestLine.Item2.Item2))
            {
                return;
            }

            // Painting is suppressed while the vertex is inserted and selected, so the in-between
            // state is not drawn; one paint follows at the end. This line needs an attached view.
            m_view.SuppressPaint = true;
            closestLine.Item1.InsertVertexOnLine(closestLine.Item2.Item1,
                CoordinateFactory.Create2DCartesian(screenPosition.X, screenPosition.Y));
            // The new vertex is selected at once, so MoveSelectedVertexTo can drag it straight
            // away.
            closestLine.Item1.SelectVertex(screenPosition);

            m_LayerWithSelectedVertex = closestLine.Item1 as IExtrudedPolygonLayer<IColourable3DPoint>;

            m_view.SuppressPaint = false;

            m_view?.Paint();
        }

        /// <summary>
        /// The vertices are not rendered as points, as such their screen size and selection areas are not changed. We allow the
        /// user a selection radius of 1/110 of the world distance spanned by the viewport diagonal to select the closest vertex to their selection.
        /// </summary>
        public bool CheckAcceptableClickDistanceTolerance(double distanceToSelection)
        {
            // The tolerance is measured in world units, so the pick radius grows as the viewport
            // covers more of the world.
            var acceptableClickTolerance = CalculateAcceptableClickDistanceTolerance();

            return distanceToSelection <= acceptableClickTolerance;
        }

        private double CalculateAcceptableClickDistanceTolerance()
        {
            // Unprojects the screen corners (0,0) and (Width,Height). For example, a diagonal of
            // 220 world units allows picks within 2 units.
            var topLeft = Transformation2DTo3D(CoordinateFactory2D.make2DCoordinate(0, 0));
            var bottomRight = Transformation2DTo3D(CoordinateFactory2D.make2DCoordinate(m_view.Width, m_view.Height));

            return (topLeft.AsVector3d() - bottomRight.AsVector3d()).Magnitude / s_VertexSelectionTolerance;
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Attempts to add a collection of layers to the ViewModel. Null layers in the collection are silently skipped.
        /// </summary>
        /// <returns>The number of layers added</returns>
        private int TryAddLayers(IEnumerable<IViewLayer> layers)
        {
            int added = 0;

            if (layers != null)
            {
                layers.Iterate(l =>
               {
                   if (l != null)
                   {
                       l.ViewLayerChanged += LayerViewLayerChanged; 
                       // Front insertion means adding A and then B gives [B, A]. Each added layer
                       // also triggers recentring and repaints through its change event.
                       m_Layers.Insert(0, l);
                       ++added;
                   }
               });
            }

            return added;
        }
        
        /// <summary>
        /// Attempts to remove a collection of layers from the ViewModel.
        /// </summary>
        /// <returns>True if any layer was removed.</returns>
        private bool TryRemoveLayers(IEnumerable<IViewLayer> layers)
        {
            int removed = 0;

            if (layers != null)
            {
                // Takes a snapshot first, so callers can pass lazy queries over m_Layers, as
                // UpdateLayersFromList and RemoveLayer do, without the list changing under the
                // query.
                layers.ToList().ForEach(l =>
                {
                    if (l != null)
                    {
                        l.ViewLayerChanged -= LayerViewLayerChanged;
                        // Each layer passed in is disposed before removal; a layer this view model
                        // does not hold is still disposed but adds nothing to the count.
                        l.Dispose();
                    }

                    removed += m_Layers.RemoveAll(x => l == x);
                });
            }

            // True when at least one list entry was removed.
            return removed != 0;
        }

        /// <summary>
        /// Simple function that updates the view centre and repaints the view whenever a layer has been changed.
        /// </summary>
        void LayerViewLayerChanged(object sender = null, EventArgs e = null)
        {
            // The default arguments let this run directly after batch changes as well as from
            // layer events.
            UpdateViewCentre();
            m_view?.NotifyViewUpdated();
            m_view?.Paint();
        }
        
        private void UpdateViewCentre()
        {
            // Reset first, so with nothing visible the centre is the origin and the radius is 0.
            m_CentralCoordinate = MathsLib.Vector3d.Zero;
            m_BoundingRadius = 0;

            // Hidden and empty layers do not affect the centre.
            var layers = Layers.Where(l => l.IsVisible && l.PointCount > 0).ToList();

            if (layers.Count > 0)
            {
                // Takes the unweighted mean of the layer centres. For example, layers centred at
                // (0,0,0) and (10,0,0) give (5,0,0) whatever their point counts.
                m_CentralCoordinate = ((IEnumerable<IViewLayer>) layers).Select(l => l.CentralCoordinate.AsVector3d())
                                          .Aggregate((sum, next) => sum = sum + next) / layers.Count;

                // The radius is the largest distance from that centre to any layer's minimum or
                // maximum extent corner. For example, extents (0,0,0)-(2,2,2) and (8,0,0)-(10,2,2)
                // with the centre at (5,1,1) give the square root of 27.
                m_BoundingRadius = (from l in layers
                                    let e = l.Extent
                                    from p in new[]
                                    {
                                        new MathsLib.Vector3d(e.MinX, e.MinY, e.MinZ),
                                        new MathsLib.Vector3d(e.MaxX, e.MaxY, e.MaxZ)
                                    }
                                    select (p - m_CentralCoordinate).Magnitude).Max();
            }
            else if (Floors.Any(l => l.IsVisible))
            {
                // The last visible floor in the list is used.
                var mostRecentFloor = Floors.Last(l => l.IsVisible);

                m_CentralCoordinate = mostRecentFloor.CentralCoordinate.AsVector3d();
                // Floors of this layer type supply their DistanceScale as the radius; other floors
                // use the radius of their extent.
                if (mostRecentFloor is Point3DViewerLayer<IColourable3DPoint> surveyFloor)
                {
                    m_BoundingRadius = surveyFloor.DistanceScale;
                }
                else
                {
                    m_BoundingRadius = mostRecentFloor.Extent.Radius;
                }
            }
        }

        private void SelectionArea(I2DCoordinate topLeft, I2DCoordinate topRight, I2DCoordinate bottomLeft, I2DCoordinate bottomRight)
        {
            //The approximated camera positions are needed for calculations
            var approx_cam = CoordinateFactory3D.createCartesianFromVector(Camera.CameraPosition);
            var selection = CreatePlanarSelector(topLeft, topRight,
                bottomLeft, bottomRight,
                approx_cam);

            // Applied to hidden layers as well, unlike the point-selection paths, which use
            // visible layers only.
            Layers.Iterate(vl => vl.UpdateSelectionFromPlanarBounds(selection));
        }

        private bool IsBoundaryLayerHighlighted(IViewLayer layer)
        {
            // Only extruded polygon layers can be highlighted; anything else is skipped.
            if(!(layer is IExtrudedPolygonLayer extrudedPolygonLayer))
            {
                return false;
            }

            return extrudedPolygonLayer.IsHighlighted;
        }

        private IEnumerable<IExtrudedPolygonLayer> GetHighlightedBoundaryLayers()
        {
            // The cast cannot fail, because the filter only passes extruded polygon layers.
            return m_Boundaries.Where(x => IsBoundaryLayerHighlighted(x)).Cast<IExtrudedPolygonLayer>();
        }

        private void DisposeAllLayers()
        {
            Layers.Iterate(lyr =>
            {
                // Detaching before disposal stops a disposed layer from calling back into the view
                // model.
                lyr.ViewLayerChanged -= LayerViewLayerChanged;
                lyr.Dispose();
            });

            m_Layers.Clear();
        }
        #endregion

        #region Disposable boilerplate

        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose call does nothing.
            if (!disposedValue)
            {
                // The mouse behaviours and point layers are released only on the explicit Dispose
                // path. Boundary and floor layers are not disposed here.
                if (disposing)
                {
                    UIBehaviour?.Dispose();
                    DisposeAllLayers();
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
    }
}
