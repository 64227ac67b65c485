/*
 * Draws a point cloud as two passes, unselected points and the current selection, and lets callers
 * change the selection by plane, polygon, rectangle, nearest click or a picking ray. Selection
 * methods write their result to the point provider; when the provider reports a SelectedPoints or
 * PointSource change, the handler caches the selection and rebuilds m_AllPoints, the points not
 * selected, where it has fallen out of step with the source. Most changes end in
 * UpdatePointSource, which sets a dirty flag, and Paint rebuilds its render arrays only while that
 * flag is set.
 */
using MathsLib;

using PointsLib;
using PointsLib.Extensions;
using PointsLib.Maths;
using PointsLib.Monitoring;
using PointsLib.Rendering;

using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;

using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.Layers
{
    public class Point3DViewerLayer<T> : BasicPointViewLayer<T> where T : IColourable3DPoint
    {
        /// <summary>
        /// Selections with fewer points than this are drawn in full whatever the skip factor, so a
        /// small selection stays visible while the rest of the view is thinned.
        /// </summary>
        private const int s_MinSelectionPoints = 100;
        public override long PointCount { get { return PointProvider.PointSource.Count; } }

        /// <summary>
        /// Render arrays built from m_AllPoints and the cached selection; rebuilt only in Paint and
        /// only while m_PointsUpdated is set.
        /// </summary>
        private PointDataContainer[] m_PointData;
        private PointDataContainer[] m_SelectionData;

        /// <summary>
        /// Source points not in the selection; its count is expected to equal source count minus
        /// selection count, and UpdateSelectionUsingSpecificPoint uses that to detect a stale list.
        /// </summary>
        private List<T> m_AllPoints;
        /// <summary>
        /// Assigned only in the SelectedPoints change handler, so Paint draws the selection the
        /// provider last reported.
        /// </summary>
        private I3DPointSet<T> m_SelectedPoints;

        private bool m_PointsUpdated = true;

        private Color m_SelectionColour = Styles.StyleComponent.DefaultSelectedPointsColor;

        public Point3DViewerLayer(string layerName, I3DViewerPointProvider<T> pointProvider, ILayerUpdateBehaviour updateBehaviour = null) 
                : base(layerName, updateBehaviour ?? new ClearSelectionOnUpdate())
        {
            SetProvider(pointProvider);

            UpdatePointSource();
        }

        public void UpdatePointProvider(I3DViewerPointProvider<T> pointProvider)
        {
            // The old provider is disposed before the new one is set, and the arrays are then
            // marked for rebuild on the next Paint.
            DisposePointProvider();

            SetProvider(pointProvider);

            UpdatePointSource();
        }

        public override void Paint(IGraphics context, int skipFactor)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            
            // Clamped to at least 1 so the modulo below never divides by zero; zero or negative
            // values draw every point.
            skipFactor = Math.Max(1, skipFactor);

            if (m_PointsUpdated)
            {
                m_PointData = EnumeratePoints(m_AllPoints);
                m_SelectionData = EnumeratePoints(m_SelectedPoints, m_SelectionColour);

                m_PointsUpdated = false;
            }

            // Unselected points: every skipFactor-th index with non-zero alpha, so skipFactor 4
            // draws indices 0, 4, 8 and so on.
            context.PaintPoints(m_PointData, (ref PointDataContainer x, int i) => (i % skipFactor) == 0 && x.Alpha > 0, PointSize);

            // Selected points: with 80 selected and skipFactor 4 all 80 are drawn, as 80 is under
            // s_MinSelectionPoints; with 1000 selected only every fourth index is drawn, 250
            // points.
            context.PaintPoints(m_SelectionData, (ref PointDataContainer x, int i) 
                    => x.Alpha > 0 && (m_SelectionData.Length < s_MinSelectionPoints || (i % skipFactor) == 0), SelectedPointSize);
        }

        public override void SetColourisation(bool isColourised, Color defaultColor, float minZ = float.NaN, float maxZ = float.NaN)
        {
            // NaN bounds fall back to the layer's Z extent, so a call without bounds spans the
            // full elevation range.
            if (isColourised)
            {
                if (float.IsNaN(minZ)) minZ = Extent.MinZ;
                if (float.IsNaN(maxZ)) maxZ = Extent.MaxZ;

                PointProvider.PointSource.ColourPointsByElevation(minZ, maxZ, defaultColor);
            }
            else PointProvider.PointSource.ColourPointsWhite();

            // suppressUpdate is true here and in the other colour methods: the arrays are marked
            // for rebuild but no change notification is raised, so the new colours appear on the
            // next Paint.
            UpdatePointSource(true);
        }
        public override void ColourByIntensity(ushort minimum, ushort maximum, Color minimumColour, Color maximumColour)
        {
            PointProvider.PointSource.ColourPointsByIntensity(minimum, maximum, minimumColour, maximumColour);

            UpdatePointSource(true);
        }
        public override void ColourByLogIntensity(ushort minimum, ushort maximum, Color minimumColour, Color maximumColour)
        {
            PointProvider.PointSource.ColourPointsByLogIntensity(minimum, maximum, minimumColour, maximumColour);

            UpdatePointSource(true);
        }
        public override void SetSelectedPointsColour(byte alpha, byte red, byte green, byte blue)
        {
            m_SelectionColour = Color.FromArgb(alpha, red, green, blue);

            UpdatePointSource(true);
        }

        public override void ClearSelectedPoints()
        {
            // Acts only on a non-empty selection, so clearing nothing raises no change
            // notification.
            if (PointProvider.SelectedPoints != null && PointProvider.SelectedPoints.Count > 0)
            {
                PointProvider.ClearSelection();

                UpdatePointSource();
            }
        }

        public override void UpdateSelectionFromPlanarBounds(PlanarSelector selector)
        {
            if (IsSelectionEnabled == false) return;

            // One parallel pass splits the source by the selector's verdict: the true group
            // becomes the selection and the false group m_AllPoints, and a missing group (every
            // point on one side) falls back to empty.
            var groups = PointProvider.PointSource.AsParallel().GroupBy(pt => selector.IsSelected(pt));

            var selectedPoints = groups.Where(g => g.Key == true).FirstOrDefault() ?? Enumerable.Empty<T>();
            var unselectedPoints = groups.Where(g => g.Key == false).FirstOrDefault() ?? Enumerable.Empty<T>();

            m_AllPoints = unselectedPoints.ToList();

            PointProvider.SelectedPoints = selectedPoints.AsI3DPointSet();
            PointProvider.PlaneSelector = selector;
            PointProvider.PolygonSelector = null;

            UpdatePointSource();
        }

        public override bool TryUpdateSelectionUsingSpecificPoint(I3DCoordinate point, bool maintainCurrentSelection, 
                out List<I3DCoordinate> selectedPoints)
        {
            if (IsSelectionEnabled == false)
            {
                selectedPoints = null;

                return false;
            }

            selectedPoints = UpdateSelectionUsingSpecificPoint((T) point, maintainCurrentSelection);

            return true;
        }

        public override List<I3DCoordinate> UpdateSelectionFromPoint(Vector3d point, Vector3d direction, bool maintainCurrentSelection)
        {
            if (IsSelectionEnabled == false) return new List<I3DCoordinate>();

            // Picks the source point nearest the line through point along direction, then applies
            // the same add or replace rules as a direct pick.
            var selectedPoint = GetLineIntersection(point, direction);

            return UpdateSelectionUsingSpecificPoint(selectedPoint, maintainCurrentSelection);
        }
        
        public override List<I3DCoordinate> UpdateSelectionFromPolygonalSelectorWithReturn(PolygonalSelector selector)
        {
            UpdateSelectionFromPolygonalSelector(selector);

            return PointProvider.SelectedPoints.Cast<I3DCoordinate>().ToList();
        }
        public override void UpdateSelectionFromPolygonalSelector(PolygonalSelector selector)
        {
            if (IsSelectionEnabled == false) return;

            selector = new PolygonalSelector(selector);

            var selectedPoints = Enumerable.Empty<T>();
            var unselectedPoints = Enumerable.Empty<T>();

            // If no polygon can be obtained, every point becomes unselected and the selection is
            // empty.
            if (selector.GetPolygon(out Polygon2DSelection polygon) == false) unselectedPoints = PointProvider.PointSource;
            else
            {
                var groups = PointProvider.PointSource.AsParallel().GroupBy(pt => polygon.Contains(pt));

                selectedPoints = groups.Where(g => g.Key == true).FirstOrDefault() ?? Enumerable.Empty<T>();
                unselectedPoints = groups.Where(g => g.Key == false).FirstOrDefault() ?? Enumerable.Empty<T>();
            }

            m_AllPoints = unselectedPoints.ToList();

            PointProvider.SelectedPoints = selectedPoints.AsI3DPointSet();
            PointProvider.PolygonSelector = selector;
            PointProvider.PlaneSelector = null;

            UpdatePointSource();
        }
        /// <summary>
        /// Runs the same polygon test as UpdateSelectionFromPolygonalSelector but leaves the
        /// provider, m_AllPoints and the render arrays untouched.
        /// </summary>
        public override List<I3DCoordinate> GetSelectionFromPolygonSelector(PolygonalSelector selector)
        {
            if (IsSelectionEnabled == false) return new List<I3DCoordinate>();

            selector = new PolygonalSelector(selector);

            var selectedPoints = Enumerable.Empty<T>();

            if (selector.GetPolygon(out Polygon2DSelection polygon))
            {
                selectedPoints = PointProvider.PointSource.AsParallel().Where(pt => polygon.Contains(pt));
            }

            return selectedPoints.Cast<I3DCoordinate>().ToList();
        }
        public override void UpdateSelectionFromXYBounds(I2DCoordinate topLeft, I2DCoordinate bottomRight)
        {
            // Inclusive on all four sides, with topLeft holding the smaller X and Y: for topLeft
            // (0, 0) and bottomRight (2, 5) the point (2, 5) is kept. No IsSelectionEnabled check
            // is made and m_AllPoints is not changed.
            PointProvider.SelectedPoints = PointProvider.PointSource.AsParallel()
                    .Where(point => point.X >= topLeft.X && point.X <= bottomRight.X && point.Y >= topLeft.Y && point.Y <= bottomRight.Y)
                    .AsI3DPointSet();
            PointProvider.PlaneSelector = null;

            UpdatePointSource();
        }

        public override void SingleSelectionFromXY(I2DCoordinate selectedPoint)
        {
            double maxDistance = 0.5;

            // The selection is emptied first, so a click with no point in range leaves nothing
            // selected.
            PointProvider.SelectedPoints = Enumerable.Empty<T>().AsI3DPointSet();

            // search the entire "grid" overlay (of X and Y values) for all points within the max distance from the selected point
            T min = default(T);
            List<Tuple<T, double>> sorted = new List<Tuple<T, double>>();

            // Parallelised - O(N)
            sorted = PointProvider.PointSource.AsParallel().Select(point =>
            {
                // calculate the distance between a point on the x-y plane based on its clicked position
                var distance = DistanceToPoint(CoordinateFactory.Create2DCartesian(point.X, point.Y), selectedPoint);

                // add the point to the "sorted list" only if it's within a set distance
                if (distance <= maxDistance)
                {
                    // Distances equal to maxDistance are kept: clicking (10, 10) keeps a point at
                    // (10.5, 10), exactly 0.5 away, and drops one at (10.5, 10.5), about 0.707
                    // away.
                    return new Tuple<T, double>(point, distance);
                }
                else return null;

            }).Where(x => x != null).ToList();

            // get the 3D point closest to our clicked position (if there are any)
            if (sorted.Count > 0)
            {
                min = sorted.OrderBy(x => x.Item2).FirstOrDefault().Item1;
                if (min != null)
                {
                    PointProvider.SelectedPoints = (new List<T> { min }).AsI3DPointSet();
                }
            }

            PointProvider.PlaneSelector = null;

            UpdatePointSource();
        }

        public override void PolygonSelectionFromXYPoints(IEnumerable<I2DCoordinate> vertices)
        {
            // The polygon's X/Y bounds give a cheap strict box test that runs before the crossing
            // test, so points outside the box never reach PointWithinPolygon.
            var bounds = Extent2D.From(vertices);

            // find the min/max bounding points from closed polygon vertices clicked in 3d space
            I2DCoordinate topLeft = CoordinateFactory.Create2DCartesian(bounds.MinX, bounds.MinY);
            I2DCoordinate bottomRight = CoordinateFactory.Create2DCartesian(bounds.MaxX, bounds.MaxY);

            PointProvider.SelectedPoints = PointProvider.PointSource.AsParallel()
                    .Where(point => PointInBoundingBox(point, topLeft, bottomRight) && PointWithinPolygon(point, vertices))
                    .AsI3DPointSet();
            PointProvider.PlaneSelector = null;

            UpdatePointSource();
        }

        public override Vector3d GetLineIntersectionPoint(Vector3d point, Vector3d direction)
        {
            return GetLineIntersection(point, direction).AsVector3d();
        }
        
        #region Selection updates
        /// <summary>
        /// A null pick clears a non-empty selection. With maintainCurrentSelection the point is
        /// appended unless already selected; otherwise it becomes the only selected point unless it
        /// already is. Example: selection {A, B}, pick A without maintaining: the count is 2, so A
        /// and B go back to m_AllPoints, A is taken out again, and the selection becomes {A}.
        /// </summary>
        private List<I3DCoordinate> UpdateSelectionUsingSpecificPoint(T selected, bool maintainCurrentSelection)
        {
            IEnumerable<T> selection = null;

            if (selected != null)
            {
                bool selectionAlreadyContainsPoint = PointProvider.SelectedPoints.Contains(selected);

                if (maintainCurrentSelection)
                {
                    if (selectionAlreadyContainsPoint == false)  // Then we want to keep the old one
                    {
                        selection = PointProvider.SelectedPoints.Concat(new[] { selected });

                        // A count other than source minus selection means m_AllPoints is stale, so
                        // it is rebuilt from the source with every point of the new selection
                        // removed.
                        if (m_AllPoints.Count != (PointProvider.PointSource.Count - PointProvider.SelectedPoints.Count))
                        {
                            // copy over the Selection pool only if it exists in the most recent PointProvider point source
                            m_AllPoints = PointProvider.PointSource.ToList();

                            foreach (var point in selection) m_AllPoints.Remove(point); // Possibly expensive if the selection is large
                        }
                        else m_AllPoints.Remove(selected); // else just update existing Selection pool
                    }
                }
                else if (selectionAlreadyContainsPoint == false || PointProvider.SelectedPoints.Count > 1)
                {
                    // copy over the Selection pool only if it exists in the most recent PointProvider point source
                    if (m_AllPoints.Count != (PointProvider.PointSource.Count - PointProvider.SelectedPoints.Count)) m_AllPoints = PointProvider.PointSource.ToList();

                    // else insert missing selected points back into the Selection pool
                    else if (PointProvider.SelectedPoints.Count > 0) m_AllPoints.AddRange(PointProvider.SelectedPoints);

                    m_AllPoints.Remove(selected);

                    selection = new[] { selected };
                }
            }
            else if (PointProvider.SelectedPoints.Count > 0) selection = Enumerable.Empty<T>();

            PointProvider.PlaneSelector = null;
            PointProvider.PolygonSelector = null;

            // selection stays null when the pick changes nothing, so the provider's selection is
            // not reassigned; both selectors are cleared either way.
            if (selection != null) PointProvider.SelectedPoints = selection.AsI3DPointSet();

            return PointProvider.SelectedPoints.Cast<I3DCoordinate>().ToList();
        }
        #endregion

        #region Calculations
        // x, y, z = a - b
        private void VectorSubtract(double aX, double aY, double aZ, double bX, double bY, double bZ, out double x, out double y, out double z)
        {
            x = aX - bX;
            y = aY - bY;
            z = aZ - bZ;
        }
        // a ⋅ b
        private double VectorDotProduct(double aX, double aY, double aZ, double bX, double bY, double bZ)
        {
            return aX * bX + aY * bY + aZ * bZ;
        }
        // a = a - (a ⋅ b) ⋅ b
        private void VectorProjectedPerpendicular(ref double aX, ref double aY, ref double aZ, double bX, double bY, double bZ)
        {
            // Removes the component of a along b; the result is the part of a perpendicular to b
            // only when b has length 1.
            var scale_factor = VectorDotProduct(aX, aY, aZ, bX, bY, bZ);

            aX -= scale_factor * bX;
            aY -= scale_factor * bY;
            aZ -= scale_factor * bZ;
        }
        // ‖v‖²
        private double VectorSquareMagnitude(double x, double y, double z)
        {
            return Math.Pow(x, 2) + Math.Pow(y, 2) + Math.Pow(z, 2);
        }

        /// <summary>
        /// Returns the source point with the smallest distance to the infinite line through point
        /// along direction, so points behind point count too; default(T) if the source is empty.
        /// With origin (0, 0, 0) and direction (0, 0, 1), the point (3, 4, 10) gives difference
        /// (-3, -4, -10), loses its along-line part -10, leaving (-3, -4, 0): squared distance 25.
        /// </summary>
        private T GetLineIntersection(Vector3d point, Vector3d direction)
        {
            T selectedPoint = default(T);
            double minMagnitude = double.MaxValue;
            object objectlock = new object();

            PointProvider.PointSource.AsParallel().ForAll(pt =>
            {
                VectorSubtract(point.X, point.Y, point.Z, pt.X, pt.Y, pt.Z, out double diffX, out double diffY, out double diffZ);
                VectorProjectedPerpendicular(ref diffX, ref diffY, ref diffZ, direction.X, direction.Y, direction.Z);

                var distSquared = VectorSquareMagnitude(diffX, diffY, diffZ);
                // The lock-free pre-check skips points that cannot beat the current best; the
                // value is tested again under the lock because another thread may have lowered it
                // meanwhile.
                if (distSquared < Volatile.Read(ref minMagnitude))
                {
                    // lock only if we may need to update selectedPoint
                    lock (objectlock)
                    {
                        if (distSquared < minMagnitude)
                        {
                            Interlocked.Exchange(ref minMagnitude, distSquared);
                            selectedPoint = pt;
                        }
                    }
                }
            });

            return selectedPoint;
        }

        private static bool PointInBoundingBox(T point, I2DCoordinate topLeft, I2DCoordinate bottomRight)
        {
            // Strict comparisons: a point exactly on the box edge is rejected and never reaches
            // the polygon test.
            if (point.X <= topLeft.X || point.X >= bottomRight.X || point.Y <= topLeft.Y || point.Y >= bottomRight.Y) return false;

            return true;
        }
        
        private static bool PointWithinPolygon(T point, IEnumerable<I2DCoordinate> vertices)
        {
            var inside = false;

            var vt = vertices.ToArray();

            int i, j = 0;
            // Even-odd crossing test: each edge runs from vt[j], the previous vertex (wrapping
            // from last to first), to vt[i]. An edge straddling the point's Y toggles inside when
            // its X at that Y lies right of the point, and the straddle test guarantees the two Y
            // values differ, so the division is never by zero. For square (0,0),(4,0),(4,4),(0,4)
            // and point (1,1) only the edge at X = 4 counts: one crossing, inside.
            for (i = 0, j = vertices.Count() - 1; i < vertices.Count(); j = i++)
            {
                if (((vt[i].Y > point.Y) != (vt[j].Y > point.Y))
                        && (point.X < (vt[j].X - vt[i].X) * (point.Y - vt[i].Y) / (vt[j].Y - vt[i].Y) + vt[i].X))
                {
                    inside = !inside;
                }
            }

            return inside;
        }
        private static double DistanceToPoint(I2DCoordinate point1, I2DCoordinate point2)
        {
            var x = point2.X - point1.X;
            var y = point2.Y - point1.Y;

            return Math.Sqrt(Math.Pow(x, 2) + Math.Pow(y, 2));
        }
        #endregion

        /// <summary>
        /// Sets the flag that makes Paint rebuild its arrays; with suppressUpdate true,
        /// NotifyViewLayerChanged is skipped and the change waits for the next Paint.
        /// </summary>
        private void UpdatePointSource(bool suppressUpdate = false)
        {
            m_PointsUpdated = true;

            if (suppressUpdate == false) NotifyViewLayerChanged();
        }

        protected override void OnPointProviderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPointProviderPropertyChanged(sender, e);

            switch (e.PropertyName)
            {
                case "PointSource":

                    // A new source puts every point back into the local unselected list; the
                    // provider's selection is not changed here.
                    m_AllPoints = PointProvider.PointSource.ToList();
                    Refresh();

                    break;

                case "SelectedPoints":

                    m_SelectedPoints = PointProvider.SelectedPoints;

                    // An empty selection means every source point belongs in m_AllPoints; the list
                    // is rebuilt only if its count shows points missing.
                    if (m_SelectedPoints.Count == 0 && m_AllPoints.Count != PointProvider.PointSource.Count) m_AllPoints = PointProvider.PointSource.ToList();
                    UpdatePointSource();

                    break;
            }
        }

        protected override void UpdateBehaviour(ILayerUpdateBehaviour behaviour)
        {
            // RetainSelectionOnUpdate keeps the selection and only marks the arrays for rebuild
            // and notifies; ClearSelectionOnUpdate assigns an empty selection to the provider; any
            // other behaviour type does nothing.
            switch (behaviour)
            {
                case RetainSelectionOnUpdate _:

                    UpdatePointSource();

                    break;

                case ClearSelectionOnUpdate _:

                    PointProvider.SelectedPoints = Enumerable.Empty<T>().AsI3DPointSet();

                    break;
            }
        }
    }
}
