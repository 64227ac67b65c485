namespace PointsLib
{
    /// <summary>
    /// A 2-D Cartesian point; points are equal when their coordinates are.
    /// </summary>
    public class PointXY : I2DCoordinate
    {
        public PointXY(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public override bool Equals(object obj)
        {
            return obj is I2DCoordinate other && other.X == X && other.Y == Y;
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(X, Y);
        }
    }
}
