using System;
using System.Collections.Generic;
using System.Drawing;
using MathsLib;
using PointsLib;
using PointsLib.Maths;
using PointsLib.Shapes;
using UserInterfaceLibrary._3DViewer;

namespace UserInterfaceLibrary.Graphics
{
    public static class CameraExtensions
    {
        /// <summary>
        /// The camera as PointsLib's projection camera for the view: its image spans the view, with (-1, -1) at the
        /// top left and (1, 1) at the bottom right, as the view draws it. An orthographic camera shows at the target
        /// what a perspective one would.
        /// </summary>
        public static Camera CreateProjectionCamera(this ICamera camera, IViewable view)
        {
            return CreateProjectionCamera(camera, view.Width, view.Height);
        }

        /// <summary>
        /// The size in the world of a pixel of the view at the camera's target.
        /// </summary>
        public static double GetScalingFactor(this ICamera camera, IViewable view)
        {
            return camera.FieldOfViewWidthAtTarget / view.Height;
        }

        /// <summary>
        /// The world point under a mouse position of the view (pixels from its top left): where the ray through it
        /// meets the plane through the camera's target that faces the camera.
        /// </summary>
        public static I3DCoordinate MouseToWorld(this IViewable view, ICamera camera, I2DCoordinate point)
        {
            return MouseToWorld(camera, view.Width, view.Height, point);
        }

        internal static Camera CreateProjectionCamera(ICamera camera, int width, int height)
        {
            Vector3d forward = camera.GetCameraDirection().Normalised;
            Vector3d right = forward.Cross(camera.WorldUp).Normalised;
            Vector3d down = forward.Cross(right).Normalised;
            RigidTransform pose = RigidTransform.FromPointsWithOrientations(CoordinateFactory.Create3DCartesian(camera.CameraPosition), right, down,
                                                                           CoordinateFactory.Create3DCartesian(0, 0, 0), Vector3d.Xhat, Vector3d.Yhat);
            double aspect = height > 0 ? (double)width / height : 1;

            if (camera.ProjectionMode == ProjectionType.Othographic)
            {
                double halfHeight = camera.FieldOfViewWidthAtTarget / 2;
                return new Camera(pose, new CameraFocus(ProjectionType.Othographic, 1 / (halfHeight * aspect), 1 / halfHeight));
            }

            double focal = 1 / Math.Tan(camera.FieldOfViewY / 2);
            return new Camera(pose, new CameraFocus(ProjectionType.Perspective, focal / aspect, focal));
        }

        internal static I3DCoordinate MouseToWorld(ICamera camera, int width, int height, I2DCoordinate point)
        {
            Camera projection = CreateProjectionCamera(camera, width, height);
            double x = 2.0 * point.X / width - 1, y = 2.0 * point.Y / height - 1;
            double depth = (camera.Target - camera.CameraPosition).Dot(camera.GetCameraDirection().Normalised);
            double scale = projection.Focus.Projection == ProjectionType.Othographic ? 1 : depth;
            I3DCoordinate inCamera = CoordinateFactory.Create3DCartesian(x / projection.Focus.ScaleX * scale, y / projection.Focus.ScaleY * scale, depth);
            return projection.Pose.Inverse().Apply(inCamera);
        }
    }

    public static class GraphicsExtensions
    {
        /// <summary>
        /// Draws the line as the outline of a wall standing on it between two heights.
        /// </summary>
        public static void DrawSquareOnZAxis(this IGraphics context, Color lineColor, float lineWidth, I2DLine line, float maxZ, float minZ)
        {
            context.PaintLines(new List<I3DCoordinate>
            {
                CoordinateFactory.Create3DCartesian(line.Start.X, line.Start.Y, minZ),
                CoordinateFactory.Create3DCartesian(line.Start.X, line.Start.Y, maxZ),
                CoordinateFactory.Create3DCartesian(line.End.X, line.End.Y, maxZ),
                CoordinateFactory.Create3DCartesian(line.End.X, line.End.Y, minZ),
                CoordinateFactory.Create3DCartesian(line.Start.X, line.Start.Y, minZ),
            }, lineWidth, lineColor);
        }
    }
}
