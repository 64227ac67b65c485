using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Utilities.Extensions
{
    public static class AssemblyExtensions
    {
        /// <summary>
        /// The types of an assembly that can be loaded: types whose base classes cannot be loaded here
        /// (e.g. WPF windows where WPF does not run) are left out instead of failing the whole call.
        /// </summary>
        public static IEnumerable<Type> GetLoadableTypes(this Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(x => x != null);
            }
        }
    }
}
