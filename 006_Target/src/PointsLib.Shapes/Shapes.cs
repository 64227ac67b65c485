using System;
using System.Collections.Generic;
using System.Linq;

namespace PointsLib.Shapes
{
    /// <summary>
    /// A 2-D line segment.
    /// </summary>
    public interface I2DLine
    {
        I2DCoordinate Start { get; }

        I2DCoordinate End { get; }

        double ShortestDistanceToLineFrom(I2DCoordinate point);
    }

    /// <summary>
    /// A closed 2-D polygon: its vertices in order, and its edges from each vertex to the next (the last to the first).
    /// </summary>
    public interface I2DPolygon
    {
        IReadOnlyList<I2DCoordinate> Vertices { get; }

        IReadOnlyList<I2DLine> Edges { get; }
    }

    public class Polygon2D : I2DPolygon
    {
        /// <exception cref="ArgumentException">Fewer than three vertices.</exception>
        public Polygon2D(IEnumerable<I2DCoordinate> vertices)
        {
            Vertices = vertices.ToList();
            if (Vertices.Count < 3)
            {
                throw new ArgumentException("A polygon needs at least three vertices.", nameof(vertices));
            }
            Edges = Vertices.Select((v, i) => (I2DLine)new Line2D(v, Vertices[(i + 1) % Vertices.Count])).ToList();
        }

        /// <summary>
        /// The polygon whose edges are the lines, in order (each line starting where the one before ends).
        /// </summary>
        internal Polygon2D(IEnumerable<I2DLine> edges)
        {
            Edges = edges.ToList();
            Vertices = Edges.Select(edge => edge.Start).ToList();
            if (Vertices.Count < 3)
            {
                throw new ArgumentException("A polygon needs at least three vertices.", nameof(edges));
            }
        }

        public IReadOnlyList<I2DCoordinate> Vertices { get; }

        public IReadOnlyList<I2DLine> Edges { get; }

        /// <summary>
        /// Whether the point lies inside the polygon (a ray from it crosses the edges an odd number of times).
        /// </summary>
        public bool IsInPolygon(I2DCoordinate point)
        {
            bool inside = false;
            for (int i = 0, j = Vertices.Count - 1; i < Vertices.Count; j = i++)
            {
                I2DCoordinate a = Vertices[i], b = Vertices[j];
                if ((a.Y > point.Y) != (b.Y > point.Y) && point.X < (b.X - a.X) * (point.Y - a.Y) / (b.Y - a.Y) + a.X)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }

    public static class ShapeFactory
    {
        public static I2DPolygon Create2DPolygon(IEnumerable<I2DCoordinate> vertices)
        {
            return new Polygon2D(vertices);
        }

        public static I2DPolygon Create2DPolygon(IEnumerable<I2DLine> edges)
        {
            return new Polygon2D(edges);
        }

        public static I2DLine Create2DLine(I2DCoordinate start, I2DCoordinate end)
        {
            return new Line2D(start, end);
        }
    }
}
