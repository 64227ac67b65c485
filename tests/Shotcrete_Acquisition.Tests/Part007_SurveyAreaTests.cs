using MathsLib;
using MathsLib.ExtensionMethods;
using PointsLib;
using PointsLib.Acquisition;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Alarming;
using PointsLib.Monitoring.Colour;
using TechnicalMonitoringAreas;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part007
{
    /// <summary>A tilted plane sampled on a grid, and the same plane moved along its normal.</summary>
    internal static class Surfaces
    {
        internal static readonly Vector3d Normal = new Vector3d(1, 2, 3).Normalised;
        static readonly Vector3d U = Normal.Cross(Vector3d.Zhat).Normalised;
        static readonly Vector3d V = Normal.Cross(U);

        /// <summary>Points u, v = 0, 0.05 ... 1.5 m of the plane moved by offset along its normal.</summary>
        internal static I3DCalibratedPointSet<IMonitorable> Plane(double offset)
        {
            var points = from i in Enumerable.Range(0, 31)
                         from j in Enumerable.Range(0, 31)
                         let p = U * (0.05 * i) + V * (0.05 * j) + Normal * offset
                         select MonitoringPointFactory.CreateMonitoringPoint(p.X, p.Y, p.Z, (byte)(i * 8 + j));
            return CalibratedPointSet.CreateCalibratedPointSet(points.AsI3DPointSet());
        }

        internal static void AssertDisplacedBy(double offset, IEnumerable<IDisplacedPoint> points)
        {
            Assert.NotEmpty(points);
            foreach (var pt in points)
            {
                Assert.Equal(0, (pt.GetThinknessVector() - Normal * offset).Magnitude, 9);
            }
        }
    }

    public class SurveyAreaTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "Part007_" + Guid.NewGuid().ToString("N"));

        public SurveyAreaTests()
        {
            Directory.CreateDirectory(m_Folder);
        }

        public void Dispose()
        {
            if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void SiteMonitorAreaReopensWithItsReferenceFieldOfViewAndMetadata()
        {
            var reference = Surfaces.Plane(0);
            reference.TransformationMatrix = RealMatrix.FromRowVectors(new[] { new[] { 1.0, 0, 0, 2 }, new[] { 0.0, 1, 0, -3 }, new[] { 0.0, 0, 1, 0.5 }, new[] { 0.0, 0, 0, 1 } });
            var fov = new ScanFieldOfView(new Angle(-0.4), new Angle(0.7), 0.001, new Angle(0.1), new Angle(3.0), 0.002);

            var created = SiteMonitorSurveyAreaFactory.CreateInDirectoryWithScanFOV(reference, m_Folder, "Slope", fov, 42.5);
            string path = Path.Combine(m_Folder, "Slope.sah");
            Assert.True(File.Exists(path));
            Assert.Equal((path, "Slope"), (created.Item1.FilePath, created.Item1.Name));

            var opened = SiteMonitorSurveyAreaFactory.CreateFromFile(path);
            var area = opened.Item2;
            Assert.Equal((path, "Slope"), (opened.Item1.FilePath, opened.Item1.Name));
            Assert.Equal(created.Item2.UniqueReference, area.UniqueReference);
            Assert.Equal(reference.Select(p => (p.X, p.Y, p.Z, p.Intensity)), area.ReferenceSurvey.Select(p => (p.X, p.Y, p.Z, p.Intensity)));
            Assert.Equal(reference.Count, area.ReferenceSurvey.Count);
            Assert.Equal(reference.ElementAt(40).X, area.ReferenceSurvey[40].X);
            Assert.Equal(reference.TransformationMatrix.ToStringRowMajorOrder(",", ";"), area.ReferenceSurvey.TransformationMatrix.ToStringRowMajorOrder(",", ";"));
            Assert.True(area.IsScannable);
            Assert.Equal(42.5, area.ScanRange);
            var read = area.ScanFieldOfView;
            Assert.Equal((-0.4, 0.7, 0.001, 0.1, 3.0, 0.002), (Math.Round(read.StartVertical.InRadians, 12), read.EndVertical.InRadians, read.VerticalIncrement, read.StartHorizontal.InRadians, read.EndHorizontal.InRadians, read.HorizontalIncrement));
            Assert.Empty(area.SurveyTimes);
        }

        [Fact]
        public void SurveysGiveTheirDisplacementsAndStatisticsAndAreRemovedWithTheirFiles()
        {
            var area = SiteMonitorSurveyAreaFactory.CreateInDirectory(Surfaces.Plane(0), m_Folder, "Slope").Item2;
            area.AddNewDataset(Surfaces.Plane(0.03));
            area.AddNewDataset(Surfaces.Plane(-0.08));

            var times = area.SurveyTimes;
            Assert.Equal(2, times.Count);
            string[] files = times.Select(t => Path.Combine(m_Folder, "Slope_" + t.ToBinary() + ".sar")).ToArray();
            Assert.All(files, f => Assert.True(File.Exists(f)));
            var first = area.GetDisplacedPointsAtDateTime(times[0]);
            Assert.Equal(31 * 31, first.Count);
            Surfaces.AssertDisplacedBy(0.03, first);
            var some = area.ReferenceSurvey.Where((p, i) => i % 7 == 0).ToList();
            var second = area.GetDisplacedPointsAtDateTime(times[1], some);
            Assert.Equal(some, second.Select(p => p.ReferencePoint));
            Surfaces.AssertDisplacedBy(-0.08, second);

            // a range of local times holding only the first survey (the surveys are stamped in UTC)
            var statistics = area.GetDisplacementStatistics(times[0].ToLocalTime().AddTicks(-1), times[0].ToLocalTime().AddTicks(1));
            Assert.Equal(times[0], Assert.Single(statistics).Key);
            Assert.Equal((0.03, 0.03, 0.03, 0.0), (Math.Round(statistics[times[0]].Mean, 9), Math.Round(statistics[times[0]].Minimum, 9), Math.Round(statistics[times[0]].Maximum, 9), Math.Round(statistics[times[0]].StandardDeviation, 9)));
            var both = area.GetDisplacementStatistics(times[0].AddDays(-1), times[1].AddDays(1), some);
            Assert.Equal(0.08, both[times[1]].Mean, 9);

            area.RemoveDatasetAtDateTime(times[0]);
            Assert.False(File.Exists(files[0]));
            Assert.Equal(new[] { times[1] }, area.SurveyTimes);

            var reopened = SiteMonitorSurveyAreaFactory.CreateFromFile(Path.Combine(m_Folder, "Slope.sah")).Item2;
            Assert.Equal(new[] { times[1] }, reopened.SurveyTimes);
            Surfaces.AssertDisplacedBy(-0.08, reopened.GetDisplacedPointsAtDateTime(times[1]));
            reopened.RemoveDatasetAtDateTime(times[1]);
            Assert.False(File.Exists(files[1]));
            Assert.Throws<InvalidOperationException>(() => reopened.GetDisplacedPointsAtDateTime(times[1]));
        }

        [Fact]
        public void AlarmsAndColourMapAreKeptInTheHeader()
        {
            var area = SiteMonitorSurveyAreaFactory.CreateInDirectory(Surfaces.Plane(0), m_Folder, "Slope").Item2;
            var crest = new DisplacementAlarm("Crest", 0.05);
            area.AddAlarm(crest);
            area.AddAlarm(new DisplacementAlarm("Toe", 0.12));
            area.RemoveAlarm(crest);
            area.ColourMap = new ColourMapPPL(-0.2, 0.4);
            Assert.Throws<InvalidOperationException>(() => area.RemoveAlarm(crest));

            var reopened = SiteMonitorSurveyAreaFactory.CreateFromFile(Path.Combine(m_Folder, "Slope.sah")).Item2;
            var alarm = Assert.IsType<DisplacementAlarm>(Assert.Single(reopened.Alarms));
            Assert.Equal(("Toe", 0.12), (alarm.Name, alarm.Threshold));
            var colourMap = Assert.IsType<ColourMapPPL>(reopened.ColourMap);
            Assert.Equal((-0.2, 0.4), (colourMap.Minimum, colourMap.Maximum));
            reopened.RemoveAlarm(alarm);
            Assert.Empty(SiteMonitorSurveyAreaFactory.CreateFromFile(Path.Combine(m_Folder, "Slope.sah")).Item2.Alarms);
        }

        [Fact]
        public void ShotcreteAreaKeepsItsThicknessMapsAndReopens()
        {
            var sprayed = Surfaces.Plane(0);
            var detector = SlopeChangeDetectorFactory.CreateSlopeSpatialTreeChangeDetectiorWithConstantParameters(0.5, 0.5, 0.1);
            var created = ShotcreteSurveyAreaFactory.CreateInDirectoryWithChangeDetector(sprayed, detector, m_Folder, "Lining", new ColourMapPPL(0, 0.3));
            var metadata = created.Item1;
            var area = created.Item2;
            Assert.True(File.Exists(Path.Combine(m_Folder, "Lining.ssh")));
            Assert.Equal(("Lining", "Lining.ssh", area.UniqueReference), (metadata.Name, metadata.FileName, metadata.UniqueReference));

            area.AddNewDataset(Surfaces.Plane(-0.05));
            var thickness = area.GetDisplacedPointsAtDateTime(area.SurveyTimes[0]);
            Surfaces.AssertDisplacedBy(-0.05, thickness);
            Assert.All(thickness, p => Assert.Equal(0.05, p.GetThickness(), 9));
            var reported = new List<string>();
            area.AddNoChangeDataset(sprayed, thickness, reported.Add);
            Assert.Equal((31 * 31).ToString(), reported.Last());
            Assert.Equal(2, area.SurveyTimes.Count);
            Surfaces.AssertDisplacedBy(-0.05, area.GetDisplacedPointsAtDateTime(area.SurveyTimes[1]));

            var reopened = ShotcreteSurveyAreaFactory.CreateFromFile(metadata.FileName, Path.Combine(m_Folder, metadata.FileName));
            Assert.Equal(area.SurveyTimes, reopened.SurveyTimes);
            Assert.Equal(metadata.UniqueReference, reopened.UniqueReference);
            Surfaces.AssertDisplacedBy(-0.05, reopened.GetDisplacedPointsAtDateTime(reopened.SurveyTimes[0]));
            var some = reopened.ReferenceSurvey.Take(5).ToList();
            Assert.Equal(some, reopened.GetDisplacedPointsAtDateTime(reopened.SurveyTimes[1], some).Select(p => p.ReferencePoint));
            Assert.Equal((0.0, 0.3), (((ColourMapPPL)reopened.ColourMap).Minimum, ((ColourMapPPL)reopened.ColourMap).Maximum));
            var kept = Assert.IsType<SlopeSpatialTreeChangeDetector>(((ShotcreteSurveyArea)reopened).changeDetector);
            Assert.Equal((0.5, 0.5, 0.1), (kept.NormalRadius, kept.NeighbourRadius, kept.PartitionScale));
        }
    }
}
