using System;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// Marks a view-model member whose changes belong in the application log, under the given log source.
    /// </summary>
    public class LoggablePropertyAttribute : Attribute
    {
        public LoggablePropertyAttribute(string logSource)
        {
            LogSource = logSource;
        }

        public string LogSource { get; }
    }
}
