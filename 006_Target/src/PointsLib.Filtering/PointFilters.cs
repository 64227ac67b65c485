using System.Collections.Generic;

namespace PointsLib.Filtering
{
    /// <summary>
    /// Which points a threshold filter keeps: those above the value, those below it, or those within the value's
    /// number of standard deviations of the mean.
    /// </summary>
    public enum FilterSelection { Above, Below, StandardDeviation }

    /// <summary>
    /// Which return of its laser pulse a point is.
    /// </summary>
    public enum LaserEcho { SINGLE_RETURN, FIRST_RETURN_OF_MULTIPLE, INTERIOR_RETURN_OF_MULTIPLE, LAST_OF_MULTIPLE }

    public interface IPointFilter
    {
        string FilterName { get; }

        /// <summary>
        /// What the filter keeps, in a few words.
        /// </summary>
        string FilterState { get; }
    }

    /// <summary>
    /// A filter of points: <see cref="Filter"/> gives the points it keeps, in their order.
    /// </summary>
    public interface IPointFilter<T> : IPointFilter where T : I3DCoordinate
    {
        I3DPointSet<T> Filter(IEnumerable<T> points);
    }

    /// <summary>
    /// Something that filters its points with a chain of filters, applied in order.
    /// </summary>
    public interface IFilterProvider<T> where T : I3DCoordinate
    {
        IReadOnlyList<IPointFilter<T>> PointFilters { get; set; }
    }
}
