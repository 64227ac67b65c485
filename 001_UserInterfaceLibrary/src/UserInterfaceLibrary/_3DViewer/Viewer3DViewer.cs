/*
 * Renders a 3D point view from a view model through a graphics backend, using a camera for the
 * view. Paint first applies any zoom-to-extent requested since the last paint. It then brackets
 * Plot between the graphics Start and End calls and renders. Plot computes a point-skipping factor
 * from the total point count. It then draws, in order, the visible point layers, the current
 * boundary, the boundary layers, the floor layers and the 2D UI overlays. The nested Factory
 * attaches a camera chosen with WithCamera to the next viewer it creates.
 */
using System;
using System.Linq;

using PointsLib;
using PointsLib.Rendering;
using PointsLib.Monitoring;

using UtilitiesLib;
using MathsLib;

using UserInterfaceLibrary.Graphics;
using UserInterfaceLibrary._3DViewer.Layers;

using System.Diagnostics;
using System.Drawing;
using UserInterfaceLibrary._3DViewer.UIBehaviours;
using UserInterfaceLibrary.Styles;

namespace UserInterfaceLibrary._3DViewer
{

    public class Viewer3DViewer : IViewable<IPoint3DViewModel>
    {
        #region Constructor

        /// <summary>
        /// Each argument must be non-null. A Viewer3DViewModel is told about this viewer, so it can
        /// reach back to it. UI handlers wrap the model's UIBehaviour.
        /// </summary>
        internal Viewer3DViewer(IPoint3DViewModel viewModel, IGraphics graphics, ICamera camera)
        {
            if (viewModel == null) throw new ArgumentNullException("viewModel");

            if (graphics == null)
                throw new ArgumentNullException("graphics");

            if (camera == null)
                throw new ArgumentNullException("camera");

            Model = viewModel;
            m_graphics = graphics;
            Camera = camera;

            var vm = viewModel as Viewer3DViewModel;
            if (vm != null)
                vm.SetViewable(this);

            UIHandlers = new UIHandlerAdapter(viewModel.UIBehaviour);
        }


        public class Factory : IViewerFactory
        {
            /// <summary>
            /// Pending camera for the next Create; it is cleared once used, so later viewers get a
            /// fresh default camera.
            /// </summary>
            private ICamera m_camera;

            public Factory WithCamera(ICamera camera)
            {
                m_camera = camera;
                return this;
            }


            public IViewable Create(object model, IGraphics graphics)
            {
                // Models of other types yield null and leave any pending camera in place for a
                // later call.
                var viewModel = model as Viewer3DViewModel;

                if (viewModel != null)
                {
                    var camera = m_camera ?? GenericCamera.Factory.CreateCamera();
                    m_camera = null;
                    return new Viewer3DViewer(viewModel: viewModel, graphics: graphics, camera: camera);
                }

                return null;
            }

        }

        #endregion

        #region View events

        public event EventHandler ViewUpdated;

        public void NotifyViewUpdated()
        {
            ViewUpdated?.Invoke(this, System.EventArgs.Empty);
        }


        public int Width { get { return m_graphics.Width; } }

        public int Height { get { return m_graphics.Height; } }

        #endregion

        #region Camera

        
        public IPoint3DViewModel Model { get; private set; }

        public IControlUIHandlers UIHandlers { get; }
        public ICamera Camera { get; private set; }

        /// <summary>
        /// Only Paint checks this; TakeScreenShot ignores it.
        /// </summary>
        public bool SuppressPaint { get; set; }

        public void ZoomToExtent(double scale = 1)
        {
            // The zoom is deferred to the next Paint with a non-zero bounding radius, and it looks
            // along +X by default.
            this.m_ZoomToExtentOnNextPaint = true;
            this.m_ZoomToExtentScale = scale;
            this.m_ZoomCameraDirection = s_DefaultZoomDirection;
        }

        public void ZoomToExtent(Vector3d cameraDirection, double scale = 1)
        {
            this.m_ZoomToExtentOnNextPaint = true;
            this.m_ZoomToExtentScale = scale;
            this.m_ZoomCameraDirection = cameraDirection;
        }

        #endregion

        #region Paint

        public void Paint(bool reduceData)
        {
            if (SuppressPaint)
                return;

            try
            {
                // While the model has no extent, the request stays pending. For example, radius 10
                // and scale 1.5 pass 15 to the camera, which a GenericCamera places about 36.2
                // units back.
                if (Model.BoundingRadius > 0 && m_ZoomToExtentOnNextPaint)
                {
                    Camera.MoveToExtent(Model.BoundingRadius * this.m_ZoomToExtentScale, this.Model.CentralCoordinate, m_ZoomCameraDirection);
                    this.m_ZoomToExtentOnNextPaint = false;
                    // Clearing the request makes the zoom happen once, not on every paint.
                    this.m_ZoomToExtentScale = 0;
                    this.m_ZoomCameraDirection = null;
                }

                m_graphics.Start(this.Camera);
                // The finally block pairs each Start with an End even when plotting or rendering
                // throws.
                try
                {
                    Plot(reduceData || Model.ForceDownsample);
                    m_graphics.Render();
                }
                finally
                {
                    m_graphics.End();
                }
            }
            catch (System.InvalidOperationException) // catch calls to paint during render operations
            {
                return;
            }
        }

        /// <summary>
        /// Always plots every point. Any failure, including in Start, returns null instead of
        /// throwing.
        /// </summary>
        public Bitmap TakeScreenShot()
        {
            try
            {
                m_graphics.Start(this.Camera);
             
                try
                {
                    Plot(reduceData: false);
                    return m_graphics.TakeScreenShot();
                }
                finally
                {
                    m_graphics.End();
                }
            }
            catch // all other calls should be caught in the viewer
            {
                return null;
            }
        }

        private void Plot(bool reduceData)
        {
            // The skip factor is the total point count divided by the point budget, which is
            // 200,000 when reducing and 5,000,000 otherwise. For example, 1,000,000 points reduced
            // gives 5, and 300,000 reduced gives 1.5, which rounds away from zero to 2. Small
            // counts round to 0.
            var skipSizeFloat = (double)Model.TotalPointCount / (reduceData ? s_DefaultMaxSubsampledViewerPoints : s_DefaultMaxStaticViewerPoints);
            int skipFactor = (int)Math.Round(skipSizeFloat, MidpointRounding.AwayFromZero);


            Model.Layers.Where(vl => vl.IsVisible).Iterate(vl =>
            {
                vl.UpdatePointSize(m_graphics.ScreenWidth, pointSize: this.Model.PointSize, highlightSize: this.Model.SelectedPointSize);
                vl.Paint(this.m_graphics, skipFactor);
            });

            var extent = Model.VisibleExtent;

            I2DCoordinate minXY = CoordinateFactory.Create2DCartesian(extent.MinX, extent.MinY);
            I2DCoordinate maxXY = CoordinateFactory.Create2DCartesian(extent.MaxX, extent.MaxY);


            // Draw current boundary as polyline or extruded polygon, depending on point count
            if (Model.CurrentBoundaryPoints?.Any() == true)
            {
                // Fewer than three points cannot form a polygon, so they are drawn as a polyline.
                // A new layer is built on every paint and spans the model's bounding-box Z range.
                IViewLayer boundaryLayer = null;
                if (Model.CurrentBoundaryPoints.Count < 3)
                    boundaryLayer = ViewLayerFactory.CreateViewLayerForPolyLine("", Model.CurrentBoundaryPoints);
                else
                    
                    boundaryLayer = ViewLayerFactory.CreateViewLayerForExtrudedPolygon("", Model.CurrentBoundaryPoints);

                boundaryLayer.SetColourisation(true, Model.CurrentBoundaryColour, float.NaN, float.NaN);

                boundaryLayer?.Paint(m_graphics, Model.BoundingBoxMaxZ, Model.BoundingBoxMinZ);
            }

            // Boundary layers use the Z range of the visible extent, not the full bounding box.
            Model.Boundaries.Where(vl => vl.IsVisible).Iterate(vl =>
            {
                vl.UpdatePointSize(m_graphics.ScreenWidth, pointSize: this.Model.PointSize);
                vl.Paint(this.m_graphics, extent.MaxZ, extent.MinZ);
            });

            Model.Floors.Where(vl => vl.IsVisible).Iterate(vl =>
            {
                vl.UpdatePointSize(m_graphics.ScreenWidth, pointSize: this.Model.PointSize);

                // Planes are clipped to the visible XY extent corners, and point floor layers use
                // the skip factor. Floor layers of any other kind are not painted.
                if (vl is Plane3DViewerLayer<IColourable3DPoint>)
                    vl.Paint(m_graphics: this.m_graphics, minBoundingBoxCoord: minXY, maxBoundingBoxCoord: maxXY);

                else if (vl is Point3DViewerLayer<IMonitorable>)
                    vl.Paint(this.m_graphics, skipFactor);
            });

            // The 2D UI overlay is drawn after all 3D layers.
            Model.UIBehaviour.PaintAll2D(m_graphics);
        }

        #endregion
        


        /// <summary>
        /// With the Conditional attribute, calls to this method are removed from builds without
        /// DEBUG. It draws 0.2-unit axes from the origin: X red, Y blue, Z green.
        /// </summary>
        [Conditional("DEBUG")]
        void DrawOrigin()
        {
            I3DCoordinate origin = CoordinateFactory3D.createCartesian(0, 0, 0);
            m_graphics.PaintLines(new I3DCoordinate[] { origin, CoordinateFactory3D.createCartesian(0.2f, 0, 0) }, 2.5f, Color.Red);
            m_graphics.PaintLines(new I3DCoordinate[] { origin, CoordinateFactory3D.createCartesian(0, 0.2f, 0) }, 2.5f, Color.Blue);
            m_graphics.PaintLines(new I3DCoordinate[] { origin, CoordinateFactory3D.createCartesian(0, 0, 0.2f) }, 2.5f, Color.Green);
        }

        /// <summary>
        /// Draws a 0.4-unit red cross at the camera target; it is also DEBUG-only.
        /// </summary>
        [Conditional("DEBUG")]
        private void DrawViewCentre()
        {
            Vector3d centre = Camera.Target;
            m_graphics.PaintLines(new I3DCoordinate[] { CoordinateFactory3D.createCartesian(centre.X + 0.2f, centre.Y, centre.Z), CoordinateFactory3D.createCartesian(centre.X - 0.2f, centre.Y, centre.Z) }, 2.5f, StyleComponent.Red);
            m_graphics.PaintLines(new I3DCoordinate[] { CoordinateFactory3D.createCartesian(centre.X, centre.Y + 0.2f, centre.Z), CoordinateFactory3D.createCartesian(centre.X, centre.Y - 0.2f, centre.Z) }, 2.5f, StyleComponent.Red);
            m_graphics.PaintLines(new I3DCoordinate[] { CoordinateFactory3D.createCartesian(centre.X, centre.Y, centre.Z +0.2f), CoordinateFactory3D.createCartesian(centre.X, centre.Y, centre.Z - 0.2f) }, 2.5f, StyleComponent.Red);
        }

        #region IDisposable Support

        private bool isDisposed = false; // To detect redundant calls
        /// <summary>
        /// Point budgets used by Plot's skip factor.
        /// </summary>
        private const int s_DefaultMaxStaticViewerPoints = 5000000;
        private const int s_DefaultMaxSubsampledViewerPoints = 200000;
        private readonly IGraphics m_graphics;
        private bool m_ZoomToExtentOnNextPaint;
        private readonly Vector3d s_DefaultZoomDirection = Vector3d.Xhat;
        private double m_ZoomToExtentScale;
        private Vector3d m_ZoomCameraDirection;

        /// <summary>
        /// The viewer disposes the model and camera it was given and nulls the references. A
        /// repeated call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    Model.Dispose();
                    Camera.Dispose();
                }

                Model = null;
                Camera = null;

                isDisposed = true;
            }
        }
               
        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

    }
}
