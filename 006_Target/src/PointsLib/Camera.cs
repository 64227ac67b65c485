using MathsLib;
using PointsLib.Maths;

namespace PointsLib
{
    /// <summary>
    /// How a camera maps points of its frame onto its image: perspective (x/z, y/z) or orthographic (x, y), then
    /// scaled by <see cref="ScaleX"/> and <see cref="ScaleY"/>.
    /// </summary>
    public sealed class CameraFocus
    {
        public CameraFocus(ProjectionType projection, double scaleX, double scaleY)
        {
            Projection = projection;
            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        public ProjectionType Projection { get; }

        public double ScaleX { get; }

        public double ScaleY { get; }
    }

    /// <summary>
    /// A camera. Its pose takes world points into its frame (x to the right of the image, y down it, z forward along
    /// the view); its focus projects them onto the image, whose centre is (0, 0) and whose edges are at -1 and 1.
    /// </summary>
    public class Camera
    {
        public Camera(RigidTransform pose, CameraFocus focus)
        {
            Pose = pose;
            Focus = focus;
        }

        public RigidTransform Pose { get; }

        public CameraFocus Focus { get; }

        /// <summary>
        /// The image point of the world point; a point not in front of a perspective camera has none (NaN, NaN).
        /// </summary>
        public I2DCoordinate Project(I3DCoordinate point)
        {
            I3DCoordinate p = Pose.Apply(point);
            if (Focus.Projection == ProjectionType.Othographic)
            {
                return new PointXY(Focus.ScaleX * p.X, Focus.ScaleY * p.Y);
            }
            return p.Z > 0 ? new PointXY(Focus.ScaleX * p.X / p.Z, Focus.ScaleY * p.Y / p.Z) : new PointXY(double.NaN, double.NaN);
        }
    }
}
