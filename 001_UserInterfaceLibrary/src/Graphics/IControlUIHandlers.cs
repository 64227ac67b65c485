/*
 * Declares keyboard, mouse and wheel handlers: key down and up by Windows Forms key code; mouse
 * down, drag, move and up with position, button and control size, plus a click count on down and
 * up; and scroll steps split by direction.
 */
using System.Windows.Forms;

using PointsLib;

namespace UserInterfaceLibrary.Graphics
{
    public interface IControlUIHandlers
    {
        void HandleKeyDown(Keys key);
        void HandleKeyUp(Keys key);

        void HandleMouseDown(I2DCoordinate position, MouseButtons button, int click_count, int control_width, int control_height);
        void HandleMouseDragged(I2DCoordinate position, MouseButtons button, int control_width, int control_height);
        void HandleMouseMoved(I2DCoordinate position, MouseButtons button, int control_width, int control_height);
        void HandleMouseUp(I2DCoordinate position, MouseButtons button, int click_count, int control_width, int control_height);

        void HandleScrollUp(int delta);
        void HandleScrollDown(int delta);
    }
}
