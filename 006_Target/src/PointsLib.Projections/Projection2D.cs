using System.Collections.Generic;

namespace PointsLib.Projections
{
    /// <summary>
    /// Points laid out in two dimensions: each projected point is the key of the point it was projected from.
    /// </summary>
    public class Projection2D<TKey, TValue> where TKey : I2DCoordinate
    {
        public Projection2D(IDictionary<TKey, TValue> twoDProjection)
        {
            TwoDProjection = twoDProjection;
        }

        public IDictionary<TKey, TValue> TwoDProjection { get; }
    }
}
