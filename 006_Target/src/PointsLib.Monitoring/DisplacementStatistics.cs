using System.Linq;

namespace PointsLib.Monitoring
{
    /// <summary>
    /// The spread of a survey's displacements (their lengths) [m].
    /// </summary>
    public class DisplacementStatistics
    {
        public DisplacementStatistics(double mean, double minimum, double maximum, double standardDeviation)
        {
            Mean = mean;
            Minimum = minimum;
            Maximum = maximum;
            StandardDeviation = standardDeviation;
        }

        public double Mean { get; }

        public double Minimum { get; }

        public double Maximum { get; }

        public double StandardDeviation { get; }
    }

    public static class DisplacementStatisticsExtensions
    {
        public static DisplacementStatistics CalculateStatisticsForDisplacementSet(this I3DPointSet<IDisplacedPoint> displacedPoints)
        {
            double[] lengths = displacedPoints.Select(pt => pt.GetThickness()).ToArray();
            return new DisplacementStatistics(lengths.Average(), lengths.Min(), lengths.Max(), lengths.StandardDeviation(length => length));
        }
    }

    /// <summary>
    /// Where a site-monitor survey area is kept, and its name.
    /// </summary>
    public class SurveyAreaMetadata
    {
        public SurveyAreaMetadata(string filePath, string name)
        {
            FilePath = filePath;
            Name = name;
        }

        public string FilePath { get; }

        public string Name { get; }
    }
}
