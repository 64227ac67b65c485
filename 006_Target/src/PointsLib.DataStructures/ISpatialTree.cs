using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;

namespace PointsLib.DataStructures
{
    /// <summary>
    /// A spatial index of points for neighbour searches.
    /// </summary>
    public interface ISpatialTree<T>
    {
        /// <summary>
        /// The point nearest to <paramref name="point"/> (default when the tree is empty).
        /// </summary>
        T FindClosestPoint(I3DCoordinate point);

        /// <summary>
        /// The points within <paramref name="radius"/> of <paramref name="point"/>.
        /// </summary>
        IEnumerable<T> FindAllNeighboursWithin(I3DCoordinate point, double radius);

        /// <summary>
        /// The <paramref name="k"/> points nearest to <paramref name="point"/>, nearest first.
        /// </summary>
        IEnumerable<T> FindKNearestNeighboursTo(I3DCoordinate point, int k);
    }

    public static class FSharpOctree
    {
        /// <summary>
        /// An octree: a cube around the points, split into eight while it holds more than a leaf's number of points.
        /// </summary>
        public class Octree<T> : ISpatialTree<T> where T : I3DCoordinate
        {
            private readonly Node _root;

            private Octree(Node root)
            {
                _root = root;
            }

            /// <param name="maximum_points_per_leaf">A cube holding more points is split.</param>
            /// <typeparam name="TTag">Tag type of the F# original's build; the tree holds no tags.</typeparam>
            public static Octree<T> BuildOctree<TTag>(int maximum_points_per_leaf, I3DPointSet<T> points)
            {
                List<T> all = points.ToList();
                Vector3d min = new Vector3d(all.Min(p => p.X), all.Min(p => p.Y), all.Min(p => p.Z));
                Vector3d max = new Vector3d(all.Max(p => p.X), all.Max(p => p.Y), all.Max(p => p.Z));
                double half = Math.Max(Math.Max(max.X - min.X, max.Y - min.Y), max.Z - min.Z) / 2;
                return new Octree<T>(new Node((min + max) / 2, half, all, maximum_points_per_leaf));
            }

            public T FindClosestPoint(I3DCoordinate point)
            {
                return FindKNearestNeighboursTo(point, 1).FirstOrDefault();
            }

            public IEnumerable<T> FindAllNeighboursWithin(I3DCoordinate point, double radius)
            {
                List<T> found = new List<T>();
                _root.Collect(point.AsVector3d(), radius, found);
                return found;
            }

            public IEnumerable<T> FindKNearestNeighboursTo(I3DCoordinate point, int k)
            {
                // Best first: a cube's distance is a lower bound of its points' distances.
                Vector3d p = point.AsVector3d();
                PriorityQueue<object, double> queue = new PriorityQueue<object, double>();
                queue.Enqueue(_root, _root.DistanceTo(p));
                List<T> found = new List<T>();
                while (found.Count < k && queue.TryDequeue(out object item, out _))
                {
                    if (item is Node node)
                    {
                        if (node.Children == null)
                        {
                            node.Points.ForEach(pt => queue.Enqueue(pt, (pt.AsVector3d() - p).Magnitude));
                        }
                        else
                        {
                            node.Children.ForEach(child => queue.Enqueue(child, child.DistanceTo(p)));
                        }
                    }
                    else
                    {
                        found.Add((T)item);
                    }
                }
                return found;
            }

            private class Node
            {
                private readonly Vector3d _centre;
                private readonly double _half;

                internal Node(Vector3d centre, double half, List<T> points, int maximum_points_per_leaf)
                {
                    _centre = centre;
                    _half = half;
                    if (points.Count <= maximum_points_per_leaf || half < 1e-9)
                    {
                        Points = points;
                        return;
                    }
                    Children = points.GroupBy(octant).Select(group => new Node(
                        centre + 0.5 * half * new Vector3d((group.Key & 1) == 0 ? -1 : 1, (group.Key & 2) == 0 ? -1 : 1, (group.Key & 4) == 0 ? -1 : 1),
                        half / 2, group.ToList(), maximum_points_per_leaf)).ToList();
                }

                internal List<T> Points { get; }

                internal List<Node> Children { get; }

                private int octant(T pt)
                {
                    return (pt.X < _centre.X ? 0 : 1) + (pt.Y < _centre.Y ? 0 : 2) + (pt.Z < _centre.Z ? 0 : 4);
                }

                /// <summary>
                /// Distance from the point to the cube (0 inside).
                /// </summary>
                internal double DistanceTo(Vector3d p)
                {
                    double dx = Math.Max(Math.Abs(p.X - _centre.X) - _half, 0);
                    double dy = Math.Max(Math.Abs(p.Y - _centre.Y) - _half, 0);
                    double dz = Math.Max(Math.Abs(p.Z - _centre.Z) - _half, 0);
                    return Math.Sqrt(dx * dx + dy * dy + dz * dz);
                }

                internal void Collect(Vector3d p, double radius, List<T> found)
                {
                    if (DistanceTo(p) > radius)
                    {
                        return;
                    }
                    if (Children == null)
                    {
                        found.AddRange(Points.Where(pt => (pt.AsVector3d() - p).Magnitude <= radius));
                    }
                    else
                    {
                        Children.ForEach(child => child.Collect(p, radius, found));
                    }
                }
            }
        }
    }
}
