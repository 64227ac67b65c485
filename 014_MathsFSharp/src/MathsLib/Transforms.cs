using System;
using MathNet.Numerics.IntegralTransforms;
using Microsoft.FSharp.Core;

namespace MathsLib
{
    public static partial class FastFourierTransform
    {
        /// Performs a Fast Fourier Transform of a complex array and returns the result as a new complex array.
        public static System.Numerics.Complex[] complexToComplexFFT(System.Numerics.Complex[] array)
        {
            System.Numerics.Complex[] result = (System.Numerics.Complex[])array.Clone();
            Fourier.Forward(result);
            return result;
        }

        /// Performs an Inverse Fast Fourier Transform of a complex array and returns the result as a new complex array.
        public static System.Numerics.Complex[] complexToComplexIFFT(System.Numerics.Complex[] array)
        {
            System.Numerics.Complex[] result = (System.Numerics.Complex[])array.Clone();
            Fourier.Inverse(result);
            return result;
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    public static class Complex
    {
        public static double modulus(System.Numerics.Complex z)
        {
            return z.Magnitude;
        }
    }

    public static partial class ImageProcessing
    {
        /// Sum over the kernal of the kernal times the padded image window whose corner is at (r, c).
        internal static double WindowedKernelSum(double[,] kernal, double[,] paddedImage, int r, int c)
        {
            OptimizedClosures.FSharpFunc<int, int, double, double> product = new WindowedProduct(paddedImage, r, c);
            double sum = 0d;
            for (int i = 0; i < kernal.GetLength(0); i++)
            {
                for (int j = 0; j < kernal.GetLength(1); j++)
                {
                    sum += product.Invoke(i, j, kernal[i, j]);
                }
            }
            return sum;
        }
    }

    public static partial class GaussNewton
    {
        internal static double kronnecherDelta(double epsilon, int j, int i)
        {
            return i == j ? epsilon : 0d;
        }

        /// Minimises the sum of squares of funcs from point, stepping by the pseudoinverse of the numeric Jacobian,
        /// until convergenceCriterion (funcs, point, next point) says converged or failed, or maxiterations steps are done.
        public static Iteration.IterationResult<VectorNd, Tuple<a, int>, b> solve<a, b>(FSharpFunc<FSharpFunc<VectorNd, double>[], FSharpFunc<VectorNd, FSharpFunc<VectorNd, Iteration.ConvergenceStatus<a, b, Unit>>>> convergenceCriterion, int dimension, double epsilon, int maxiterations, FSharpFunc<VectorNd, double>[] funcs, VectorNd point)
        {
            return IterateUntilConverged<a, b>(convergenceCriterion, dimension, epsilon, maxiterations, funcs, point, Iteration.ConvergenceStatus<a, b, Unit>.NewNotStarted(null), maxiterations);
        }
    }
}
