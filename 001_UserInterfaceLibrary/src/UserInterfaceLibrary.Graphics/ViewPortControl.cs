using System;
using System.Windows.Controls;
using UserInterfaceLibrary._3DViewer;
using UserInterfaceLibrary.Graphics.SharpGLGraphics;

namespace UserInterfaceLibrary.Graphics
{
    /// <summary>
    /// A control that shows a view model through a graphics engine.
    /// </summary>
    public interface IViewPortControl : IDisposable
    {
        /// <summary>
        /// The model shown; setting it makes the view of it.
        /// </summary>
        object ViewModel { get; set; }

        /// <summary>
        /// The view, as a view of <typeparamref name="T"/> (null when it is not one).
        /// </summary>
        IViewable<T> Viewer<T>();

        void RefreshView();

        IViewPortControl Clone();
    }

    /// <summary>
    /// The base of the controls that host a graphics engine: it holds the graphics context and the view of its
    /// view model, made by its viewer factory.
    /// </summary>
    public abstract class ViewPortControl : UserControl, IViewPortControl
    {
        private object m_ViewModel;

        protected ViewPortControl(IGraphics graphics)
        {
            Graphics = graphics ?? throw new ArgumentNullException(nameof(graphics));
        }

        public IGraphics Graphics { get; }

        public IViewable View { get; private set; }

        internal IViewerFactory ViewerFactory { get; set; }

        public object ViewModel
        {
            get => m_ViewModel;
            set
            {
                m_ViewModel = value;
                View = ViewerFactory?.Create(value, Graphics);
                DataContext = value;
            }
        }

        public IViewable<T> Viewer<T>()
        {
            return View as IViewable<T>;
        }

        public abstract void RefreshView();

        public abstract IViewPortControl Clone();

        public void Dispose()
        {
            View?.Dispose();
            View = null;
        }
    }

    /// <summary>
    /// Makes view port controls for a graphics engine. The tree holds one host, SharpGL's (an OpenGL renderer), which
    /// serves every engine asked for.
    /// </summary>
    public class ViewPortFactory
    {
        private readonly GraphicsEngines m_Engine;

        public ViewPortFactory(GraphicsEngines engine)
        {
            m_Engine = engine;
        }

        public IViewPortControl Create(IViewerFactory viewerFactory)
        {
            return new SharpGLViewer(new SharpGLGraphicsContext()) { ViewerFactory = viewerFactory };
        }
    }
}
