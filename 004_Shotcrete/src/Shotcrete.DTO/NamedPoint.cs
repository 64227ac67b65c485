namespace Shotcrete.DTO
{
    /// <summary>
    /// A named surveyed point, one line of a target-control file (Name,X,Y,Z).
    /// </summary>
    public class NamedPoint
    {
        public string Name { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Z { get; set; }

        /// <summary>
        /// Turns a point given in surveyor coordinates (X northing, Y easting, Z height) into the Cartesian frame
        /// (X easting, Y northing, Z height): X and Y change places.
        /// </summary>
        public void ConvertFromSurveyorCoordinates()
        {
            (X, Y) = (Y, X);
        }
    }
}
