/*
 * Hosts a SharpGL OpenGL control that renders to an FBO and passes mouse and keyboard input to the
 * current view's UI handlers, always on the control's dispatcher and only when a view is set.
 * Painting calls the view's Paint with a shared pressed flag, then raises ViewerRedraw. Wheel
 * events set that flag and restart a one-shot 400 ms timer. When the timer fires after the wheel
 * goes idle, it clears the flag and renders once more, so the last paint passes false. Mouse-down
 * stops and blocks the timer and mouse-up unblocks it, so no forced redraw lands during a drag.
 */
using PointsLib;
using SharpGL;
using SharpGL.SceneGraph;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using timer = System.Timers;
using mouse = System.Windows.Forms;
using threed = UserInterfaceLibrary._3DViewer;
using UserInterfaceLibrary.Extensions;

namespace UserInterfaceLibrary.Graphics.SharpGLGraphics
{
    /// <summary>
    /// Interaction logic for SharpGLViewer.xaml
    /// </summary>
    public partial class SharpGLViewer : ViewPortControl
    {
        #region Events

        /// <summary>
        /// Raised at the end of each paint handler, after the view's Paint call, even when no view
        /// is attached.
        /// </summary>
        public event EventHandler ViewerRedraw;

        #endregion

        #region Properties

        private OpenGLControl GlControl
        {
            get
            {
                return glControl;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// The GL control goes to the graphics context before the render settings are applied.
        /// AutoReset false makes the timer one-shot, so each Start gives at most one forced redraw.
        /// </summary>
        internal SharpGLViewer(SharpGLGraphicsContext context) : base(context)
        {
            InitializeComponent();
            context.SetViewerControl(GlControl);
            glControl.RenderContextType = RenderContextType.FBO;
            m_DrawTimer = new timer.Timer(RenderTimeMs);
            m_DrawTimer.Elapsed += TimerElapsed;
            m_DrawTimer.AutoReset = false;
            m_DrawTimerBlocked = false;
            glControl.ApplyTemplate();
        }

        #endregion

        #region Members

        /// <summary>
        /// Set by wheel and mouse-down, and cleared by mouse-up and the timer. It is the value
        /// handed to Paint.
        /// </summary>
        bool m_IsMousePressed;
        /// <summary>
        /// Button recorded at the last press or move, kept until mouse-up so the release can report
        /// it.
        /// </summary>
        mouse::MouseButtons m_LastPressed;
        private timer::Timer m_DrawTimer;
        const int RenderTimeMs = 400;
        /// <summary>
        /// True while a mouse button is held, so wheel events during a drag leave the timer
        /// stopped.
        /// </summary>
        bool m_DrawTimerBlocked;

        #endregion

        #region Methods

        /// <summary>
        /// Renders straight away, then asks WPF to redraw the control's visual.
        /// </summary>
        public override void RefreshView()
        {
            GlControl.DoRender();
            GlControl.InvalidateVisual();
        }

        /// <summary>
        /// No synchronizing object is set on the System.Timers timer, so this runs on a thread-pool
        /// thread. That is why rendering is marshalled through the application dispatcher.
        /// </summary>
        private void TimerElapsed(object sender, timer::ElapsedEventArgs e)
        {
            //Mouse may have been pressed and released, but if this event manages to fire, force redraw
            m_IsMousePressed = false;
            Application.Current.Dispatcher.Invoke(() => { glControl.DoRender(); });
        }

        /// <summary>
        /// The viewport is reconfigured before the repaint so the paint uses the new size. The
        /// repaint passes false rather than the pressed flag.
        /// </summary>
        private void OpenGLControlResize(object sender, OpenGLEventArgs args)
        {
            DoViewModelAction(_ =>
            {
                Graphics.SetupViewport();
            });
            DoViewModelAction(vm => vm.Paint(false));
        }

        /// <summary>
        /// Runs the action synchronously on this control's dispatcher and does nothing when View is
        /// null. Calls already on the UI thread run inline.
        /// </summary>
        private void DoViewModelAction(Action<IViewable> action)
        {
            Dispatcher.Invoke(() =>
            {
                if (View != null)
                    action(View);
            });
        }

        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DoViewModelAction(_ =>
            {
                Graphics.SetupViewport();
            });
        }

        private void OpenGLControlMouseWheel(object sender, MouseWheelEventArgs e)
        {
            m_IsMousePressed = true;
            // A zero or negative delta counts as scrolling down, and the raw delta is passed on
            // unchanged, e.g. one notch toward the user gives -120.
            if (e.Delta > 0)
            {
                DoViewModelAction(vm => vm.UIHandlers.HandleScrollUp(e.Delta));
            }
            else
            {
                DoViewModelAction(vm => vm.UIHandlers.HandleScrollDown(e.Delta));
            }

            // Stop followed by Start restarts the 400 ms countdown, so the forced redraw comes
            // only once the wheel has been idle that long.
            m_DrawTimer.Stop();
            if (!m_DrawTimerBlocked)
            {
                m_DrawTimer.Start();
            }
        }

        private void OpenGLControlMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            var p = e.GetPosition(glControl);
            // When several buttons are held, left wins over right and right over middle.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                m_LastPressed = mouse::MouseButtons.Left;
            }
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                m_LastPressed = mouse::MouseButtons.Right;
            }
            else if (e.MiddleButton == MouseButtonState.Pressed)
            {
                m_LastPressed = mouse::MouseButtons.Middle;
            }
            else
            {
                // With no button held the move is reported as a hover, and the return skips the
                // drag call below.
                m_LastPressed = mouse::MouseButtons.None;
                DoViewModelAction(vm => vm.UIHandlers.HandleMouseMoved(CoordinateFactory.Create2DCartesian(p.X, p.Y), m_LastPressed, (int)glControl.ActualWidth, (int)glControl.ActualHeight));
                return;
            }

            DoViewModelAction(vm => vm.UIHandlers.HandleMouseDragged(CoordinateFactory.Create2DCartesian(p.X, p.Y), m_LastPressed, (int)glControl.ActualWidth, (int)glControl.ActualHeight));
        }

        private void OpenGLControlMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Any pending scroll redraw is cancelled first, so it cannot clear the pressed flag
            // mid-press.
            BlockTimer();
            m_IsMousePressed = true;
            var p = e.GetPosition(glControl);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                m_LastPressed = mouse::MouseButtons.Left;
            }
            else if (e.RightButton == MouseButtonState.Pressed)
            {
                m_LastPressed = mouse::MouseButtons.Right;
            }
            else if (e.MiddleButton == MouseButtonState.Pressed)
            {
                m_LastPressed = mouse::MouseButtons.Middle;
            }
            else
            {
                m_LastPressed = mouse::MouseButtons.None;
            }

            // ClickCount lets the handler tell single from double clicks, and the control size is
            // truncated to whole pixels.
            DoViewModelAction(vm => vm.UIHandlers.HandleMouseDown(CoordinateFactory.Create2DCartesian(p.X, p.Y), m_LastPressed, e.ClickCount, (int)glControl.ActualWidth, (int)glControl.ActualHeight));

        }

        private void OpenGLControlMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Unblocking does not restart the timer; only the next wheel event does.
            UnblockTimer();
            m_IsMousePressed = false;
            var p = e.GetPosition(glControl);
            // Reports the button recorded at press or move time, then resets it to None.
            DoViewModelAction(vm => vm.UIHandlers.HandleMouseUp(CoordinateFactory.Create2DCartesian(p.X, p.Y), m_LastPressed, e.ClickCount, (int)glControl.ActualWidth, (int)glControl.ActualHeight));
            m_LastPressed = mouse::MouseButtons.None;
        }

        private void OpenGLControlKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The WPF key is turned into its Win32 virtual-key code and cast to the Windows Forms
            // Keys enum, and a render follows at once.
            DoViewModelAction(vm => vm.UIHandlers.HandleKeyDown((System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(e.Key)));
            glControl.DoRender();
        }

        private void OpenGLControlKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            DoViewModelAction(vm => vm.UIHandlers.HandleKeyUp((System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(e.Key)));
            glControl.DoRender();
        }

        private void OpenGLControlPaint(object sender, OpenGLEventArgs args)
        {
            // The flag is true during a wheel or press interaction and false once mouse-up or the
            // timer has cleared it.
            DoViewModelAction(vm => vm.Paint(m_IsMousePressed));
            ViewerRedraw?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Prevent timer from triggering redraw while a mouse button is held
        /// </summary>
        private void BlockTimer()
        {
            if (m_DrawTimer != null)
            {
                m_DrawTimer.Stop();
                m_DrawTimerBlocked = true;
            }
        }

        /// <summary>
        /// Only clears the flag; the timer stopped by BlockTimer stays stopped.
        /// </summary>
        private void UnblockTimer()
        {
            m_DrawTimerBlocked = false;
        }

        private void OpenGLControlLoaded(object sender, RoutedEventArgs e)
        {
            //Need to ensure viewport is configured properly on first draw
            DoViewModelAction(_ =>
            {
                Graphics.SetupViewport();
            });
        }

        public override IViewPortControl Clone()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
