using System;
using System.Windows.Forms;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// The arrow keys move the camera forward and back and pan it left and right, Page Up and Page Down pan it up
    /// and down, by the move distance (which the camera scales by its distance to the target).
    /// </summary>
    internal class StandardKeyboardBehaviour : IKeyboardBehaviour
    {
        private const double s_DefaultMoveDistance = 1;

        private readonly IViewable<I3DViewerViewModel> m_View;
        private readonly double m_MoveDistance;

        internal StandardKeyboardBehaviour(IViewable<I3DViewerViewModel> view, double moveDistance = s_DefaultMoveDistance)
        {
            m_View = view ?? throw new ArgumentNullException(nameof(view));
            m_MoveDistance = moveDistance;
        }

        public void HandleKeyDown(Keys key)
        {
            switch (key)
            {
                case Keys.Up:
                    m_View.Camera.MoveForwardAndBackward(m_MoveDistance);
                    break;
                case Keys.Down:
                    m_View.Camera.MoveForwardAndBackward(-m_MoveDistance);
                    break;
                // The camera's "right" axis points to the left of the screen.
                case Keys.Left:
                    m_View.Camera.PanLeftRight(m_MoveDistance);
                    break;
                case Keys.Right:
                    m_View.Camera.PanLeftRight(-m_MoveDistance);
                    break;
                case Keys.PageUp:
                    m_View.Camera.PanUpDown(m_MoveDistance);
                    break;
                case Keys.PageDown:
                    m_View.Camera.PanUpDown(-m_MoveDistance);
                    break;
            }
        }

        public void HandleKeyUp(Keys key)
        {
        }
    }
}
