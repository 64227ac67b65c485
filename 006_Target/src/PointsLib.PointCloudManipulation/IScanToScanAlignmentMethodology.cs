namespace PointsLib.PointCloudManipulation
{
    /// <summary>
    /// A way of aligning one scan onto another.
    /// </summary>
    public interface IScanToScanAlignmentMethodology<T> where T : IDeepCloneable3DCoordinate<T>
    {
        /// <summary>
        /// The points of <paramref name="data"/>, as they are, with the transformation matrix that moves them onto
        /// <paramref name="model"/>.
        /// </summary>
        I3DCalibratedPointSet<T> AlignPointsWithReference(I3DPointSet<T> model, I3DPointSet<T> data);

        string SerialiseToString();

        /// <summary>
        /// The methodology's name in the user's language.
        /// </summary>
        string DescriptionString { get; }
    }
}
