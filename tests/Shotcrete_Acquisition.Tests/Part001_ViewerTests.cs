using MathsLib;
using PointsLib;
using PointsLib.Monitoring;
using PointsLib.Rendering;
using SharpGL;
using UserInterfaceLibrary._3DViewer;
using UserInterfaceLibrary._3DViewer.Layers;
using UserInterfaceLibrary._3DViewer.UIBehaviours;
using UserInterfaceLibrary.Enumerations;
using UserInterfaceLibrary.Graphics;
using UserInterfaceLibrary.Graphics.SharpGLGraphics;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part001
{
    // The 3-D viewer as 012 builds it (Viewer3DViewModel.Create, GenericCamera, Viewer3DViewer.Factory), painting
    // through SharpGLGraphicsContext on the SharpGL stand-in's OpenGL, whose viewport (800 x 600) a SharpGLViewer
    // control would set. The mouse is driven through the behaviours the view model installs (UIHandlerAdapter, which
    // routes Windows Forms mouse buttons to them, and the wheel behaviour, which reads Windows Forms' wheel delta,
    // cannot run where Windows Forms does not load).
    public class ViewerTests
    {
        private const int s_Width = 800, s_Height = 600;

        private static IMonitorable Point(double x, double y, double z) => MonitorableFactory.CreateCartesian(new Vector3d(x, y, z));

        private static I3DViewerSettablePointProvider<IMonitorable> Provider(params IMonitorable[] points) =>
            GenericPointProviderFactory.CreateGenericPointProvider(points.AsI3DPointSet());

        // A wall of points in the plane x = 0: y and z from -2 to 2 m every 0.25 m.
        private static IMonitorable[] Wall() =>
            Enumerable.Range(-8, 17).SelectMany(j => Enumerable.Range(-8, 17).Select(k => Point(0, j * 0.25, k * 0.25))).ToArray();

        private static (Viewer3DViewModel viewModel, IViewable<IPoint3DViewModel> view, OpenGL gl) Viewer(ICamera camera, params IViewLayer[] layers)
        {
            var gl = new OpenGL();
            gl.Viewport(0, 0, s_Width, s_Height);
            var viewModel = Viewer3DViewModel.Create(layers);
            var view = (IViewable<IPoint3DViewModel>)new Viewer3DViewer.Factory().WithCamera(camera).Create(viewModel, new SharpGLGraphicsContext(gl));
            return (viewModel, view, gl);
        }

        // Looking along +X at the origin from 10 m: world +Y is to the left of the screen, +Z up.
        private static ICamera FrontCamera() => GenericCamera.Factory.CreateCameraWithTarget(Vector3d.Zero, new Vector3d(-10, 0, 0));

        // The pixel (from the top left) at which the view shows the world point.
        private static I2DCoordinate Screen(IViewable view, double x, double y, double z)
        {
            I2DCoordinate image = view.Camera.CreateProjectionCamera(view).Project(new PointXYZ(x, y, z));
            return new PointXY((image.X + 1) * view.Width / 2, (image.Y + 1) * view.Height / 2);
        }

        private static void Near(Vector3d expected, Vector3d actual, double tolerance = 1e-6) =>
            Assert.True((expected - actual).Magnitude < tolerance, $"expected {expected}, got {actual}");

        private static void Drag(IMouseButtonBehaviour behaviour, I2DCoordinate from, I2DCoordinate to)
        {
            behaviour.HandleMouseDown(from, 1, s_Width, s_Height);
            behaviour.HandleMouseDragged(to, s_Width, s_Height);
            behaviour.HandleMouseUp(to, 1, s_Width, s_Height);
        }

        [Fact]
        public void ViewModel_LayersAddedRemovedAndUpdatedFromAList_GivePointCountExtentCentreAndRadius()
        {
            var viewModel = Viewer3DViewModel.Create();
            viewModel.AddLayer(ViewLayerFactory.CreateViewLayerForPoints("a", Provider(Point(0, 0, 0), Point(2, 0, 0), Point(2, 4, 0), Point(0, 4, 2))));

            Assert.Equal(4, viewModel.TotalPointCount);
            I3DExtent extent = viewModel.VisibleExtent;
            Assert.Equal(new[] { 0f, 2f, 0f, 4f, 0f, 2f }, new[] { extent.MinX, extent.MaxX, extent.MinY, extent.MaxY, extent.MinZ, extent.MaxZ });
            Near(new Vector3d(1, 2, 0.5), viewModel.CentralCoordinate);
            Assert.Equal(Math.Sqrt(1 + 4 + 1.5 * 1.5), viewModel.BoundingRadius, 9);

            viewModel.RemoveLayer("a");
            Assert.Empty(viewModel.Layers);
            Assert.Equal(0, viewModel.BoundingRadius);
            Assert.Equal(-50f, viewModel.VisibleExtent.MinX);

            viewModel.UpdateLayersFromList(new Dictionary<string, I3DViewerSettablePointProvider<IMonitorable>>
            {
                ["b"] = Provider(Point(10, 0, 0), Point(12, 0, 0), Point(11, 1, 0)),
                ["c"] = Provider(Point(-1, -1, -1), Point(1, 1, 1)),
            });
            Assert.Equal(5, viewModel.TotalPointCount);
            Assert.Equal(12f, viewModel.VisibleExtent.MaxX);

            // A layer missing from the list is hidden, or with deleteLayers removed.
            viewModel.UpdateLayersFromList(new Dictionary<string, I3DViewerSettablePointProvider<IMonitorable>> { ["c"] = Provider() }, deleteLayers: false);
            Assert.False(viewModel.Layers.Single(l => l.LayerName == "b").IsVisible);
            Assert.Equal(1f, viewModel.VisibleExtent.MaxX);
            Near(Vector3d.Zero, viewModel.CentralCoordinate);
            viewModel.UpdateLayersFromList(new Dictionary<string, I3DViewerSettablePointProvider<IMonitorable>> { ["c"] = Provider() }, deleteLayers: true);
            Assert.Equal(new[] { "c" }, viewModel.Layers.Select(l => l.LayerName));

            viewModel.PointSize = 0.1f;
            Assert.Equal(0.25f, viewModel.PointSize);
            viewModel.PointSize = 3;
            Assert.Equal(3f, viewModel.PointSize);
        }

        [Fact]
        public void Paint_DrawsEveryPointOrASubsampleThroughSharpGL_AndZoomsToTheExtent()
        {
            var points = Enumerable.Range(0, 400_000).Select(i => Point(i % 1000 * 0.01, i / 1000 * 0.01, 1)).ToArray();
            var camera = FrontCamera();
            var (viewModel, view, gl) = Viewer(camera, ViewLayerFactory.CreateViewLayerForPoints("scan", Provider(points)));

            view.ZoomToExtent();
            view.Paint(false);

            // All points, opaque, black (their colour), then the (empty) selection.
            DrawnPrimitive drawn = gl.Primitives.First(p => p.Mode == OpenGL.GL_POINTS);
            Assert.Equal(points.Length, drawn.Vertices.Count);
            Assert.Equal(((float)points[1234].X, (float)points[1234].Y, (float)points[1234].Z), ((float)drawn.Vertices[1234].X, (float)drawn.Vertices[1234].Y, (float)drawn.Vertices[1234].Z));
            Assert.Equal((0f, 1f), (drawn.Vertices[0].Red, drawn.Vertices[0].Alpha));
            Assert.Equal(1, gl.FlushCount);

            // Zoomed to the extent: looking along +X at the centre, from where the bounding sphere fills the view.
            Near(viewModel.CentralCoordinate, camera.Target);
            Near(Vector3d.Xhat, camera.GetCameraDirection());
            Assert.Equal(viewModel.BoundingRadius / Math.Tan(Math.PI / 8), (camera.Target - camera.CameraPosition).Magnitude, 6);

            // A reduced paint (while the view moves) draws every other point of 400,000 (at most 200,000 a paint).
            view.Paint(true);
            Assert.Equal(points.Length / 2, gl.Primitives.First(p => p.Mode == OpenGL.GL_POINTS).Vertices.Count);
        }

        [Fact]
        public void Camera_OrbitsPansZoomsMovesToAnExtentLocksAndSwitchesProjection_AndProjectsAsOpenGLDraws()
        {
            ICamera camera = FrontCamera();
            camera.Rotate(0, Math.PI / 2);
            Assert.Equal(10, camera.CameraPosition.Magnitude, 9);
            Near(Vector3d.Zero, camera.Target);
            Near(new Vector3d(0, 10, 0), camera.CameraPosition);

            Vector3d before = camera.CameraPosition;
            camera.Pan(1, 2);
            Near(camera.Target - Vector3d.Zero, camera.CameraPosition - before);
            Near(new Vector3d(0.2, 0, 0.1), camera.Target);   // looking along -Y: its "right" axis is +X, its up +Z
            // a camera not focused on its target pans without turning
            ICamera free = GenericCamera.Factory.CreateCameraWithDirection(new Vector3d(0, 10, 0));
            free.Pan(1, 2);
            Near(new Vector3d(0, 10, 0), free.Target - free.CameraPosition);

            camera.MoveForwardAndBackward(5);
            Assert.Equal(8, (camera.Target - camera.CameraPosition).Magnitude, 9);

            camera.MoveToExtent(1, new Vector3d(1, 1, 1), Vector3d.Zhat * -1);
            Near(new Vector3d(1, 1, 1), camera.Target);
            Near(new Vector3d(1, 1, 1 + 1 / Math.Tan(Math.PI / 8)), camera.CameraPosition, 1e-5);

            camera.PushCurrentLockBehaviour();
            camera.Lock(CameraLocks.All);
            Vector3d locked = camera.CameraPosition;
            camera.Pan(3, 3);
            camera.Rotate(1, 1);
            camera.MoveForwardAndBackward(5);
            Near(locked, camera.CameraPosition);
            camera.RestorePushedLockBehaviour();
            Assert.False(camera.LockTranslation || camera.LockHorizontalRotation || camera.LockVerticalRotation);
            camera.Lock(CameraLocks.Translation);
            camera.ResetLocks(new CameraLockState(FrontCamera()));
            Assert.False(camera.LockTranslation);

            // A world point on the plane of the target: its pixel matches OpenGL's projection of it (gluProject, pixels
            // from the bottom), and the pixel maps back to the point, in perspective and orthographically (which shows
            // at the target what the perspective does).
            var (_, view, gl) = Viewer(FrontCamera());
            Assert.Equal(ProjectionType.Perspective, view.Camera.ProjectionMode);
            foreach (var projection in new[] { ProjectionType.Perspective, ProjectionType.Othographic })
            {
                view.Camera.SetProjection(projection);
                view.Paint(false);
                var modelView = new double[16];
                var projectionMatrix = new double[16];
                gl.GetDouble(OpenGL.GL_MODELVIEW_MATRIX, modelView);
                gl.GetDouble(OpenGL.GL_PROJECTION_MATRIX, projectionMatrix);
                double x = 0, y = 0, z = 0;
                gl.Project(0, 1, 0.5, modelView, projectionMatrix, new[] { 0, 0, s_Width, s_Height }, ref x, ref y, ref z);

                I2DCoordinate pixel = Screen(view, 0, 1, 0.5);
                Assert.Equal(x, pixel.X, 6);
                Assert.Equal(s_Height - y, pixel.Y, 6);
                Assert.Equal(400 - 100 / Math.Tan(Math.PI / 8) * 0.75 * 0.1 * 4, pixel.X, 6);
                Near(new Vector3d(0, 1, 0.5), view.MouseToWorld(view.Camera, pixel).AsVector3d());
            }
            Assert.Equal(ProjectionType.Othographic, view.Camera.ProjectionMode);
        }

        [Fact]
        public void MouseButtons_ReachTheirBehaviours_LeftTurnsRightPansBothZoomMiddleNothing()
        {
            var camera = FrontCamera();
            var (viewModel, view, _) = Viewer(camera, ViewLayerFactory.CreateViewLayerForPoints("wall", Provider(Wall())));
            var buttons = viewModel.UIBehaviour;

            Drag(buttons.LeftMouseButtonBehaviour, new PointXY(400, 300), new PointXY(400 + 200, 300));
            Assert.Equal(10, camera.CameraPosition.Magnitude, 9);
            Assert.True(camera.CameraPosition.Y > 1, $"turned: {camera.CameraPosition}");

            camera = FrontCamera();
            (viewModel, view, _) = Viewer(camera, ViewLayerFactory.CreateViewLayerForPoints("wall", Provider(Wall())));
            Drag(viewModel.UIBehaviour.RightMouseButtonBehaviour, new PointXY(400, 300), new PointXY(400 + 100, 300 + 50));
            Near(new Vector3d(0, 1, 0.5), camera.Target);   // 0.1 x 10 m / 100 per pixel: the scene follows the mouse
            Assert.Equal(10, (camera.Target - camera.CameraPosition).Magnitude, 9);

            Drag(viewModel.UIBehaviour.BothMouseButtonBehaviour, new PointXY(400, 300), new PointXY(400, 310));
            Assert.True((camera.Target - camera.CameraPosition).Magnitude < 10);

            Vector3d still = camera.CameraPosition;
            Drag(viewModel.UIBehaviour.MiddleMouseButtonBehaviour, new PointXY(400, 300), new PointXY(500, 400));
            Near(still, camera.CameraPosition);
        }

        [Fact]
        public void Selections_RectanglePolygonTopDownProfileAndClick_SelectTheRightPoints()
        {
            var provider = Provider(Wall());
            var locked = (BasicViewLayer)ViewLayerFactory.CreateViewLayerForPoints("locked", Provider(Point(0, 0.5, 0.5)));
            locked.IsSelectionEnabled = false;   // a layer whose points cannot be selected adds none
            var (viewModel, view, _) = Viewer(FrontCamera(), ViewLayerFactory.CreateViewLayerForPoints("wall", provider), (IViewLayer)locked);
            var reported = new List<List<I3DCoordinate>>();
            viewModel.PointSelectionUpdated += (sender, e) => reported.Add(e.SelectedPoints);
            bool Inside(I3DCoordinate p, double y0, double y1, double z0, double z1) => p.Y > y0 && p.Y < y1 && p.Z > z0 && p.Z < z1;

            // Rectangle: the frustum of the box dragged between the screen images of (y, z) = (0.6, 1.1) and (-0.9, -0.4).
            viewModel.RectangularSelectionModeOn();
            Drag(viewModel.UIBehaviour.LeftMouseButtonBehaviour, Screen(view, 0, 0.6, 1.1), Screen(view, 0, -0.9, -0.4));
            Assert.Equal(Wall().Where(p => Inside(p, -0.9, 0.6, -0.4, 1.1)).Select(p => (p.Y, p.Z)).OrderBy(p => p),
                         provider.SelectedPoints.Select(p => (p.Y, p.Z)).OrderBy(p => p));

            // Polygon: clicks at three corners, a double click closes it; the points inside are reported.
            viewModel.RestoreDefaultSelectionMethod();
            viewModel.PolygonalSelectionModeOn();
            var polygon = viewModel.UIBehaviour.LeftMouseButtonBehaviour;
            foreach (var corner in new[] { Screen(view, 0, 1.1, -0.1), Screen(view, 0, -1.1, -0.1), Screen(view, 0, -1.1, 1.2) })
            {
                polygon.HandleMouseDown(corner, 1, s_Width, s_Height);
            }
            polygon.HandleMouseDown(Screen(view, 0, -1.1, 1.2), 2, s_Width, s_Height);
            // Inside the triangle (1.1, -0.1), (-1.1, -0.1), (-1.1, 1.2): z > -0.1, y > -1.1 and z + 0.1 < (1.1 - y) * 1.3 / 2.2.
            var expected = Wall().Where(p => p.Z > -0.1 && p.Y > -1.1 && p.Z + 0.1 < (1.1 - p.Y) * 1.3 / 2.2).Select(p => (p.Y, p.Z)).OrderBy(p => p).ToList();
            Assert.NotEmpty(expected);
            Assert.Equal(expected, reported.Last().Select(p => (p.Y, p.Z)).OrderBy(p => p));
            // A polygon closed on its first point loses only that point, however often it is read.
            var closed = viewModel.CreatePolygonalSelector();
            foreach (var (x, y) in new[] { (0.1, 0.1), (0.9, 0.1), (0.9, 0.9), (0.1, 0.9), (0.1, 0.1) }) closed.AddPoint(new PointXY(x, y));
            Assert.True(closed.GetPolygon(out _) && closed.GetPolygon(out _));
            Assert.Equal(new[] { (0.1, 0.1), (0.9, 0.1), (0.9, 0.9), (0.1, 0.9) }, closed.Points.Select(p => (p.X, p.Y)));

            // Profile: a line dragged across the wall reports the points within 0.3 m of it (the strip is 0.6 m wide).
            viewModel.ProfileSelectionModeOn(selectionWidth: 0.6f);
            Drag(viewModel.UIBehaviour.LeftMouseButtonBehaviour, Screen(view, 0, 1.9, 0.5), Screen(view, 0, -1.9, 0.5));
            Near(new Vector3d(0, 1.9, 0.5), viewModel.GetProfileLine().Vertex1.AsVector3d());
            Assert.Equal(Wall().Where(p => Math.Abs(p.Z - 0.5) < 0.3 && Math.Abs(p.Y) < 1.9).Select(p => (p.Y, p.Z)).OrderBy(p => p),
                         reported.Last().Select(p => (p.Y, p.Z)).OrderBy(p => p));

            // Click (what the click behaviour calls): the point nearest the ray under the mouse.
            viewModel.RestoreDefaultSelectionMethod();
            viewModel.SelectionPoint(Screen(view, 0, 0.74, -0.26), false);
            Assert.Equal((0.75, -0.25), (reported.Last().Single().Y, reported.Last().Single().Z));
            Assert.Equal((0.75, -0.25), (provider.SelectedPoints.Single().Y, provider.SelectedPoints.Single().Z));

            // Top-down box and polygon: the boundary drawn on the ground, in world X and Y.
            var ground = Provider(Enumerable.Range(0, 100).Select(i => Point(i % 10, i / 10, 0)).ToArray());
            var camera = GenericCamera.Factory.CreateCameraWithTarget(new Vector3d(5, 5, 0), new Vector3d(5, 4, 30));
            (viewModel, view, _) = Viewer(camera, ViewLayerFactory.CreateViewLayerForPoints("ground", ground));
            int boundaryUpdates = 0;
            viewModel.CurrentBoundaryUpdated += (sender, e) => boundaryUpdates++;
            viewModel.BoundarySelectionModeOn();
            Assert.True(viewModel.IsOrthographic);
            Near(new Vector3d(0, 0, -1), camera.GetCameraDirection(), 1e-6);
            Drag(viewModel.UIBehaviour.LeftMouseButtonBehaviour, Screen(view, 2, 3, 0), Screen(view, 6, 1, 0));
            Assert.Equal(new[] { (2.0, 1.0), (6.0, 1.0), (6.0, 3.0), (2.0, 3.0) },
                         viewModel.CurrentBoundaryPoints.Select(p => (Math.Round(p.X, 6), Math.Round(p.Y, 6))));
            Assert.True(boundaryUpdates > 0);

            viewModel.BoundarySelectionModeOn(isPolygonalSelection: true);
            var topDownPolygon = viewModel.UIBehaviour.LeftMouseButtonBehaviour;
            foreach (var (x, y) in new[] { (1.0, 1.0), (8.0, 2.0), (4.0, 7.0) })
            {
                topDownPolygon.HandleMouseDown(Screen(view, x, y, 0), 1, s_Width, s_Height);
                topDownPolygon.HandleMouseUp(Screen(view, x, y, 0), 1, s_Width, s_Height);
            }
            Assert.Equal(new[] { (1.0, 1.0), (8.0, 2.0), (4.0, 7.0) }, viewModel.CurrentBoundaryPoints.Select(p => (Math.Round(p.X, 6), Math.Round(p.Y, 6))));
        }

        [Fact]
        public void ExtrudedBoundary_VerticesAreSelectedMovedInsertedAndDeleted_ButNotBelowThree()
        {
            var camera = GenericCamera.Factory.CreateCameraWithTarget(new Vector3d(5, 5, 0), new Vector3d(5, 4, 30));
            var (viewModel, view, _) = Viewer(camera, ViewLayerFactory.CreateViewLayerForPoints("ground", Provider(Point(0, 0, 0), Point(10, 10, 0))));
            viewModel.SetTopDownOrthgraphicView();
            var square = new[] { (2.0, 2.0), (8.0, 2.0), (8.0, 8.0), (2.0, 8.0) }.Select(v => CoordinateFactory.CreateColourable3DCartesian(v.Item1, v.Item2, 0, 0, 255, 0));
            var boundary = (ExtrudedPolygon3DViewerLayer<IColourable3DPoint>)ViewLayerFactory.CreateViewLayerForExtrudedPolygon("boundary", square.AsI3DPointSet());
            boundary.IsHighlighted = true;
            viewModel.Boundaries = new IViewLayer[] { boundary };
            (double, double)[] Vertices() => boundary.Vertices.Select(v => (Math.Round(v.X, 6), Math.Round(v.Y, 6))).ToArray();

            // Move: press on the corner (8, 8), drag it to (9, 7).
            viewModel.ExtrudedVertexSelectionModeOn();
            Drag(viewModel.UIBehaviour.LeftMouseButtonBehaviour, Screen(view, 8, 8, 0), Screen(view, 9, 7, 0));
            Assert.Equal(new[] { (2.0, 2.0), (8.0, 2.0), (9.0, 7.0), (2.0, 8.0) }, Vertices());
            Assert.Equal(9f, boundary.Extent.MaxX);

            // Insert: press on the middle of the edge (2, 2)-(8, 2), drag the new vertex to (5, 1).
            viewModel.ExtrudedVertexInsertionModeOn();
            Drag(viewModel.UIBehaviour.LeftMouseButtonBehaviour, Screen(view, 5, 2, 0), Screen(view, 5, 1, 0));
            Assert.Equal(new[] { (2.0, 2.0), (5.0, 1.0), (8.0, 2.0), (9.0, 7.0), (2.0, 8.0) }, Vertices());

            // Delete: a click selects a vertex, a second click on it deletes it; at three vertices deleting is refused.
            var results = new List<VertexDeletionResult>();
            viewModel.VertexDeletionStatusChanged += (sender, result) => results.Add(result);
            viewModel.ExtrudedVertexDeletionModeOn();
            var delete = viewModel.UIBehaviour.LeftMouseButtonBehaviour;
            foreach (var (x, y) in new[] { (9.0, 7.0), (9.0, 7.0), (5.0, 1.0), (5.0, 1.0), (2.0, 8.0), (2.0, 8.0) })
            {
                delete.HandleMouseUp(Screen(view, x, y, 0), 1, s_Width, s_Height);
            }
            Assert.Equal(new[] { (2.0, 2.0), (8.0, 2.0), (2.0, 8.0) }, Vertices());
            Assert.Equal(new[] { VertexDeletionResult.VertexSelected, VertexDeletionResult.VertexDeleted, VertexDeletionResult.VertexSelected,
                                 VertexDeletionResult.VertexDeleted, VertexDeletionResult.VertexSelected, VertexDeletionResult.NotEnoughVerticesLeft }, results);
        }

        [Fact]
        public void PointProviderCropper_KeepsOnlyOrRemovesTheSelection_AndAbortRestoresThePoints()
        {
            IMonitorable[] points = Wall();
            var provider = Provider(points);
            var cropper = new PointProviderCropper<IMonitorable>(provider);

            provider.SelectedPoints = points.Where(p => p.Y > 1).AsI3DPointSet();
            cropper.KeepOnlySelected();
            Assert.True(cropper.IsCropping);
            Assert.Equal(points.Count(p => p.Y > 1), provider.PointSource.Count);
            Assert.Empty(provider.SelectedPoints);

            provider.SelectedPoints = provider.PointSource.Where(p => p.Z > 1).AsI3DPointSet();
            cropper.RemoveSelected();
            Assert.Equal(points.Count(p => p.Y > 1 && p.Z <= 1), provider.PointSource.Count);

            cropper.AbortCrop();
            Assert.False(cropper.IsCropping);
            Assert.Equal(points, provider.PointSource);

            // A provider with a selection action hands every new selection to it.
            var selections = new List<int>();
            var withAction = GenericPointProviderFactory.CreateGenericPointProviderWithSelectionAction(points.AsI3DPointSet(), selected => selections.Add(selected.Count));
            withAction.SelectedPoints = points.Take(3).AsI3DPointSet();
            withAction.ClearSelection();
            Assert.Equal(new[] { 3, 0 }, selections);
        }
    }
}
