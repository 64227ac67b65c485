using System.Threading.Tasks;

namespace UtilitiesLib.ConsoleOperations
{
    /// <summary>
    /// Runs an external program and keeps hold of its process.
    /// </summary>
    public interface IConsoleCommand
    {
        /// <summary>
        /// Starts the program; the task ends when the program exits.
        /// </summary>
        /// <returns>The running command, or null when the program could not be started.</returns>
        Task<ConsoleCommandResult> Run(string path, string[] arguments);

        void BringProcessToFront();

        bool IsProcessRunning();

        void Close();
    }
}
