// Spin-image matching and similarity, correspondence grouping, transform-neighbourhood equality, and the
// methodologies' closures.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MathsLib;
using Microsoft.FSharp.Core;
using PointsLib;
using PointsLib.Maths;

namespace ScanToScan
{
    public static partial class SpinImageMatch
    {
        /// <summary>
        /// The number of the image's pixels that hold data (the mean over the model's images is Johnson's lambda).
        /// </summary>
        internal static double CountDataPixels(SpinImages.SpinImageParameters parameters, SpinImages.SpinImage spinImage)
        {
            SpinImageNonZeroMask mask = new SpinImageNonZeroMask(spinImage);
            double count = 0;
            for (int i = 0; i < parameters.ImageWidth; i++)
            {
                for (int j = 0; j < parameters.ImageWidth; j++)
                {
                    count += mask.Invoke(i, j);
                }
            }
            return count;
        }

        /// <summary>
        /// Johnson's similarity of two spin images: atanh(R)^2 - lambda / (N - 3), with R the linear correlation of
        /// the N pixels where both images hold data (-lambda when N is 3 or less: nothing to compare).
        /// </summary>
        internal static double Similarity(SpinImages.SpinImageParameters parameters, double lambda, SpinImages.SpinImage sIFromScene, SpinImages.SpinImage fromModel)
        {
            SceneModelOverlapMask overlap = new SceneModelOverlapMask(sIFromScene, fromModel);
            double n = 0, sumP = 0, sumQ = 0, sumPP = 0, sumQQ = 0, sumPQ = 0;
            for (int i = 0; i < parameters.ImageWidth; i++)
            {
                for (int j = 0; j < parameters.ImageWidth; j++)
                {
                    if (overlap.Invoke(i, j) == 1)
                    {
                        double p = sIFromScene.Image[i, j];
                        double q = fromModel.Image[i, j];
                        n++;
                        sumP += p;
                        sumQ += q;
                        sumPP += p * p;
                        sumQQ += q * q;
                        sumPQ += p * q;
                    }
                }
            }
            if (n <= 3)
            {
                return -lambda;
            }
            double spread = Math.Sqrt((n * sumPP - sumP * sumP) * (n * sumQQ - sumQ * sumQ));
            double r = spread > 0 ? (n * sumPQ - sumP * sumQ) / spread : 0;
            r = Math.Max(-1 + 1e-9, Math.Min(1 - 1e-9, r));
            return Math.Pow(Math.Atanh(r), 2) - lambda / (n - 3);
        }

        internal sealed partial class ScoredPairFunc<a>
        {
            public override Tuple<a, double> Invoke(a x)
            {
                return new Tuple<a, double>(x, func.Invoke(x));
            }
        }

        internal sealed partial class CutoffTest
        {
            public override bool Invoke(double x)
            {
                return cutoff < x;
            }
        }

        internal sealed partial class WeightedThresholdTest<a>
        {
            public override bool Invoke(Tuple<a, double> scored)
            {
                return func2.Invoke(FSharpFunc<a, double>.InvokeFast(Weighting, scored.Item1, scored.Item2));
            }
        }

        internal sealed partial class ScenePairer<a>
        {
            public override Tuple<SpinImages.SpinImage, a> Invoke(a fromModel)
            {
                return new Tuple<SpinImages.SpinImage, a>(sIFromScene, fromModel);
            }
        }
    }

    public static partial class CorrespondenceGroupsForS2S
    {
        internal static Vector3d FitNormalToModelPoints<T>(I3DPointSet<T> points, Unit unitVar) where T : I3DCoordinate
        {
            return fitNormalFacingScanner(points);
        }

        internal static Vector3d FitNormalToScenePoints<T>(I3DPointSet<T> points, Unit unitVar) where T : I3DCoordinate
        {
            return fitNormalFacingScanner(points);
        }

        /// <summary>
        /// The normal of the points' plane, turned towards the scanner (the origin of the scan's frame), so that the
        /// same surface has the same normal in two scans.
        /// </summary>
        private static Vector3d fitNormalFacingScanner<T>(I3DPointSet<T> points) where T : I3DCoordinate
        {
            Plane plane = PlaneFitting.FitPlaneToPoints(points.Cast<I3DCoordinate>());
            return plane.Normal.Dot(plane.PointOnPlane.AsVector3d()) > 0 ? -plane.Normal : plane.Normal;
        }
    }

    public static partial class CorrespondenceGrouping
    {
        /// <summary>
        /// Johnson's geometric consistency of two correspondences: the larger of the two differences between the
        /// spin-map coordinates of one correspondence's points in the other's bases, relative to their size.
        /// </summary>
        internal static double correspondenceModelInRelationToOtherCorrespondence(double gamma, SemiOrientedPoint correspondence_0, SemiOrientedPoint correspondence_1,
            SemiOrientedPoint other_0, SemiOrientedPoint other_1)
        {
            return Math.Max(relativeDistance(gamma, other_0, other_1, correspondence_0, correspondence_1), relativeDistance(gamma, correspondence_0, correspondence_1, other_0, other_1));
        }
    }

    public abstract partial class TransformNeighbourhood
    {
        /// <summary>
        /// Whether the transform is within the neighbourhood: for a simple one, turned by no more than its angle and
        /// moved by no more than its distance from its correspondence's transform; for a compound one, in both parts.
        /// </summary>
        public bool Contains(RigidTransform transform)
        {
            if (this is Simple simple)
            {
                RigidTransform centre = simple.item1.Transform;
                return (centre.Rotation / transform.Rotation).Angle().InRadians <= simple.item2.InRadians
                    && (centre.Translation - transform.Translation).Magnitude <= simple.item3;
            }
            if (this is Compound compound)
            {
                return compound.item1.Contains(transform) && compound.item2.Contains(transform);
            }
            return true;
        }

        public bool Equals(TransformNeighbourhood obj)
        {
            return Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this is Simple simple)
            {
                return obj is Simple other && comp.Equals(simple.item1, other.item1) && simple.item2.Equals(other.item2, comp) && simple.item3 == other.item3;
            }
            if (this is Compound compound)
            {
                return obj is Compound other && compound.item1.Equals(other.item1, comp) && compound.item2.Equals(other.item2, comp);
            }
            return obj is AllNeighbourhood;
        }
    }

    public static partial class S2SMethodologies
    {
        internal sealed partial class RigidPartialAlign<T>
        {
            internal RigidPartialAlign(RigidSpinImageScan2ScanMethodology<T> @this)
            {
                this.@this = @this;
            }
        }

        internal sealed partial class RigidAlignClosure<T>
        {
            internal RigidAlignClosure(RigidSpinImageScan2ScanMethodology<T> @this, IEnumerable<I3DCoordinate> model)
            {
                this.@this = @this;
                this.model = model;
            }

            public override MathsLib.Iteration.IterationResult<RigidTransform, Tuple<double, int>, double> Invoke(IEnumerable<I3DCoordinate> scene)
            {
                return this.@this.align(this.model, scene);
            }
        }
    }
}

namespace NeighbourhoodAdapters
{
    using System.Collections.Generic;
    using PointsLib;

    internal static partial class SpinImageClosures
    {
        internal sealed partial class ScanAlignClosure<T>
        {
            internal ScanAlignClosure(ScanToScan.ScaleAndRotateSpinImageScan2ScanMethodology<T> @this, IEnumerable<I3DCoordinate> model)
            {
                this.@this = @this;
                this.model = model;
            }
        }
    }

    internal static partial class NonRigidClosures
    {
        internal sealed partial class NonRigidAlignClosure<T>
        {
            internal NonRigidAlignClosure(ScanToScan.NonRigidSpinImageScan2ScanMethodology<T> @this, IEnumerable<I3DCoordinate> model)
            {
                this.@this = @this;
                this.model = model;
            }
        }
    }
}
