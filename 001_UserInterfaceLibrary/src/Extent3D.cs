/*
 * Computes and holds axis-aligned 3D bounding boxes for the viewer, as a float minimum and maximum
 * per axis. A box can come from a view model's visible layers, from the bounds a point set already
 * stores, or from a scan of a sequence of points. Instances are built only through the static From
 * methods or the two shared instances, and their bounds are set privately while they are created.
 * The centre and radius are worked out on first read and then cached, and they cannot go stale
 * because the bounds never change afterwards. Empty or null input gives Zero, except in the
 * view-model case, which falls back to a fixed default box.
 */
using MathsLib;
using PointsLib;
using System ;
using System.Collections.Generic;
using System.Linq;

namespace UserInterfaceLibrary._3DViewer
{
  internal class Extent3D : I3DExtent ,
                            I2DExtent
  {
    /// <summary>
    /// Every bound is the float default of 0, so Centre is the origin and Radius is 0.
    /// </summary>
    public static readonly I3DExtent Zero = new Extent3D();

    internal static I3DExtent From( I3DViewerViewModel model)
    {
      // Only the extents of visible layers are collected; a null model makes the whole chain yield
      // null.
      var lMax = model?
                  .Layers
                  .Where( x=> x.IsVisible)
                  .Select(x => x.Extent)
                  .ToList();

      // The result is the union of the collected boxes: the largest maximum and the smallest
      // minimum on each axis.
      return lMax == null || !lMax.Any() ? DefaultVisible : new Extent3D
      {
        MaxX = lMax.Max( x=> x.MaxX),
        MaxY = lMax.Max( x=> x.MaxY),
        MaxZ = lMax.Max( x=> x.MaxZ),
        MinX = lMax.Min( x=> x.MinX),
        MinY = lMax.Min( x=> x.MinY),
        MinZ = lMax.Min( x=> x.MinZ)
      };
    }
    
    internal static I3DExtent From<T>(I3DPointSet<T> model) where T : I3DCoordinate
    {
      if (model == null || !model.Any())
      {
        return Zero;
      }

      // Takes the bounds the point set already stores instead of scanning its points, narrowing
      // each one to float.
      var ext = new Extent3D
      {
        MaxX = (float) model.MaxX,
        MaxY = (float) model.MaxY,
        MaxZ = (float) model.MaxZ,
        MinX = (float) model.MinX,
        MinY = (float) model.MinY,
        MinZ = (float) model.MinZ
      };
      return ext;
    }

    internal static I3DExtent From(IEnumerable<PointDataContainer> model)
    {
      if( model == null || !model.Any())
      {
        return Zero;
      }

      var ext = new Extent3D();
      // Seeding the maxima with negative infinity and the minima with positive infinity lets the
      // first point set every bound; the emptiness check above keeps the infinities out of the
      // result.
      ext.MaxX = ext.MaxY = ext.MaxZ = float.NegativeInfinity;
      ext.MinX = ext.MinY = ext.MinZ = float.PositiveInfinity;

      model.Iterate(p =>
                    {
                      ext.MaxX = Math.Max( ext.MaxX, p.X);
                      ext.MaxY = Math.Max( ext.MaxY, p.Y);
                      ext.MaxZ = Math.Max( ext.MaxZ, p.Z);
                      ext.MinX = Math.Min( ext.MinX, p.X);
                      ext.MinY = Math.Min( ext.MinY, p.Y);
                      ext.MinZ = Math.Min( ext.MinZ, p.Z);
                    });
      return ext;
    }

    internal static I3DExtent From<T>(IEnumerable<T> model) where T : I3DCoordinate
    {
      if (model == null || !model.Any())
      {
        return Zero;
      }

      var ext = new Extent3D();
      ext.MaxX = ext.MaxY = ext.MaxZ = float.NegativeInfinity;
      ext.MinX = ext.MinY = ext.MinZ = float.PositiveInfinity;

      model.Iterate(p =>
                    {
                      ext.MaxX = Math.Max( ext.MaxX, (float)p.X);
                      ext.MaxY = Math.Max( ext.MaxY, (float)p.Y);
                      ext.MaxZ = Math.Max( ext.MaxZ, (float)p.Z);
                      ext.MinX = Math.Min( ext.MinX, (float)p.X);
                      ext.MinY = Math.Min( ext.MinY, (float)p.Y);
                      ext.MinZ = Math.Min( ext.MinZ, (float)p.Z);
                    });
      return ext;
    }

    private Extent3D()
    {
    }

    public float MaxX { get; private set; }

    public float MaxY { get; private set; }

    public float MaxZ { get; private set; }

    public float MinX { get; private set; }

    public float MinY { get; private set; }

    public float MinZ { get; private set; }

    /// <summary>
    /// Once computed, the centre is cached in m_centre; for DefaultVisible it is (0, 0, 12.5).
    /// </summary>
    public Vector3d Centre => m_centre ?? CalculateCentre();

    /// <summary>
    /// Radius is the full length of the box diagonal, not half of it: for DefaultVisible the spans
    /// are 100, 100 and 25, giving sqrt(10000 + 10000 + 625), about 143.6.
    /// </summary>
    public double Radius => m_radius ?? CalculateRadius();

    /// <summary>
    /// Returned by From for a view model when the model is null or no layer is visible.
    /// </summary>
    private readonly static I3DExtent DefaultVisible = new Extent3D { MinX = -50,
                                                                    MinY = -50,
                                                                    MinZ = 0, 
                                                                    MaxX = 50, 
                                                                    MaxY = 50, 
                                                                    MaxZ = 25 };
    
    private double CalculateRadius()
    {
      m_radius = Math.Sqrt((MaxX - MinX) * (MaxX - MinX) +
                          (MaxY - MinY) * (MaxY - MinY) +
                          (MaxZ - MinZ) * (MaxZ - MinZ));
      
      return m_radius.Value;
    }

    private Vector3d CalculateCentre()
    {
      m_centre = new Vector3d ( (MinX + MaxX) / 2,
                                (MinY + MaxY) / 2,
                                (MinZ + MaxZ) / 2);
      return m_centre;
    }
    
    private Vector3d m_centre;
    private double? m_radius;
  }
}
