// The interfaces of the 3-D viewer: views, view models, layers, point providers and extents.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using MathsLib;
using PointsLib;
using PointsLib.Rendering;
using PointsLib.Shapes;
using UserInterfaceLibrary._3DViewer.UIBehaviours;
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer
{
    public interface IViewModel
    {
        double BoundingRadius { get; }
    }

    public interface I3DViewerViewModel : IViewModel
    {
        IEnumerable<IViewLayer> Layers { get; }
    }

    /// <summary>
    /// A view model whose view can be turned and re-centred, and whose points can be picked by a click.
    /// </summary>
    public interface ITranslatableViewModel : IViewModel
    {
        void SetViewCentreFrom2D(I2DCoordinate point);

        void SelectionPoint(I2DCoordinate point, bool maintainCurrentSelection);

        void ReportPosition(I2DCoordinate point);
    }

    /// <summary>
    /// A view model whose points can be selected by shapes drawn on the screen.
    /// </summary>
    public interface I3DSelectableViewModel : IViewModel
    {
        I3DCoordinate Transformation2DTo3D(I2DCoordinate point2d);

        void SelectionPoint(I3DCoordinate point, bool maintainCurrentSelection);

        void SelectPointsFrom2D(I2DCoordinate topLeft, I2DCoordinate topRight, I2DCoordinate bottomLeft, I2DCoordinate bottomRight);

        void SelectOrthographicPointsFrom2DPoint(I2DCoordinate point);

        void DisplayOrthographicPolygonalSelection(IEnumerable<I3DCoordinate> vertices);

        PolygonalSelector CreatePolygonalSelector();

        void FinalisePolygonalSelection(PolygonalSelector poly, bool reportPointsOnly = false);
    }

    /// <summary>
    /// A view model whose extruded boundary polygons can be edited by mouse.
    /// </summary>
    public interface IExtrudedPolygonViewModel : IViewModel
    {
        bool SelectVertexFromExtrudedPolygonLayers(I2DCoordinate screenPositionSelection);

        void MoveSelectedVertexTo(I2DCoordinate screenPosition);

        void ClearVertexSelection();

        void SelectAndDeleteVertexFromExtrudedPolygonLayers(I2DCoordinate screenPositionSelection);

        void InsertVertexIntoExtrudedPolygonLayer(I2DCoordinate screenPositionSelection);
    }

    public interface IContextMenuViewModel : IViewModel
    {
        bool IsContextMenuVisible { get; set; }
    }

    /// <summary>
    /// The view model of the 3-D point viewer.
    /// </summary>
    public interface IPoint3DViewModel : I3DViewerViewModel, ITranslatableViewModel, I3DSelectableViewModel, IExtrudedPolygonViewModel, IContextMenuViewModel, IDisposable
    {
        Vector3d CentralCoordinate { get; }

        long TotalPointCount { get; }

        I3DExtent VisibleExtent { get; }

        float PointSize { get; set; }

        float SelectedPointSize { get; }

        bool ForceDownsample { get; }

        I3DPointSet<IColourable3DPoint> CurrentBoundaryPoints { get; }

        Color CurrentBoundaryColour { get; }

        float BoundingBoxMaxZ { get; }

        float BoundingBoxMinZ { get; }

        IEnumerable<IViewLayer> Boundaries { get; }

        IEnumerable<IViewLayer> Floors { get; }

        IViewerUIBehaviour UIBehaviour { get; }

        void RectangularSelectionModeOn(bool fixView = false);

        void RestoreDefaultSelectionMethod(bool fixView = false);

        void ReleaseView();
    }

    public delegate void ViewLayerChangedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// A layer of the viewer (points, a boundary, a plane...): drawn, picked from, hidden.
    /// </summary>
    public interface IViewLayer : IDisposable
    {
        string LayerName { get; }

        bool IsVisible { get; set; }

        long PointCount { get; }

        bool HasDefinedCentre { get; }

        I3DCoordinate CentralCoordinate { get; }

        I3DExtent Extent { get; }

        /// <summary>
        /// The size the layer is drawn at.
        /// </summary>
        double Boldness { get; set; }

        event ViewLayerChangedEventHandler ViewLayerChanged;

        /// <summary>
        /// Paints every <paramref name="skipFactor"/>-th point.
        /// </summary>
        void Paint(IGraphics m_graphics, int skipFactor);

        /// <summary>
        /// Paints the layer extruded between two heights.
        /// </summary>
        void Paint(IGraphics m_graphics, float maxHeight, float minHeight);

        /// <summary>
        /// Paints the layer over the box between two corners.
        /// </summary>
        void Paint(IGraphics m_graphics, I2DCoordinate minBoundingBoxCoord, I2DCoordinate maxBoundingBoxCoord);

        void UpdatePointSize(int screenWidth, float pointSize);

        void UpdatePointSize(int screenWidth, float pointSize, float highlightSize);

        void SetColourisation(bool isColourised, Color defaultColor, float minZ = float.NaN, float maxZ = float.NaN);

        void UpdateSelectionFromPlanarBounds(PlanarSelector theSelection);

        bool TryUpdateSelectionUsingSpecificPoint(I3DCoordinate point, bool maintainCurrentSelection, out List<I3DCoordinate> selectedPoints);

        List<I3DCoordinate> UpdateSelectionFromPoint(Vector3d a, Vector3d n, bool maintainCurrentSelection);

        void ClearSelectedPoints();

        List<I3DCoordinate> UpdateSelectionFromPolygonalSelectorWithReturn(PolygonalSelector poly);

        void UpdateSelectionFromPolygonalSelector(PolygonalSelector poly);

        List<I3DCoordinate> GetSelectionFromPolygonSelector(PolygonalSelector poly);

        void SingleSelectionFromXY(I2DCoordinate point);

        Vector3d GetLineIntersectionPoint(Vector3d a, Vector3d n);
    }

    /// <summary>
    /// A layer of points of type <typeparamref name="T"/>.
    /// </summary>
    public interface IViewLayer<T> : IViewLayer
    {
    }

    /// <summary>
    /// What a layer does when its points change (the visitor <see cref="ILayerUpdateBehaviourVisitor"/> picks the action).
    /// </summary>
    public interface ILayerUpdateBehaviour
    {
        void Accept(ILayerUpdateBehaviourVisitor visitor);
    }

    public interface ILayerUpdateBehaviourVisitor
    {
        void Visit(NoRefreshOnUpdate behaviour);

        void Visit(RetainSelectionOnUpdate behaviour);

        void Visit(ClearSelectionOnUpdate behaviour);
    }

    /// <summary>
    /// The points a layer shows and the user's selection of them; raises PropertyChanged for "PointSource" and
    /// "SelectedPoints".
    /// </summary>
    public interface I3DViewerPointProvider<T> : INotifyPropertyChanged where T : IColourable3DPoint
    {
        I3DPointSet<T> PointSource { get; }

        I3DPointSet<T> SelectedPoints { get; set; }

        PlanarSelector PlaneSelector { get; set; }

        PolygonalSelector PolygonSelector { get; set; }

        void ClearSelection();
    }

    /// <summary>
    /// A point provider whose points can be replaced.
    /// </summary>
    public interface I3DViewerSettablePointProvider<T> : I3DViewerPointProvider<T> where T : IColourable3DPoint
    {
        new I3DPointSet<T> PointSource { get; set; }
    }

    /// <summary>
    /// A boundary polygon drawn extruded between two heights, whose vertices can be edited.
    /// </summary>
    public interface IExtrudedPolygonLayer : IViewLayer
    {
        bool IsHighlighted { get; set; }

        bool HasSelectedVertex { get; }

        void ClearSelection();

        void SelectVertex(I3DCoordinate selectionCoordinate);

        double DistanceToClosestVertex(I3DCoordinate coordinate);

        (I2DLine line, double distanceTo) DistanceToClosestLine(I2DCoordinate coordinate);

        void InsertVertexOnLine(I2DLine lineToInsertVertex, I2DCoordinate coordinate);
    }

    public interface IExtrudedPolygonLayer<out T> : IExtrudedPolygonLayer
    {
        T SelectedVertex { get; }

        void MoveSelectedVertexTo(I3DCoordinate coordinate);

        void DeleteSelectedVertex();
    }

    public interface I2DExtent
    {
        float MinX { get; }

        float MaxX { get; }

        float MinY { get; }

        float MaxY { get; }
    }

    /// <summary>
    /// A box: its bounds, centre and diagonal (<see cref="Radius"/>).
    /// </summary>
    public interface I3DExtent
    {
        float MinX { get; }

        float MaxX { get; }

        float MinY { get; }

        float MaxY { get; }

        float MinZ { get; }

        float MaxZ { get; }

        Vector3d Centre { get; }

        double Radius { get; }
    }
}
