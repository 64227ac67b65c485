using System;
using System.Windows.Forms;
using PointsLib;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.UIBehaviours
{
    /// <summary>
    /// What a mouse button does in the viewer. Positions are in the control's pixels, from its top left.
    /// </summary>
    public interface IMouseButtonBehaviour : IDisposable
    {
        void HandleMouseDown(I2DCoordinate position, int click_count, int control_width, int control_height);

        void HandleMouseDragged(I2DCoordinate position, int control_width, int control_height);

        void HandleMouseMoved(I2DCoordinate position, int control_width, int control_height);

        void HandleMouseUp(I2DCoordinate position, int click_count, int control_width, int control_height);

        /// <summary>
        /// Another button's behaviour took over: back to the resting state.
        /// </summary>
        void Interrupt();

        /// <summary>
        /// Paints over the scene, in 2-D window coordinates (pixels from the bottom left).
        /// </summary>
        void Paint2D(IGraphics context, int width, int height);
    }

    public interface IScrollWheelBehaviour
    {
        void HandleScrollUp(int delta);

        void HandleScrollDown(int delta);

        void Interrupt();

        void Paint2D(IGraphics context, int width, int height);
    }

    public interface IKeyboardBehaviour
    {
        void HandleKeyDown(Keys key);

        void HandleKeyUp(Keys key);
    }

    /// <summary>
    /// The behaviours of the viewer's mouse buttons (left, middle, right, both), wheel and keyboard.
    /// </summary>
    public interface IViewerUIBehaviour : IDisposable
    {
        IMouseButtonBehaviour LeftMouseButtonBehaviour { get; set; }

        IMouseButtonBehaviour MiddleMouseButtonBehaviour { get; set; }

        IMouseButtonBehaviour RightMouseButtonBehaviour { get; set; }

        IMouseButtonBehaviour BothMouseButtonBehaviour { get; set; }

        IScrollWheelBehaviour ScrollWheelBehaviour { get; set; }

        IKeyboardBehaviour KeyboardBehaviour { get; set; }

        /// <summary>
        /// Lets every behaviour paint over the scene.
        /// </summary>
        void PaintAll2D(IGraphics context);
    }
}
