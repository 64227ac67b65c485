using MathsLib;

namespace PointsLib
{
    /// <summary>
    /// A straight line through a point along a direction.
    /// </summary>
    public class Line
    {
        public Line(I3DCoordinate point, Vector3d direction)
        {
            Point = point;
            Direction = direction.Normalised;
        }

        public I3DCoordinate Point { get; }

        /// <summary>
        /// Unit vector along the line.
        /// </summary>
        public Vector3d Direction { get; }
    }

    public static class Lines
    {
        /// <summary>
        /// The perpendicular distance of the point from the line.
        /// </summary>
        public static double distance<T>(Line line, T point) where T : I3DCoordinate
        {
            return CoordinateExtensionsFSharp.DisplacementToPoint(line.Point, point).Cross(line.Direction).Magnitude;
        }
    }
}
