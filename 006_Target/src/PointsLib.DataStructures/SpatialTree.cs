using System.Collections.Generic;
using System.Linq;

namespace PointsLib.DataStructures
{
    public static class SpatialTree
    {
        /// <summary>
        /// The mean distance from each of the points to its nearest other point of the tree: the resolution of the cloud.
        /// </summary>
        public static double meshSpacing<T1, T2>(ISpatialTree<T1> tree, IEnumerable<T2> points) where T1 : I3DCoordinate where T2 : I3DCoordinate
        {
            return points.Average(point => tree.FindKNearestNeighboursTo(point, 2)
                .Select(neighbour => CoordinateExtensionsFSharp.DistanceToPoint(point, neighbour))
                .Where(distance => distance > 0)
                .DefaultIfEmpty(0)
                .First());
        }
    }
}
