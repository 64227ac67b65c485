/*
 * Public entry points for building viewer layers: point layers, extruded polygon layers, a
 * polyline layer and a plane layer. Overloads that take a point set wrap it in a generic point
 * provider, or, when an action is given, in a provider that also carries that selection action.
 * Overloads that take a provider pass it straight to the layer, together with an update behaviour
 * when one is supplied. Each call creates a new layer.
 */
using PointsLib ;
using UserInterfaceLibrary._3DViewer.Layers;
using PointsLib.Rendering;

namespace UserInterfaceLibrary._3DViewer
{
  public static class ViewLayerFactory
  {
    /// <summary>
    /// This is the only overload that returns the typed IViewLayer&lt;T&gt;; the others return the
    /// non-generic IViewLayer.
    /// </summary>
    public static IViewLayer<T> CreateViewLayerForPoints<T>(string layer_name ,
                                                            I3DViewerPointProvider<T> point_provider)
      where T : IColourable3DPoint
    {
      return new Point3DViewerLayer<T> ( layer_name , point_provider );
    }

    /// <summary>
    /// layer_update_behaviour is passed to the layer constructor together with the provider.
    /// </summary>
    public static IViewLayer CreateViewLayerForPoints<T>(string layer_name ,
                                                         I3DViewerPointProvider<T> point_provider ,
                                                         ILayerUpdateBehaviour layer_update_behaviour)
      where T : IColourable3DPoint
    {
      return new Point3DViewerLayer<T>( layer_name , point_provider, layer_update_behaviour);
    }

    public static IViewLayer CreateViewLayerForPoints<T>(string layer_name , I3DPointSet<T> points) where T : IColourable3DPoint
    {
      return new Point3DViewerLayer<T>( layer_name , new GenericPointProvider<T>(points) );
    }

    /// <summary>
    /// selection_action travels with the points inside the provider and is typed to receive a point
    /// set.
    /// </summary>
    public static IViewLayer CreateViewLayerForPoints<T>(string layer_name ,
                                                         I3DPointSet<T> points ,
                                                         System.Action<I3DPointSet<T> > selection_action) where T : IColourable3DPoint
    {
      return new Point3DViewerLayer<T>(layer_name, new GenericPointProviderWithSelectionAction<T>(points , selection_action));
    }

    public static IViewLayer CreateViewLayerForExtrudedPolygon<T>(string layer_name ,
                                                                  I3DViewerPointProvider<T> point_provider)
      where T : IColourable3DPoint
    {
      return new ExtrudedPolygon3DViewerLayer<T>(layer_name, point_provider);
    }

    public static IViewLayer CreateViewLayerForExtrudedPolygon<T>(string layer_name ,
                                                                  I3DViewerPointProvider<T> point_provider,
                                                                  ILayerUpdateBehaviour layer_update_behaviour)
      where T : IColourable3DPoint
    {
      return new ExtrudedPolygon3DViewerLayer<T>(layer_name, point_provider, layer_update_behaviour);
    }
    
    public static IViewLayer CreateViewLayerForExtrudedPolygon<T>(string layer_name , I3DPointSet<T> points) where T : IColourable3DPoint
    {
      return new ExtrudedPolygon3DViewerLayer<T>( layer_name ,
                                                  new GenericPointProvider<T>(points));
    }

    public static IViewLayer CreateViewLayerForExtrudedPolygon<T>(string layer_name ,
                                                                 I3DPointSet<T> points ,
                                                                 System.Action<I3DPointSet<T>> selection_action) where T : IColourable3DPoint
    {
      return new ExtrudedPolygon3DViewerLayer<T>( layer_name ,
                                                  new GenericPointProviderWithSelectionAction<T>(points , selection_action));
    }

    public static IViewLayer CreateViewLayerForPolyLine<T>(string layerName, I3DPointSet<T> pointProvider) where T : IColourable3DPoint
    {
      // Unlike the other methods, this layer constructor takes the provider first and the name
      // second.
      return new ExtrudedPolyLine3DLayer<T>(new GenericPointProvider<T>(pointProvider), layerName);
    }

    public static IViewLayer CreateViewLayerForPlane<T>( string layer_name , T point1, T point2, T point3, float zOffset)
      where T : IColourable3DPoint
    {
      // The three points and zOffset are passed unchanged to the layer.
      return new Plane3DViewerLayer<T>(layer_name, point1, point2, point3, zOffset);
    }
  }
}
