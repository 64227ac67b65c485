/*
 * Combines a 2D image with a kernel, either in frequency space through FastFourierTransform or
 * directly in real space. The frequency path zero-pads both arrays to the full output size and
 * multiplies each by a checkerboard of +1 and -1. It then transforms both, multiplies the image
 * spectrum by the conjugate of the kernel spectrum, inverts the product, and keeps Complex.modulus
 * values over the image's extent. The real-space path places the image inside a zero border, one
 * less than the kernel size on each side, and fills each output cell through WindowedKernelSum.
 * The filler and sampler classes hold the arrays they read or write and are driven cell by cell by
 * Array2DModule iteration.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MathsLib;

namespace MathsLib
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class ImageProcessing
    {
        [Serializable]
        internal sealed class ShiftedImageFiller : OptimizedClosures.FSharpFunc<int, int, double, Unit>
        {
            public double[,] paddedImage;

            [DebuggerNonUserCode]
            internal ShiftedImageFiller(double[,] paddedImage)
            {
                this.paddedImage = paddedImage;
            }

            public override Unit Invoke(int r, int c, double intensity)
            {
                // Math.Pow(-1, r + c) is +1 when r + c is even and -1 when it is odd, so (1, 2)
                // gives -1. This sign pattern is the standard spectrum-centring step.
                paddedImage[r, c] = intensity * Math.Pow(-1.0, (double)r + (double)c);
                return null;
            }
        }

        [Serializable]
        internal sealed class KernalShiftFiller : OptimizedClosures.FSharpFunc<int, int, double, Unit>
        {
            public double[,] paddedKernal;

            [DebuggerNonUserCode]
            internal KernalShiftFiller(double[,] paddedKernal)
            {
                this.paddedKernal = paddedKernal;
            }

            public override Unit Invoke(int r, int c, double intensity)
            {
                paddedKernal[r, c] = intensity * Math.Pow(-1.0, (double)r + (double)c);
                return null;
            }
        }

        [Serializable]
        internal sealed class KSpaceProduct : OptimizedClosures.FSharpFunc<int, int, System.Numerics.Complex>
        {
            public System.Numerics.Complex[,] imageKSpace;
            public System.Numerics.Complex[,] kernalKSpace;

            [DebuggerNonUserCode]
            internal KSpaceProduct(System.Numerics.Complex[,] imageKSpace, System.Numerics.Complex[,] kernalKSpace)
            {
                this.imageKSpace = imageKSpace;
                this.kernalKSpace = kernalKSpace;
            }

            /// <summary>
            /// Multiplies the image spectrum by the conjugate of the kernel spectrum at one cell.
            /// By the correlation theorem, this product transforms back to the circular
            /// cross-correlation of the two padded, sign-modulated inputs rather than their
            /// convolution.
            /// </summary>
            public override System.Numerics.Complex Invoke(int r, int c)
            {
                return imageKSpace[r, c] * System.Numerics.Complex.Conjugate(kernalKSpace[r, c]);
            }
        }

        [Serializable]
        internal sealed class ModulusSelector : OptimizedClosures.FSharpFunc<int, int, double>
        {
            public System.Numerics.Complex[,] complexResult;

            [DebuggerNonUserCode]
            internal ModulusSelector(System.Numerics.Complex[,] complexResult)
            {
                this.complexResult = complexResult;
            }

            /// <summary>
            /// Reads the inverse-transformed entry at (r, c) through Complex.modulus.
            /// </summary>
            public override double Invoke(int r, int c)
            {
                return Complex.modulus(complexResult[r, c]);
            }
        }

        /// Performs a correlation or convolution (not sure of which) in reciprocal space using a Fast Fourier Transform.
        public static double[,] NormalisedCorrelation2D(double[,] image, double[,] kernal)
        {
            int imageCols = image.GetLength(1);
            int imageRows = image.GetLength(0);
            int kernalCols = kernal.GetLength(1);
            int kernalRows = kernal.GetLength(0);
            // Padding to (imageRows + kernalRows - 1) by (imageCols + kernalCols - 1) gives room
            // for every overlap position, so the circular wrap of the DFT does not fold shifted
            // copies onto each other. Example: a 4x4 image and a 3x3 kernel give 6x6.
            double[,] paddedImage = Array2DModule.ZeroCreate<double>(imageRows + kernalRows - 1, imageCols + kernalCols - 1);
            Array2DModule.IterateIndexed<double>(new ShiftedImageFiller(paddedImage), image);
            int paddedCols = paddedImage.GetLength(1);
            int paddedRows = paddedImage.GetLength(0);
            // The kernel is padded to the same size as the image so that the two spectra can be
            // multiplied cell by cell.
            double[,] paddedKernal = Array2DModule.ZeroCreate<double>(paddedRows, paddedCols);
            Array2DModule.IterateIndexed<double>(new KernalShiftFiller(paddedKernal), kernal);
            System.Numerics.Complex[,] imageKSpace = FastFourierTransform.realToComplexFFT2(paddedImage);
            System.Numerics.Complex[,] kernalKSpace = FastFourierTransform.realToComplexFFT2(paddedKernal);
            // Both padded arrays start at index zero, so building the product from (0, 0) over
            // paddedRows by paddedCols lines the two spectra up.
            System.Numerics.Complex[,] complexResult = Array2DModule.InitializeBased<System.Numerics.Complex>(0, 0, paddedRows, paddedCols, new KSpaceProduct(imageKSpace, kernalKSpace));
            System.Numerics.Complex[,] ifftComplexResult = FastFourierTransform.complexToComplexIFFT2(complexResult);
            // Keeps only the top-left imageRows by imageCols block of the padded result; with the
            // 4x4 image and 3x3 kernel, a 4x4 block is taken from the 6x6 result.
            double[,] result = Array2DModule.InitializeBased<double>(0, 0, imageRows, imageCols, new ModulusSelector(ifftComplexResult));
            return result;
        }

        /// Performs a correlation or convolution (not sure of which) in real space instead of using a Fast Fourier Transform.
        public static double[,] RealSpaceCorrelation(double[,] image, double[,] kernal)
        {
            int imageRows = image.GetLength(0);
            int imageCols = image.GetLength(1);
            int kernalRows = kernal.GetLength(0);
            int kernalCols = kernal.GetLength(1);
            // Padding by kernalRows - 1 at top and bottom, and by kernalCols - 1 at left and
            // right, lets a kernel-sized window sit wherever it overlaps the image by at least one
            // cell. Example: a 4x4 image and a 3x3 kernel give an 8x8 padded array.
            double[,] paddedImage = Array2DModule.ZeroCreate<double>(imageRows + 2 * kernalRows - 2, imageCols + 2 * kernalCols - 2);
            Array2DModule.IterateIndexed<double>(new ImagePlacer(kernalRows, kernalCols, paddedImage), image);
            // The output has one cell per window position, (imageRows + kernalRows - 1) by
            // (imageCols + kernalCols - 1), which is 6x6 in the example; CorrelationSampler
            // computes each cell.
            double[,] result = Array2DModule.InitializeBased<double>(0, 0, imageRows + kernalRows - 1, imageCols + kernalCols - 1, new CorrelationSampler(kernal, paddedImage));
            return result;
        }

        [Serializable]
        internal sealed class ImagePlacer : OptimizedClosures.FSharpFunc<int, int, double, Unit>
        {
            public int kernalRows;
            public int kernalCols;
            public double[,] paddedImage;

            [DebuggerNonUserCode]
            internal ImagePlacer(int kernalRows, int kernalCols, double[,] paddedImage)
            {
                this.kernalRows = kernalRows;
                this.kernalCols = kernalCols;
                this.paddedImage = paddedImage;
            }

            /// <summary>
            /// Offsets each pixel by (kernalRows - 1, kernalCols - 1), so image cell (0, 0) lands
            /// at (2, 2) for a 3x3 kernel, leaving a zero border on every side.
            /// </summary>
            public override Unit Invoke(int r, int c, double intensity)
            {
                paddedImage[r + kernalRows - 1, c + kernalCols - 1] = intensity;
                return null;
            }
        }

        [Serializable]
        internal sealed class CorrelationSampler : OptimizedClosures.FSharpFunc<int, int, double>
        {
            public double[,] kernal;

            public double[,] paddedImage;

            [DebuggerNonUserCode]
            internal CorrelationSampler(double[,] kernal, double[,] paddedImage)
            {
                this.kernal = kernal;
                this.paddedImage = paddedImage;
            }

            /// <summary>
            /// Computes output cell (r, c) with WindowedKernelSum over the kernel and the padded
            /// image.
            /// </summary>
            public override double Invoke(int r, int c)
            {
                return ImageProcessing.WindowedKernelSum(kernal, paddedImage, r, c);
            }
        }

        [Serializable]
        internal sealed class WindowedProduct : OptimizedClosures.FSharpFunc<int, int, double, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public double[,] paddedImage;

            public int xpos;

            public int ypos;

            [DebuggerNonUserCode]
            internal WindowedProduct(double[,] paddedImage, int xpos, int ypos)
            {
                this.paddedImage = paddedImage;
                this.xpos = xpos;
                this.ypos = ypos;
            }

            /// <summary>
            /// Multiplies the given value at window offset (r, c) by the padded-image pixel at (r +
            /// xpos, c + ypos). Example: origin (1, 2) and offset (0, 1) read padded cell (1, 3).
            /// </summary>
            public override double Invoke(int r, int c, double intensity)
            {
                return paddedImage[r + xpos, c + ypos] * intensity;
            }
        }
    }
}
