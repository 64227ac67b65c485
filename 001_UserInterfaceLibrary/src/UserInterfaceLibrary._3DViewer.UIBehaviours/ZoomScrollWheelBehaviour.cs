/*
 * Zooms the camera with the scroll wheel, moving it by the number of wheel notches in the event.
 * Both directions share DoZoom, and the sign of delta sets the direction.
 */
using System;
using System.Windows.Forms;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    public class ZoomScrollWheelBehaviour : IScrollWheelBehaviour
    {
        private readonly IViewable<IViewModel> m_View;

        internal ZoomScrollWheelBehaviour(IViewable<IViewModel> view)
        {
            this.m_View = view ?? throw new ArgumentNullException(nameof(view));
        }

        public void HandleScrollDown(int delta)
        {
            DoZoom(delta);
        }

        public void HandleScrollUp(int delta)
        {
            DoZoom(delta);
        }

        private void DoZoom(int delta)
        {
            // Delta is divided by the system's per-notch delta; e.g. one notch with delta 120 and
            // a notch size of 120 moves the camera by 1.
            m_View.Camera.MoveForwardAndBackward((double)delta / SystemInformation.MouseWheelScrollDelta);
        }

        public void Interrupt()
        {
        }

        public void Paint2D(IGraphics context, int width, int height)
        {
        }
    }
}
