using System.Reflection;

namespace UtilitiesLib.Logs
{
    public static class ApplicationInformation
    {
        /// <summary>
        /// The title of the running program (its [AssemblyTitle], or its name).
        /// </summary>
        public static string GetExecutingAssemblyTitle()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            var title = assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;
            return string.IsNullOrEmpty(title) ? assembly.GetName().Name : title;
        }

        /// <summary>
        /// The version of the running program.
        /// </summary>
        internal static string GetExecutingAssemblyVersion()
        {
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            return assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? assembly.GetName().Version?.ToString();
        }
    }
}
