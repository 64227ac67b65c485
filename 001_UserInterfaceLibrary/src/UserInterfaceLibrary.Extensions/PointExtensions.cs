/*
 * Converts a colourable 3D point into the viewer's point container, narrowing coordinates to float
 * and rescaling colour channels.
 */
using PointsLib.Rendering;
using threed = UserInterfaceLibrary._3DViewer;

namespace UserInterfaceLibrary.Extensions
{
    public static class PointExtensions
    {
        public static threed.PointDataContainer ToPointDataContainer<T>(this T point) where T: IColourable3DPoint
        {
            // Each channel is divided by 255 to reach the 0 to 1 range, e.g. Red 255 gives 1.0 and
            // 128 gives about 0.502.
            return new threed.PointDataContainer((float)point.X, (float)point.Y, (float)point.Z, (float)point.Red / 255, (float)point.Green / 255, (float)point.Blue / 255, (float)point.Alpha / 255);
        }
    }
}
