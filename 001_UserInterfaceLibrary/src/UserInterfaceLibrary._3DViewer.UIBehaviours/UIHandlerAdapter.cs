/*
 * Turns control input events into calls on the behaviours held by an IViewerUIBehaviour. Keys and
 * scroll go straight to the keyboard and scroll wheel behaviours, and mouse events are routed by
 * ActionForMouseButton. The adapter tracks whether left and right are both held. While they are,
 * every mouse event goes to BothMouseButtonBehaviour, and after that state ends, mouse events are
 * dropped for a short grace period. Each routed button event interrupts the behaviours of the
 * other buttons, so only the behaviour receiving input keeps its in-progress state.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    public class UIHandlerAdapter : Graphics.IControlUIHandlers
    {
        private readonly IViewerUIBehaviour m_uiBehaviour;

        /// <summary>
        /// Set on down and cleared on up for left and right only, so middle presses do not affect
        /// the both-buttons state.
        /// </summary>
        private bool m_LeftPressed;
        private bool m_RightPressed;

        private bool BothPressed
        {
            get
            {
                return m_LeftPressed && m_RightPressed;
            }
        }

        /// <summary>
        /// Restarted on every event routed while both buttons are held and never stopped. Elapsed
        /// therefore measures the time since the last such event.
        /// </summary>
        private readonly Stopwatch m_timeSinceBothPressed = new Stopwatch();

        /// <summary>
        /// Single-button events are dropped within this time after the last both-buttons event, so
        /// releasing the two buttons at slightly different times does not trigger a left or right
        /// behaviour.
        /// </summary>
        private static readonly TimeSpan s_BothButtonReleaseGracePeriod =
            TimeSpan.FromSeconds(0.5);

        public UIHandlerAdapter(IViewerUIBehaviour uiBehaviour)
        {
            m_uiBehaviour = uiBehaviour ?? throw new ArgumentNullException(nameof(uiBehaviour));
        }

        public void HandleKeyDown(Keys key)
        {
            m_uiBehaviour.KeyboardBehaviour?.HandleKeyDown(key);
        }

        public void HandleKeyUp(Keys key)
        {
            m_uiBehaviour.KeyboardBehaviour?.HandleKeyUp(key);
        }

        public void HandleMouseDown(PointsLib.I2DCoordinate position, MouseButtons button, int clickCount, int controlWidth, int controlHeight)
        {
            // Flags are set before routing, so the down event of the second button already goes to
            // BothMouseButtonBehaviour.
            if (button == MouseButtons.Left) m_LeftPressed = true;
            if (button == MouseButtons.Right) m_RightPressed = true;

            ActionForMouseButton(button, b =>
                {
                    b?.HandleMouseDown(position, clickCount, controlWidth, controlHeight);
                },
                b =>
                {
                    b?.HandleMouseDown(position, clickCount, controlWidth, controlHeight);
                },
                b =>
                {
                    b?.HandleMouseDown(position, clickCount, controlWidth, controlHeight);
                },
                b =>
                {
                    b?.HandleMouseDown(position, clickCount, controlWidth, controlHeight);
                });
        }

        public void HandleMouseDragged(PointsLib.I2DCoordinate position, MouseButtons button, int controlWidth, int controlHeight)
        {
            ActionForMouseButton(button, b =>
            {
                b?.HandleMouseDragged(position, controlWidth, controlHeight);
            },
            b =>
            {
                b?.HandleMouseDragged(position, controlWidth, controlHeight);
            },
            b =>
            {
                b?.HandleMouseDragged(position, controlWidth, controlHeight);
            },
            b =>
            {
                b?.HandleMouseDragged(position, controlWidth, controlHeight);
            });
        }

        public void HandleMouseMoved(PointsLib.I2DCoordinate position, MouseButtons button, int controlWidth, int controlHeight)
        {
            // Moves with no button held arrive as MouseButtons.None and reach the left behaviour
            // through the fifth action. HandleMouseDown and HandleMouseDragged pass no fifth
            // action, so None events are ignored there.
            ActionForMouseButton(button, b =>
            {
                b?.HandleMouseMoved(position, controlWidth, controlHeight);
            },
            b =>
            {
                b?.HandleMouseMoved(position, controlWidth, controlHeight);
            },
            b =>
            {
                b?.HandleMouseMoved(position, controlWidth, controlHeight);
            },
            b =>
            {
                b?.HandleMouseMoved(position, controlWidth, controlHeight);
            },
            b =>
            {
                b?.HandleMouseMoved(position, controlWidth, controlHeight);
            });
        }

        public void HandleMouseUp(PointsLib.I2DCoordinate position, MouseButtons button, int clickCount, int controlWidth, int controlHeight)
        {
            // Flags are cleared before routing, so releasing left or right ends the both state
            // first. That release then falls in the grace period and is dropped, and
            // BothMouseButtonBehaviour receives no up event for it.
            if (button == MouseButtons.Left) m_LeftPressed = false;
            if (button == MouseButtons.Right) m_RightPressed = false;

            ActionForMouseButton(button, b =>
            {
                b?.HandleMouseUp(position, clickCount, controlWidth, controlHeight);
            },
            b =>
            {
                b?.HandleMouseUp(position, clickCount, controlWidth, controlHeight);
            },
            b =>
            {
                b?.HandleMouseUp(position, clickCount, controlWidth, controlHeight);
            },
            b =>
            {
                b?.HandleMouseUp(position, clickCount, controlWidth, controlHeight);
            },
            b =>
            {
                b?.HandleMouseUp(position, clickCount, controlWidth, controlHeight);
            });
        }

        public void HandleScrollDown(int delta)
        {
            m_uiBehaviour.ScrollWheelBehaviour?.HandleScrollDown(delta);
        }

        public void HandleScrollUp(int delta)
        {
            m_uiBehaviour.ScrollWheelBehaviour?.HandleScrollUp(delta);
        }

        /// <summary>
        /// For left, middle and right, the action runs first and the other three behaviours are
        /// then interrupted, on every event including each drag. None interrupts nothing, and
        /// XButton1, XButton2 and other values do nothing.
        /// </summary>
        private void ActionForMouseButton(MouseButtons button,
            Action<IMouseButtonBehaviour> leftClickAction,
            Action<IMouseButtonBehaviour> middleClickAction,
            Action<IMouseButtonBehaviour> rightClickAction,
            Action<IMouseButtonBehaviour> bothButtonsClickAction,
            Action<IMouseButtonBehaviour> noMouseButtonAction = null)
        {
            if (BothPressed)
            {
                m_timeSinceBothPressed.Restart();
                bothButtonsClickAction(m_uiBehaviour.BothMouseButtonBehaviour);
                m_uiBehaviour.LeftMouseButtonBehaviour.Interrupt();
                m_uiBehaviour.MiddleMouseButtonBehaviour.Interrupt();
                m_uiBehaviour.RightMouseButtonBehaviour.Interrupt();   
            }
            else
            {
                // Example: if a left event arrives 0.2 s after the last both-buttons event, it is
                // dropped; if it arrives 0.6 s after, it goes to the left behaviour.
                if (m_timeSinceBothPressed.IsRunning &&
                    m_timeSinceBothPressed.Elapsed < s_BothButtonReleaseGracePeriod)
                    return;
                
                switch (button)
                {
                    case MouseButtons.Left:
                        leftClickAction(m_uiBehaviour.LeftMouseButtonBehaviour);
                        m_uiBehaviour.MiddleMouseButtonBehaviour.Interrupt();
                        m_uiBehaviour.RightMouseButtonBehaviour.Interrupt();
                        m_uiBehaviour.BothMouseButtonBehaviour.Interrupt();
                        break;
                    case MouseButtons.Middle:
                        middleClickAction(m_uiBehaviour.MiddleMouseButtonBehaviour);
                        m_uiBehaviour.LeftMouseButtonBehaviour.Interrupt();
                        m_uiBehaviour.RightMouseButtonBehaviour.Interrupt();
                        m_uiBehaviour.BothMouseButtonBehaviour.Interrupt();   
                        break;
                    case MouseButtons.Right:
                        rightClickAction(m_uiBehaviour.RightMouseButtonBehaviour);
                        m_uiBehaviour.LeftMouseButtonBehaviour.Interrupt();
                        m_uiBehaviour.MiddleMouseButtonBehaviour.Interrupt();
                        m_uiBehaviour.BothMouseButtonBehaviour.Interrupt();   
                        break;
                    case MouseButtons.None:
                        noMouseButtonAction?.Invoke(m_uiBehaviour.LeftMouseButtonBehaviour);
                        break;
                    case MouseButtons.XButton1:
                    case MouseButtons.XButton2:
                    default:
                        break;
                }
            }
        }
    }
}
