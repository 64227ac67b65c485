/*
 * Wraps MathNet's in-place one-dimensional Fourier routines so that forward and inverse transforms
 * return new arrays. One-dimensional real input is widened to complex values with zero imaginary
 * parts and passed to complexToComplexFFT. The one-dimensional inverse keeps only the real part of
 * complexToComplexIFFT. The two-dimensional versions copy the input, transform every row and then
 * every column of the copy, and leave the caller's array unchanged. The real-valued variants map
 * element by element through the two stateless converter singletons before or after that.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MathsLib;
using MathNet.Numerics.IntegralTransforms;

namespace MathsLib
{
    [RequireQualifiedAccess]
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class FastFourierTransform
    {
        /// Performs a Fast Fourier Transform of a double array and returns the result as a complex array.
        public static System.Numerics.Complex[] realToComplexFFT(double[] array)
        {
            // Null input is rejected before any allocation; an empty array yields an empty complex
            // array that is passed straight on.
            if (array != null)
            {
                System.Numerics.Complex[] complexArray = new System.Numerics.Complex[array.Length];
                for (int index = 0; index < complexArray.Length; ++index)
                    complexArray[index] = new System.Numerics.Complex(array[index], 0.0);
                return FastFourierTransform.complexToComplexFFT(complexArray);
            }
            throw new ArgumentNullException("array");
        }


        /// Performs an Inverse Fast Fourier Transform of a complex array and returns the real part of that as a double array.
        public static double[] complexToRealIFFT(System.Numerics.Complex[] array)
        {
            // Inverts through complexToComplexIFFT and keeps only each Real part. The imaginary
            // parts, which are near zero for the spectrum of a real signal, are discarded.
            System.Numerics.Complex[] ifftArray = FastFourierTransform.complexToComplexIFFT(array);
            if (ifftArray != null)
            {
                double[] realArray = new double[ifftArray.Length];
                for (int index = 0; index < realArray.Length; ++index)
                    realArray[index] = ifftArray[index].Real;
                return realArray;
            }
            throw new ArgumentNullException("array");
        }

        /// <summary>
        /// Copies row rw into a scratch buffer, transforms it in place with Fourier.Forward, and
        /// writes it back over the row. Columns are counted from the array's own lower bound, while
        /// rw is used as an absolute index. Example: a 3-by-4 array gives a 4-point transform of
        /// the chosen row.
        /// </summary>
        internal static void TransformRow(System.Numerics.Complex[,] array, int rw)
        {
            int lowerBound = array.GetLowerBound(1);
            int length = array.GetLength(1);
            System.Numerics.Complex[] complexArray = new System.Numerics.Complex[length];
            for (int index = 0; index < length; ++index)
                complexArray[index] = array[rw, lowerBound + index];
            Fourier.Forward(complexArray);
            for (int index = 0; index < length; ++index)
                array[rw, lowerBound + index] = complexArray[index];
        }

        /// <summary>
        /// Works like TransformRow along dimension 0: column cl is gathered from the row lower
        /// bound upward, transformed, and written back over itself.
        /// </summary>
        internal static void TransformColumn(System.Numerics.Complex[,] array, int cl)
        {
            int lowerBound = array.GetLowerBound(0);
            int length = array.GetLength(0);
            System.Numerics.Complex[] complexArray = new System.Numerics.Complex[length];
            for (int index = 0; index < length; ++index)
                complexArray[index] = array[lowerBound + index, cl];
            Fourier.Forward(complexArray);
            for (int index = 0; index < length; ++index)
                array[lowerBound + index, cl] = complexArray[index];
        }

        /// Performs a Fast Fourier Transform of a complex 2D array and returns the result as a complex 2D array.
        public static System.Numerics.Complex[,] complexToComplexFFT2(System.Numerics.Complex[,] array)
        {
            // The copy keeps the caller's array unchanged, because the row and column passes
            // overwrite their target in place.
            System.Numerics.Complex[,] complexArray1 = Array2DModule.Copy(array);
            int rows = array.GetLength(0);
            // The 2D DFT is separable, so transforming all rows and then all columns gives the
            // full two-dimensional transform.
            for (int index = 0; index < rows; ++index)
                FastFourierTransform.TransformRow(complexArray1, index);
            int cols = array.GetLength(1);
            for (int index = 0; index < cols; ++index)
                FastFourierTransform.TransformColumn(complexArray1, index);
            return complexArray1;
        }

        /// Performs a Fast Fourier Transform of a double 2D array and returns the result as a complex 2D array.
        public static System.Numerics.Complex[,] realToComplexFFT2(double[,] array)
        {
            // Widens each real entry to a complex number with zero imaginary part, then runs the
            // 2D forward transform on that new array.
            return FastFourierTransform.complexToComplexFFT2(Array2DModule.Map<double, System.Numerics.Complex>(RealToComplexConverter.Instance, array));
        }

        /// <summary>
        /// Mirrors TransformRow using Fourier.Inverse with the library's default options, matching
        /// those of the forward pass, so a forward then inverse pass restores the row up to
        /// rounding.
        /// </summary>
        internal static void InverseRow(System.Numerics.Complex[,] array, int rw)
        {
            int lowerBound = array.GetLowerBound(1);
            int length = array.GetLength(1);
            System.Numerics.Complex[] complexArray = new System.Numerics.Complex[length];
            for (int index = 0; index < length; ++index)
                complexArray[index] = array[rw, lowerBound + index];
            Fourier.Inverse(complexArray);
            for (int index = 0; index < length; ++index)
                array[rw, lowerBound + index] = complexArray[index];
        }

        internal static void InverseColumn(System.Numerics.Complex[,] array, int cl)
        {
            int lowerBound = array.GetLowerBound(0);
            int length = array.GetLength(0);
            System.Numerics.Complex[] complexArray = new System.Numerics.Complex[length];
            for (int index = 0; index < length; ++index)
                complexArray[index] = array[lowerBound + index, cl];
            Fourier.Inverse(complexArray);
            for (int index = 0; index < length; ++index)
                array[lowerBound + index, cl] = complexArray[index];
        }

        /// Performs an Inverse Fast Fourier Transform of a complex 2D array and returns the result as a complex 2D array.
        public static System.Numerics.Complex[,] complexToComplexIFFT2(System.Numerics.Complex[,] array)
        {
            // Same structure as complexToComplexFFT2: copy first, then invert the rows, then
            // invert the columns.
            System.Numerics.Complex[,] complexArray1 = Array2DModule.Copy(array);
            int rows = array.GetLength(0);
            for (int index = 0; index < rows; ++index)
                FastFourierTransform.InverseRow(complexArray1, index);
            int cols = array.GetLength(1);
            for (int index = 0; index < cols; ++index)
                FastFourierTransform.InverseColumn(complexArray1, index);
            return complexArray1;
        }

        /// Returns the real part of a complex 2D array as a double 2D array.
        public static double[,] complexToRealIFFT2(System.Numerics.Complex[,] array)
        {
            // Inverts in 2D and keeps each entry's real part through RealPartSelector.
            return Array2DModule.Map<System.Numerics.Complex, double>(RealPartSelector.Instance, FastFourierTransform.complexToComplexIFFT2(array));
        }

        [Serializable]
        internal sealed class RealToComplexConverter : FSharpFunc<double, System.Numerics.Complex>
        {
            internal static readonly RealToComplexConverter Instance = new RealToComplexConverter();

            [DebuggerNonUserCode]
            internal RealToComplexConverter()
            {
            }

            public override System.Numerics.Complex Invoke(double v)
            {
                return new System.Numerics.Complex(v, 0.0);
            }
        }

        [Serializable]
        internal sealed class RealPartSelector : FSharpFunc<System.Numerics.Complex, double>
        {
            internal static readonly RealPartSelector Instance = new RealPartSelector();

            [DebuggerNonUserCode]
            internal RealPartSelector()
            {
            }

            public override double Invoke(System.Numerics.Complex v)
            {
                return v.Real;
            }
        }
    }
}
