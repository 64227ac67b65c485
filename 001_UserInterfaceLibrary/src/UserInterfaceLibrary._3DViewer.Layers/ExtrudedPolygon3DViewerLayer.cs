/*
 * Shows an editable polygon whose vertices come from a point provider, drawn as vertical faces
 * between two heights. The vertices' X and Y form m_Polygon, which drives painting, edge lookup
 * and vertex insertion, while the provider's points drive vertex lookup and selection. Each edit
 * builds a new point list, detaches the old provider, attaches a new one, rebuilds m_Polygon and
 * notifies listeners. SelectedVertex and SelectedLine hold the current selection and decide which
 * vertices and edges are painted purple.
 */
using MathsLib;
using PointsLib;
using PointsLib.Rendering;
using PointsLib.Shapes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using UserInterfaceLibrary.Extensions;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.Layers
{
    public class ExtrudedPolygon3DViewerLayer<T>:BasicPointViewLayer<T>, IExtrudedPolygonLayer<T>
        where T: IColourable3DPoint
    {
        private const float s_LineWidth = 1;
        private const float s_EnlargedVertexSize = 10;
        private readonly Color s_LineColour = Color.FromArgb(0, 255, 0);
        private readonly Color s_SelectedColour = Color.Purple;
        /// <summary>
        /// These defaults mark "nothing selected"; ClearSelection restores them and
        /// IsAVertexSelected compares against the vertex one.
        /// </summary>
        private readonly T s_DefaultVertexSelection = default;
        private readonly I2DLine s_DefaultLineSelection = default;

        private I2DPolygon m_Polygon;

        private Color DrawColour { get {  return !this.m_IsColourised ? this.s_LineColour : this.m_ColouriseColour; } }

        /// <summary>
        /// Counts the provider's current points rather than the base's zero.
        /// </summary>
        public override long PointCount { get { return PointProvider.PointSource.Count; } }

        public bool IsHighlighted { get;set;}
        public ExtrudedPolygon3DViewerLayer(string layerName, I3DViewerPointProvider<T> pointProvider, ILayerUpdateBehaviour updateBehaviour = null) : base(
                    layerName: layerName,
                    updateBehaviour: updateBehaviour)
        {
            this.SetProvider(pointProvider);
            // Only X and Y are kept, and the polygon follows the provider's point order.
            this.m_Polygon = ShapeFactory.Create2DPolygon(pointProvider.PointSource.Select(x=> CoordinateFactory2D.make2DCoordinate(x.X, x.Y)));
            this.UpdatePointSource();
        }

        public override void Paint(IGraphics context, float maxZ, float minZ)
        {
            context = context ?? throw new ArgumentNullException(nameof(context));

            if (IsHighlighted)
            {
                // Each vertex yields a copy at maxZ and one at minZ, so both ends of every
                // vertical edge are marked.
                IEnumerable<I3DCoordinate> highAndLowVertices = m_Polygon.Vertices.SelectMany(x => GetHighAndLowVertices(x, maxZ, minZ));
                // A copy whose X and Y match the selected vertex is coloured purple, whatever its
                // height.
                var enlargedVertices= highAndLowVertices.Select(x=>x.AsColourablePoint(IsSelectedCoordinate(x) ? s_SelectedColour : DrawColour).ToPointDataContainer());
                context.PaintPoints(enlargedVertices.ToArray(),null, s_EnlargedVertexSize);
            }

            foreach (var line in m_Polygon.Edges)
            {                
                // An edge is highlighted when == finds it equal to SelectedLine, which SelectLine
                // takes from this polygon's edges.
                Color lineColor = line == SelectedLine ? s_SelectedColour : DrawColour;
                context.DrawSquareOnZAxis(lineColor, s_LineWidth, line, maxZ, minZ);
            }
        }

        public T SelectedVertex { get; private set; }
        public I2DLine SelectedLine { get; private set; }

        public bool HasSelectedVertex { get { return IsAVertexSelected(); } }

        public IEnumerable<T> Vertices => PointProvider.PointSource;

        public void ClearSelection()
        {
            // Both selections return to their defaults, and listeners are notified so the
            // highlight disappears.
            SelectedVertex = s_DefaultVertexSelection;
            SelectedLine = s_DefaultLineSelection;
            this.NotifyViewLayerChanged();
        }
        public void MoveSelectedVertexTo(I3DCoordinate coordinate)
        {
            // Z is discarded; only X and Y of the vertex move.
            MoveSelectedVertexTo(CoordinateFactory.Create2DCartesian(coordinate.X, coordinate.Y));
        }
        public void MoveSelectedVertexTo(I2DCoordinate coordinate)
        {
            if (IsAVertexSelected())
            {
                // The vertex is found by X and Y only, so the first point sharing the selected
                // vertex's X and Y is the one replaced.
                var selectedVertex = PointProvider.PointSource.FirstOrDefault(x => IsSelectedCoordinate(x));
                if (selectedVertex == null)
                {
                    return;
                }

                var newPoints = PointProvider.PointSource.ToList();

                var index = newPoints.IndexOf(selectedVertex);
                // The replacement sits at Z 0 with all colour components 0. The cast through
                // object succeeds only if T is the type that CreateColourable3DCartesian returns.
                var replacementPoint = (T)(object)CoordinateFactory.CreateColourable3DCartesian(coordinate.X, coordinate.Y, 0, 0, 0, 0);
                newPoints[index] = replacementPoint;
                // The selection follows the moved vertex, so later moves keep acting on it.
                SelectedVertex = replacementPoint;

                // The old provider must be detached first because SetProvider ignores a new
                // provider while one is attached. Attaching runs the change handler, which
                // refreshes and notifies.
                this.DisposePointProvider(); this.SetProvider(GenericPointProviderFactory.CreateGenericPointProvider(newPoints.AsI3DPointSet<T>()));
                // Rebuilt from the new points, so edges and hit tests use the moved position.
                m_Polygon = ShapeFactory.Create2DPolygon(PointProvider.PointSource.Select(x => new PointXY(x.X, x.Y)));

                this.UpdatePointSource();
            }
        }
        /// <summary>
        /// Splits the matching edge into two edges that meet at the coordinate. It then rebuilds
        /// the polygon from the edge list and replaces the provider with the polygon's vertices.
        /// </summary>
        public void InsertVertexOnLine(I2DLine lineToInsertVertex, I2DCoordinate coordinate)
        {
            var newLines = new List<I2DLine>();
            foreach (var line in m_Polygon.Edges)
            {
                // Edges are matched with ==, so lineToInsertVertex should come from this polygon's
                // edges, e.g. via DistanceToClosestLine. If none matches, the polygon is rebuilt
                // from the same edges.
                if (line == lineToInsertVertex)
                {
                    //line to insert vertex
                    newLines.Add(ShapeFactory.Create2DLine(line.Start, coordinate));

                    //line to replaced
                    newLines.Add(ShapeFactory.Create2DLine(coordinate, line.End));
                    continue;
                }
                newLines.Add(line); // normal line                
            }
            m_Polygon = ShapeFactory.Create2DPolygon(newLines);

            // Every vertex, not only the new one, is recreated at Z 0 with colour components 0, so
            // earlier heights and colours are not carried over.
            this.DisposePointProvider(); this.SetProvider(GenericPointProviderFactory.CreateGenericPointProvider(m_Polygon.Vertices.Select(x => (T)(object)CoordinateFactory.CreateColourable3DCartesian(x.X, x.Y, 0, 0, 0, 0)).AsI3DPointSet<T>()));

            this.UpdatePointSource();
        }

        public double DistanceToClosestVertex(I3DCoordinate coordinate)
        {
            var distance = GetClosestPoint(coordinate).AsVector3d() - coordinate.AsVector3d();
            return distance.Magnitude;
        }
        public double DistanceToClosestVertex(I2DCoordinate coordinate)
        {
            // The 2D query is placed at Z 0, so vertex heights still count in the distance.
            return DistanceToClosestVertex(CoordinateFactory.Create3DCartesian(coordinate.X, coordinate.Y, 0));
        }

        public (I2DLine line, double distanceTo) DistanceToClosestLine(I3DCoordinate coordinate)
        {
            return DistanceToClosestLine(CoordinateFactory.Create2DCartesian(coordinate.X, coordinate.Y));
        }
        /// <summary>
        /// Scans every edge and keeps the first one with the smallest distance. With no edges it
        /// returns a null line and double.MaxValue.
        /// </summary>
        public (I2DLine line, double distanceTo) DistanceToClosestLine(I2DCoordinate coordinate)
        {            
            I2DLine closestLine = null;
            double distance = double.MaxValue;

            foreach (var line in m_Polygon.Edges)
            {
                var lineDistance = line.ShortestDistanceToLineFrom(coordinate);
                if (lineDistance < distance)
                {
                    distance = lineDistance;
                    closestLine = line;
                }
            }
            return (closestLine, distance);
        }
        public void SelectVertex(I3DCoordinate selectionCoordinate)
        {
            // Picks the point nearest in 3D, so a click selects the nearest vertex rather than
            // requiring a hit within some range.
            this.SelectedVertex = GetClosestPoint(selectionCoordinate);
        }
        public void SelectLine(I3DCoordinate point)
        {            
            // The point's Z is ignored because the lookup runs on the 2D edges.
            this.SelectedLine = DistanceToClosestLine(point).Item1;
        }

        public void DeleteSelectedVertex()
        {
            if (IsAVertexSelected())
            {

                var selectedVertex = PointProvider.PointSource;
                var pointsToRemove = new List<T> {SelectedVertex};
                // Except removes every point equal to the selected one. Because it is a set
                // operation, it also drops repeated points from the result.
                var newPoints = selectedVertex.Except(pointsToRemove).ToList();                
                // The selection is cleared because that vertex no longer exists.
                SelectedVertex = s_DefaultVertexSelection;
                
                this.DisposePointProvider(); this.SetProvider(GenericPointProviderFactory.CreateGenericPointProvider(newPoints.AsI3DPointSet<T>()));
                m_Polygon = ShapeFactory.Create2DPolygon(PointProvider.PointSource.Select(x => CoordinateFactory2D.make2DCoordinate(x.X, x.Y)));

                this.UpdatePointSource();


            }
        }

        /// <summary>
        /// Runs both on provider events and directly from SetProvider. The base updates Extent, a
        /// new point source triggers Refresh, and listeners are notified on every call.
        /// </summary>
        protected override void OnPointProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPointProviderPropertyChanged(sender, e);

            // Did the underlying provider change?
            if(e.PropertyName == "PointSource")
            {
                this.Refresh();
            }
            this.UpdatePointSource();
        }
        protected override void UpdateBehaviour(ILayerUpdateBehaviour behaviour)
        {
            this.UpdatePointSource();
        }

        private void UpdatePointSource()
        {
            this.NotifyViewLayerChanged();
        }
        private void DrawSquareOnZAxis(IGraphics context, I2DLine line, float maxZ, float minZ)
        {
            I2DCoordinate startCoordinate = line.Start;
            I2DCoordinate endCoordinate = line.End;
            var squareVertices = new List<I3DCoordinate>
            {
                CoordinateFactory.Create3DCartesian(startCoordinate.X, startCoordinate.Y, minZ),
                CoordinateFactory.Create3DCartesian(startCoordinate.X, startCoordinate.Y, maxZ),
                CoordinateFactory.Create3DCartesian(endCoordinate.X,   endCoordinate.Y,   maxZ),
                CoordinateFactory.Create3DCartesian(endCoordinate.X,   endCoordinate.Y,   minZ),
                CoordinateFactory.Create3DCartesian(startCoordinate.X, startCoordinate.Y, minZ),
            };

            Color lineColor = line == SelectedLine ? s_SelectedColour : DrawColour;

            context.PaintLines(squareVertices, s_LineWidth, lineColor);
        }
        private bool IsAVertexSelected()
        {
            // Both null and the default value mean nothing is selected.
            return SelectedVertex != null && !SelectedVertex.Equals(s_DefaultVertexSelection);
        }
        private bool IsSelectedCoordinate(I3DCoordinate coordinate)
        {
            if (!IsAVertexSelected())
            {
                return false;
            }

            // Matches on X and Y only, so both the maxZ and minZ copies of a vertex count as
            // selected.
            return DoXYCoordinatesMatch(coordinate, SelectedVertex);
        }
        private bool DoXYCoordinatesMatch(I3DCoordinate point1, I3DCoordinate point2)
        {
            // Uses exact floating-point equality, so coordinates differing in the last digit do
            // not match.
            return point1.X == point2.X && point1.Y == point2.Y;
        }
        private T GetClosestPoint(I3DCoordinate point)
        {
            // Evaluated with PLINQ over all points, choosing the one with the smallest 3D distance
            // to the given point.
            return PointProvider.PointSource.AsParallel().MinElement(pt => (point.AsVector3d() - (pt.AsVector3d())).Magnitude);
        }

        private IEnumerable<I3DCoordinate> GetHighAndLowVertices(I2DCoordinate coordinate, float maxZ, float minZ)
        {
            yield return CoordinateFactory.Create3DCartesian(coordinate.X, coordinate.Y, maxZ);
            yield return CoordinateFactory.Create3DCartesian(coordinate.X, coordinate.Y, minZ);
        }

    }
}
