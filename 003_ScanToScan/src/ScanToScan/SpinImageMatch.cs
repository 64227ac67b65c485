/*
 * Finds correspondences between scene and model spin images by scoring and outlier filtering.
 * findCorrespondencesFromSIs first averages CountDataPixels over all model spin images into a
 * lambda. Then, for each scene spin image, it scores every model spin image with Similarity and
 * finds the lower and upper quartiles of those scores. It keeps only the models scoring strictly
 * above the upper quartile plus three interquartile ranges, pairs each one with the scene image,
 * and concatenates the per-scene arrays into one lazy sequence. The nested closure classes carry
 * captured values such as parameters, lambda, images and cutoffs, or act as small per-bin masks,
 * element-wise products, squaring functions and score comparers.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ScanToScan{
    public static partial class SpinImageMatch{

        /// <summary>
        /// Returns the mean of CountDataPixels over all model spin images, and that mean is the
        /// lambda passed to every Similarity call made by findCorrespondencesFromSIs. For three
        /// models counting 10, 20 and 30 pixels it returns 20.0.
        /// </summary>
        internal static double calculateLambda(SpinImages.SpinImageParameters parameters, FSharpList<SpinImages.SpinImage> modelSIs) {
            // An empty list is rejected up front, which also guarantees count is at least one, so
            // the division below cannot be 0/0.
            if (SeqModule.IsEmpty(modelSIs)) { throw new System.ArgumentException(LanguagePrimitives.ErrorStrings.InputSequenceEmptyString, "source"); }

            double total = 0.0;
            int count = 0;
            // Walks the F# list cell by cell: the empty list is the only cell whose TailOrNull is
            // null, so the loop stops once current reaches it. For [a; b] the loop visits a (next
            // = [b]), then b (next = []), then ends with current = [] and next = null, so each
            // element is counted exactly once.
            FSharpList<SpinImages.SpinImage> current = modelSIs;
            FSharpList<SpinImages.SpinImage> next = current.TailOrNull;
            while (next != null) {
                SpinImages.SpinImage spinImage = current.HeadOrDefault;
                total += SpinImageMatch.CountDataPixels(parameters, spinImage);
                count++;
                current = next;
                next = current.TailOrNull;
            }
            double result = total / (double)count;

            return result;
        }

        /// <summary>
        /// Builds the closure that CorrespondenceFinder maps over the surviving model images. It
        /// captures the scene spin image, and its result type places a spin image first and the
        /// mapped value second.
        /// </summary>
        internal static FSharpFunc<a, System.Tuple<SpinImages.SpinImage, a>> PairWithScene<a>(SpinImages.SpinImage sIFromScene) {
            return new ScenePairer<a>(sIFromScene);
        }

        /// <summary>
        /// Returns, for every scene spin image in sceneSelectionSIs, the pairs built from the model
        /// spin images that score as outliers against it, concatenated in scene order.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<Tuple<SpinImages.SpinImage, SpinImages.SpinImage>> findCorrespondencesFromSIs(SpinImages.SpinImageParameters parameters, FSharpList<SpinImages.SpinImage> modelSIs, System.Collections.Generic.IEnumerable<SpinImages.SpinImage> sceneSelectionSIs) {

            // Lambda is computed eagerly, once for the whole model list. An empty modelSIs
            // therefore throws here at call time rather than during enumeration, and every scene
            // image is scored with the same value.
            double lambda = calculateLambda(parameters, modelSIs);

            // Seq.collect is lazy: no scene image is scored until the result is enumerated, and
            // enumerating it again reruns the whole scoring. A scene image with no outlier match
            // contributes an empty array and so adds nothing to the output.
            return SeqModule.Collect<SpinImages.SpinImage, Tuple<SpinImages.SpinImage, SpinImages.SpinImage>[], Tuple<SpinImages.SpinImage, SpinImages.SpinImage>>(new CorrespondenceFinder(parameters, modelSIs, lambda), sceneSelectionSIs);
        }

        [Serializable]
        internal sealed partial class ScoredPairFunc<a> : FSharpFunc<a, Tuple<a, double>> {
            /// <summary>
            /// Captured function whose double result the class's result type pairs with each input
            /// item.
            /// </summary>
            public FSharpFunc<a, double> func;

            [DebuggerNonUserCode]
            internal ScoredPairFunc(FSharpFunc<a, double> func) {
                this.func = func;
            }
        }

        /// <summary>
        /// Strict less-than on the double in Item2 that ignores Item1, so two pairs with equal
        /// scores compare false in both directions.
        /// </summary>
        [Serializable]
        internal sealed class ScoreLessThanComparer<a> : OptimizedClosures.FSharpFunc<Tuple<a, double>, Tuple<a, double>, bool> {
            [DebuggerNonUserCode]
            internal ScoreLessThanComparer() {
            }

            public override bool Invoke(Tuple<a, double> c, Tuple<a, double> b) {
                return c.Item2 < b.Item2;
            }

            internal static readonly SpinImageMatch.ScoreLessThanComparer<a> Instance = new SpinImageMatch.ScoreLessThanComparer<a>();
        }

        /// <summary>
        /// Same ordering as ScoreLessThanComparer: compares only the score in Item2.
        /// </summary>
        [Serializable]
        internal sealed class ScoreLessThanComparerAlt<a> : OptimizedClosures.FSharpFunc<Tuple<a, double>, Tuple<a, double>, bool> {
            [DebuggerNonUserCode]
            internal ScoreLessThanComparerAlt() {
            }

            public override bool Invoke(Tuple<a, double> c, Tuple<a, double> b) {
                return c.Item2 < b.Item2;
            }

            internal static readonly SpinImageMatch.ScoreLessThanComparerAlt<a> Instance = new SpinImageMatch.ScoreLessThanComparerAlt<a>();
        }

        /// <summary>
        /// Two-argument closure that discards its first argument and returns the double, reducing
        /// an item and its score to the score.
        /// </summary>
        [Serializable]
        internal sealed class SecondValueSelector<a> : OptimizedClosures.FSharpFunc<a, double, double> {
            [DebuggerNonUserCode]
            internal SecondValueSelector() {
            }

            public override double Invoke(a tupledArg0, double tupledArg1) {
                return tupledArg1;
            }

            internal static readonly SpinImageMatch.SecondValueSelector<a> Instance = new SpinImageMatch.SecondValueSelector<a>();
        }

        [Serializable]
        internal sealed partial class CutoffTest : FSharpFunc<double, bool> {
            /// <summary>
            /// Threshold captured by this predicate on doubles.
            /// </summary>
            public double cutoff;

            [DebuggerNonUserCode]
            internal CutoffTest(double cutoff) {
                this.cutoff = cutoff;
            }
        }

        [Serializable]
        internal sealed partial class WeightedThresholdTest<a> : FSharpFunc<Tuple<a, double>, bool> {
            /// <summary>
            /// Curried function taking an item and then a double and returning a double.
            /// </summary>
            public FSharpFunc<a, FSharpFunc<double, double>> Weighting;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, bool> func2;

            [DebuggerNonUserCode]
            internal WeightedThresholdTest(FSharpFunc<a, FSharpFunc<double, double>> weighting, FSharpFunc<double, bool> func2) {
                Weighting = weighting;
                this.func2 = func2;
            }
        }

        /// <summary>
        /// Drops the score from an item-and-score pair and returns the item.
        /// </summary>
        [Serializable]
        internal sealed class PairFirstSelector<a> : FSharpFunc<Tuple<a, double>, a> {
            [DebuggerNonUserCode]
            internal PairFirstSelector() {
            }

            public override a Invoke(Tuple<a, double> tupledArg) {
                return tupledArg.Item1;
            }

            internal static readonly SpinImageMatch.PairFirstSelector<a> Instance = new SpinImageMatch.PairFirstSelector<a>();
        }

        /// <summary>
        /// Occupancy mask of one spin image: bin (i, j) gives 1 when its absolute value exceeds
        /// 1e-10 and 0 otherwise, so tiny floating-point residues count as empty. Summing it over
        /// all bins yields the number of non-empty bins.
        /// </summary>
        [Serializable]
        internal sealed class SpinImageNonZeroMask : OptimizedClosures.FSharpFunc<int, int, int> {
            public SpinImages.SpinImage spinIm;

            [DebuggerNonUserCode]
            internal SpinImageNonZeroMask(SpinImages.SpinImage spinIm) {
                this.spinIm = spinIm;
            }

            public override int Invoke(int i, int j) {
                return Math.Abs(this.spinIm.imageData[i, j]) > 1e-10 ? 1 : 0;
            }
        }

        /// <summary>
        /// Indexed map step that multiplies the bin value x at (i, j) by the same bin of the
        /// captured array. The captured array must be at least as large as the image it is applied
        /// to, or the index throws IndexOutOfRangeException.
        /// </summary>
        [Serializable]
        internal sealed class WeightedMultiplier : OptimizedClosures.FSharpFunc<int, int, double, double> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double[,] otherIm;

            [DebuggerNonUserCode]
            internal WeightedMultiplier(double[,] otherIm) {
                this.otherIm = otherIm;
            }

            public override double Invoke(int i, int j, double x) {
                return x * otherIm[i,j];
            }
        }

        /// <summary>
        /// Squares its argument; ScoreSquarer, ResidualSquarer, AreaSquarer and MagnitudeSquarer
        /// all compute the same x * x, so 3.0 and -3.0 both give 9.0.
        /// </summary>
        [Serializable]
        internal sealed class ScoreSquarer : FSharpFunc<double, double> {
            [DebuggerNonUserCode]
            internal ScoreSquarer() {
            }

            public override double Invoke(double x) {
                return x * x;
            }

            internal static readonly SpinImageMatch.ScoreSquarer Instance = new SpinImageMatch.ScoreSquarer();
        }

        [Serializable]
        internal sealed class ResidualSquarer : FSharpFunc<double, double> {
            [DebuggerNonUserCode]
            internal ResidualSquarer() {
            }

            public override double Invoke(double x) {
                return x * x;
            }

            internal static readonly SpinImageMatch.ResidualSquarer Instance = new SpinImageMatch.ResidualSquarer();
        }

        /// <summary>
        /// Overlap mask of two spin images: bin (i, j) is 1 only when both images have an absolute
        /// value above 1e-10 there, because the smaller magnitude must clear the threshold. For
        /// model 0.5 and scene 0.0 the minimum is 0.0, giving 0.
        /// </summary>
        [Serializable]
        internal sealed class OverlapMask : OptimizedClosures.FSharpFunc<int, int, int> {
            public SpinImages.SpinImage fromScene;

            public SpinImages.SpinImage fromModel;

            [DebuggerNonUserCode]
            internal OverlapMask(SpinImages.SpinImage fromScene, SpinImages.SpinImage fromModel) {
                this.fromScene = fromScene;
                this.fromModel = fromModel;
            }

            public override int Invoke(int i, int j) {
                return Math.Min(Math.Abs(this.fromModel.imageData[i, j]), Math.Abs(this.fromScene.imageData[i, j])) > 1e-10 ? 1 : 0;
            }
        }

        /// <summary>
        /// Scores one model spin image against the captured scene image with the shared lambda,
        /// keeping the image beside its score so it can be recovered after filtering. The scene
        /// image is passed to Similarity before the model image.
        /// </summary>
        [Serializable]
        internal sealed class ElementScorer : FSharpFunc<SpinImages.SpinImage, Tuple<SpinImages.SpinImage, double>> {
            public SpinImages.SpinImageParameters parameters;

            public double lambda;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SpinImages.SpinImage sIFromScene;

            [DebuggerNonUserCode]
            internal ElementScorer(SpinImages.SpinImageParameters parameters, double lambda, SpinImages.SpinImage sIFromScene) {
                this.parameters = parameters;
                this.lambda = lambda;
                this.sIFromScene = sIFromScene;
            }

            public override Tuple<SpinImages.SpinImage, double> Invoke(SpinImages.SpinImage element) {
                return new Tuple<SpinImages.SpinImage, double>(element, SpinImageMatch.Similarity(parameters, lambda, sIFromScene, element));
            }
        }

        /// <summary>
        /// Orders scored pairs by score alone and serves as the comparer for the 25% fractionile in
        /// CorrespondenceFinder.
        /// </summary>
        [Serializable]
        internal sealed class PairScoreLess : OptimizedClosures.FSharpFunc<Tuple<SpinImages.SpinImage, double>, Tuple<SpinImages.SpinImage, double>, bool> {
            [DebuggerNonUserCode]
            internal PairScoreLess() {
            }

            public override bool Invoke(Tuple<SpinImages.SpinImage, double> a, Tuple<SpinImages.SpinImage, double> b) {
                return a.Item2 < b.Item2;
            }

            internal static readonly SpinImageMatch.PairScoreLess Instance = new SpinImageMatch.PairScoreLess();
        }

        /// <summary>
        /// Same score-only ordering as PairScoreLess, used for the 75% fractionile.
        /// </summary>
        [Serializable]
        internal sealed class PairScoreOrder : OptimizedClosures.FSharpFunc<Tuple<SpinImages.SpinImage, double>, Tuple<SpinImages.SpinImage, double>, bool> {
            [DebuggerNonUserCode]
            internal PairScoreOrder() {
            }

            public override bool Invoke(Tuple<SpinImages.SpinImage, double> a, Tuple<SpinImages.SpinImage, double> b) {
                return a.Item2 < b.Item2;
            }

            internal static readonly SpinImageMatch.PairScoreOrder Instance = new SpinImageMatch.PairScoreOrder();
        }

        /// <summary>
        /// Keeps a scored pair only if its score is strictly greater than the cutoff, so a score
        /// equal to the cutoff is dropped.
        /// </summary>
        [Serializable]
        internal sealed class AboveCutoffFilter : FSharpFunc<Tuple<SpinImages.SpinImage, double>, bool> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double cutoff;

            [DebuggerNonUserCode]
            internal AboveCutoffFilter(double cutoff) {
                this.cutoff = cutoff;
            }

            public override bool Invoke(Tuple<SpinImages.SpinImage, double> x) {
                return cutoff < x.Item2;
            }
        }

        /// <summary>
        /// Strips the score once filtering is done, leaving the model spin image.
        /// </summary>
        [Serializable]
        internal sealed class PairToImageSelector : FSharpFunc<Tuple<SpinImages.SpinImage, double>, SpinImages.SpinImage> {
            [DebuggerNonUserCode]
            internal PairToImageSelector() {
            }

            public override SpinImages.SpinImage Invoke(Tuple<SpinImages.SpinImage, double> tupledArg) {
                return tupledArg.Item1;
            }

            internal static readonly SpinImageMatch.PairToImageSelector Instance = new SpinImageMatch.PairToImageSelector();
        }

        /// <summary>
        /// Per-scene step of findCorrespondencesFromSIs. It captures the parameters, the full model
        /// list and the precomputed lambda, so every scene image is scored against the same models
        /// with the same lambda.
        /// </summary>
        [Serializable]
        internal sealed class CorrespondenceFinder : FSharpFunc<SpinImages.SpinImage, Tuple<SpinImages.SpinImage, SpinImages.SpinImage>[]> {
            public SpinImages.SpinImageParameters parameters;

            public FSharpList<SpinImages.SpinImage> modelSIs;

            public double lambda;

            [DebuggerNonUserCode]
            internal CorrespondenceFinder(SpinImages.SpinImageParameters parameters, FSharpList<SpinImages.SpinImage> modelSIs, double lambda) {
                this.parameters = parameters;
                this.modelSIs = modelSIs;
                this.lambda = lambda;
            }

            public override Tuple<SpinImages.SpinImage, SpinImages.SpinImage>[] Invoke(SpinImages.SpinImage sIFromScene) {
                // Built first so that each kept model image can be paired with this scene image at
                // the end.
                FSharpFunc<SpinImages.SpinImage, Tuple<SpinImages.SpinImage, SpinImages.SpinImage>> pairWithScene = SpinImageMatch.PairWithScene<SpinImages.SpinImage>(sIFromScene);
                IEnumerable<SpinImages.SpinImage> models = this.modelSIs;
                // Seq.cache computes the Similarity scores once and shares them with both ToArray
                // calls and the filter below. Without it, each of those three enumerations would
                // rescore every model image.
                IEnumerable<Tuple<SpinImages.SpinImage, double>> scored = SeqModule.Cache<Tuple<SpinImages.SpinImage, double>>(SeqModule.Map<SpinImages.SpinImage, Tuple<SpinImages.SpinImage, double>>(new ElementScorer(this.parameters, this.lambda, sIFromScene), models));
                // Lower and upper quartile pairs are chosen by fractionile with score-only
                // comparers, and only their Item2 scores are used.
                Tuple<SpinImages.SpinImage, double> lowerQuartile = PointsLib.ArrayCustom.fractionile<Tuple<SpinImages.SpinImage, double>>(SpinImageMatch.PairScoreLess.Instance, 0.25, SeqModule.ToArray<Tuple<SpinImages.SpinImage, double>>(scored));
                Tuple<SpinImages.SpinImage, double> upperQuartile = PointsLib.ArrayCustom.fractionile<Tuple<SpinImages.SpinImage, double>>(SpinImageMatch.PairScoreOrder.Instance, 0.75, SeqModule.ToArray<Tuple<SpinImages.SpinImage, double>>(scored));
                double interquartileRange = upperQuartile.Item2 - lowerQuartile.Item2;
                // Outlier cutoff is the upper quartile plus three interquartile ranges. With
                // quartile scores 0.2 and 0.4 the range is 0.2 and the cutoff 0.4 + 0.6 = 1.0, so
                // only models scoring above 1.0 are kept. When both quartile scores are equal the
                // range is 0, and only scores strictly above that shared value pass.
                double cutoff = upperQuartile.Item2 + 3.0 * interquartileRange;
                IEnumerable<Tuple<SpinImages.SpinImage, double>> aboveCutoff = SeqModule.Filter<Tuple<SpinImages.SpinImage, double>>(new AboveCutoffFilter(cutoff), scored);

                // Drops the scores, caches the surviving model images, pairs each with the scene
                // image through pairWithScene and materialises the result into an array that keeps
                // model list order.
                return SeqModule.ToArray<Tuple<SpinImages.SpinImage, SpinImages.SpinImage>>(SeqModule.Map<SpinImages.SpinImage, Tuple<SpinImages.SpinImage, SpinImages.SpinImage>>(pairWithScene, SeqModule.Cache<SpinImages.SpinImage>(SeqModule.Map<Tuple<SpinImages.SpinImage, double>, SpinImages.SpinImage>(SpinImageMatch.PairToImageSelector.Instance, aboveCutoff))));
            }
        }

        [Serializable]
        internal sealed partial class ScenePairer<a> : FSharpFunc<a, Tuple<SpinImages.SpinImage, a>> {
            /// <summary>
            /// Scene spin image captured by PairWithScene.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SpinImages.SpinImage sIFromScene;

            [DebuggerNonUserCode]
            internal ScenePairer(SpinImages.SpinImage sIFromScene) {
                this.sIFromScene = sIFromScene;
            }
        }

        /// <summary>
        /// Same element-wise product as WeightedMultiplier: bin value x at (i, j) times the
        /// captured array's value at (i, j), so 2.0 times 0.5 gives 1.0.
        /// </summary>
        [Serializable]
        internal sealed class OtherImageWeighter : OptimizedClosures.FSharpFunc<int, int, double, double> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double[,] otherIm;

            [DebuggerNonUserCode]
            internal OtherImageWeighter(double[,] otherIm) {
                this.otherIm = otherIm;
            }

            public override double Invoke(int i, int j, double x) {
                return x * otherIm[i, j];
            }
        }

        [Serializable]
        internal sealed class AreaSquarer : FSharpFunc<double, double> {
            [DebuggerNonUserCode]
            internal AreaSquarer() {
            }

            public override double Invoke(double x) {
                return x * x;
            }

            internal static readonly SpinImageMatch.AreaSquarer Instance = new SpinImageMatch.AreaSquarer();
        }

        [Serializable]
        internal sealed class MagnitudeSquarer : FSharpFunc<double, double> {
            [DebuggerNonUserCode]
            internal MagnitudeSquarer() {
            }

            public override double Invoke(double x) {
                return x * x;
            }

            internal static readonly SpinImageMatch.MagnitudeSquarer Instance = new SpinImageMatch.MagnitudeSquarer();
        }

        /// <summary>
        /// Same overlap test as OverlapMask with the scene image held in sIFromScene: 1 only where
        /// both images have a bin magnitude above 1e-10, else 0.
        /// </summary>
        [Serializable]
        internal sealed class SceneModelOverlapMask : OptimizedClosures.FSharpFunc<int, int, int> {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SpinImages.SpinImage sIFromScene;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SpinImages.SpinImage fromModel;

            [DebuggerNonUserCode]
            internal SceneModelOverlapMask(SpinImages.SpinImage sIFromScene, SpinImages.SpinImage fromModel) {
                this.sIFromScene = sIFromScene;
                this.fromModel = fromModel;
            }

            public override int Invoke(int i, int j) {
                return Math.Min(Math.Abs(this.fromModel.imageData[i, j]), Math.Abs(this.sIFromScene.imageData[i, j])) > 1e-10 ? 1 : 0;
            }
        }
    }
}
