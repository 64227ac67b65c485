using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using PointsLib;
using PointsLib.Filtering;
using Utilities.Extensions;

namespace UserInterfaceLibrary.Filtering
{
    /// <summary>
    /// Finds the filter controls: the controls of this library marked with a filter name (FILTER_BY_RANGE...). A
    /// control's filter is made by FilteringFactory's method named after it (CreateFilterByRange...), whose type
    /// constraint says which points it filters.
    /// </summary>
    public static class FilteringControlFactory
    {
        /// <summary>
        /// The names of the filters that can filter points of type <typeparamref name="T"/>.
        /// </summary>
        public static IEnumerable<string> GetFilterNamesSupportingCoordinate<T>() where T : I3DCoordinate
        {
            return Controls().Keys.Where(name => Filters(name, typeof(T))).OrderBy(name => name).ToList();
        }

        /// <summary>
        /// A new control of the filter named.
        /// </summary>
        public static UserControl CreateFilterControlFromName(string name)
        {
            return Controls().TryGetValue(name ?? string.Empty, out Type control)
                ? (UserControl)Activator.CreateInstance(control)
                : throw new ArgumentException($"There is no filter control named {name}.", nameof(name));
        }

        private static Dictionary<string, Type> Controls()
        {
            return typeof(FilteringControlFactory).Assembly.GetLoadableTypes()
                .Where(type => type.Namespace != null && type.Namespace.StartsWith(typeof(FilteringControlFactory).Namespace, StringComparison.Ordinal))
                .Select(type => (type, attribute: type.GetCustomAttribute<FilteringMethodologyControlAttribute>()))
                .Where(x => x.attribute != null)
                .ToDictionary(x => x.attribute.FilterName, x => x.type);
        }

        private static bool Filters(string filterName, Type pointType)
        {
            string method = "Create" + string.Concat(filterName.Split('_').Select(word => CultureInfo.InvariantCulture.TextInfo.ToTitleCase(word.ToLowerInvariant())));
            MethodInfo create = typeof(FilteringFactory).GetMethods().FirstOrDefault(m => m.Name == method && m.IsGenericMethodDefinition);
            return create != null && create.GetGenericArguments()[0].GetGenericParameterConstraints().All(constraint => constraint.IsAssignableFrom(pointType));
        }
    }
}
