/*
 * Value type holding one point's position, which is fixed at construction, and its colour as four
 * floats that can be changed later. The shorter constructors chain down to the full one, giving
 * black with alpha 255 when no colour is passed.
 */
using UserInterfaceLibrary.Graphics;

namespace UserInterfaceLibrary._3DViewer
{
  public struct PointDataContainer : IPointData
  {
    public PointDataContainer(float x, float y, float z) : this(x, y, z, 0, 0, 0)
    {
    }
    
    public PointDataContainer(float x, float y, float z, float r, float g, float b) : this(x, y, z, r, g, b, 255)
    {
    }

    public PointDataContainer(float x, float y, float z, float r, float g, float b, float a)
    {
      _x = x;
      _y = y;
      _z = z;
      _r = r;
      _g = g;
      _b = b;
      _a = a;
    }

    public float X => _x;
    public float Y => _y;
    public float Z => _z;

    /// <summary>
    /// Because this is a struct, setting a colour on a copy, such as one read from a collection,
    /// leaves the stored value unchanged.
    /// </summary>
    public float Red
    {
      set => _r = value;
      get => _r;
    }

    public float Green
    {
      set => _g = value;
      get => _g;
    }

    public float Blue
    {
      set => _b = value;
      get => _b;
    }

    public float Alpha
    {
      get => _a;
      set => _a = value;
    }

    private readonly float _x;
    private readonly float _y;
    private readonly float _z;
    private float _r;
    private float _g;
    private float _b;
    private float _a;
  }
}
