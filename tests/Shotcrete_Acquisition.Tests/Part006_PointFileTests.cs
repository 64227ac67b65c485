using PointsLib;
using PointsLib.FileTypes;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part006
{
    public class PointFileTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "Part006_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void ThreeDPAndCsvReadBackWhatWasWritten()
        {
            var written = new[]
            {
                new ScanPoint(1.5, -2.25, 3.125, 200, 2, 7, DateTime.Now),
                new ScanPoint(0.1, 1e-9, -1234.5678901234, 0, 1, 65536, DateTime.Now),
            }.AsI3DPointSet();
            var writer = new PointFileWriter(m_Folder, false);

            Assert.True(writer.TryTo3dp(written, "scan.3dp", out string saved_3dp, out string error), error);
            Assert.True(writer.TryToCSV(written, "scan", out string saved_csv, out error), error);

            Assert.Equal(Path.Combine(m_Folder, "scan.csv"), saved_csv);
            Assert.Equal(4 + 2 * 30, new FileInfo(saved_3dp).Length);
            foreach (string path in new[] { saved_3dp, saved_csv })
            {
                var read = PointCloud.CreateFromFile(path).Cast<ScanPoint>().ToList();
                Assert.Equal(written.Select(p => (p.X, p.Y, p.Z, p.Intensity, p.EchoNumber, p.ScanLine)),
                    read.Select(p => (p.X, p.Y, p.Z, p.Intensity, p.EchoNumber, p.ScanLine)));
                Assert.Equal(200 / 255.0, read[0].Reflectance);
            }
        }

        [Fact]
        public void MissingOrMalformedFilesFail()
        {
            var writer = new PointFileWriter(m_Folder, false);
            var points = new[] { new PointXYZ(1, 2, 3) }.AsI3DPointSet();
            Assert.True(writer.TryTo3dp(points, "short.3dp", out string truncated, out string error), error);
            using (var stream = new FileStream(truncated, FileMode.Open)) stream.SetLength(stream.Length - 1);
            string bad_csv = Path.Combine(m_Folder, "bad.csv");
            File.WriteAllLines(bad_csv, new[] { "X,Y,Z", "1,2,3", "1,two,3" });

            var missing = Assert.Throws<IOException>(() => PointCloud.CreateFromFile(Path.Combine(m_Folder, "missing.3dp")));
            Assert.Contains("does not exist", missing.Message);
            Assert.False(PointFileReader.TryReadITargetPoint(truncated, out var none, out error));
            Assert.Contains("not a .3dp file", error);
            Assert.Null(none);
            Assert.False(PointFileReader.TryReadITargetPoint(bad_csv, out _, out error));
            Assert.Contains("point 2", error);
            Assert.False(PointFileReader.TryReadITargetPoint(Path.ChangeExtension(bad_csv, ".txt"), out _, out error));
            Assert.False(writer.TryTo3dp(points, "short.3dp", out error));
        }
    }
}
