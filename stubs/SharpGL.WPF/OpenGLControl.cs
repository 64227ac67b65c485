// STAND-IN for SharpGL.WPF's OpenGLControl (see OpenGL.cs): a blank control that owns an OpenGL, sets its viewport
// to the control's size, and raises OpenGLInitialized when loaded, Resized when its size changes and OpenGLDraw on
// DoRender.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SharpGL.SceneGraph;

namespace SharpGL
{
    public class OpenGLControl : UserControl
    {
        public OpenGLControl()
        {
            Background = Brushes.Black;
            Focusable = true;
            Loaded += (sender, e) => OpenGLInitialized?.Invoke(this, new OpenGLEventArgs(OpenGL));
            SizeChanged += (sender, e) =>
            {
                OpenGL.Viewport(0, 0, (int)ActualWidth, (int)ActualHeight);
                Resized?.Invoke(this, new OpenGLEventArgs(OpenGL));
            };
        }

        public OpenGL OpenGL { get; } = new OpenGL();

        public RenderContextType RenderContextType { get; set; }

        public event OpenGLEventHandler OpenGLInitialized;

        public event OpenGLEventHandler OpenGLDraw;

        public event OpenGLEventHandler Resized;

        public void DoRender()
        {
            OpenGLDraw?.Invoke(this, new OpenGLEventArgs(OpenGL));
        }
    }
}
