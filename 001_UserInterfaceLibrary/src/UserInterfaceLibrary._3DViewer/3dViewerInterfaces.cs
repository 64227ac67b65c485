using System;
using System.Collections.Generic;
using System.Linq;
using PointsLib;
using PointsLib.Monitoring;
using PointsLib.Rendering;
using PointsLib.Shapes;
using UserInterfaceLibrary.MVVMComponents;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer
{
    /// <summary>
    /// a lock state for the camera
    /// </summary>
    public class CameraLockState
    {
        /// <summary>
        /// whether the camera's translation is locked
        /// </summary>
        public bool LockTranslation { get; private set; }

        /// <summary>
        /// whether the camera's horizontal rotation is locked
        /// </summary>
        public bool LockHorizontalRotation { get; private set; }

        /// <summary>
        /// whether the camera's vertical rotation is locked
        /// </summary>
        public bool LockVerticalRotation { get; private set; }

        /// <summary>
        /// the camera lock state constructor
        /// </summary>
        /// <param name="camera">the camera to create the lock state</param>
        public CameraLockState(ICamera camera)
        {
            LockTranslation = camera.LockTranslation;
            LockHorizontalRotation = camera.LockHorizontalRotation;
            LockVerticalRotation = camera.LockVerticalRotation;
        }
    }

    /// <summary>
    /// A 2D space that is defined in terms of a camera view.
    /// i.e. all tests passed to this class as of in terms of the camera projection,
    /// rather than the 3D space.
    /// </summary>
    public class Polygon2DSelection
    {
        private Camera m_Camera;
        private Polygon2D m_Polygon;

        /// <summary>
        /// class constructor
        /// </summary>
        /// <param name="camera">the camera view used for calculating the projection</param>
        /// <param name="boundaryPoints">the points that represent the boundary of the selection shape</param>
        public Polygon2DSelection(Camera camera, IEnumerable<I2DCoordinate> boundaryPoints)
        {
            m_Camera = camera;
            m_Polygon = new Polygon2D(boundaryPoints);
        }

        /// <summary>
        /// determines whether point is contained in the selection region
        /// </summary>
        /// <param name="point">the point to test</param>
        /// <returns>true if the point is in the selection region; else false</returns>
        public bool Contains(I3DCoordinate point)
        {
            return m_Polygon.IsInPolygon(m_Camera.Project(point));
        }
    }

    internal class Extent2D : I2DExtent
    {
        public static readonly I2DExtent Zero = new Extent2D();

        internal static I2DExtent From<T>(IEnumerable<T> model)
            where T : I2DCoordinate
        {
            if (model == null || !model.Any()) return Zero;

            Extent2D ext = new Extent2D();
            ext.MaxX = ext.MaxY = float.NegativeInfinity;
            ext.MinX = ext.MinY = float.PositiveInfinity;

            model.Iterate(p =>
            {
                ext.MaxX = Math.Max(ext.MaxX, (float)p.X);
                ext.MaxY = Math.Max(ext.MaxY, (float)p.Y);
                ext.MinX = Math.Min(ext.MinX, (float)p.X);
                ext.MinY = Math.Min(ext.MinY, (float)p.Y);
            });

            return ext;
        }

        private Extent2D()
        {
        }

        public float MaxX { get; private set; }
        public float MaxY { get; private set; }
        public float MinX { get; private set; }
        public float MinY { get; private set; }
    }

    internal class GenericPointProvider<T> : MVVMComponents.ViewModel, I3DViewerSettablePointProvider<T>
        where T : IColourable3DPoint
    {
        private I3DPointSet<T> _points;

        public I3DPointSet<T> PointSource
        {
            get { return (_points ?? s_Empty); }
            set
            {
                _points = value;
                notifyPropertyChanged("PointSource");
            }
        }

        private I3DPointSet<T> _selected_points;

        public I3DPointSet<T> SelectedPoints
        {
            get { return (_selected_points ?? s_Empty); }
            set
            {
                _selected_points = value;
                notifyPropertyChanged("SelectedPoints");
            }
        }

        public PolygonalSelector PolygonSelector { get; set; }
        public PlanarSelector PlaneSelector { get; set; }

        public GenericPointProvider(I3DPointSet<T> points)
            : base(false)
        {
            _points = points;
        }

        public void ClearSelection()
        {
            SelectedPoints = null;
        }

        private static readonly I3DPointSet<T> s_Empty = new T[] { }.AsI3DPointSet();
    }

    /// <summary>
    /// Provides methods for creating generic point stores
    /// </summary>
    public static class GenericPointProviderFactory
    {
        /// <summary>
        /// Generates a generic point provider store for the 3D Viewer
        /// </summary>
        /// <typeparam name="T">The type of point held by the provider</typeparam>
        /// <param name="points">The set of points it should hold </param>
        /// <returns>The new generic point provider</returns>
        public static I3DViewerSettablePointProvider<T> CreateGenericPointProvider<T>(I3DPointSet<T> points)
            where T : IColourable3DPoint
        {
            return new GenericPointProvider<T>(points);
        }

        /// <summary>
        /// Generates a generic point provider store for the 3D Viewer
        /// </summary>
        /// <typeparam name="T">The type of point held by the provider</typeparam>
        /// <returns>The new generic point provider</returns>
        public static I3DViewerSettablePointProvider<T> CreateGenericPointProvider<T>()
                where T : IColourable3DPoint
        {
            return new GenericPointProvider<T>(new T[] { }.AsI3DPointSet());
        }

        /// <summary>
        /// Generates a provider that will perform a callback when selection is changes
        /// </summary>
        /// <typeparam name="T">The type of point held by the provider</typeparam>
        /// <param name="points">The set of points it should hold </param>
        /// <param name="selection_action">The selection callback to perform</param>
        /// <returns>The new generic point provider</returns>
        public static I3DViewerSettablePointProvider<T> CreateGenericPointProviderWithSelectionAction<T>(I3DPointSet<T> points,
                                                                                                         Action<I3DPointSet<T>> selection_action)
            where T : IColourable3DPoint
        {
            return new GenericPointProviderWithSelectionAction<T>(points, selection_action);
        }

        /// <summary>
        /// Generates a provider that will perform a callback when selection is changes
        /// </summary>
        /// <typeparam name="T">The type of point held by the provider</typeparam>
        /// <param name="selection_action">The selection callback to perform</param>
        /// <returns>The new generic point provider</returns>
        public static I3DViewerSettablePointProvider<T> CreateGenericPointProviderWithSelectionAction<T>(Action<I3DPointSet<T>> selection_action)
            where T : IColourable3DPoint
        {
            return new GenericPointProviderWithSelectionAction<T>(new T[] { }.AsI3DPointSet(), selection_action);
        }
    }

    internal class GenericPointProviderWithSelectionAction<T> : MVVMComponents.ViewModel, I3DViewerSettablePointProvider<T>
        where T : IColourable3DPoint
    {
        private I3DPointSet<T> _points;

        public I3DPointSet<T> PointSource
        {
            get { return _points; }
            set
            {
                _points = value;
                notifyPropertyChanged("PointSource");
            }
        }

        private I3DPointSet<T> _selected_points;
        private Action<I3DPointSet<T>> _selection_action;

        public I3DPointSet<T> SelectedPoints
        {
            get { return _selected_points; }
            set
            {
                _selected_points = value;
                _selection_action(_selected_points);

                notifyPropertyChanged("SelectedPoints");
            }
        }

        public PolygonalSelector PolygonSelector { get; set; }
        public PlanarSelector PlaneSelector { get; set; }

        public GenericPointProviderWithSelectionAction(I3DPointSet<T> points, Action<I3DPointSet<T>> point_selection_action)
            : base(false)
        {
            if (points == null) throw new ArgumentNullException("points");
            if (point_selection_action == null) throw new ArgumentNullException("point_selection_action");

            _points = points;
            ClearSelection();
            _selection_action = point_selection_action;
        }

        public void ClearSelection()
        {
            _selected_points = new T[] { }.AsI3DPointSet();
            _selection_action?.Invoke(_selected_points);

            notifyPropertyChanged("SelectedPoints");
        }
    }

    /// <summary>
    /// Provides details of which points have been selected.
    /// </summary>
    public class PointSelectionUpdatedEventArgs
    {
        /// <summary>
        /// The points that have been selected.
        /// </summary>
        public List<I3DCoordinate> SelectedPoints { get; }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="selectedPoints">The selected points.</param>
        public PointSelectionUpdatedEventArgs(List<I3DCoordinate> selectedPoints)
        {
            SelectedPoints = selectedPoints;
        }
    }

    public class PointProviderCropper<T> : MVVMComponents.ViewModel
        where T : IMonitorable
    {
        private I3DViewerSettablePointProvider<T> m_PointProvider;
        private I3DPointSet<T> m_OriginalData;
        private HashSet<T> m_CroppingPoints;

        private bool m_IsCropping;
        public bool IsCropping
        {
            get { return m_IsCropping; }
            private set
            {
                if (m_IsCropping != value)
                {
                    m_IsCropping = value;
                    notifyPropertyChanged("IsCropping");
                }
            }
        }

        public PointProviderCropper(I3DViewerSettablePointProvider<T> point_provider)
            : base(false)
        {
            if (point_provider == null) throw new ArgumentNullException("point_provider");
            if (point_provider.PointSource == null) throw new ArgumentException("PointSource");
            if (point_provider.SelectedPoints == null) throw new ArgumentException("SelectedPoints");

            m_PointProvider = point_provider;
        }

        private void StartCrop()
        {
            if (IsCropping) throw new InvalidOperationException("Already cropping");

            m_OriginalData = m_PointProvider.PointSource;
            m_CroppingPoints = new HashSet<T>(m_PointProvider.PointSource);
            IsCropping = true;
        }

        public void StopCrop()
        {
            if (!IsCropping) throw new InvalidOperationException("Cannot stop cropping: cropping not in progress.");

            IsCropping = false;
        }

        public void AbortCrop()
        {
            if (!IsCropping) throw new InvalidOperationException("Cannot stop cropping: cropping not in progress.");

            RestoreOriginalPoints();
            IsCropping = false;
        }

        public void RemoveSelected()
        {
            if (m_PointProvider.SelectedPoints.Count > 0)
            {
                if (!IsCropping) StartCrop();

                m_CroppingPoints.ExceptWith(m_PointProvider.SelectedPoints);
                m_PointProvider.PointSource = m_CroppingPoints.AsI3DPointSet();
                m_PointProvider.SelectedPoints = MiscFunctions.EmptyI3DPointSet<T>();
            }
        }

        public void KeepOnlySelected()
        {
            if (m_PointProvider.SelectedPoints.Count > 0)
            {
                if (!IsCropping) StartCrop();

                m_CroppingPoints = new HashSet<T>(m_PointProvider.SelectedPoints);
                m_PointProvider.PointSource = m_CroppingPoints.AsI3DPointSet();
                m_PointProvider.SelectedPoints = MiscFunctions.EmptyI3DPointSet<T>();
            }
        }

        private void RestoreOriginalPoints()
        {
            if (!IsCropping) throw new InvalidOperationException("Not cropping");

            m_PointProvider.PointSource = m_OriginalData.AsI3DPointSet();
            m_CroppingPoints = new HashSet<T>(m_OriginalData);
            m_PointProvider.SelectedPoints = MiscFunctions.EmptyI3DPointSet<T>();
        }
    }

    public sealed class ClearSelectionOnUpdate : ILayerUpdateBehaviour
    {
        public ClearSelectionOnUpdate() { }

        public void Accept(ILayerUpdateBehaviourVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public sealed class RetainSelectionOnUpdate : ILayerUpdateBehaviour
    {
        public RetainSelectionOnUpdate() { }

        public void Accept(ILayerUpdateBehaviourVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public sealed class NoRefreshOnUpdate : ILayerUpdateBehaviour
    {
        public NoRefreshOnUpdate() { }

        public void Accept(ILayerUpdateBehaviourVisitor visitor)
        {
            visitor.Visit(this);
        }
    }

    public class PolygonalSelector
    {
        private List<I2DCoordinate> m_Points;
        private I2DCoordinate m_First;
        private I2DCoordinate m_Last;

        private Camera m_Camera;

        public Camera Camera { get { return m_Camera; } }

        /// <summary>
        /// The points of the currently selected polygon.
        /// </summary>
        public IEnumerable<I2DCoordinate> Points
        {
            get { return m_Points; }
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="camera">The camera that this polygon is valid with respect to.</param>
        public PolygonalSelector(Camera camera)
        {
            m_Camera = camera;
            m_Points = new List<I2DCoordinate>();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="copy">The polygon to copy.</param>
        public PolygonalSelector(PolygonalSelector copy)
        {
            m_Camera = new Camera(copy.Camera.Pose, copy.Camera.Focus);
            m_Points = copy.Points.Select<I2DCoordinate, I2DCoordinate>(x => new PointXY(x.X, x.Y)).ToList();
            m_First = copy.m_First;
            m_Last = copy.m_Last;
        }

        /// <summary>
        /// Add a point onto the end of the polygon.
        /// </summary>
        /// <param name="vertex">The point to add.</param>
        public void AddPoint(I2DCoordinate vertex)
        {
            if (m_First == null)
            {
                m_First = vertex;
                m_Points.Add(vertex);
            }
            else if (m_Last == null && !vertex.Equals(m_First))
            {
                m_Last = vertex;
                m_Points.Add(vertex);
            }
            else if (!vertex.Equals(m_Last))
            {
                m_Last = vertex;
                m_Points.Add(vertex);
            }
        }

        /// <summary>
        /// Removes the last point in the polygon.
        /// </summary>
        public void RemoveLastPoint()
        {
            if (CountPoints > 3)
            {
                m_Points.RemoveAt(CountPoints - 1);
                m_Last = m_Points.Last();
            }
        }

        /// <summary>
        /// Clears the polygon of all points.
        /// </summary>
        public void Clear()
        {
            m_Points.Clear();
            m_First = null;
            m_Last = null;
        }

        /// <summary>
        /// Gets the polygon represented by this class.
        /// </summary>
        /// <param name="selector">The returned polygon.</param>
        /// <returns><see langword="true"/> if a valid polygon exists, otherwise <see langword="false"/>.</returns>
        public bool GetPolygon(out Polygon2DSelection selector)
        {
            if (CountPoints < 3) { selector = null; return false; } // too few points, so no polygon can be formed

            if (m_First.Equals(m_Last)) // not yet confirmed that we have a closed region
            {
                if (CountPoints == 3) { selector = null; return false; } // only two points + same point twice == not valid polygon
                else // remove the trailing start point
                    RemoveLastPoint();
            }

            try { selector = new Polygon2DSelection(m_Camera, m_Points); }
            catch { selector = null; return false; }
            return true;

        }

        /// <summary>
        /// Determines whether this selector contains any selection points.
        /// </summary>
        public bool IsEmpty()
        {
            return m_First == null;
        }

        /// <summary>
        /// Gets the number of points in the currently selected polygon.
        /// </summary>
        public int CountPoints
        {
            get { return m_Points.Count; }
        }
    }
}
