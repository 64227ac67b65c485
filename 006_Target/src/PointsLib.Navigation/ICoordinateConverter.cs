namespace PointsLib.Navigation
{
    /// <summary>
    /// A coordinate in a geographic (survey) system.
    /// </summary>
    public interface IGeoCoordinate
    {
    }

    /// <summary>
    /// Converts between a geographic system and the 3-D Cartesian frame.
    /// </summary>
    public interface ICoordinateConverter
    {
        I3DCoordinate GeoToI3DCoordinates(IGeoCoordinate geo_coordinate);

        IGeoCoordinate I3DToGeoCoordiantes(I3DCoordinate coordinate);
    }
}
