// STAND-IN for SharpGL (the OpenGL wrapper OpenGL, RenderContextType, SharpGL.SceneGraph.OpenGLEventArgs) and
// SharpGL.WPF (the control OpenGLControl), used by 001's SharpGLViewer and SharpGLGraphicsContext; no package
// registry serves them, and OpenGL needs a graphics driver. Only the members those two use are here, in one assembly.
// It renders nothing: OpenGL keeps what it is asked to draw (the primitives since the last clear of the colour
// buffer, with their vertices, colours and sizes), keeps the viewport and the projection and model-view matrix
// stacks as OpenGL computes them (glPerspective, glOrtho, gluLookAt), and projects points with them as gluProject
// does; read pixels are the clear colour. The control raises its events (initialised, resized, draw) and hands its
// OpenGL to them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharpGL
{
    public enum RenderContextType { DIBSection, NativeWindow, HiddenWindow, FBO }

    /// <summary>
    /// A vertex drawn: its place as given and its colour (0-1 per channel).
    /// </summary>
    public struct DrawnVertex
    {
        public double X, Y, Z;
        public float Red, Green, Blue, Alpha;
    }

    /// <summary>
    /// A primitive drawn (points, lines, triangles...) with the point size and line width in force.
    /// </summary>
    public sealed class DrawnPrimitive
    {
        internal DrawnPrimitive(uint mode, float pointSize, float lineWidth)
        {
            Mode = mode;
            PointSize = pointSize;
            LineWidth = lineWidth;
        }

        public uint Mode { get; }

        public float PointSize { get; }

        public float LineWidth { get; }

        public List<DrawnVertex> Vertices { get; } = new List<DrawnVertex>();
    }

    public class OpenGL
    {
        public const uint GL_POINTS = 0x0000;
        public const uint GL_LINES = 0x0001;
        public const uint GL_LINE_STRIP = 0x0003;
        public const uint GL_TRIANGLES = 0x0004;
        public const uint GL_TRIANGLE_STRIP = 0x0005;
        public const uint GL_DEPTH_BUFFER_BIT = 0x00000100;
        public const uint GL_COLOR_BUFFER_BIT = 0x00004000;
        public const uint GL_DEPTH_TEST = 0x0B71;
        public const uint GL_BLEND = 0x0BE2;
        public const uint GL_SRC_ALPHA = 0x0302;
        public const uint GL_ONE_MINUS_SRC_ALPHA = 0x0303;
        public const uint GL_VIEWPORT = 0x0BA2;
        public const uint GL_MODELVIEW_MATRIX = 0x0BA6;
        public const uint GL_PROJECTION_MATRIX = 0x0BA7;
        public const uint GL_MODELVIEW = 0x1700;
        public const uint GL_PROJECTION = 0x1701;
        public const uint GL_RGBA = 0x1908;
        public const uint GL_UNSIGNED_BYTE = 0x1401;

        private readonly int[] m_Viewport = new int[4];
        private readonly Stack<double[]> m_ModelView = new Stack<double[]>(new[] { Identity() });
        private readonly Stack<double[]> m_Projection = new Stack<double[]>(new[] { Identity() });
        private readonly HashSet<uint> m_Enabled = new HashSet<uint>();
        private readonly List<DrawnPrimitive> m_Primitives = new List<DrawnPrimitive>();
        private float[] m_ClearColour = { 0, 0, 0, 0 };
        private float m_Red = 1, m_Green = 1, m_Blue = 1, m_Alpha = 1;
        private float m_PointSize = 1;
        private float m_LineWidth = 1;
        private uint m_MatrixMode = GL_MODELVIEW;
        private DrawnPrimitive m_Current;

        /// <summary>
        /// The primitives drawn since the colour buffer was last cleared, in order.
        /// </summary>
        public IReadOnlyList<DrawnPrimitive> Primitives => m_Primitives;

        /// <summary>
        /// How many times the drawing was flushed (shown).
        /// </summary>
        public int FlushCount { get; private set; }

        public bool IsEnabled(uint capability) => m_Enabled.Contains(capability);

        public void ClearColor(float red, float green, float blue, float alpha) => m_ClearColour = new[] { red, green, blue, alpha };

        public void Clear(uint mask)
        {
            if ((mask & GL_COLOR_BUFFER_BIT) != 0)
            {
                m_Primitives.Clear();
            }
        }

        public void Enable(uint capability) => m_Enabled.Add(capability);

        public void Disable(uint capability) => m_Enabled.Remove(capability);

        public void BlendFunc(uint sourceFactor, uint destinationFactor)
        {
        }

        public void Viewport(int x, int y, int width, int height)
        {
            m_Viewport[0] = x;
            m_Viewport[1] = y;
            m_Viewport[2] = width;
            m_Viewport[3] = height;
        }

        public void GetInteger(uint parameter, int[] values)
        {
            if (parameter != GL_VIEWPORT) throw new NotSupportedException($"Parameter 0x{parameter:X} is not kept by the stand-in.");
            Array.Copy(m_Viewport, values, 4);
        }

        /// <summary>
        /// The current model-view or projection matrix, column by column.
        /// </summary>
        public void GetDouble(uint parameter, double[] values)
        {
            double[] matrix = parameter == GL_MODELVIEW_MATRIX ? m_ModelView.Peek()
                            : parameter == GL_PROJECTION_MATRIX ? m_Projection.Peek()
                            : throw new NotSupportedException($"Parameter 0x{parameter:X} is not kept by the stand-in.");
            Array.Copy(matrix, values, 16);
        }

        public void MatrixMode(uint mode) => m_MatrixMode = mode;

        public void LoadIdentity() => Replace(Identity());

        public void PushMatrix() => Stack.Push((double[])Stack.Peek().Clone());

        public void PopMatrix() => Stack.Pop();

        public void Perspective(double fovy, double aspect, double zNear, double zFar)
        {
            double f = 1 / Math.Tan(fovy * Math.PI / 360);
            var m = new double[16];
            m[0] = f / aspect;
            m[5] = f;
            m[10] = (zFar + zNear) / (zNear - zFar);
            m[11] = -1;
            m[14] = 2 * zFar * zNear / (zNear - zFar);
            Multiply(m);
        }

        public void Ortho(double left, double right, double bottom, double top, double zNear, double zFar)
        {
            var m = Identity();
            m[0] = 2 / (right - left);
            m[5] = 2 / (top - bottom);
            m[10] = -2 / (zFar - zNear);
            m[12] = -(right + left) / (right - left);
            m[13] = -(top + bottom) / (top - bottom);
            m[14] = -(zFar + zNear) / (zFar - zNear);
            Multiply(m);
        }

        public void LookAt(double eyex, double eyey, double eyez, double centerx, double centery, double centerz, double upx, double upy, double upz)
        {
            double[] f = Normalise(new[] { centerx - eyex, centery - eyey, centerz - eyez });
            double[] s = Normalise(Cross(f, new[] { upx, upy, upz }));
            double[] u = Cross(s, f);
            var m = Identity();
            for (int i = 0; i < 3; i++)
            {
                m[4 * i] = s[i];
                m[4 * i + 1] = u[i];
                m[4 * i + 2] = -f[i];
            }
            Multiply(m);
            var t = Identity();
            t[12] = -eyex;
            t[13] = -eyey;
            t[14] = -eyez;
            Multiply(t);
        }

        public void PointSize(float size) => m_PointSize = size;

        public void LineWidth(float width) => m_LineWidth = width;

        public void Color(float red, float green, float blue, float alpha)
        {
            m_Red = red;
            m_Green = green;
            m_Blue = blue;
            m_Alpha = alpha;
        }

        public void Begin(uint mode) => m_Current = new DrawnPrimitive(mode, m_PointSize, m_LineWidth);

        public void Vertex(double x, double y, double z)
        {
            if (m_Current == null) throw new InvalidOperationException("glVertex outside glBegin/glEnd.");
            m_Current.Vertices.Add(new DrawnVertex { X = x, Y = y, Z = z, Red = m_Red, Green = m_Green, Blue = m_Blue, Alpha = m_Alpha });
        }

        public void Vertex(double x, double y) => Vertex(x, y, 0);

        public void End()
        {
            if (m_Current == null) throw new InvalidOperationException("glEnd without glBegin.");
            m_Primitives.Add(m_Current);
            m_Current = null;
        }

        public void Flush() => FlushCount++;

        /// <summary>
        /// The pixels of the framebuffer, bottom row first; the stand-in draws no pixels, so all are the clear colour.
        /// </summary>
        public void ReadPixels(int x, int y, int width, int height, uint format, uint type, byte[] pixels)
        {
            if (format != GL_RGBA || type != GL_UNSIGNED_BYTE) throw new NotSupportedException("The stand-in reads RGBA bytes only.");
            for (int i = 0; i + 3 < pixels.Length && i < width * height * 4; i += 4)
            {
                for (int c = 0; c < 4; c++)
                {
                    pixels[i + c] = (byte)Math.Round(255 * Math.Max(0, Math.Min(1, m_ClearColour[c])));
                }
            }
        }

        /// <summary>
        /// Window coordinates (pixels from the bottom left of the viewport, and depth 0-1) of an object point, as gluProject.
        /// </summary>
        public bool Project(double objx, double objy, double objz, double[] modelMatrix, double[] projMatrix, int[] viewport, ref double winx, ref double winy, ref double winz)
        {
            double[] eye = Transform(modelMatrix, new[] { objx, objy, objz, 1 });
            double[] clip = Transform(projMatrix, eye);
            if (clip[3] == 0) return false;
            winx = viewport[0] + viewport[2] * (clip[0] / clip[3] + 1) / 2;
            winy = viewport[1] + viewport[3] * (clip[1] / clip[3] + 1) / 2;
            winz = (clip[2] / clip[3] + 1) / 2;
            return true;
        }

        private Stack<double[]> Stack => m_MatrixMode == GL_PROJECTION ? m_Projection : m_ModelView;

        private void Replace(double[] matrix)
        {
            Stack.Pop();
            Stack.Push(matrix);
        }

        private void Multiply(double[] right)
        {
            double[] left = Stack.Peek(), product = new double[16];
            for (int column = 0; column < 4; column++)
            {
                for (int row = 0; row < 4; row++)
                {
                    product[4 * column + row] = Enumerable.Range(0, 4).Sum(k => left[4 * k + row] * right[4 * column + k]);
                }
            }
            Replace(product);
        }

        private static double[] Transform(double[] matrix, double[] v)
        {
            return Enumerable.Range(0, 4).Select(row => Enumerable.Range(0, 4).Sum(k => matrix[4 * k + row] * v[k])).ToArray();
        }

        private static double[] Identity() => new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

        private static double[] Cross(double[] a, double[] b) => new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };

        private static double[] Normalise(double[] v)
        {
            double length = Math.Sqrt(v.Sum(c => c * c));
            return v.Select(c => c / length).ToArray();
        }
    }
}

namespace SharpGL.SceneGraph
{
    public class OpenGLEventArgs : EventArgs
    {
        public OpenGLEventArgs(OpenGL gl)
        {
            OpenGL = gl;
        }

        public OpenGL OpenGL { get; }
    }

    public delegate void OpenGLEventHandler(object sender, OpenGLEventArgs args);
}
