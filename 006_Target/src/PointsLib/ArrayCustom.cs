using System;
using Microsoft.FSharp.Core;

namespace PointsLib
{
    public static class ArrayCustom
    {
        /// <summary>
        /// The element at the fraction <paramref name="q"/> (0 the least, 1 the greatest) of the array ordered by
        /// <paramref name="lessThan"/>, at the nearest rank; the array is left as it is.
        /// </summary>
        public static T fractionile<T>(FSharpFunc<T, FSharpFunc<T, bool>> lessThan, double q, T[] array)
        {
            if (array.Length == 0)
            {
                throw new ArgumentException("The array is empty", nameof(array));
            }
            T[] sorted = (T[])array.Clone();
            System.Array.Sort(sorted, (a, b) => FSharpFunc<T, T>.InvokeFast(lessThan, a, b) ? -1 : FSharpFunc<T, T>.InvokeFast(lessThan, b, a) ? 1 : 0);
            return sorted[(int)Math.Round(q * (sorted.Length - 1))];
        }
    }
}
