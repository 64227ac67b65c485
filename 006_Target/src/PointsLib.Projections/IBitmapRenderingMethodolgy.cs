using System.Drawing;

namespace PointsLib.Projections
{
    /// <summary>
    /// A way of laying points out in two dimensions and drawing them as an image.
    /// </summary>
    public interface IBitmapRenderingMethodolgy
    {
        /// <summary>
        /// The projection drawn (a <see cref="Projection2D{TKey, TValue}"/>).
        /// </summary>
        object Projection { get; }

        /// <summary>
        /// The image of the projection (GDI+: null where it is not available, as off Windows).
        /// </summary>
        Bitmap CreateBitmap();
    }
}
