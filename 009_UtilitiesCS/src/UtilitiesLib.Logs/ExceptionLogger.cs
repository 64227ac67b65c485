using System;
using System.Diagnostics;

namespace UtilitiesLib.Logs
{
    /// <summary>
    /// Writes caught exceptions to the application log, and reports them on request.
    /// </summary>
    public static class ExceptionLogger
    {
        private const string s_LogSource = "ExceptionLogger";

        /// <summary>
        /// Logs the exception; if <paramref name="report"/> is true it is also reported (written to the trace listeners).
        /// </summary>
        /// <returns>The message logged (empty for no exception).</returns>
        public static string ReportAndLogException(this Exception exception, bool report = true)
        {
            if (exception == null)
                return string.Empty;

            Logger.Log(exception.Message, s_LogSource, ApplicationLogType.Exception, exception);

            if (report)
                Trace.TraceError(exception.ToString());

            return exception.Message;
        }
    }
}
