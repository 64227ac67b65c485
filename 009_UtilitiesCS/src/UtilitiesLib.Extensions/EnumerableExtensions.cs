using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UtilitiesLib.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// A new observable collection holding the items, for a view to bind to.
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }
    }
}
