using System.Globalization;

namespace PointsLib.Monitoring
{
    public static class ChangeDetectorExtensions
    {
        /// <summary>
        /// The detector's kind and parameters, as a change map records what found it ("#kind#normal radius#neighbour radius#partition scale").
        /// </summary>
        public static string GetDescriptionString(this ISlopeChangeDetector detector)
        {
            return detector is SlopeSpatialTreeChangeDetector tree
                ? string.Format(CultureInfo.InvariantCulture, "#{0}#{1}#{2}#{3}", tree.GetType().Name, tree.NormalRadius, tree.NeighbourRadius, tree.PartitionScale)
                : "#" + detector.GetType().Name;
        }
    }
}
