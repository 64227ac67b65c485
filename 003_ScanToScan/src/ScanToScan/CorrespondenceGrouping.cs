/*
 * Groups pairs of matching points from two scans into a mutually consistent set. Starting from a
 * seed pair, each candidate pair is kept only if
 * correspondenceModelInRelationToOtherCorrespondence gives a value strictly below the threshold
 * against every pair already kept. Accepted pairs are prepended, so the newest pair is at the head
 * of the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PointsLib;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace ScanToScan
{
    public static partial class CorrespondenceGrouping
    {
        // distance of a point from the line through the basis along its normal
        private static double alpha(SemiOrientedPoint basis, I3DCoordinate point) =>
            Lines.distance<I3DCoordinate>(new Line(basis.coordinate, basis.normalVector), point);
        // height of a point along the normal of the basis
        private static double beta(SemiOrientedPoint basis, I3DCoordinate point) =>
            CoordinateExtensionsFSharp.DisplacementToPoint(basis.coordinate, point).Dot(basis.normalVector);

        /// <summary>
        /// Describes each point by its radial distance (alpha) and height (beta) relative to the
        /// basis in its own scan. It then compares the two (alpha, beta) positions.
        /// </summary>
        private static double relativeDistance(double gamma, SemiOrientedPoint basis_0, SemiOrientedPoint basis_1, SemiOrientedPoint point_0, SemiOrientedPoint point_1)
        {
            var alpha_0 = alpha(basis_0, point_0.coordinate);
            var beta_0 = beta(basis_0, point_0.coordinate);
            var alpha_1 = alpha(basis_1, point_1.coordinate);
            var beta_1 = beta(basis_1, point_1.coordinate);

            var length_0 = Math.Sqrt(alpha_0 * alpha_0 + beta_0 * beta_0);
            var length_1 = Math.Sqrt(alpha_1 * alpha_1 + beta_1 * beta_1);
            var difference = Math.Sqrt((alpha_0 - alpha_1) * (alpha_0 - alpha_1) + (beta_0 - beta_1) * (beta_0 - beta_1));

            // The offset between the two positions is divided by their mean length, then by 1 -
            // exp(-(L0+L1)/(2γ)), which raises the value for points near the basis. Example: if L0
            // = L1 = γ and the offset is 0.1γ, the result is 0.1 / (1 - e^-1) ≈ 0.158.
            return difference / (0.5 * (length_0 + length_1)) / (1.0 - Math.Exp(-(length_0 + length_1) / (2.0 * gamma)));
        }

        /// <summary>
        /// Returns the group with the candidate pair consed on if it passes the check, otherwise
        /// returns the group unchanged.
        /// </summary>
        internal static FSharpList<Tuple<SemiOrientedPoint, SemiOrientedPoint>> groupAddOrNot(double gamma, double threshold, 
            FSharpList<Tuple<SemiOrientedPoint, SemiOrientedPoint>> group, SemiOrientedPoint correspondence_0, SemiOrientedPoint correspondence_1)
        {
            var tuple = new Tuple<SemiOrientedPoint, SemiOrientedPoint>(correspondence_0, correspondence_1);

            FSharpFunc<SemiOrientedPoint, FSharpFunc<SemiOrientedPoint, double>> func
                       = FSharpFunc<SemiOrientedPoint, FSharpFunc<SemiOrientedPoint, double>>.FromConverter(
                   df1 => FSharpFunc<SemiOrientedPoint, double>.FromConverter(
                   df2 => correspondenceModelInRelationToOtherCorrespondence(gamma, correspondence_0, correspondence_1, df1, df2)));

            FSharpFunc<double, bool> func2 = FSharpFunc<double, bool>.FromConverter(y => (threshold > Convert.ToDouble(y)));// return true if it is smaller then threshold

            
            bool add;
            // All is true on an empty group, so the first candidate is always added. The
            // comparison is strict, so a value equal to the threshold rejects the pair.
            add = group.All(t => func2.Invoke(func.Invoke(t.Item1).Invoke(t.Item2)));

            if (add) return FSharpList<Tuple<SemiOrientedPoint, SemiOrientedPoint>>.Cons(tuple, group);
            else return group;
        }

        public static FSharpList<Tuple<SemiOrientedPoint, SemiOrientedPoint>> correspondenceGroup(double gamma, double threshold, IEnumerable<Tuple<SemiOrientedPoint, SemiOrientedPoint>> correspondences,
                                                                                      SemiOrientedPoint start_0, SemiOrientedPoint start_1)
        {
            var start = new Tuple<SemiOrientedPoint, SemiOrientedPoint>(start_0, start_1);
            // Folds over the candidates in enumeration order. Pairs accepted earlier constrain
            // later ones, so a different order can produce a different group.
            return correspondences.Aggregate(FSharpList<Tuple<SemiOrientedPoint, SemiOrientedPoint>>.Cons(start, FSharpList<Tuple<SemiOrientedPoint, SemiOrientedPoint>>.Empty),
                (group, tupledArg) =>
                {

                    var correspondence_0 = tupledArg.Item1;
                    var correspondence_1 = tupledArg.Item2;

                    var tuple = new Tuple<SemiOrientedPoint, SemiOrientedPoint>(correspondence_0, correspondence_1);

                    if (group.All(t => threshold > correspondenceModelInRelationToOtherCorrespondence(gamma, correspondence_0, correspondence_1, t.Item1, t.Item2))) return FSharpList<Tuple<SemiOrientedPoint, SemiOrientedPoint>>.Cons(tuple, group);
                    return group;
                }
            );
        }
    }
}
