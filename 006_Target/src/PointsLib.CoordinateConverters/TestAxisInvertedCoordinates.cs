using PointsLib.Navigation;

namespace PointsLib.CoordinateConverters
{
    /// <summary>
    /// Coordinate Example used carried by Laser Scanner.
    /// </summary>
    public class TestAxisInvertedCoordinates : PointXYZ, IGeoCoordinate
    {
        /// <summary>
        /// Constructs a new TestAxisInvertedCoordinates.
        /// </summary>
        /// <param name="x">X Coordinate.</param>
        /// <param name="y">Y Coordinate.</param>
        /// <param name="z">Z Coordinate.</param>
        public TestAxisInvertedCoordinates(double x, double y, double z) : base(x, y, z)
        {
        }
    }
}
