using PointsLib.Localisation;
using PointsLib.Navigation;
using System;

namespace PointsLib.CoordinateConverters
{
    public class TestAxisInvertedCoordinateConverter : ICoordinateConverter
    {

        /// <summary>
        /// Converts a TestAxisInvertedCoordinate to a Test3DCoordinate.
        /// </summary>
        /// <param name="geo_coordinate">A TestCoordinate Coordinate to convert.</param>
        /// <returns>TestAxisInvertedCoordinate converted to a Test3DCoordinate.</returns>
        public I3DCoordinate GeoToI3DCoordinates(IGeoCoordinate geo_coordinate)
        {
            if (typeof(TestAxisInvertedCoordinates)!= geo_coordinate.GetType())
            {
                throw new ArgumentException(locals.TYPE_OF_GEO_COORDINATE_MUST_MATCH_CONVERTER, nameof(geo_coordinate));
            }

            TestAxisInvertedCoordinates test_coordinate = (TestAxisInvertedCoordinates)geo_coordinate;
            return CoordinateFactory.Create3DCartesian(-test_coordinate.X, -test_coordinate.Y, -test_coordinate.Z);
        }

        /// <summary>
        /// Converts a Test3DCoordinate to TestAxisInvertedCoordinate.
        /// </summary>
        /// <param name="coordinate">A Test3DCoordinate to convert.</param>
        /// <returns>A Test3DCoordinate converted to TestAxisInvertedCoordinate.</returns>
        public IGeoCoordinate I3DToGeoCoordiantes(I3DCoordinate coordinate)
        {
            return new TestAxisInvertedCoordinates(-coordinate.X, -coordinate.Y, -coordinate.Z);
        }
    }
}
