/*
 * Finds matching point pairs between a model cloud and a scene cloud using spin images, then grows
 * each pair into a group of consistent pairs. makeCorrespondenceGroupings downsamples both clouds
 * with one shared radius and builds octrees for them in parallel through makeTrees. It fits a
 * normal to each downsampled point from the full-resolution trees and draws a spin image per point
 * with CreateSpinImageFunction. That function reads neighbours from the downsampled tree and maps
 * them back to oriented points through a coordinate dictionary built from the same points. Scene
 * points may first be thinned by ChooseRandomSubset, and the groups are returned sorted by
 * descending length.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MathsLib;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using PointsLib;
using PointsLib.DataStructures;
using PointsLib.Maths;
using PointsLib.Utility;

namespace ScanToScan
{
    public static partial class CorrespondenceGroupsForS2S
    {
        /// <summary>
        /// Turns the sequence into a point set and builds an octree over it, with the fixed
        /// argument 16 passed through to BuildOctree.
        /// </summary>
        internal static ISpatialTree<TCoordinate> makeTree<TCoordinate>(IEnumerable<TCoordinate> points) where TCoordinate : I3DCoordinate
        {
            return FSharpOctree.Octree<TCoordinate>.BuildOctree<object>(16, PointSet3D.ofSeq<TCoordinate>(points));
        }
        /// <summary>
        /// Wraps makeTree in a delayed async, so no tree is built until the async is started;
        /// makeTrees relies on this to run all builds together under FSharpAsync.Parallel instead
        /// of one after another on the calling thread.
        /// </summary>
        internal static FSharpAsync<ISpatialTree<TCoordinate>> makeTreeAsync<TCoordinate>(IEnumerable<TCoordinate> points) where TCoordinate : I3DCoordinate
        {
            return ExtraTopLevelOperators.DefaultAsyncBuilder.Delay(
                FSharpFunc<Unit, FSharpAsync<ISpatialTree<TCoordinate>>>.FromConverter(
                    _ => ExtraTopLevelOperators.DefaultAsyncBuilder.Return(makeTree(points))));
        }

        /// <summary>
        /// Creates a spatial tree for each of the pointsets in an array, processesing
        /// in parallel using seperate tasks.
        /// </summary>
        public static ISpatialTree<TCoordinate>[] makeTrees<TPointSet, TCoordinate>(TPointSet[] pointSets)
            where TPointSet : IEnumerable<TCoordinate>
            where TCoordinate : I3DCoordinate
        {
            if (pointSets == null)
            {
                throw new ArgumentNullException(@"array");
            }
            // FSharpAsync.Parallel returns results in input order, so tree i always belongs to
            // pointSets[i]; makeCorrespondenceGroupings depends on this when it takes index 0 as
            // the model and 1 as the scene.
            FSharpAsync<ISpatialTree<TCoordinate>[]> tasks = FSharpAsync.Parallel(
                pointSets.Select(points => makeTreeAsync<TCoordinate>(points)).ToArray(), null);
            // Blocks until every tree is built, and an exception from any single build is rethrown
            // here.
            return FSharpAsync.RunSynchronously(tasks, null, null);
        }

        /// <summary>
        /// Formats one point as comma-separated values at six decimals, e.g. (1.5, 2, -3) gives
        /// "1.500000, 2.000000, -3.000000".
        /// </summary>
        internal static string line(I3DCoordinate a)
        {
            return PrintfModule.PrintFormatToStringThen<FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, string>>>>(
                new PrintfFormat<FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, string>>>, Unit, string, string, Tuple<double, double, double>>("%f, %f, %f"))
                .Invoke(a.X).Invoke(a.Y).Invoke(a.Z);
        }
        /// <summary>
        /// Writes one formatted line per point, replacing any existing file at path.
        /// </summary>
        internal static void write<T>(string path, IEnumerable<T> cloud) where T : I3DCoordinate
        {
            File.WriteAllLines(path, cloud.Select(a => line(a)));
        }

        /// <summary>
        /// Keys each oriented point by its coordinate value, so that a bare coordinate returned by
        /// a spatial tree can be turned back into the oriented point holding its normal.
        /// </summary>
        internal static CoordinateDictionaryByValue<SemiOrientedPoint> ToCoordinateDictionary(IEnumerable<SemiOrientedPoint> sOPs)
        {
            return new CoordinateDictionaryByValue<SemiOrientedPoint>(sOPs.Select(i =>
                Tuple.Create<I3DCoordinate, SemiOrientedPoint>(i.coordinate, i)));
        }

        /// <summary>
        /// Returns a function that draws one spin image per oriented point; tree and dic must hold
        /// the same coordinates, otherwise a neighbour lookup throws.
        /// </summary>
        internal static FSharpFunc<SemiOrientedPoint, SpinImages.SpinImage> CreateSpinImageFunction
           (SpinImageAlignmentParams parameters, SpinImages.SpinImageParameters spinImageParams,
           ISpatialTree<I3DCoordinate> tree, CoordinateDictionaryByValue<SemiOrientedPoint> dic)
        {
            return FSharpFunc<SemiOrientedPoint, SpinImages.SpinImage>.FromConverter(sOP =>
            {
                // For example, an image width of 10 and a bin width of 0.5 give a search radius of
                // about 7.07.
                double searchRadius = Math.Sqrt(2.0) * parameters.ImageWidthValue * spinImageParams.binWidth;
                IEnumerable<I3DCoordinate> neighbours = tree.FindAllNeighboursWithin(sOP.coordinate, searchRadius);
                // Select is lazy, so a missing dictionary entry only throws when the foreach below
                // reaches that neighbour.
                IEnumerable<SemiOrientedPoint> neighbourSOPs = neighbours.Select(neighbour =>
                {
                    Tuple<bool, SemiOrientedPoint> found = dic.TryGetValue(neighbour);
                    if (found.Item1)
                    {
                        return found.Item2;
                    }
                    throw new ArgumentException("Values must be put into the dictionary");
                });
                // Starts from an all-zero square image of pixelCount by pixelCount cells; the
                // image is then filled in place by the calls below.
                var ans = new SpinImages.SpinImage(sOP, new double[spinImageParams.pixelCount, spinImageParams.pixelCount]);
                foreach (SemiOrientedPoint anSOP in neighbourSOPs)
                {
                    // Only neighbours whose normal lies within the support angle of the centre's
                    // normal are added, which drops points on surfaces facing a different way.
                    if (anSOP.normalVector.AngleBetween(sOP.normalVector).InRadians < spinImageParams.supportAngle.InRadians)
                    {
                        AccumulateIntoSpinImage(spinImageParams, sOP, ans, anSOP.coordinate, null);
                    }
                }
                return ans;
            });
        }

        /// <summary>
        /// Randomly chooses stillToChoose values from possible.
        /// KeepAccumulator keeps track of the keepers and keepers are kept forever.
        /// </summary>
        internal static T[] ChooseRandomSubset<T>(Random ran, T[] possible, T[] keepAccumulator, int stillToChoose)
        {
            // Each element is kept with probability about stillToChoose / possible.Length. If
            // exactly enough are kept, the result is done; if too many, the kept set is narrowed
            // by recursion; if too few, they are banked and the rest are drawn from the rejects.
            // Example: choosing 3 of 10 keeps 5, so 3 of those 5 are chosen next; if that pass
            // keeps 2, they are banked and 1 of the other 3 is drawn. stillToChoose should lie
            // between 0 and possible.Length.
            var tuple = ArrayModule.Partition(FSharpFunc<T, bool>.FromConverter(a => ran.Next(possible.Length) < stillToChoose), possible);
            T[] keep = tuple.Item1;
            T[] reject = tuple.Item2;
            if (keep.Length == stillToChoose)
            {
                return keepAccumulator.Concat(keep).ToArray();
            }
            else if (keep.Length > stillToChoose)
            {
                return ChooseRandomSubset(ran, keep, keepAccumulator, stillToChoose);
            }
            else
            {
                return ChooseRandomSubset(ran, reject, keepAccumulator.Concat(keep).ToArray(),
                    stillToChoose - keep.Length);
            }
        }

        /// <summary>
        /// Uses spin-image coordinates of the neighbour relative to the centre: radius is its
        /// distance from the line through the centre along the normal, and height is its
        /// displacement projected onto the normal.
        /// </summary>
        internal static void AccumulateIntoSpinImage(SpinImages.SpinImageParameters spinImageParams, SemiOrientedPoint centre,
           SpinImages.SpinImage ans, I3DCoordinate neighbour, Unit unitVar)
        {
            double[,] image = ans.imageData;
            double radius = Lines.distance(new Line(centre.coordinate, centre.normalVector), neighbour);
            double height = CoordinateExtensionsFSharp.DisplacementToPoint(centre.coordinate, neighbour).Dot(centre.normalVector);
            FSharpOption<Tuple<int, int>> fSharpOption;
            double dRadius;
            double dHeight;
            // A point counts only if radius lies in [0, N·b) and height lies in [-N·b/2, N·b/2],
            // where N is pixelCount and b is binWidth; height is shifted by N·b/2 so that bin
            // indices start at zero. Example: N=10, b=0.5, radius 1.3 and height -0.2 give dRadius
            // 2.6 and dHeight 4.6, so the bins are (2, 4).
            if
            (0.0 <= radius && radius < spinImageParams.pixelCount * spinImageParams.binWidth
            && -0.5 * spinImageParams.pixelCount * spinImageParams.binWidth <= height
                && height <= 0.5 * spinImageParams.pixelCount * spinImageParams.binWidth)
            {
                dRadius = radius / spinImageParams.binWidth;
                dHeight = (height + 0.5 * spinImageParams.pixelCount * spinImageParams.binWidth) / spinImageParams.binWidth;
                fSharpOption = FSharpOption<Tuple<int, int>>.Some(new Tuple<int, int>((int)dRadius, (int)dHeight));
            }
            else
            {
                fSharpOption = null;
            }
            // The fractional parts are worked out whatever the range test gave, but they are only
            // used when a bin was found; in the example they are 0.6 and 0.6.
            dRadius = radius / spinImageParams.binWidth - Math.Floor(radius / spinImageParams.binWidth);
            dHeight = (height + 0.5 * spinImageParams.pixelCount * spinImageParams.binWidth) / spinImageParams.binWidth - Math.Floor((height + 0.5 * spinImageParams.pixelCount * spinImageParams.binWidth) / spinImageParams.binWidth);
            if (fSharpOption != null)
            {
                AccumulateBilinear(spinImageParams, image, fSharpOption, dRadius, dHeight, null);
                return;
            }
        }

        /// <summary>
        /// Splits a unit weight over the four cells around the bin, with weights from the two
        /// fractions. In the example, cell [2,4] gets 0.16, [3,4] gets 0.24, [2,5] gets 0.24 and
        /// [3,5] gets 0.36. A cell past the last index is skipped, so points near the outer radius
        /// or top edge add less than 1 in total.
        /// </summary>
        internal static void AccumulateBilinear(SpinImages.SpinImageParameters spinImageParams, double[,] image,
          FSharpOption<Tuple<int, int>> binIndices, double radiusFraction,
          double heightFraction, Unit unitVar)
        {
            FSharpOption<Tuple<int, int>> fSharpOption = binIndices;
            // The image is indexed [radius bin, height bin], so Item1 gives the row and Item2 the
            // column.
            int item = fSharpOption.Value.Item2;
            int item2 = fSharpOption.Value.Item1;
            double value = ((1.0 - radiusFraction) * (1.0 - heightFraction));
            if (item2 >= 0 && item2 < spinImageParams.pixelCount && item >= 0 && item < spinImageParams.pixelCount)
            {
                image[item2, item] += value;
            }
            int num2 = item2 + 1;
            value = radiusFraction * (1.0 - heightFraction);
            if (num2 >= 0 && num2 < spinImageParams.pixelCount && item >= 0 && item < spinImageParams.pixelCount)
            {
                image[num2, item] += value;
            }
            int num3 = item + 1;
            value = (1.0 - radiusFraction) * heightFraction;
            if (item2 >= 0 && item2 < spinImageParams.pixelCount && num3 >= 0 && num3 < spinImageParams.pixelCount)
            {
                image[item2, num3] += value;
            }
            int num4 = item2 + 1;
            int num5 = item + 1;
            value = radiusFraction * heightFraction;
            if (num4 >= 0 && num4 < spinImageParams.pixelCount && num5 >= 0 && num5 < spinImageParams.pixelCount)
            {
                image[num4, num5] += value;
                return;
            }
        }

        /// <summary>
        /// Create a range of correspondence groupings for the given parameters.
        /// </summary>
        public static FSharpList<FSharpList<Tuple<SemiOrientedPoint, SemiOrientedPoint>>>
            makeCorrespondenceGroupings<TTrans, T1, T2>(ParametrizedPointTransformType<TTrans> transformtype,
           SpinImageAlignmentParams parameters, ISpatialTree<T1> modelTree, IEnumerable<I3DCoordinate> modelpoints,
           ISpatialTree<T2> sceneTree, IEnumerable<I3DCoordinate> scenepoints)
            where T1 : I3DCoordinate
            where T2 : I3DCoordinate
        {
            // One radius is computed from the model and reused for the scene, so both clouds are
            // thinned alike; twice this radius also becomes the spin-image bin width below.
            double radius = Voxelise.radiusForUniform<T1, I3DCoordinate>(100, parameters.DownSampleSizeValue, modelTree, modelpoints);
            FSharpList<I3DCoordinate> downSampleModel = SeqModule.ToList<I3DCoordinate>(Voxelise.uniformDownSample(radius, modelpoints));
            Console.Out.Write("{0} points in downsampled model\n", downSampleModel.Length);
            FSharpList<I3DCoordinate> downSampleScene = SeqModule.ToList<I3DCoordinate>(Voxelise.uniformDownSample(radius, scenepoints));
            // The model is placed at index 0 and the scene at index 1, which the two lines below
            // rely on.
            var downSampledTrees = makeTrees<FSharpList<I3DCoordinate>, I3DCoordinate>
                (new[] { downSampleModel, downSampleScene });
            var downSampledModelTree = downSampledTrees[0];
            var downSampledSceneTree = downSampledTrees[1];
            // Normals are fitted from the k nearest neighbours in the full-resolution model tree
            // rather than the downsampled one. Fewer than 3 neighbours raises an argument
            // exception that carries the point set, and Parallel.Map keeps results in the order of
            // downSampleModel.
            SemiOrientedPoint[] sOPs0 = ArrayModule.Parallel.Map(FSharpFunc<I3DCoordinate, SemiOrientedPoint>.FromConverter(i =>
            {
                IEnumerable<T1> closestPoints = modelTree.FindKNearestNeighboursTo(i, parameters.NeighboursForNormalValue);
                I3DPointSet<T1> closestPointsSet = PointSet3D.ofSeq(closestPoints);
                Vector3d normal3d = closestPointsSet.Count < 3
                    ? ReflectionUtils.raiseReflectiveArgumentException<Vector3d>(
                        FSharpExpr.Cast<I3DPointSet<T1>>(FSharpExpr.ValueWithName<I3DPointSet<T1>>(closestPointsSet, "pointset")),
                        "Calculating normal requires at least 3 points")
                    : FitNormalToModelPoints(closestPointsSet, null);
                var temp1 = new SemiOrientedPoint(i, normal3d);

                return (temp1);
            }), downSampleModel.ToArray());
            // Same as for the model, but using the full scene tree and FitNormalToScenePoints.
            SemiOrientedPoint[] sOPs = ArrayModule.Parallel.Map(FSharpFunc<I3DCoordinate, SemiOrientedPoint>.FromConverter(i =>
            {
                IEnumerable<T2> closestPoints = sceneTree.FindKNearestNeighboursTo(i, parameters.NeighboursForNormalValue);
                I3DPointSet<T2> closestPointsSet = PointSet3D.ofSeq(closestPoints);
                Vector3d normal3d = closestPointsSet.Count < 3
                    ? ReflectionUtils.raiseReflectiveArgumentException<Vector3d>(
                        FSharpExpr.Cast<I3DPointSet<T2>>(FSharpExpr.ValueWithName<I3DPointSet<T2>>(closestPointsSet, "pointset")),
                        "Calculating normal requires at least 3 points")
                    : FitNormalToScenePoints(closestPointsSet, null);
                var temp3 = new SemiOrientedPoint(i, normal3d);

                return (temp3);
            }), downSampleScene.ToArray());
            // Both dictionaries are keyed by downsampled coordinates, matching the downsampled
            // trees passed to CreateSpinImageFunction, as that function requires.
            CoordinateDictionaryByValue<SemiOrientedPoint> dic1 = ToCoordinateDictionary(sOPs0);
            CoordinateDictionaryByValue<SemiOrientedPoint> dic2 = ToCoordinateDictionary(sOPs);
            var spinImageParams = new SpinImages.SpinImageParameters(parameters.ImageWidthValue, 2.0 * radius, parameters.AngleSupportValue);
            // Every downsampled model point gets a spin image, while the scene side may be sampled
            // below.
            var temp2 = ArrayModule.Parallel.Map(CreateSpinImageFunction(parameters, spinImageParams, downSampledModelTree, dic1),
                sOPs0.ToArray());
            var spinImages1 = SeqModule.ToList<SpinImages.SpinImage>(temp2);
            SemiOrientedPoint[] sampledSOPs = sOPs.ToArray();
            // The Random has no seed, so the scene subset, and with it the correspondences, can
            // differ from run to run.
            var random = new Random();
            int numbertoSampleAt = parameters.SceneRandomSampleSizeValue;
            // Sampling happens only when fewer points are requested than exist; otherwise every
            // scene point is imaged.
            SemiOrientedPoint[] subSOPs = numbertoSampleAt < sampledSOPs.Length ?
                ChooseRandomSubset(random, sampledSOPs, new SemiOrientedPoint[] { }, numbertoSampleAt) : sampledSOPs;
            var temp = ArrayModule.Parallel.Map(CreateSpinImageFunction(parameters, spinImageParams, downSampledSceneTree, dic2), subSOPs);
            // Matched spin-image pairs are turned back into pairs of the oriented points they were
            // drawn around.
            Tuple<SemiOrientedPoint, SemiOrientedPoint>[] sOPCorrespondences = (from t in SpinImageMatch.findCorrespondencesFromSIs(spinImageParams, spinImages1, temp)
                                                                                select Tuple.Create<SemiOrientedPoint, SemiOrientedPoint>(t.Item1.semiOrientedPoint, t.Item2.semiOrientedPoint)).ToArray();
            Console.Out.Write("{0} correspondences \n", sOPCorrespondences.Length);

            // The grouping distance is four times the mean spacing of the downsampled model.
            double gamma = 4.0 * SpatialTree.meshSpacing<I3DCoordinate, I3DCoordinate>(downSampledModelTree, downSampleModel);
            // One group is grown from each correspondence, so there are as many groups as
            // correspondences; sorting by negative length puts the largest groups first.
            var values = ArrayModule.ToList(ArrayModule.SortBy(
                FSharpFunc<FSharpList<Tuple<SemiOrientedPoint, SemiOrientedPoint>>, int>.FromConverter(x => -x.Length),
                ArrayModule.Parallel.Map(
                    FSharpFunc<Tuple<SemiOrientedPoint, SemiOrientedPoint>, FSharpList<Tuple<SemiOrientedPoint, SemiOrientedPoint>>>.FromConverter(x =>
                        CorrespondenceGrouping.correspondenceGroup(gamma, parameters.CorrespondenceThresholdValue, sOPCorrespondences, x.Item1, x.Item2)),
                    sOPCorrespondences)));
            Console.Out.Write("{0} groups \n", values.Length);

            return values;
        }
    }
}
