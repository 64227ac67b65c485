using MathsLib;

namespace PointsLib
{
    /// <summary>
    /// Distances between coordinates (the F# CoordinateExtensions module).
    /// </summary>
    public static class CoordinateExtensionsFSharp
    {
        /// <summary>
        /// The vector from <paramref name="from"/> to <paramref name="to"/>.
        /// </summary>
        public static Vector3d DisplacementToPoint(I3DCoordinate from, I3DCoordinate to)
        {
            return new Vector3d(to.X - from.X, to.Y - from.Y, to.Z - from.Z);
        }

        public static double SqDistanceToPoint(I3DCoordinate from, I3DCoordinate to)
        {
            return DisplacementToPoint(from, to).SqMagnitude;
        }

        public static double DistanceToPoint(I3DCoordinate from, I3DCoordinate to)
        {
            return DisplacementToPoint(from, to).Magnitude;
        }
    }
}
