/*
 * Declares a view model that says whether it can build a point filter, and builds one.
 */
using PointsLib;
using PointsLib.Filtering;

namespace UserInterfaceLibrary.Filtering
{
    public interface IFilterViewModel
    {
        bool CanCreate { get; }
        IPointFilter<T> CreateFilter<T>() where T : I3DCoordinate;
    }
}
