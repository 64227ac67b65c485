namespace PointsLib.DTO
{
    /// <summary>
    /// A line of the matched-targets file: a control point as loaded and, if a target was matched to it,
    /// where the georeferenced scan puts that target (the calculated point).
    /// </summary>
    public class MatchedPointDTO
    {
        public string PointName { get; set; }

        public double LoadedX { get; set; }

        public double LoadedY { get; set; }

        public double LoadedZ { get; set; }

        public double? CalculatedX { get; set; }

        public double? CalculatedY { get; set; }

        public double? CalculatedZ { get; set; }
    }
}
