/*
 * Draws a polyline as a series of extruded segments. Each pair of consecutive provider points
 * becomes one 2D line in the XY plane, and painting draws every line between the given minimum and
 * maximum heights. The lines are built once in the constructor from the points present at that
 * time.
 */
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using PointsLib;
using PointsLib.Rendering;
using PointsLib.Shapes;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer.Layers
{
    public class ExtrudedPolyLine3DLayer<T> : BasicPointViewLayer<T>
        where T : IColourable3DPoint
    {
        private const float s_LineWidth = 1;
        private readonly Color s_LineColour = Color.FromArgb(0, 255, 0);
        private readonly List<Line2D> m_lines = new List<Line2D>();

        public ExtrudedPolyLine3DLayer(
                I3DViewerPointProvider<T> points,
                string layerName,
				ILayerUpdateBehaviour updateBehaviour = null) :
                base(layerName, updateBehaviour)
        {
            this.SetProvider(points);

            // From the provider - we need to generate 2D lines
            for (int n = 0; n < this.PointProvider.PointSource.Count - 1; n++)
            {
                // n points give n - 1 segments, and the last point is not joined back to the
                // first. With zero or one point the loop does not run, and Z is dropped.
                var start = (I3DCoordinate)points.PointSource.ElementAt(n);
                var end = (I3DCoordinate)points.PointSource.ElementAt(n + 1);
                var coordinate_1 = CoordinateFactory2D.make2DCoordinate(
                        start.X,
                        start.Y);
                var coordinate_2 = CoordinateFactory2D.make2DCoordinate(
                        end.X,
                        end.Y);
                this.m_lines.Add(new Line2D(coordinate_1, coordinate_2));
            }
        }

        public override void Paint(IGraphics context, float maxHeight, float minHeight)
        {
            // A colour set through SetColourisation replaces the default green for every segment.
            Color lineColor = this.m_IsColourised ? this.m_ColouriseColour : this.s_LineColour;

            foreach (var line in this.m_lines)
            {
                context.DrawSquareOnZAxis(lineColor, ExtrudedPolyLine3DLayer<T>.s_LineWidth, line, maxHeight, minHeight);
            }
        }
    }
}
