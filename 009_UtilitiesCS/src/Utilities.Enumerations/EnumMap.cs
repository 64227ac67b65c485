using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Utilities.Extensions;

namespace Utilities.Enumerations
{
    /// <summary>
    /// Maps names an enumeration no longer has (old names kept in saved settings) to its current members.
    /// A derived class fills <see cref="Map"/> in its static constructor.
    /// </summary>
    /// <typeparam name="T">The enumeration.</typeparam>
    public abstract class EnumMap<T> where T : struct, Enum
    {
        protected static Dictionary<string, T> Map { get; set; }

        /// <summary>
        /// Gets the member for a name: a current member name, or an old name held by a map of <typeparamref name="T"/>.
        /// </summary>
        public static bool TryGetValue(string name, out T value)
        {
            if (Enum.TryParse(name, false, out value) && Enum.IsDefined(typeof(T), value))
            {
                return true;
            }

            if (Map == null)
            {
                // A map is filled by its own class constructor, which nothing else runs.
                foreach (var mapType in typeof(T).Assembly.GetLoadableTypes().Where(tp => tp.IsSubclassOf(typeof(EnumMap<T>))))
                {
                    RuntimeHelpers.RunClassConstructor(mapType.TypeHandle);
                }
            }

            value = default(T);
            return name != null && Map != null && Map.TryGetValue(name, out value);
        }
    }
}
