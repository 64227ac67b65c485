using PointsLib.Shapes;

namespace PointsLib
{
    /// <summary>
    /// A 2-D line segment from <see cref="Vertex1"/> to <see cref="Vertex2"/>.
    /// </summary>
    public class Line2D : I2DLine
    {
        public Line2D(I2DCoordinate vertex1, I2DCoordinate vertex2)
        {
            Vertex1 = vertex1;
            Vertex2 = vertex2;
        }

        public I2DCoordinate Vertex1 { get; }

        public I2DCoordinate Vertex2 { get; }

        public I2DCoordinate Start => Vertex1;

        public I2DCoordinate End => Vertex2;

        /// <summary>
        /// The distance from the point to the nearest point of the segment.
        /// </summary>
        public double ShortestDistanceToLineFrom(I2DCoordinate point)
        {
            double dx = Vertex2.X - Vertex1.X, dy = Vertex2.Y - Vertex1.Y;
            double lengthSquared = dx * dx + dy * dy;
            double t = lengthSquared == 0 ? 0 : ((point.X - Vertex1.X) * dx + (point.Y - Vertex1.Y) * dy) / lengthSquared;
            t = System.Math.Max(0, System.Math.Min(1, t));
            double ex = Vertex1.X + t * dx - point.X, ey = Vertex1.Y + t * dy - point.Y;
            return System.Math.Sqrt(ex * ex + ey * ey);
        }
    }

    /// <summary>
    /// A 3-D line segment from <see cref="Vertex1"/> to <see cref="Vertex2"/>.
    /// </summary>
    public class Line3D
    {
        public Line3D(I3DCoordinate vertex1, I3DCoordinate vertex2)
        {
            Vertex1 = vertex1;
            Vertex2 = vertex2;
        }

        public I3DCoordinate Vertex1 { get; }

        public I3DCoordinate Vertex2 { get; }
    }
}
