using System.Collections.Generic;
using System.Linq;
using MathsLib;
using PointsLib.Images.ImageProcessing;

namespace PointsLib.Utility
{
    public static class CorrespondingPointSetExtensions
    {
        public static CorrespondingPointSet3D<T> AsCorrespondingPointSet3D<T>(this IEnumerable<T> matches) where T : IMatchedPoint
        {
            return new CorrespondingPointSet3D<T>(matches);
        }

        /// <summary>
        /// The matches with their comparison points (the detected targets) moved by the transform (4x4), e.g. into the control points' frame.
        /// </summary>
        public static IEnumerable<PointMatchWithFitness> TransformComparisonBy(this IEnumerable<PointMatchWithFitness> matches, RealMatrix transformationMatrix)
        {
            return matches.Select(m => new PointMatchWithFitness(m.ReferencePoint, CoordinateFactory.Create3DCartesian(transformationMatrix.TransformPoint(m.ComparisonPoint)), m.Fitness));
        }
    }
}
