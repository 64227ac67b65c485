using System;
using System.Collections.Generic;
using System.Linq;

namespace PointsLib.Triangulations
{
    /// <summary>
    /// A triangle of 3-D points.
    /// </summary>
    public interface ITriangle
    {
        IReadOnlyList<I3DCoordinate> Vertices { get; }

        /// <summary>
        /// The centroid of the vertices.
        /// </summary>
        I3DCoordinate CentrePoint { get; }
    }

    /// <summary>
    /// Triangles of 3-D points that cover a region of a plane they are projected onto.
    /// </summary>
    public interface ITriangulation<T> where T : ITriangle
    {
        IReadOnlyList<T> Triangles { get; }

        /// <summary>
        /// The triangle whose projection holds the point (edges included), or null when none does.
        /// </summary>
        TTriangle FindTriangleContaining<TTriangle>(I2DCoordinate point) where TTriangle : class, ITriangle;
    }

    public static class Triangulation
    {
        /// <summary>
        /// The strip of triangles between two polylines (such as two successive profiles of a scanner), each
        /// triangle joining two neighbours of one line to a point of the other, along the shorter diagonal of each
        /// quadrilateral; the projection gives the plane in which points are looked up.
        /// </summary>
        public static ITriangulation<ITriangle> CreateStripBetween(IEnumerable<I3DCoordinate> first, IEnumerable<I3DCoordinate> second, Func<I3DCoordinate, I2DCoordinate> projection)
        {
            I3DCoordinate[] a = first.ToArray();
            I3DCoordinate[] b = second.ToArray();
            List<Triangle> triangles = new List<Triangle>();
            int i = 0, j = 0;
            while (a.Length > 0 && b.Length > 0 && (i < a.Length - 1 || j < b.Length - 1))
            {
                bool advanceSecond = i == a.Length - 1
                    || (j < b.Length - 1 && CoordinateExtensionsFSharp.SqDistanceToPoint(a[i], b[j + 1]) <= CoordinateExtensionsFSharp.SqDistanceToPoint(a[i + 1], b[j]));
                triangles.Add(advanceSecond ? new Triangle(a[i], b[j], b[++j], projection) : new Triangle(a[i], a[++i], b[j], projection));
            }
            return new TriangleList(triangles);
        }

        private sealed class TriangleList : ITriangulation<ITriangle>
        {
            private readonly List<Triangle> _triangles;

            internal TriangleList(List<Triangle> triangles)
            {
                _triangles = triangles;
            }

            public IReadOnlyList<ITriangle> Triangles
            {
                get { return _triangles; }
            }

            public TTriangle FindTriangleContaining<TTriangle>(I2DCoordinate point) where TTriangle : class, ITriangle
            {
                return _triangles.FirstOrDefault(triangle => triangle.Contains(point)) as TTriangle;
            }
        }

        private sealed class Triangle : ITriangle
        {
            private readonly I2DCoordinate[] _projected;

            internal Triangle(I3DCoordinate p, I3DCoordinate q, I3DCoordinate r, Func<I3DCoordinate, I2DCoordinate> projection)
            {
                Vertices = new[] { p, q, r };
                _projected = new[] { projection(p), projection(q), projection(r) };
                CentrePoint = CoordinateFactory.Create3DCartesian((p.X + q.X + r.X) / 3, (p.Y + q.Y + r.Y) / 3, (p.Z + q.Z + r.Z) / 3);
            }

            public IReadOnlyList<I3DCoordinate> Vertices { get; }

            public I3DCoordinate CentrePoint { get; }

            /// <summary>
            /// Whether the point is inside the projected triangle or on its edges (a degenerate triangle holds none).
            /// </summary>
            internal bool Contains(I2DCoordinate point)
            {
                double twiceArea = cross(_projected[0], _projected[1], _projected[2]);
                if (Math.Abs(twiceArea) < 1e-15)
                {
                    return false;
                }
                const double tolerance = -1e-9;
                double u = cross(point, _projected[1], _projected[2]) / twiceArea;
                double v = cross(_projected[0], point, _projected[2]) / twiceArea;
                return u >= tolerance && v >= tolerance && 1 - u - v >= tolerance;
            }

            private static double cross(I2DCoordinate o, I2DCoordinate p, I2DCoordinate q)
            {
                return (p.X - o.X) * (q.Y - o.Y) - (p.Y - o.Y) * (q.X - o.X);
            }
        }
    }
}
