using MathsLib;
using UtilitiesLib.Files;
using UtilitiesLib.Parsers;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part009
{
    public class MatrixFileTests : IDisposable
    {
        private readonly string m_Folder = Directory.CreateTempSubdirectory("Part009_").FullName;

        public void Dispose()
        {
            Directory.Delete(m_Folder, true);
        }

        // A rotation of 30, -20 and 75 degrees about X, Y and Z, then a translation.
        private static RealMatrix Transform()
        {
            double a = 30 * Math.PI / 180, b = -20 * Math.PI / 180, c = 75 * Math.PI / 180;
            var rx = RealMatrix.FromRowVectors(new[] { new[] { 1.0, 0, 0, 0 }, new[] { 0, Math.Cos(a), -Math.Sin(a), 0 }, new[] { 0, Math.Sin(a), Math.Cos(a), 0 }, new[] { 0.0, 0, 0, 1 } });
            var ry = RealMatrix.FromRowVectors(new[] { new[] { Math.Cos(b), 0, Math.Sin(b), 0 }, new[] { 0.0, 1, 0, 0 }, new[] { -Math.Sin(b), 0, Math.Cos(b), 0 }, new[] { 0.0, 0, 0, 1 } });
            var rz = RealMatrix.FromRowVectors(new[] { new[] { Math.Cos(c), -Math.Sin(c), 0, 0 }, new[] { Math.Sin(c), Math.Cos(c), 0, 0 }, new[] { 0.0, 0, 1, 0 }, new[] { 0.0, 0, 0, 1 } });
            var m = rz * ry * rx;
            m[0, 3] = 1234.5;
            m[1, 3] = -2.25;
            m[2, 3] = 0.125;
            return m;
        }

        private static void AssertEqual(RealMatrix expected, RealMatrix actual, double tolerance)
        {
            for (var r = 0; r < 4; r++)
                for (var c = 0; c < 4; c++)
                    Assert.Equal(expected[r, c], actual[r, c], tolerance);
        }

        [Fact]
        public void CsvCalAndEulerFilesReadBackAsTheMatrixWritten()
        {
            var m = Transform();
            string error = null;

            Assert.True(MatrixIOUtils.TryToCSV(m, Path.Combine(m_Folder, "Livox"), FileAlreadyExistsWriteAction.Error, out error));
            Assert.True(MatrixIOUtils.TryRead4x4CSV(m_Folder, "Livox.csv", out var csv, out error));
            AssertEqual(m, csv, 0);

            Assert.True(MatrixIOUtils.Try4x4ToCAL(m, Path.Combine(m_Folder, "Offset"), FileAlreadyExistsWriteAction.Error, out error));
            Assert.True(MatrixIOUtils.TryReadCal(m_Folder, "Offset", out var cal, out error));
            AssertEqual(m, cal, 0);

            Assert.True(MatrixIOUtils.Try4x4ToEuler(m, Path.Combine(m_Folder, "EulerTransformationMatrix.csv"), FileAlreadyExistsWriteAction.Error, ref error));
            Assert.StartsWith("TranslationX,", File.ReadAllLines(Path.Combine(m_Folder, "EulerTransformationMatrix.csv"))[0]);
            Assert.True(MatrixIOUtils.TryGenericRead(Path.Combine(m_Folder, "EulerTransformationMatrix.csv"), out var euler, out error, true));
            AssertEqual(m, euler, 1e-9);

            // The project settings keep the offset matrix in one line.
            Assert.True(MatrixParsers.ParseRealMatrix("1,0.5;-2,3", out var line, ',', ';'));
            Assert.Equal(-2, line[1, 0]);
            Assert.False(MatrixParsers.ParseRealMatrix("1,0.5;-2", out _, ',', ';'));
        }

        [Fact]
        public void WritesFollowTheActionForATakenNameAndReadsRefuseWhatIsNot4x4()
        {
            var m = Transform();
            Assert.True(MatrixIOUtils.Try4x4ToCAL(m, Path.Combine(m_Folder, "Offset.cal"), FileAlreadyExistsWriteAction.Error, out var error));
            Assert.False(MatrixIOUtils.Try4x4ToCAL(m, Path.Combine(m_Folder, "Offset.cal"), FileAlreadyExistsWriteAction.Error, out error));
            Assert.Contains("Offset.cal", error);
            Assert.Throws<IOException>(() => MatrixIOUtils.Try4x4ToCAL(m, Path.Combine(m_Folder, "Offset.cal"), FileAlreadyExistsWriteAction.ThrowException, out error));
            Assert.True(MatrixIOUtils.Try4x4ToCAL(m, Path.Combine(m_Folder, "Offset.cal"), FileAlreadyExistsWriteAction.AddNumberSuffix, out error));
            Assert.True(File.Exists(Path.Combine(m_Folder, "Offset_1.cal")));

            Assert.True(Files.TryBuildFileName(m_Folder, "Offset_1", ".cal", FileAlreadyExistsWriteAction.Increment, out var next, out error));
            Assert.Equal(Path.Combine(m_Folder, "Offset_2.cal"), next);
            File.WriteAllText(Path.Combine(m_Folder, "Scan_2024-01-31_23-59-59.3dp"), "");
            Assert.True(Files.TryBuildFileName(m_Folder, "Scan_2024-01-31_23-59-59", "3dp", FileAlreadyExistsWriteAction.ModifyTimestamp, out next, out error));
            Assert.Equal(Path.Combine(m_Folder, "Scan_2024-02-01_00-00-00.3dp"), next);

            File.WriteAllLines(Path.Combine(m_Folder, "Three.csv"), new[] { "1,0,0", "0,1,0", "0,0,1" });
            Assert.True(MatrixIOUtils.TryGenericRead(Path.Combine(m_Folder, "Three.csv"), out _, out error));
            Assert.False(MatrixIOUtils.TryGenericRead(Path.Combine(m_Folder, "Three.csv"), out _, out error, true));
            File.WriteAllLines(Path.Combine(m_Folder, "Bad.txt"), new[] { "1,0", "x,1" });
            Assert.False(MatrixIOUtils.TryGenericRead(Path.Combine(m_Folder, "Bad.txt"), out var none, out error));
            Assert.Null(none);
        }
    }
}
