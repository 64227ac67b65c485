using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;
using Microsoft.FSharp.Core;

namespace PointsLib
{
    public static class CoordinateExtensions
    {
        public static Vector3d AsVector3d(this I3DCoordinate coordinate)
        {
            return new Vector3d(coordinate.X, coordinate.Y, coordinate.Z);
        }

        public static I3DPointSet<T> AsI3DPointSet<T>(this IEnumerable<T> points) where T : I3DCoordinate
        {
            return new PointSet3D<T>(points);
        }

        /// <summary>
        /// Population standard deviation of the selected values (MathsLib's standardDeviationBy).
        /// </summary>
        public static double StandardDeviation<T>(this IEnumerable<T> items, Func<T, double> selector)
        {
            return MathsLib.Array.standardDeviationBy<T, double, double, double>(FuncConvert.FromFunc(selector), items.ToArray());
        }
    }
}
