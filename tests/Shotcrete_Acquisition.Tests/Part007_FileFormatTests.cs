using MathsLib;
using MathsLib.ExtensionMethods;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PointsLib;
using PointsLib.Acquisition;
using PointsLib.Monitoring;
using TechnicalMonitoringAreas;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part007
{
    public class FileFormatTests
    {
        static BinaryReader Written(Action<BinaryWriter> write)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            write(writer);
            writer.Flush();
            stream.Position = 0;
            return new BinaryReader(stream);
        }

        static readonly RealMatrix Matrix = RealMatrix.FromRowVectors(new[] { new[] { 0.0, -1, 0, 4.5 }, new[] { 1.0, 0, 0, -2 }, new[] { 0.0, 0, 1, 1e-7 }, new[] { 0.0, 0, 0, 1 } });

        [Fact]
        public void MatrixAndReferencePointsRoundTrip()
        {
            var wide = RealMatrix.FromRowVectors(new[] { new[] { 1.0, 2, 3 }, new[] { 4.0, 5, 6 } });
            var matrices = Written(w => { MatrixIO.writeMatrix(Matrix, w); MatrixIO.writeMatrix(wide, w); });
            Assert.Equal(Matrix.ToStringRowMajorOrder(",", ";"), MatrixIO.readMatrix(4, 4, matrices).ToStringRowMajorOrder(",", ";"));
            Assert.Equal("1,2,3;4,5,6", MatrixIO.readMatrix(2, 3, matrices).ToStringRowMajorOrder(",", ";"));

            var points = new[] { MonitoringPointFactory.CreateMonitoringPoint(1.5, -2.25, 1e-3, 200), MonitoringPointFactory.CreateMonitoringPoint(-7, 0, 3.75, 9) };
            var set = CalibratedPointSet.CreateCalibratedPointSet(points.AsI3DPointSet());
            set.TransformationMatrix = Matrix;
            var v1_1 = ReferencePointIO.readReferencePointsV1_1(Written(w => ReferencePointIO.writeReferencePoints(set, w)));
            Assert.Equal(points.Select(p => (p.X, p.Y, p.Z, p.Intensity)), v1_1.Select(p => (p.X, p.Y, p.Z, p.Intensity)));
            Assert.Equal(-7, v1_1[1].X);
            Assert.Equal(Matrix.ToStringRowMajorOrder(",", ";"), v1_1.TransformationMatrix.ToStringRowMajorOrder(",", ";"));

            // V1: no intensities
            var v1 = ReferencePointIO.readReferencePointsV1(Written(w =>
            {
                w.Write(2);
                MatrixIO.writeMatrix(Matrix, w);
                foreach (var p in points) { w.Write(p.X); w.Write(p.Y); w.Write(p.Z); }
            }));
            Assert.Equal(points.Select(p => (p.X, p.Y, p.Z, (byte)0)), v1.Select(p => (p.X, p.Y, p.Z, p.Intensity)));
            Assert.Equal(Matrix.ToStringRowMajorOrder(",", ";"), v1.TransformationMatrix.ToStringRowMajorOrder(",", ";"));
            Assert.Throws<EndOfStreamException>(() => ReferencePointIO.readReferencePointsV1(Written(w => { w.Write(3); MatrixIO.writeMatrix(Matrix, w); w.Write(1.0); })));
        }

        [Fact]
        public void FieldOfViewDisplacementsAndFileLocationsRoundTrip()
        {
            var fov = new ScanFieldOfView(new Angle(0.25), new Angle(1.5), 0.004, new Angle(-3), new Angle(3), 0.008);
            var fovs = Written(w => { FieldOfViewIO.writeFieldOfView(ScanFieldOfViewInfo.NewScannable(fov, 80), w); FieldOfViewIO.writeFieldOfView(ScanFieldOfViewInfo.NonScannable, w); });
            var scannable = Assert.IsType<ScanFieldOfViewInfo.Scannable>(FieldOfViewIO.readFieldOfView(fovs));
            Assert.Equal((0.25, 1.5, 0.004, -3.0, 3.0, 0.008, 80.0), (scannable.Item1.StartVertical.InRadians, scannable.Item1.EndVertical.InRadians, scannable.Item1.VerticalIncrement,
                scannable.Item1.StartHorizontal.InRadians, scannable.Item1.EndHorizontal.InRadians, scannable.Item1.HorizontalIncrement, scannable.Item2));
            Assert.True(FieldOfViewIO.readFieldOfView(fovs).IsNonScannable);

            // displacements of the reference points; the third has none
            var reference = CalibratedPointSet.CreateIndexedCalibratedPointSet(Enumerable.Range(0, 4).Select(i => MonitoringPointFactory.CreateMonitoringPoint(10 + i, 20, 30)).AsI3DPointSet());
            var changes = new Dictionary<IMonitorable, IDisplacedPoint>();
            foreach (int i in new[] { 0, 1, 3 })
            {
                changes[reference[i]] = MonitoringPointFactory.CreateDisplacedPoint(reference[i], new Vector3d(0.01 * i, -0.02, 0.5));
            }
            byte[] data = ((MemoryStream)Written(w => DisplacementPointData.writeDisplacementPointData(reference, changes, w)).BaseStream).ToArray();
            Assert.Equal(4 * 3 * 8, data.Length);
            var all = DisplacementPointData.readDisplacementPointDataV1(reference, null, new BinaryReader(new MemoryStream(data)));
            var subset = DisplacementPointData.readDisplacementPointDataV1(reference, FSharpOption<ISet<IMonitorable>>.Some(new HashSet<IMonitorable> { reference[2], reference[3] }), new BinaryReader(new MemoryStream(data)));
            Assert.Equal(new[] { reference[0], reference[1], reference[3] }, all.Select(p => p.ReferencePoint));
            Assert.All(all, p => Assert.Equal(changes[p.ReferencePoint].GetThinknessVector(), p.GetThinknessVector()));
            Assert.True(all.ContainsReference(reference[3]) && !all.ContainsReference(reference[2]));
            Assert.Equal(new Vector3d(0.03, -0.02, 0.5), Assert.Single(subset).GetThinknessVector());
            Assert.Same(reference[3], subset.Map(reference[3]).ReferencePoint);

            // survey times with their .sar files: the file names are kept, not their folders
            var first = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);
            var second = new DateTime(2024, 3, 2, 8, 30, 0, DateTimeKind.Local);
            var map = MapModule.OfList(ListModule.OfSeq(new[] { Tuple.Create(first, Path.Combine("some", "folder", "a_1.sar")), Tuple.Create(second, "a_2.sar") }));
            var read = DisplacementLocationData.readDisplacementFileLocations(Written(w => DisplacementLocationData.writeDisplacementFileLocations(map, w)));
            Assert.Equal(new[] { (first, "a_1.sar"), (second, "a_2.sar") }, read.Select(kv => (kv.Key, kv.Value)));
            Assert.Equal(new[] { DateTimeKind.Utc, DateTimeKind.Local }, read.Select(kv => kv.Key.Kind));

            Assert.Throws<InvalidDataException>(() => SurveyAreaFileIO.readFileVersion(Written(w => { w.Write(2); w.Write(0); })));
        }
    }
}
