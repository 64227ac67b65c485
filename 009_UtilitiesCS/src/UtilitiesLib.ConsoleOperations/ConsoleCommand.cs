using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace UtilitiesLib.ConsoleOperations
{
    public class ConsoleCommand : IConsoleCommand
    {
        private Process m_Process;

        public Task<ConsoleCommandResult> Run(string path, string[] arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(path) { UseShellExecute = false };
            foreach (string argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }

            try
            {
                m_Process = Process.Start(startInfo);
            }
            catch (Exception ex) when (ex is Win32Exception || ex is InvalidOperationException)
            {
                return null;
            }

            if (m_Process == null)
                return null;

            Process process = m_Process;
            return Task.Run(() =>
            {
                process.WaitForExit();
                return new ConsoleCommandResult(process.ExitCode);
            });
        }

        public void BringProcessToFront()
        {
            if (IsProcessRunning())
                SetForegroundWindow(m_Process.MainWindowHandle);
        }

        public bool IsProcessRunning()
        {
            return m_Process != null && !m_Process.HasExited;
        }

        public void Close()
        {
            if (IsProcessRunning() && !m_Process.CloseMainWindow())
                m_Process.Kill();
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr windowHandle);
    }
}
