using System;
using System.Drawing;
using MathsLib;

namespace UserInterfaceLibrary.Graphics
{
    /// <summary>
    /// A view of a model, drawn by a graphics context through a camera, taking the user's mouse and keys.
    /// </summary>
    public interface IViewable : IDisposable
    {
        ICamera Camera { get; }

        IControlUIHandlers UIHandlers { get; }

        int Width { get; }

        int Height { get; }

        /// <summary>
        /// While set, painting is skipped.
        /// </summary>
        bool SuppressPaint { get; set; }

        /// <summary>
        /// Paints the model; with <paramref name="reduceData"/> fewer points (while the user moves the view).
        /// </summary>
        void Paint(bool reduceData = false);

        event EventHandler ViewUpdated;

        void NotifyViewUpdated();

        Bitmap TakeScreenShot();

        /// <summary>
        /// On the next paint, moves the camera to see the whole model (its bounding radius times the scale).
        /// </summary>
        void ZoomToExtent(double scale = 1);

        void ZoomToExtent(Vector3d cameraDirection, double scale = 1);
    }

    public interface IViewable<out TModel> : IViewable
    {
        TModel Model { get; }
    }

    /// <summary>
    /// Makes the view of a model for a graphics context (null when it cannot view the model).
    /// </summary>
    public interface IViewerFactory
    {
        IViewable Create(object model, IGraphics graphics);
    }
}
