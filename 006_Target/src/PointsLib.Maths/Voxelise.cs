using System;
using System.Collections.Generic;
using System.Linq;
using PointsLib.DataStructures;

namespace PointsLib.Maths
{
    /// <summary>
    /// Thinning a cloud to an even spacing on a grid of cubes (voxels).
    /// </summary>
    public static class Voxelise
    {
        /// <summary>
        /// One point per voxel of side 2 * <paramref name="radius"/>: the one nearest to the mean of the voxel's points.
        /// </summary>
        public static IEnumerable<I3DCoordinate> uniformDownSample(double radius, IEnumerable<I3DCoordinate> points)
        {
            double side = 2 * radius;
            return points
                .GroupBy(pt => (Math.Floor(pt.X / side), Math.Floor(pt.Y / side), Math.Floor(pt.Z / side)))
                .Select(voxel =>
                {
                    I3DCoordinate mean = CoordinateFactory.Create3DCartesian(voxel.Average(pt => pt.X), voxel.Average(pt => pt.Y), voxel.Average(pt => pt.Z));
                    return voxel.OrderBy(pt => CoordinateExtensionsFSharp.SqDistanceToPoint(pt, mean)).First();
                })
                .ToList();
        }

        /// <summary>
        /// The voxel radius for which <see cref="uniformDownSample"/> keeps about <paramref name="size"/> of the points:
        /// first from the cloud's spacing, measured in the tree at <paramref name="samples"/> of the points spread
        /// through the cloud (a surface of n points at spacing s covers n s^2), then corrected by the counts it keeps.
        /// </summary>
        public static double radiusForUniform<TTree, TPoint>(int samples, int size, ISpatialTree<TTree> tree, IEnumerable<TPoint> points)
            where TTree : I3DCoordinate where TPoint : I3DCoordinate
        {
            I3DCoordinate[] all = points.Cast<I3DCoordinate>().ToArray();
            int stride = Math.Max(1, all.Length / samples);
            double spacing = SpatialTree.meshSpacing(tree, all.Where((pt, i) => i % stride == 0).Take(samples));
            double radius = 0.5 * spacing * Math.Sqrt((double)all.Length / size);
            for (int i = 0; i < 3; i++)
            {
                radius *= Math.Sqrt((double)uniformDownSample(radius, all).Count() / size);
            }
            return radius;
        }
    }
}
