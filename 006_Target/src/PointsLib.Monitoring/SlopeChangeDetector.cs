using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MathsLib;
using PointsLib.DataStructures;
using PointsLib.Maths;

namespace PointsLib.Monitoring
{
    /// <summary>
    /// Finds how a surface moved between a reference survey and a later one.
    /// </summary>
    public interface ISlopeChangeDetector
    {
        /// <summary>
        /// The displacement of each reference point to the new survey's surface, along the reference surface's
        /// local normal (both sets taken through their transforms); reference points with no new surface near
        /// their normal are left out.
        /// </summary>
        IDictionary<IMonitorable, IDisplacedPoint> FindChangeInSlope(I3DCalibratedPointSet<IMonitorable> reference, I3DCalibratedPointSet<IMonitorable> newDataSet);

        /// <summary>
        /// Each point of the new survey with the displacement of the reading at its place (no change, a zero
        /// displacement, where there is none); the count of points done so far is reported as they are done.
        /// </summary>
        IDictionary<IMonitorable, IDisplacedPoint> CreateNoChangePointSet(IEnumerable<IDisplacedPoint> readings, I3DCalibratedPointSet<IMonitorable> newDataSet, Action<string> pointsDone);
    }

    public static class SlopeChangeDetectorFactory
    {
        /// <summary>
        /// The detector with 0.5 m normal and neighbour radii and 0.1 m partitions.
        /// </summary>
        public static ISlopeChangeDetector CreateDefaultChangeDetector()
        {
            return new SlopeSpatialTreeChangeDetector(0.5, 0.5, 0.1);
        }

        public static ISlopeChangeDetector CreateSlopeSpatialTreeChangeDetectiorWithConstantParameters(double normalRadius, double neighbourRadius, double partitionScale)
        {
            return new SlopeSpatialTreeChangeDetector(normalRadius, neighbourRadius, partitionScale);
        }
    }

    /// <summary>
    /// Change along the reference surface's normals, found through k-d trees of both surveys. The reference is
    /// partitioned into cubes of the partition scale; in each, the normal is that of the plane fitted to the
    /// reference points within the normal radius of the cube's points' centre, and the new surface is the mean
    /// distance along it of the new points within the neighbour radius of the centre and within the partition
    /// scale of the normal line. Each reference point of the cube is displaced along the normal to that surface.
    /// </summary>
    public class SlopeSpatialTreeChangeDetector : ISlopeChangeDetector
    {
        public SlopeSpatialTreeChangeDetector(double normalRadius, double neighbourRadius, double partitionScale)
        {
            NormalRadius = normalRadius;
            NeighbourRadius = neighbourRadius;
            PartitionScale = partitionScale;
        }

        public double NormalRadius { get; }

        public double NeighbourRadius { get; }

        public double PartitionScale { get; }

        public IDictionary<IMonitorable, IDisplacedPoint> FindChangeInSlope(I3DCalibratedPointSet<IMonitorable> reference, I3DCalibratedPointSet<IMonitorable> newDataSet)
        {
            IMonitorable[] referencePoints = reference.ToArray();
            Vector3d[] referencePositions = referencePoints.Select(pt => reference.TransformationMatrix.TransformPoint(pt)).ToArray();
            KDTree<Located> referenceTree = new KDTree<Located>(referencePositions.Select(p => new Located(p)));
            KDTree<Located> newTree = new KDTree<Located>(newDataSet.Select(pt => new Located(newDataSet.TransformationMatrix.TransformPoint(pt))));

            ConcurrentDictionary<IMonitorable, IDisplacedPoint> changes = new ConcurrentDictionary<IMonitorable, IDisplacedPoint>();
            IEnumerable<IGrouping<(long, long, long), int>> partitions = Enumerable.Range(0, referencePoints.Length).GroupBy(i => (
                (long)Math.Floor(referencePositions[i].X / PartitionScale),
                (long)Math.Floor(referencePositions[i].Y / PartitionScale),
                (long)Math.Floor(referencePositions[i].Z / PartitionScale)));
            Parallel.ForEach(partitions, partition =>
            {
                Vector3d centre = partition.Aggregate(Vector3d.Zero, (sum, i) => sum + referencePositions[i]) / partition.Count();
                Located centrePoint = new Located(centre);
                List<Located> surface = referenceTree.FindAllNeighboursWithin(centrePoint, NormalRadius).ToList();
                if (surface.Count < 3)
                {
                    return;
                }
                Vector3d normal = PlaneFitting.FitPlaneToPoints(surface).Normal;
                double sum = 0;
                int count = 0;
                foreach (Located candidate in newTree.FindAllNeighboursWithin(centrePoint, NeighbourRadius))
                {
                    Vector3d offset = candidate.Position - centre;
                    double along = offset.Dot(normal);
                    if (offset.SqMagnitude - along * along <= PartitionScale * PartitionScale)
                    {
                        sum += along;
                        count++;
                    }
                }
                if (count == 0)
                {
                    return;
                }
                double newSurface = sum / count;
                foreach (int i in partition)
                {
                    double distance = newSurface - (referencePositions[i] - centre).Dot(normal);
                    changes[referencePoints[i]] = MonitoringPointFactory.CreateDisplacedPoint(referencePoints[i], distance * normal);
                }
            });
            return new Dictionary<IMonitorable, IDisplacedPoint>(changes);
        }

        public IDictionary<IMonitorable, IDisplacedPoint> CreateNoChangePointSet(IEnumerable<IDisplacedPoint> readings, I3DCalibratedPointSet<IMonitorable> newDataSet, Action<string> pointsDone)
        {
            CoordinateDictionaryByValue<IDisplacedPoint> readingsByPlace = new CoordinateDictionaryByValue<IDisplacedPoint>(
                readings.Select(reading => Tuple.Create((I3DCoordinate)reading, reading)));
            Dictionary<IMonitorable, IDisplacedPoint> changes = new Dictionary<IMonitorable, IDisplacedPoint>();
            foreach (IMonitorable point in newDataSet)
            {
                Tuple<bool, IDisplacedPoint> reading = readingsByPlace.TryGetValue(point);
                changes[point] = MonitoringPointFactory.CreateDisplacedPoint(point, reading.Item1 ? reading.Item2.GetThinknessVector() : Vector3d.Zero);
                if (changes.Count % 1000 == 0 || changes.Count == newDataSet.Count)
                {
                    pointsDone?.Invoke(changes.Count.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            return changes;
        }

        private sealed class Located : PointXYZ
        {
            internal Located(Vector3d position)
                : base(position.X, position.Y, position.Z)
            {
                Position = position;
            }

            internal Vector3d Position { get; }
        }
    }
}
