using MathsLib;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using ParsecLib;
using PointsLib;
using PointsLib.DataStructures;
using PointsLib.Maths;
using PointsLib.Monitoring;
using PointsLib.PointCloudManipulation;
using PointsLib.ScanToScan;
using ScanToScan;
using Xunit;
using static MathsLib.Iteration;

namespace Shotcrete_Acquisition.Tests.Part003
{
    public class ScanToScanTests
    {
        /// <summary>Spin-image parameters for clouds of a few thousand points (the defaults are for whole scans).</summary>
        private static readonly SpinImageAlignmentParams SmallCloud = new SpinImageAlignmentParams(300, 10, 60, 10, Angle.CreateFromDegrees(60), 0.25, 1e-6, 1e-6, 1e-8, 300, 100, 10, 20);

        /// <summary>Ground 3 m under the scanner, sloping, with bumps and a hollow, at points drawn at random (fixed seed) over a square.</summary>
        private static IMonitorable[] Ground(int count, int seed)
        {
            Random random = new Random(seed);
            return Enumerable.Range(0, count).Select(i =>
            {
                double x = 4 * random.NextDouble() - 2, y = 4 * random.NextDouble() - 2;
                return Point(x, y, Height(x, y));
            }).ToArray();
        }

        private static IMonitorable Point(double x, double y, double z) => MonitorableFactory.CreateCartesian(new Vector3d(x, y, z));

        private static double Height(double x, double y)
        {
            double bump(double cx, double cy, double h, double w) => h * Math.Exp(-((x - cx) * (x - cx) + (y - cy) * (y - cy)) / (w * w));
            return -3 + 0.1 * x + bump(0.8, 0.5, 0.6, 0.5) + bump(-0.9, -0.6, 0.4, 0.35) + bump(-0.5, 1.0, -0.3, 0.6) + bump(1.0, -1.1, 0.25, 0.25);
        }

        /// <summary>The upward normal of the ground, towards the scanner.</summary>
        private static Vector3d GroundNormal(I3DCoordinate p)
        {
            const double h = 1e-6;
            return new Vector3d(-(Height(p.X + h, p.Y) - Height(p.X - h, p.Y)) / (2 * h), -(Height(p.X, p.Y + h) - Height(p.X, p.Y - h)) / (2 * h), 1).Normalised;
        }

        private static RealMatrix Transform(Vector3d axis, double degrees, Vector3d translation, double scale = 1)
        {
            RealMatrix r = RotationRealMatrix.ArbitraryAxisRotationMatrix(Angle.CreateFromDegrees(degrees), axis.Normalised);
            return RealMatrix.FromRowVectors(Enumerable.Range(0, 4).Select(i => i < 3
                ? new[] { scale * r[i, 0], scale * r[i, 1], scale * r[i, 2], new[] { translation.X, translation.Y, translation.Z }[i] }
                : new double[] { 0, 0, 0, 1 }).ToArray());
        }

        private static IMonitorable Move(RealMatrix m, I3DCoordinate p) => Point(
            m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + m[0, 3],
            m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + m[1, 3],
            m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + m[2, 3]);

        /// <summary>The farthest that the matrix leaves a data point from the model point it was moved from.</summary>
        private static double WorstMisfit(IEnumerable<I3DCoordinate> model, IEnumerable<I3DCoordinate> data, RealMatrix matrix) =>
            model.Zip(data, (m, d) => CoordinateExtensionsFSharp.DistanceToPoint(m, Move(matrix, d))).Max();

        private static T TransformOf<T, TC, TT>(IterationResult<T, TC, TT> result) =>
            Assert.IsType<IterationResult<T, TC, TT>.Converged>(result, false).Item1;

        // 004's coarse alignment of the post-spray scan onto the pre-spray one.
        [Fact]
        public void RigidSpinImageAlignmentMapsAMovedCopyOntoTheModel()
        {
            IMonitorable[] model = Ground(2500, 1);
            IMonitorable[] data = model.Select(p => Move(Transform(new Vector3d(0.3, -0.2, 1), 25, new Vector3d(0.4, -0.3, 0.2)), p)).ToArray();
            IScanToScanAlignmentMethodology<IMonitorable> methodology = new S2SMethodologies.RigidSpinImageScan2ScanMethodology<IMonitorable> { parameters = SmallCloud };

            I3DCalibratedPointSet<IMonitorable> aligned = methodology.AlignPointsWithReference(model.AsI3DPointSet(), data.AsI3DPointSet());

            Assert.Equal(data, aligned);
            Assert.True(WorstMisfit(model, data, aligned.TransformationMatrix) < 1e-6);
        }

        [Fact]
        public void ScaleAndRotateAndRigidTimesScalingRecoverAScaledTransform()
        {
            IMonitorable[] model = Ground(2500, 2);
            IMonitorable[] turnedAndScaled = model.Select(p => Move(Transform(new Vector3d(0.3, -0.2, 1), 20, Vector3d.Zero, 1.05), p)).ToArray();
            IMonitorable[] movedAndScaled = model.Select(p => Move(Transform(new Vector3d(-0.1, 0.4, 1), 20, new Vector3d(0.4, -0.3, 0.2), 0.96), p)).ToArray();

            IScanToScanAlignmentMethodology<IMonitorable> scaleAndRotate = new ScaleAndRotateSpinImageScan2ScanMethodology<IMonitorable> { parameters = SmallCloud };
            IScanToScanAlignmentMethodology<IMonitorable> rigidTimesScaling = new NonRigidSpinImageScan2ScanMethodology<IMonitorable> { parameters = SmallCloud };

            RealMatrix scaledAndRotatedBack = scaleAndRotate.AlignPointsWithReference(model.AsI3DPointSet(), turnedAndScaled.AsI3DPointSet()).TransformationMatrix;
            RealMatrix movedAndScaledBack = rigidTimesScaling.AlignPointsWithReference(model.AsI3DPointSet(), movedAndScaled.AsI3DPointSet()).TransformationMatrix;

            Assert.True(WorstMisfit(model, turnedAndScaled, scaledAndRotatedBack) < 1e-6);
            Assert.True(WorstMisfit(model, movedAndScaled, movedAndScaledBack) < 1e-6);
        }

        [Fact]
        public void ZhangICPFromANearbyStartConvergesToTheKnownTransform()
        {
            IMonitorable[] model = Ground(3000, 3);
            I3DCoordinate[] scene = model.Select(p => (I3DCoordinate)Move(Transform(new Vector3d(1, 1, 0.5), 1, new Vector3d(0.02, -0.01, 0.01)), p)).ToArray();
            ISpatialTree<I3DCoordinate> tree = FSharpOctree.Octree<I3DCoordinate>.BuildOctree<object>(16, PointSet3D.ofSeq(model.Cast<I3DCoordinate>()));

            var result = ZhangICP.align<RigidTransform, I3DCoordinate>(RigidTransform.Parametrisation, new ZhangICParameters(0.05, 300, 100, 20, 10, 1e-8), 3, 0.01, tree, scene);

            RigidTransform transform = TransformOf(result);
            Assert.True(model.Zip(scene, (m, s) => CoordinateExtensionsFSharp.DistanceToPoint(m, transform.Apply(s))).Max() < 1e-6);
        }

        // The small loop runs L + 1 transforms and reports their mean residual: pairs that no rigid transform can join
        // (each target is its point doubled) leave every transform the same residual, which must come back unchanged.
        [Fact]
        public void ZhangSmallLoopReportsTheMeanResidualOfItsTransforms()
        {
            I3DCoordinate[] points = { new PointXYZ(1, 0, 0), new PointXYZ(0, 2, 0), new PointXYZ(0, 0, 3), new PointXYZ(1, 1, 1), new PointXYZ(-1, 2, 0.5) };
            Correspondence[] pairs = points.Select(p => new Correspondence(p, new PointXYZ(2 * p.X, 2 * p.Y, 2 * p.Z))).ToArray();
            FSharpFunc<I3DCoordinate[], Correspondence[]> fixedPairs = FuncConvert.FromFunc<I3DCoordinate[], Correspondence[]>(_ => pairs);
            var tt = RigidTransform.Parametrisation;

            double one = Assert.IsType<IterationResult<RigidTransform, Tuple<double, int>, double>.Converged>(
                ZhangICP.runOneTransform(tt, 1e6, 10, 1e-8, fixedPairs, points), false).Item2.Item1;
            var loop = Assert.IsType<IterationResult<RigidTransform, Tuple<double, int>, double>.Converged>(
                ZhangICP.RunSmallIterations(tt, 3, points, 1e6, 5, 1, 10, 1e-8, new Random(1), fixedPairs, points, tt.Id, 0.0, 3), false);

            Assert.True(one > 0.1);
            Assert.Equal(one, loop.Item2.Item1, 9);
        }

        [Fact]
        public void TransformsFromPointPairsTakeEachPointOntoItsPair()
        {
            I3DCoordinate[] from = Ground(30, 4);
            var criterion = FuncConvert.FromFunc<FSharpFunc<VectorNd, double>[], VectorNd, VectorNd, ConvergenceStatus<double, double, Unit>>(
                (funcs, point, next) => GaussNewton.relativeChangeOrAbsoluteStop<Unit>(1e-8, 1e-10, funcs, point, next));
            IterationResult<T, Tuple<double, int>, double> fit<T>(ParametrizedPointTransformType<T> tt, RealMatrix m) =>
                TransformGeneration.transformFromCorrespondences<T, double, double>(tt, criterion, 1e-8, 10, from.Select(p => Tuple.Create(p, (I3DCoordinate)Move(m, p))).ToArray());

            RealMatrix rigid = Transform(new Vector3d(1, -2, 0.5), 130, new Vector3d(3, -1, 2));
            RealMatrix scaled = Transform(new Vector3d(0.2, 1, 0.1), -40, new Vector3d(-1, 0.5, 4), 1.3);
            RealMatrix turnedAndScaled = Transform(new Vector3d(0.2, 1, 0.1), -40, Vector3d.Zero, 0.8);

            Assert.True(WorstMisfit(from.Select(p => Move(rigid, p)), from, TransformOf(fit(RigidTransform.Parametrisation, rigid)).ToMatrix()) < 1e-9);
            Assert.True(WorstMisfit(from.Select(p => Move(scaled, p)), from, TransformOf(fit(RigidTimesScaling.Parametrisation, scaled)).ToMatrix()) < 1e-9);
            Assert.True(WorstMisfit(from.Select(p => Move(turnedAndScaled, p)), from, TransformOf(fit(ScaleAndRotate.Parametrisation, turnedAndScaled)).To4x4Matrix()) < 1e-9);
        }

        [Fact]
        public void SpinImagesMatchTheirOwnPointsAndGroupingKeepsTheConsistentPairs()
        {
            // A neighbour 0.6 m out from the normal and 0.1 m above the centre is 1.2 bins out and 2.2 bins up (the
            // image's height axis starts half an image below): its weight is split bilinearly by those bin fractions.
            var small = new SpinImages.SpinImageParameters(4, 0.5, Angle.CreateFromDegrees(60));
            var centre = new SemiOrientedPoint(new PointXYZ(0, 0, 0), Vector3d.Zhat);
            double[,] image = SpinImages.generate(small, new[] { new SemiOrientedPoint(new PointXYZ(0.6, 0, 0.1), Vector3d.Zhat) }, centre).Image;
            double[,] expected = new double[4, 4];
            expected[1, 2] = 0.64; expected[2, 2] = 0.16; expected[1, 3] = 0.16; expected[2, 3] = 0.04;
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    Assert.Equal(expected[i, j], image[i, j], 9);

            // The same points turned and moved have the same spin images: each scene image matches its own model image.
            RealMatrix move = Transform(new Vector3d(0.3, -0.2, 1), 25, new Vector3d(0.4, -0.3, 0.2));
            RealMatrix turn = Transform(new Vector3d(0.3, -0.2, 1), 25, Vector3d.Zero);
            SemiOrientedPoint[] model = Ground(1500, 5).Select(p => new SemiOrientedPoint(p, GroundNormal(p))).ToArray();
            SemiOrientedPoint[] scene = model.Select(s => new SemiOrientedPoint(Move(move, s.Point), Move(turn, CoordinateFactory.Create3DCartesian(s.Normal)).AsVector3d())).ToArray();
            var parameters = new SpinImages.SpinImageParameters(10, 0.1, Angle.CreateFromDegrees(60));
            int[] centres = Enumerable.Range(0, 40).Select(i => i * 37).ToArray();
            var modelImages = ListModule.OfSeq(centres.Select(i => SpinImages.generate(parameters, model, model[i])));
            var sceneImages = centres.Take(10).Select(i => SpinImages.generate(parameters, scene, scene[i])).ToArray();

            var matches = SpinImageMatch.findCorrespondencesFromSIs(parameters, modelImages, sceneImages).ToArray();

            SpinImages.SpinImage[] modelArray = modelImages.ToArray();
            Assert.Equal(Enumerable.Range(0, 10).Select(k => (k, k)), matches.Select(m => (System.Array.IndexOf(sceneImages, m.Item1), System.Array.IndexOf(modelArray, m.Item2))));

            // Grouping from a right pair keeps the right pairs and none of the wrong ones.
            var right = centres.Take(10).Select(i => Tuple.Create(scene[i], model[i])).ToArray();
            var wrong = new[] { Tuple.Create(scene[centres[1]], model[centres[7]]), Tuple.Create(scene[centres[4]], model[centres[2]]), Tuple.Create(scene[centres[9]], model[centres[20]]) };
            var group = CorrespondenceGrouping.correspondenceGroup(0.2, 0.25, right.Concat(wrong), right[0].Item1, right[0].Item2);

            Assert.Equal(right.ToHashSet(), group.ToHashSet());
        }

        [Fact]
        public void MethodologiesAndParameterRecordsGoToStringsAndBack()
        {
            var parameters = new SpinImageAlignmentParams(500, 12, 150, 8, new Angle(1.2), 0.3, 1e-7, 2e-6, 1e-8, 400, 50, 7, 15);
            Assert.Equal(parameters, SpinImageAlignmentParams.CreateFromString(parameters.SerailiseAsString()));

            string text = new S2SMethodologies.RigidSpinImageScan2ScanMethodology<IMonitorable> { parameters = parameters }.SerialiseToString();
            var back = S2SMethodologies.RigidSpinImageScan2ScanMethodology<IMonitorable>.CreateFromString(text);
            Assert.Equal(parameters, back.parameters);
            Assert.Equal(text, back.SerialiseToString());
            // Made as 004 makes it, with no argument, a methodology has its working parameters.
            Assert.EndsWith(SpinImageAlignment.DefaultParameters.SerailiseAsString(), new S2SMethodologies.RigidSpinImageScan2ScanMethodology<IMonitorable>().SerialiseToString());

            Assert.Throws<Parsers.FailedToParse>(() => SpinImageAlignmentParams.CreateFromString("#" + typeof(SpinImageAlignmentParams).AssemblyQualifiedName + "#500#twelve"));
            Assert.Throws<Parsers.FailedToParse>(() => S2SMethodologies.RigidSpinImageScan2ScanMethodology<IMonitorable>.CreateFromString("no methodology"));
            Assert.Throws<NotSupportedException>(() => ((IScanToScanAlignmentMethodology<IMonitorable>)new ScaleAndRotateSpinImageScan2ScanMethodology<IMonitorable>()).SerialiseToString());
        }

        [Fact]
        public void AngleIntervalsContainAndIntersect()
        {
            AngleInterval first = AngleInterval.Create(0, 1);
            Assert.True(first.Contains(new Angle(0.5)));
            Assert.False(first.Contains(new Angle(1.5)));
            Assert.Equal(AngleInterval.Create(0.5, 1), first.Intersect(AngleInterval.Create(0.5, 1.5)));
            Assert.Equal(AngleInterval.Create(0.2, 0.4), first.Intersect(AngleInterval.Create(0.2, 0.4)));
            Assert.Equal(AngleInterval.Create(0, 0.3), first.Intersect(AngleInterval.Create(-0.5, 0.3)));
            Assert.True(first.Intersect(AngleInterval.Create(2, 3)).IsEmpty);

            // Across pi: from 3 rad on through pi to -3 rad.
            AngleInterval acrossPi = AngleInterval.Create(3, -3);
            Assert.True(acrossPi.Contains(Angle.Pi));
            Assert.True(acrossPi.Contains(new Angle(-3.1)));
            Assert.False(acrossPi.Contains(Angle.Zero));

            Assert.False(AngleInterval.Empty.Contains(Angle.Zero));
            Assert.True(AngleInterval.Empty.Intersect(first).IsEmpty);
            Assert.Throws<ArgumentException>(() => AngleInterval.Create(0, 3).Intersect(AngleInterval.Create(2, 1)));
        }

        // 004's fine alignment: point-to-plane (optimised, with its settings) and point-to-point (unoptimised).
        [Fact]
        public void ICPMethodologiesAlignASlightlyMovedCopy()
        {
            IMonitorable[] model = Ground(2000, 6);
            RealMatrix motion = Transform(new Vector3d(1, -1, 0.3), 2, new Vector3d(0.05, -0.03, 0.02));
            IMonitorable[] data = model.Select(p => Move(motion, p)).ToArray();
            var generalised = new GeneralisedICPScan2ScanMethodology { MaxIterations = 100, MaxSeparation = 1, IsDownsamplingByPercentage = true, Downsampling = 50, FinalOverlapPercentage = 90 };

            Assert.True(WorstMisfit(model, data, generalised.AlignPointsWithReference(model.AsI3DPointSet(), data.AsI3DPointSet()).TransformationMatrix) < 1e-6);
            Assert.True(WorstMisfit(model, data, new SimpleICPScan2ScanMethodology().AlignPointsWithReference(model.AsI3DPointSet(), data.AsI3DPointSet()).TransformationMatrix) < 1e-6);

            // Data already carrying a transform (as after coarse alignment) is aligned from there, and the matrix handed
            // back is the step that follows it.
            I3DCalibratedPointSet<IMonitorable> coarse = CalibratedPointSet.CreateCalibratedPointSet(data.AsI3DPointSet());
            coarse.TransformationMatrix = Transform(new Vector3d(1, -1, 0.3), -1, new Vector3d(-0.03, 0.02, 0));
            RealMatrix step = generalised.AlignPointsWithReference(model.AsI3DPointSet(), coarse).TransformationMatrix;
            Assert.True(WorstMisfit(model, data, step * coarse.TransformationMatrix) < 1e-6);
        }
    }
}
