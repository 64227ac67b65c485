using System.Collections.Generic;

namespace PointsLib
{
    /// <summary>
    /// Point-set functions of the F# PointSet3D module.
    /// </summary>
    public static class PointSet3D
    {
        public static I3DPointSet<T> ofSeq<T>(IEnumerable<T> points) where T : I3DCoordinate
        {
            return new PointSet3D<T>(points);
        }
    }
}
