using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using MathsLib;
using PointsLib;
using PointsLib.Maths;
using SharpGL;

namespace UserInterfaceLibrary.Graphics.SharpGLGraphics
{
    /// <summary>
    /// Draws the viewer with OpenGL through SharpGL: the camera's perspective (or orthographic box of the same size
    /// at the target) over the viewport, 3-D points, lines and triangles, and 2-D lines over the scene in window
    /// pixels (from the bottom left). Its size is its viewport's, which <see cref="SetupViewport"/> sets to the
    /// control's.
    /// </summary>
    internal class SharpGLGraphicsContext : IGraphics
    {
        private OpenGLControl m_Control;
        private OpenGL m_GL;
        private ICamera m_Camera;

        /// <param name="gl">The OpenGL to draw with until a control gives its own (<see cref="SetViewerControl"/>).</param>
        internal SharpGLGraphicsContext(OpenGL gl = null)
        {
            m_GL = gl;
        }

        /// <summary>
        /// Draws with the control's OpenGL, at the control's size.
        /// </summary>
        internal void SetViewerControl(OpenGLControl control)
        {
            m_Control = control ?? throw new ArgumentNullException(nameof(control));
            m_GL = control.OpenGL;
        }

        public int Width => Viewport()[2];

        public int Height => Viewport()[3];

        /// <summary>
        /// The width in pixels of the screen area drawn on.
        /// </summary>
        public int ScreenWidth => Width;

        /// <summary>
        /// The rigid part of the projection: from OpenGL's eye frame (x right, y up, z back) to the image frame of
        /// PointsLib's camera (x right, y down, z forward).
        /// </summary>
        public RigidTransform ProjectionMatrix => new RigidTransform(new Quaternion(0, 1, 0, 0), Vector3d.Zero);

        /// <summary>
        /// From the world to OpenGL's eye frame, for the camera of the paint.
        /// </summary>
        public RigidTransform ModelViewMatrix => ProjectionMatrix.Inverse().Compose(CameraExtensions.CreateProjectionCamera(m_Camera, Width, Height).Pose);

        public void Start(ICamera camera)
        {
            m_Camera = camera ?? throw new ArgumentNullException(nameof(camera));

            m_GL.ClearColor(0, 0, 0, 1);
            m_GL.Clear(OpenGL.GL_COLOR_BUFFER_BIT | OpenGL.GL_DEPTH_BUFFER_BIT);
            m_GL.Enable(OpenGL.GL_DEPTH_TEST);
            m_GL.Enable(OpenGL.GL_BLEND);
            m_GL.BlendFunc(OpenGL.GL_SRC_ALPHA, OpenGL.GL_ONE_MINUS_SRC_ALPHA);

            m_GL.MatrixMode(OpenGL.GL_PROJECTION);
            m_GL.LoadIdentity();
            double aspect = GetAspect();
            if (camera.ProjectionMode == ProjectionType.Othographic)
            {
                double halfHeight = camera.FieldOfViewWidthAtTarget / 2;
                m_GL.Ortho(-halfHeight * aspect, halfHeight * aspect, -halfHeight, halfHeight, camera.NearClipDistance, camera.FarClipDistance);
            }
            else
            {
                m_GL.Perspective(camera.FieldOfViewY.InDegrees, aspect, camera.NearClipDistance, camera.FarClipDistance);
            }

            Vector3d eye = camera.CameraPosition, centre = eye + camera.GetCameraDirection(), up = camera.WorldUp;
            m_GL.MatrixMode(OpenGL.GL_MODELVIEW);
            m_GL.LoadIdentity();
            m_GL.LookAt(eye.X, eye.Y, eye.Z, centre.X, centre.Y, centre.Z, up.X, up.Y, up.Z);
        }

        public void End()
        {
            m_GL.Disable(OpenGL.GL_BLEND);
            m_GL.Disable(OpenGL.GL_DEPTH_TEST);
        }

        public void PaintPoints<T>(T[] points, RefPredicate<T> where, float pointSize) where T : struct, IPointData
        {
            m_GL.PointSize(pointSize);
            m_GL.Begin(OpenGL.GL_POINTS);
            for (int i = 0; i < points.Length; i++)
            {
                if (where == null || where(ref points[i], i))
                {
                    m_GL.Color(points[i].Red, points[i].Green, points[i].Blue, points[i].Alpha);
                    m_GL.Vertex(points[i].X, points[i].Y, points[i].Z);
                }
            }
            m_GL.End();
        }

        public void PaintLines(IEnumerable<I3DCoordinate> vertices, float lineWidth, Color lineColor)
        {
            m_GL.LineWidth(lineWidth);
            SetColour(lineColor);
            m_GL.Begin(OpenGL.GL_LINE_STRIP);
            foreach (I3DCoordinate vertex in vertices)
            {
                m_GL.Vertex(vertex.X, vertex.Y, vertex.Z);
            }
            m_GL.End();
        }

        public void PaintLines(IEnumerable<I2DCoordinate> vertices, float lineWidth, Color lineColor)
        {
            m_GL.MatrixMode(OpenGL.GL_PROJECTION);
            m_GL.PushMatrix();
            m_GL.LoadIdentity();
            m_GL.Ortho(0, Width, 0, Height, -1, 1);
            m_GL.MatrixMode(OpenGL.GL_MODELVIEW);
            m_GL.PushMatrix();
            m_GL.LoadIdentity();
            m_GL.Disable(OpenGL.GL_DEPTH_TEST);

            m_GL.LineWidth(lineWidth);
            SetColour(lineColor);
            m_GL.Begin(OpenGL.GL_LINE_STRIP);
            foreach (I2DCoordinate vertex in vertices)
            {
                m_GL.Vertex(vertex.X, vertex.Y);
            }
            m_GL.End();

            m_GL.Enable(OpenGL.GL_DEPTH_TEST);
            m_GL.PopMatrix();
            m_GL.MatrixMode(OpenGL.GL_PROJECTION);
            m_GL.PopMatrix();
            m_GL.MatrixMode(OpenGL.GL_MODELVIEW);
        }

        /// <summary>
        /// Fills the triangles of the strip of vertices (each vertex after the second closes one with the two before
        /// it: four vertices make a quadrilateral).
        /// </summary>
        public void PaintTriangles(IEnumerable<I3DCoordinate> vertices, Color color)
        {
            SetColour(color);
            m_GL.Begin(OpenGL.GL_TRIANGLE_STRIP);
            foreach (I3DCoordinate vertex in vertices)
            {
                m_GL.Vertex(vertex.X, vertex.Y, vertex.Z);
            }
            m_GL.End();
        }

        public void Render()
        {
            m_GL.Flush();
        }

        public void SetupViewport()
        {
            m_GL.Viewport(0, 0, (int)m_Control.ActualWidth, (int)m_Control.ActualHeight);
        }

        /// <summary>
        /// The image drawn (GDI+, Windows only).
        /// </summary>
        public Bitmap TakeScreenShot()
        {
            int width = Width, height = Height;
            var pixels = new byte[width * height * 4];
            m_GL.ReadPixels(0, 0, width, height, OpenGL.GL_RGBA, OpenGL.GL_UNSIGNED_BYTE, pixels);

            var bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            var row = new byte[width * 4];
            for (int y = 0; y < height; y++)
            {
                // OpenGL's rows run from the bottom, RGBA; the bitmap's from the top, BGRA.
                System.Array.Copy(pixels, (height - 1 - y) * width * 4, row, 0, row.Length);
                for (int x = 0; x < row.Length; x += 4)
                {
                    (row[x], row[x + 2]) = (row[x + 2], row[x]);
                }
                Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
            }
            bitmap.UnlockBits(data);
            return bitmap;
        }

        public double GetAspect()
        {
            return Height > 0 ? (double)Width / Height : 1;
        }

        /// <summary>
        /// The world point under a window point (pixels from the top left) for the camera of the paint.
        /// </summary>
        public I3DCoordinate MouseToWorld(I2DCoordinate point2d)
        {
            return CameraExtensions.MouseToWorld(m_Camera, Width, Height, point2d);
        }

        private int[] Viewport()
        {
            var viewport = new int[4];
            m_GL.GetInteger(OpenGL.GL_VIEWPORT, viewport);
            return viewport;
        }

        private void SetColour(Color colour)
        {
            m_GL.Color(colour.R / 255f, colour.G / 255f, colour.B / 255f, colour.A / 255f);
        }
    }
}
