using System.Drawing;
using System.Collections.Generic;

using MathsLib;

using PointsLib;

using PointsLib.Maths;

namespace UserInterfaceLibrary.Graphics
{
    public enum GraphicsEngines { OpenTK, SharpGL, HelixTK }

    /// <summary>
    /// Bare bones interface that provides the methods that need to be defined 
    /// in order to use and repaint the custom OpenGL control
    /// </summary>
    public interface IGraphics
    {
        int Width { get; }
        int ScreenWidth { get; }
        int Height { get; }
        RigidTransform ProjectionMatrix { get; }
        RigidTransform ModelViewMatrix { get; }

        /// <summary>
        /// Start takes the camera the frame is drawn from, and End is its counterpart.
        /// </summary>
        void Start(ICamera camera);
        void End();

        /// <summary>
        /// T must be a struct implementing IPointData; where decides which elements of points are
        /// painted.
        /// </summary>
        void PaintPoints<T>(T[] points, RefPredicate<T> where, float pointSize) where T : struct, IPointData;

        void PaintLines(IEnumerable<I3DCoordinate> vertices, float lineWidth, Color lineColor);
        void PaintLines(IEnumerable<I2DCoordinate> vertices, float lineWidth, Color lineColor);

        void PaintTriangles(IEnumerable<I3DCoordinate> vertices, Color color);

        void Render();
        void SetupViewport();

        Bitmap TakeScreenShot();

        double GetAspect();

        I3DCoordinate MouseToWorld(I2DCoordinate point2d);
    }
}
