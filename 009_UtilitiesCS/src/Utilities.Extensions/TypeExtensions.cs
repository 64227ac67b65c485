using System;

namespace Utilities.Extensions
{
    public static class TypeExtensions
    {
        /// <summary>
        /// The default value of a type: null for reference and nullable types, zero for value types.
        /// </summary>
        public static object GetDefault(this Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
