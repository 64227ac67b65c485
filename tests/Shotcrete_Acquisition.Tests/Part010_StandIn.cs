using System.Diagnostics;

namespace Shotcrete_Acquisition.Tests.Part010
{
    /// <summary>Starts the SICK scanner stand-in (stubs/SickScanner) and reads the port or pty it opened.</summary>
    internal sealed class SickStandIn : IDisposable
    {
        readonly Process process;

        public string Endpoint { get; }

        public SickStandIn(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "SickScanner.dll"));
            foreach (var a in args) start.ArgumentList.Add(a);
            process = Process.Start(start);
            var line = process.StandardOutput.ReadLine() ?? throw new InvalidOperationException("stand-in did not start");
            Endpoint = line.Substring(line.IndexOf(' ') + 1);
        }

        public void Dispose()
        {
            process.StandardInput.Close();
            if (!process.WaitForExit(5000)) process.Kill();
            process.Dispose();
        }
    }
}
