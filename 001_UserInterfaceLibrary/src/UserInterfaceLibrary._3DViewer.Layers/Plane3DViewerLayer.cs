/*
 * Shows a plane fixed by three points as a translucent quad over a rectangular 2D area. The
 * constructor builds the plane and a point provider from the same three points. Paint lifts each
 * corner of the area straight up or down onto the plane, shifts it by a constant height offset and
 * passes the four corners to the graphics context as triangles. Any refresh, whatever its update
 * behaviour, only raises the layer-changed event so the view repaints.
 */
using System;
using System.Drawing;
using MathsLib;
using UserInterfaceLibrary.Graphics;
using PointsLib;
using PointsLib.Maths;
using PointsLib.Rendering;

namespace UserInterfaceLibrary._3DViewer.Layers
{
    /// <summary>
    /// Paints a plane stored as 3 3D points
    /// </summary>
    public class Plane3DViewerLayer<T> : BasicPointViewLayer<T>
        where T : IColourable3DPoint
    {
        private readonly Plane m_Plane;
        private readonly Vector3d m_zOffset;

        /// <summary>
        /// Gets the amount of points that are stored.
        /// </summary>
        /// <value>
        /// The amount of points.
        /// </value>
        public override long PointCount => PointProvider.PointSource.Count;

        public Plane3DViewerLayer(string layerName, 
                                  T point1, T point2, T point3, float zOffset) 
            : base(layerName, null)
        {
            // Only Z is offset, so a zOffset of 2 raises every painted corner by 2 without moving
            // it in X or Y.
            m_zOffset = new Vector3d(0, 0, zOffset);

            m_Plane = new Plane(point1, point2, point3);

            // The provider is built from just the three defining points, and PointCount reports
            // the size of its point source.
            I3DViewerSettablePointProvider<T> newPointProvider =
                GenericPointProviderFactory.CreateGenericPointProvider(new[] { point1, point2, point3 }.AsI3DPointSet());

            SetProvider(newPointProvider);

            UpdatePointSource();
        }

        public override void Paint(IGraphics context, I2DCoordinate topLeft2D, I2DCoordinate bottomRight2D)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));

            // Corners start at z=0 only as positions to project from; their Z is replaced below by
            // the plane's height.
            I3DCoordinate topLeft = CoordinateFactory.Create3DCartesian(topLeft2D.X, topLeft2D.Y, 0.0);
            I3DCoordinate topRight = CoordinateFactory.Create3DCartesian(bottomRight2D.X, topLeft2D.Y, 0.0);

            I3DCoordinate bottomLeft = CoordinateFactory.Create3DCartesian(topLeft2D.X, bottomRight2D.Y, 0.0);
            I3DCoordinate bottomRight = CoordinateFactory.Create3DCartesian(bottomRight2D.X, bottomRight2D.Y, 0.0);

            Vector3d zhat = Vector3d.Zhat;

            // CrossingPoint along the Z axis gives the plane's height at that X,Y. For example, on
            // the plane z = x, the corner (3, 1) gets Z 3.
            PointXYZ topLeftWithZ = new PointXYZ(topLeft.X, topLeft.Y, m_Plane.CrossingPoint(topLeft, zhat).Z);
            PointXYZ topRightWithZ = new PointXYZ(topRight.X, topRight.Y, m_Plane.CrossingPoint(topRight, zhat).Z);
            PointXYZ bottomLeftWithZ = new PointXYZ(bottomLeft.X, bottomLeft.Y, m_Plane.CrossingPoint(bottomLeft, zhat).Z);
            PointXYZ bottomRightWithZ = new PointXYZ(bottomRight.X, bottomRight.Y, m_Plane.CrossingPoint(bottomRight, zhat).Z);

            DrawPlane(context, topLeftWithZ, topRightWithZ, bottomLeftWithZ, bottomRightWithZ, m_zOffset);
        }

        /// <summary>
        /// Updates the behaviour.
        /// </summary>
        protected override void UpdateBehaviour(ILayerUpdateBehaviour behaviour)
        {
            // The behaviour type is ignored, so every kind of refresh leads to the same change
            // notification.
            UpdatePointSource();
        }

        private void UpdatePointSource()
        {
            NotifyViewLayerChanged();
        }

        /// <summary>
        /// An alpha of 75 out of 255 keeps the plane see-through, so content behind it stays
        /// visible.
        /// </summary>
        private static readonly Color s_PlaneColor = Color.FromArgb(75, 255, 255, 255);

        private static void DrawPlane(IGraphics context, I3DCoordinate topLeft, I3DCoordinate topRight, 
                                      I3DCoordinate bottomLeft, I3DCoordinate bottomRight, Vector3d zOffset)
        {
            I3DCoordinate[] points = { topLeft.AddVector(zOffset), topRight.AddVector(zOffset),
                                       bottomLeft.AddVector(zOffset), bottomRight.AddVector(zOffset) };

            context.PaintTriangles(points, s_PlaneColor);
        }
    }
}
