using MathsLib;
using MathsLib.DataStructures;
using Microsoft.FSharp.Core;
using Xunit;

namespace Shotcrete_Acquisition.Tests.Part014
{
    public class MathsTests
    {
        static FSharpFunc<A, B> F<A, B>(Func<A, B> f) => FuncConvert.FromFunc(f);
        static FSharpFunc<A, FSharpFunc<B, C>> F<A, B, C>(Func<A, B, C> f) => F<A, FSharpFunc<B, C>>(a => F<B, C>(b => f(a, b)));
        static FSharpFunc<A, FSharpFunc<B, FSharpFunc<C, D>>> F<A, B, C, D>(Func<A, B, C, D> f) => F<A, FSharpFunc<B, FSharpFunc<C, D>>>(a => F<B, C, D>((b, c) => f(a, b, c)));

        [Fact]
        public void VectorAlgebraAndUnitVectors()
        {
            var a = new Vector3d(1, 2, 3);
            var b = new Vector3d(4, 5, 6);
            Assert.Equal(new Vector3d(5, 7, 9), a + b);
            Assert.Equal(32, a.Dot(b));
            Assert.Equal(Vector3d.Zhat, Vector3d.Xhat.Cross(Vector3d.Yhat));
            Assert.Equal(Vector3d.Zero, a - a);
            Assert.Equal(1, new Vector3d(3, 0, 4).Normalised.Magnitude, 12);
            Assert.Equal(90, Vector3d.Xhat.AngleBetween(Vector3d.Zhat).InDegrees, 9);
            Assert.Equal(90, Vector2d.Xhat.AngleBetween(Vector2d.Yhat).InDegrees, 9);
            Assert.Equal(Vector2d.Yhat, Vector2d.Xhat.Perp);
            var n = new VectorNd(new[] { 3.0, 4.0 });
            Assert.Equal(5, n.Magnitude);
            Assert.Equal(25, n.Dot(n));
            Assert.Equal(new VectorNd(new[] { 0.6, 0.8 }), n.Normalised);
            Assert.Equal(new VectorNd(new[] { 6.0, 8.0 }), n + n);
        }

        [Fact]
        public void AnglesNormaliseAndDifferencesApply()
        {
            Angle a = Angle.CreateFromDegrees(270);
            Assert.Equal(-90, a.InDegrees, 9);
            Assert.Equal(270, a.InDegrees360, 9);
            AngleDifference d = Angle.op_HatMinusHat(Angle.CreateFromDegrees(10), Angle.CreateFromDegrees(350));
            Assert.Equal(20, d.InDegrees, 9);
            Assert.Equal(10, (Angle.CreateFromDegrees(170) + AngleDifference.CreateFromDegrees(200)).InDegrees, 9);
            Assert.Equal(Math.PI / 2, (Angle.Zero - AngleDifference.CreateFromRadians(-Math.PI / 2)).InRadians, 12);
            Assert.Equal(360, Angle.TwoPi.InDegrees360, 9);
            Assert.Equal(Angle.CreateFromRadians(Math.PI), Angle.CreateFromRadians(-Math.PI));
        }

        [Fact]
        public void MatrixOperations()
        {
            RealMatrix a = RealMatrix.FromRowVectors(new[] { new[] { 4.0, 1 }, new[] { 2.0, 3 } });
            RealMatrix product = a * a.Transpose();
            Assert.Equal(17, product[0, 0], 12);
            Assert.Equal(11, product[0, 1], 12);
            Assert.Equal(10, a.Determinant(), 12);
            Assert.Equal(new[] { 1.0, 2.0 }, a.LinearSolve(new VectorNd(new[] { 6.0, 8.0 })).Elements.Select(x => Math.Round(x, 12)));

            RealMatrix tall = RealMatrix.FromRowVectors(new[] { new[] { 1.0, 2 }, new[] { 3.0, 4 }, new[] { 5.0, 7 } });
            RealMatrix identity = tall.Pseudoinverse() * tall;
            Assert.Equal(1, identity[0, 0], 10);
            Assert.Equal(0, identity[0, 1], 10);
            Assert.Equal(1, identity[1, 1], 10);

            RealMatrix symmetric = RealMatrix.FromRowVectors(new[] { new[] { 2.0, 1 }, new[] { 1.0, 2 } });
            Evd evd = symmetric.Eigen();
            var values = Assert.IsType<EigenValues.RealEigenvalues>(evd.Values);
            Assert.Equal(new[] { 1.0, 3.0 }, values.Item.Select(x => Math.Round(x, 12)).OrderBy(x => x));
            Assert.Equal(values.Item[1] * evd.Vectors[0, 1], (symmetric * evd.Vectors)[0, 1], 12);

            // Not symmetric, so that its right singular vectors are not those of the transpose.
            RealMatrix general = RealMatrix.FromRowVectors(new[] { new[] { 1.0, 2, 0 }, new[] { 0.0, 1, 3 }, new[] { 4.0, 0, 1 } });
            var (sigma, v) = general.Svd().SingularPair(0);
            Assert.Equal(4.41327018, sigma, 8);
            Assert.Equal(sigma, (general * RealMatrix.FromRowVectors(new[] { new[] { v[0] }, new[] { v[1] }, new[] { v[2] } })).GetColumnVector(0).Magnitude, 12);

            Qr qr = tall.QR();
            RealMatrix back = qr.Q * qr.R;
            Assert.Equal(7, back[2, 1], 12);
            Assert.Equal(0, qr.R[1, 0], 12);
        }

        [Fact]
        public void GaussNewtonFitsKnownParameters()
        {
            double[] known = { 0.1, 0.2, 0.3, 1, 2, 3 };
            FSharpFunc<VectorNd, double>[] funcs = Enumerable.Range(0, 6)
                .Select(k => F<VectorNd, double>(p => Math.Pow(p[k], 3) + p[k] - (Math.Pow(known[k], 3) + known[k])))
                .ToArray();
            var criterion = F<FSharpFunc<VectorNd, double>[], VectorNd, VectorNd, Iteration.ConvergenceStatus<double, double, Unit>>(
                (fs, p, next) => GaussNewton.relativeChangeOrAbsoluteStop<Unit>(1e-12, 1e-12, fs, p, next));

            var result = GaussNewton.solve<double, double>(criterion, 6, 1e-7, 50, funcs, VectorNd.CreateZeros(6));

            var converged = Assert.IsType<Iteration.IterationResult<VectorNd, Tuple<double, int>, double>.Converged>(result);
            for (int k = 0; k < 6; k++)
            {
                Assert.Equal(known[k], converged.Item1[k], 5);
            }
        }

        [Fact]
        public void MatrixSizeErrorsAndRankDeficientPseudoinverse()
        {
            RealMatrix square = RealMatrix.FromRowVectors(new[] { new[] { 1.0, 2 }, new[] { 2.0, 4 } });
            RealMatrix tall = RealMatrix.FromRowVectors(new[] { new[] { 1.0, 2 }, new[] { 3.0, 4 }, new[] { 5.0, 7 } });
            var ex = Assert.Throws<ArgumentException>(() => square * tall);
            Assert.Equal(LocalisationLib.Mathematics.MATRIX_COLUMNS_MUST_EQUAL_VECTOR_LENGTH, ex.Message);
            Assert.Throws<InvalidOperationException>(() => tall.Determinant());
            RealMatrix inverse = square.Pseudoinverse();
            Assert.Equal(0.04, inverse[0, 0], 12);
            Assert.Equal(0.08, inverse[0, 1], 12);
        }

        [Fact]
        public void GaussNewtonReportsFailureAndTimeOut()
        {
            var criterion = F<FSharpFunc<VectorNd, double>[], VectorNd, VectorNd, Iteration.ConvergenceStatus<double, double, Unit>>(
                (fs, p, next) => GaussNewton.relativeChangeOrAbsoluteStop<Unit>(0, 0, fs, p, next));
            FSharpFunc<VectorNd, double>[] notATransform = Enumerable.Range(0, 6).Select(k => F<VectorNd, double>(p => p[k] - 0.9)).ToArray();
            Assert.True(GaussNewton.solve<double, double>(criterion, 6, 1e-7, 50, notATransform, VectorNd.CreateZeros(6)).IsNotDone);

            FSharpFunc<VectorNd, double>[] cubic = Enumerable.Range(0, 6).Select(k => F<VectorNd, double>(p => Math.Pow(p[k], 3) + p[k] - 0.5)).ToArray();
            var timedOut = GaussNewton.solve<double, double>(criterion, 6, 1e-7, 1, cubic, VectorNd.CreateZeros(6));
            Assert.True(timedOut.IsTimedOut);
        }

        [Fact]
        public void StatisticsMedianMeanVarianceDeviation()
        {
            Assert.Equal(2, MathsLib.Array.median(new[] { 3.0, 1, 2 }));
            Assert.Equal(2.5, MathsLib.Array.median(new[] { 4.0, 1, 3, 2 }));
            Assert.Equal(5, MathsLib.Array.medianBy(F<double, double>(x => 2 * x), new[] { 4.0, 1, 3, 2 }));
            Assert.Equal(2.5, Seq.median(new[] { 4.0, 1, 3, 2 }));
            Assert.Equal(5, Seq.medianBy(F<double, double>(x => 2 * x), new[] { 4.0, 1, 3, 2 }));
            Assert.Equal(5, Seq.Specialised.medianBy(F<double, double>(x => 2 * x), new[] { 4.0, 1, 3, 2 }));
            Assert.Equal(4, Seq.Specialised.medianBy(F<double, double>(x => 2 * x), new[] { 3.0, 1, 2 }));
            Assert.Equal(2.5, Seq.Specialised.median(new[] { 4.0, 1, 3, 2 }));
            Assert.Equal(2.5, EnumerableExtensionsMathsFSharp.Median(new[] { 4.0, 1, 3, 2 }));
            var ex = Assert.Throws<InvalidOperationException>(() => Seq.median(new double[0]));
            Assert.Equal(LocalisationLib.Mathematics.MEDIAN_OF_EMPTY_SEQUENCE, ex.Message);

            var (mean, variance) = MathsLib.Array.meanAndVariance<double, double>(new[] { 1.0, 2, 3, 4 });
            Assert.Equal(2.5, mean);
            Assert.Equal(1.25, variance);
            Assert.Equal(Math.Sqrt(1.25), MathsLib.Array.standardDeviation<double, double, double>(new[] { 1.0, 2, 3, 4 }), 12);
        }

        [Fact]
        public void PolynomialLeastSquaresFit()
        {
            var byX = new Dictionary<double, double>();
            for (int x = -2; x <= 3; x++) byX[x] = 2 * x * x + 1;
            Assert.Equal(19, LinearLeastSquares.FitByPolynomial(byX, 2)(3), 9);

            var start = new DateTime(2020, 1, 1, 12, 0, 0);
            var byTime = new Dictionary<DateTime, double>();
            for (int s = 4; s >= 0; s--) byTime[start.AddSeconds(s)] = 5 + 2 * s;
            Assert.Equal(25, LinearLeastSquares.FitByPolynomial(byTime, 1)(start.AddSeconds(10)), 9);
        }

        [Fact]
        public void FourierTransformsAndInversesGiveBackTheInput()
        {
            double[] signal = { 1, 2, 0, -1, 3 };
            System.Numerics.Complex[] spectrum = FastFourierTransform.realToComplexFFT(signal);
            Assert.Equal(5 / Math.Sqrt(5), spectrum[0].Real, 12);
            Assert.Equal(signal, FastFourierTransform.complexToRealIFFT(spectrum).Select(x => Math.Round(x, 12)));

            double[,] image = { { 1, 2, 3 }, { 4, 5, 7 } };
            System.Numerics.Complex[,] spectrum2 = FastFourierTransform.realToComplexFFT2(image);
            Assert.Equal(22 / Math.Sqrt(6), spectrum2[0, 0].Real, 12);
            Assert.Equal(-10 / Math.Sqrt(6), spectrum2[1, 0].Real, 12);
            double[,] back = FastFourierTransform.complexToRealIFFT2(spectrum2);
            for (int r = 0; r < 2; r++)
                for (int c = 0; c < 3; c++)
                    Assert.Equal(image[r, c], back[r, c], 12);
        }

        [Fact]
        public void CorrelationFindsTheKernel()
        {
            var rng = new Random(3);
            double[,] image = new double[12, 10];
            for (int r = 0; r < 12; r++)
                for (int c = 0; c < 10; c++)
                    image[r, c] = rng.NextDouble() * 0.2;
            double[,] kernal = { { 1, 0, 1 }, { 0, 1, 0 }, { 1, 1, 1 } };
            for (int r = 0; r < 3; r++)
                for (int c = 0; c < 3; c++)
                    image[5 + r, 4 + c] += kernal[r, c];

            double[,] inReciprocalSpace = ImageProcessing.NormalisedCorrelation2D(image, kernal);
            double[,] inRealSpace = ImageProcessing.RealSpaceCorrelation(image, kernal);
            Assert.Equal((5, 4), ArgMax(inReciprocalSpace));
            Assert.Equal((5 + 2, 4 + 2), ArgMax(inRealSpace));
            // The same sum in both, the transformed one scaled by 1 / sqrt(padded size) (MathNet's symmetric transforms).
            Assert.Equal(inRealSpace[5 + 2, 4 + 2] / Math.Sqrt((12 + 2) * (10 + 2)), inReciprocalSpace[5, 4], 9);
        }

        static (int, int) ArgMax(double[,] map)
        {
            (int, int) best = (0, 0);
            for (int r = 0; r < map.GetLength(0); r++)
                for (int c = 0; c < map.GetLength(1); c++)
                    if (map[r, c] > map[best.Item1, best.Item2]) best = (r, c);
            return best;
        }

        [Fact]
        public void UnionFindComponentsAndDistributions()
        {
            var sets = new UnionFind<int>(Enumerable.Range(1, 5));
            sets.Union(1, 2);
            sets.Union(3, 2);
            Assert.True(sets.Joined(1, 3));
            Assert.False(sets.Joined(1, 4));
            Assert.Equal(new[] { 1, 1, 3 }, sets.Components().Select(c => c.Count()).OrderBy(n => n));

            var prior = new Distribution<string>(new Dictionary<string, double> { ["rain"] = 0.25, ["dry"] = 0.75 });
            var wet = new Conditional<string, bool>(new Dictionary<string, Distribution<bool>>
            {
                ["rain"] = new Distribution<bool>(new Dictionary<bool, double> { [true] = 0.9, [false] = 0.1 }),
                ["dry"] = new Distribution<bool>(new Dictionary<bool, double> { [true] = 0.2, [false] = 0.8 }),
            });
            Assert.Equal(0.9, wet.ProbabilityGiven(true, "rain"));
            Assert.Equal(0, prior.Probability("snow"));
            Distribution<Tuple<string, bool>> joint = wet.Joint(prior);
            Assert.Equal(0.225, joint.Probability(Tuple.Create("rain", true)), 12);
            Assert.Equal(0.6, joint.Probability(Tuple.Create("dry", false)), 12);
            Assert.Throws<Exception>(() => wet.ProbabilityGiven(true, "snow"));
        }

        [Fact]
        public void ParallelAndSignPostTrees()
        {
            var generator = F<Tuple<int, int>, BinaryTrees.HowToSplit<Tuple<int, int>, int>>(range =>
            {
                if (range.Item1 > range.Item2) return BinaryTrees.HowToSplit<Tuple<int, int>, int>.End;
                int mid = (range.Item1 + range.Item2) / 2;
                return mid == 4
                    ? BinaryTrees.HowToSplit<Tuple<int, int>, int>.NewParallel(Tuple.Create(range.Item1, mid - 1), mid, Tuple.Create(mid + 1, range.Item2))
                    : BinaryTrees.HowToSplit<Tuple<int, int>, int>.NewSerial(Tuple.Create(range.Item1, mid - 1), mid, Tuple.Create(mid + 1, range.Item2));
            });
            BinaryTree<int> tree = BinaryTrees.unfold(generator, Tuple.Create(1, 7));
            Assert.Equal(3, BinaryTrees.depth(tree));
            Assert.Equal(4, ((BinaryTree<int>.Node)tree).Item2);
            Assert.Equal(28, BinaryTrees.foldTernary(F<int, int, int, int>((l, m, r) => l + m + r), 0, 1, tree));
            Assert.Equal(28, BinaryTrees.foldBinary(F<int, int, int>((x, y) => x + y), 0, 1).Invoke(tree));
            BinaryTree<int> sums = BinaryTrees.accumulateUpwards(0, F<int, int>(x => x), F<int, int, int>((x, y) => x + y), 1, tree);
            Assert.Equal(6, ((BinaryTree<int>.Node)((BinaryTree<int>.Node)sums).Item1).Item2);
            BinaryTree<Tuple<int, int>> annotated = BinaryTrees.annotate3(F<int, int>(x => 1), 0, F<int, int, int, int>((l, m, r) => l + m + r), 1, tree);
            Assert.Equal(Tuple.Create(4, 7), ((BinaryTree<Tuple<int, int>>.Node)annotated).Item2);
            Assert.True(BinaryTrees.isLeaf(BinaryTrees.child(BinaryTrees.DirectionChoice.Right, BinaryTrees.child(BinaryTrees.DirectionChoice.Left, tree))));

            var leaves = BinaryLeafTrees.BinaryLeafTree<int>.NewNode(
                BinaryLeafTrees.BinaryLeafTree<int>.NewNode(BinaryLeafTrees.BinaryLeafTree<int>.NewLeaf(1), BinaryLeafTrees.BinaryLeafTree<int>.NewLeaf(2)),
                BinaryLeafTrees.BinaryLeafTree<int>.NewLeaf(4));
            SignPostTrees.SignPostTree<int, int> signposts = SignPostTrees.annotateLeafTree(F<int, int>(x => x), F<int, int, Tuple<int, int>>((x, y) => Tuple.Create(x + y, x + y)), 1, leaves);
            var root = Assert.IsType<FSharpChoice<int, Tuple<SignPostTrees.SignPostTree<int, int>, int, SignPostTrees.SignPostTree<int, int>>, Unit>.Choice2Of3>(SignPostTrees.DecomposeTree(signposts));
            Assert.Equal(7, root.Item.Item2);
            var left = SignPostTrees.DecomposeTree(SignPostTrees.child(SignPostTrees.DirectionChoice.Left, signposts));
            Assert.Equal(3, ((FSharpChoice<int, Tuple<SignPostTrees.SignPostTree<int, int>, int, SignPostTrees.SignPostTree<int, int>>, Unit>.Choice2Of3)left).Item.Item2);
            Assert.Equal(4, ((FSharpChoice<int, Tuple<SignPostTrees.SignPostTree<int, int>, int, SignPostTrees.SignPostTree<int, int>>, Unit>.Choice1Of3)SignPostTrees.DecomposeTree(SignPostTrees.child(SignPostTrees.DirectionChoice.Right, signposts))).Item);
        }
    }
}
