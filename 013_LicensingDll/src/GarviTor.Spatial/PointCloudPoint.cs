namespace GarviTor.Spatial
{
    /// <summary>
    /// A point of a point cloud handed to a licensed processor.
    /// Nothing in the tree reads a member of it, so it holds none yet.
    /// </summary>
    public class PointCloudPoint
    {
    }
}
