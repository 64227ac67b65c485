using MathsLib;
using PointsLib.Maths;

namespace PointsLib
{
    /// <summary>
    /// A selection volume seen from a camera: the part, in front of the camera, between the left and right planes and
    /// between the up and down planes (e.g. the frustum of a rectangle drawn on the screen).
    /// </summary>
    public class PlanarSelector
    {
        private readonly Plane[] m_Planes;
        private readonly Vector3d m_Direction;
        private readonly Vector3d m_CameraPosition;
        private readonly Vector3d m_Inside;

        /// <param name="direction">From the camera to the centre of the selection.</param>
        public PlanarSelector(Plane left, Plane right, Plane up, Plane down, Vector3d direction, Vector3d cameraPosition)
        {
            m_Planes = new[] { left, right, up, down };
            m_Direction = direction;
            m_CameraPosition = cameraPosition;
            m_Inside = cameraPosition + direction;
        }

        public I2DCoordinate TopLeft { get; private set; }

        public I2DCoordinate TopRight { get; private set; }

        public I2DCoordinate BottomLeft { get; private set; }

        public I2DCoordinate BottomRight { get; private set; }

        public I3DCoordinate CameraPosition { get; private set; }

        /// <summary>
        /// Keeps the screen corners and camera position the selector was made from.
        /// </summary>
        public void SetCreationInfo(I2DCoordinate topLeft, I2DCoordinate topRight, I2DCoordinate bottomLeft, I2DCoordinate bottomRight, I3DCoordinate cameraPosition)
        {
            TopLeft = topLeft;
            TopRight = topRight;
            BottomLeft = bottomLeft;
            BottomRight = bottomRight;
            CameraPosition = cameraPosition;
        }

        /// <summary>
        /// Whether the point is in front of the camera and, for each plane, on the side of the selection's centre
        /// (or on the plane).
        /// </summary>
        public bool IsSelected(I3DCoordinate point)
        {
            Vector3d p = point.AsVector3d();
            if ((p - m_CameraPosition).Dot(m_Direction) <= 0)
            {
                return false;
            }
            foreach (Plane plane in m_Planes)
            {
                Vector3d onPlane = plane.PointOnPlane.AsVector3d();
                if ((p - onPlane).Dot(plane.Normal) * (m_Inside - onPlane).Dot(plane.Normal) < 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
