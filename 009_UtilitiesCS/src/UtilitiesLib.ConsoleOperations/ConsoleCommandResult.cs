namespace UtilitiesLib.ConsoleOperations
{
    /// <summary>
    /// How an external program ended.
    /// </summary>
    public class ConsoleCommandResult
    {
        public ConsoleCommandResult(int exitCode)
        {
            ExitCode = exitCode;
        }

        public int ExitCode { get; }
    }
}
