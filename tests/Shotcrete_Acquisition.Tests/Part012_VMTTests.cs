using System.Globalization;
using PointsLib;
using PointsLib.Extensions;
using PointsLib.FileTypes;
using Shotcrete_Acquisition.Services;
using Shotcrete_Acquisition.Tests.Part004;
using Xunit;
using static Shotcrete_Acquisition.Tests.Part004.Part004Setup;

namespace Shotcrete_Acquisition.Tests.Part012
{
    /// <summary>
    /// Align VMT: the tunnel-guidance software drops a one-line transfer file (position ID, machine ID, date, time) in the input
    /// folder; the scanner screen's VMTFolderListener reads it, and after each scan (ScannerControlViewModel.VMTAlignScanChecks)
    /// the project archives it and the scan is written as CSV to the output folder (WriteVMTAlignScan, taken here as it writes).
    /// </summary>
    [Collection(Part004Setup.Collection)]
    public class VMTTests
    {
        private static void Drop(string folder, string name, string line, DateTime? written = null)
        {
            string file = Path.Combine(NewFolder(), name);
            File.WriteAllText(file, line);
            File.SetLastWriteTimeUtc(file, written ?? DateTime.UtcNow);
            File.Move(file, Path.Combine(folder, name));
        }

        [Fact]
        public void ATransferFileDroppedInTheInputFolderIsReadArchivedUnderItsNameAndTheScanWrittenAsCSV()
        {
            var project = NewProject("VMT");
            string input = NewFolder(), output = NewFolder();
            var culture = CultureInfo.CurrentCulture;
            VMTFolderListener listener = null;
            try
            {
                // files left in the folder before the scanner screen opened: all read (oldest first), the faulty one deleted, the newest kept;
                // the date read day first whatever the machine's culture
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Drop(input, "old.txt", "6,TBM-2,24/12/2023,08:00", DateTime.UtcNow.AddMinutes(-10));
                Drop(input, "faulty.txt", "6,TBM-2,24/12/2023", DateTime.UtcNow.AddMinutes(-5));
                Drop(input, "new.txt", "7,TBM-2,25/12/2023,06:15:30", DateTime.UtcNow.AddMinutes(-1));
                listener = new VMTFolderListener(input);
                Assert.True(listener.Start());
                CultureInfo.CurrentCulture = culture;
                Assert.Equal(new[] { "new.txt", "old.txt" }, Directory.GetFiles(input).Select(Path.GetFileName).OrderBy(x => x));
                Assert.True(listener.GetVMTTransferFile(out var file));
                Assert.Equal((7, "TBM-2", new DateTime(2023, 12, 25, 6, 15, 30, DateTimeKind.Utc)), (file.PositionID, file.MachineID, file.TimeStamp.ToUniversalTime()));

                // a new position dropped while the screen is open
                int found = 0;
                listener.OnNewVMTTransferFileFound += (sender, args) => Interlocked.Increment(ref found);
                Drop(input, "position.txt", "12,TBM-2,26/12/2023,14:30:15");
                WaitFor(() => found > 0 && listener.GetVMTTransferFile(out file) && file.PositionID == 12, "the new position announced");

                // a faulty file dropped is deleted, and the position kept
                Drop(input, "faulty.txt", "12;TBM-2;26/12/2023;14:30:15");
                WaitFor(() => !File.Exists(Path.Combine(input, "faulty.txt")), "the faulty file deleted");
                Assert.True(listener.GetVMTTransferFile(out file) && file.PositionID == 12);

                // (the listener also watches last-access times: where a read sets them at once, as here, it reads its file again and
                // again; stopped, so that the buffered file holds still)
                listener.Stop();
                int last = -1;
                WaitFor(() => { int now = Volatile.Read(ref found); bool still = now == last; last = now; Thread.Sleep(100); return still; }, "the listener stopped");

                // two scans at this position: archived once under its time, position and machine, and still archived for the second
                Assert.True(listener.GetVMTTransferFile(out file));
                Assert.True(project.ArchiveVMTTransferFile(file));
                Assert.True(listener.GetVMTTransferFile(out var second));
                Assert.True(project.ArchiveVMTTransferFile(second));
                Assert.Equal("2023-12-26_14-30-15Z_12_TBM-2.txt", Path.GetFileName(Assert.Single(Directory.GetFiles(project.VMTPositionInformationDirectory.FullName))));
                Assert.False(File.Exists(Path.Combine(input, "position.txt")));

                // the scan, written to the output folder under the position's name as WriteVMTAlignScan writes it
                var scan = new[] { new SR50Point(1, 2, 3, 100, 1, 0), new SR50Point(1.5, 2, 3.25, 90, 1, 1) }.AsI3DPointSet();
                var writer = new PointFileWriter(output, false) { WriteToTempFolderFirst = true, PointDecimalPlaces = 3 };
                string name = $"{DateTime.Now.ToUniversalTime():yyyy-MM-dd_HH-mm-ssZ}_{second.PositionID}_{second.MachineID}.csv";
                Assert.True(writer.TryToCSV(scan, name, out string written, out string error), error);
                Assert.Equal(Path.Combine(output, name), written);
                Assert.Equal(new[] { "X,Y,Z,Intensity,EchoNumber,ScanLine", "1.000,2.000,3.000,100,1,0", "1.500,2.000,3.250,90,1,1" }, File.ReadAllLines(written));

                // with ForceVMTEveryScan the buffer is cleared after the scan
                listener.ClearBuffer();
                Assert.False(listener.FileFound || listener.GetVMTTransferFile(out _));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                listener?.Dispose();
            }
        }
    }
}
