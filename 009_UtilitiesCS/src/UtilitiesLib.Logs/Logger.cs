using System;
using System.IO;

namespace UtilitiesLib.Logs
{
    /// <summary>
    /// Writes the application log: one line per entry, in a file per day.
    /// </summary>
    public static class Logger
    {
        private static readonly object s_Lock = new object();

        private static readonly string s_LogDirectory = Path.Combine(AppContext.BaseDirectory, "Logs");

        /// <summary>
        /// Logs the title and version of the running program.
        /// </summary>
        public static void LogApplicationVersion(string source)
        {
            Log($"{ApplicationInformation.GetExecutingAssemblyTitle()} version {ApplicationInformation.GetExecutingAssemblyVersion()}", source, ApplicationLogType.Info);
        }

        public static void Log(string message, string source, ApplicationLogType logType = ApplicationLogType.Info, Exception exception = null)
        {
            DateTime now = DateTime.Now;
            string line = $"{now:yyyy-MM-dd HH:mm:ss.fff}\t{logType}\t{source}\t{message}";
            if (exception != null)
            {
                line += Environment.NewLine + exception;
            }

            lock (s_Lock)
            {
                try
                {
                    Directory.CreateDirectory(s_LogDirectory);
                    File.AppendAllText(Path.Combine(s_LogDirectory, $"{now:yyyy-MM-dd}.log"), line + Environment.NewLine);
                }
                catch (IOException)
                {
                    // A log that cannot be written must not stop the program.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }
    }
}
