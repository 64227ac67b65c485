using System.Collections.Generic;
using PointsLib.Monitoring;

namespace PointsLib
{
    public static class PointSet3DFactory
    {
        /// <summary>
        /// The displaced points as a set looked up by their reference points.
        /// </summary>
        public static IDisplacedPointSet<T> CreatedDisplacedPointSet<T>(IEnumerable<T> points) where T : IDisplacedPoint
        {
            return DisplacedPointSet3D.ofSeq(points);
        }
    }
}
