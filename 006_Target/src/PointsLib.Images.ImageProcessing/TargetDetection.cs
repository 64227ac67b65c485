using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PointsLib.Images.ImageProcessing
{
    /// <summary>
    /// The retro-reflective targets found in a scan: the scan's angular intensity raster is thresholded between the
    /// lower and upper intensities, its bright pixels joined into patches (8-connected), and each patch of at least the
    /// minimum number of pixels is a target, centred on the mean of its bright points.
    /// </summary>
    public class TargetDetection
    {
        private readonly AngularRaster m_Raster;
        private readonly HashSet<int> m_TargetPixels;

        private TargetDetection(AngularRaster raster, HashSet<int> targetPixels, I3DPointSet<I3DCoordinate> centroids)
        {
            m_Raster = raster;
            m_TargetPixels = targetPixels;
            Centroids = centroids;
        }

        /// <summary>
        /// The centres of the targets, in the scan's frame.
        /// </summary>
        public I3DPointSet<I3DCoordinate> Centroids { get; }

        /// <summary>
        /// The scan's intensity raster with the target pixels in red; null where GDI+ is not available.
        /// </summary>
        public Bitmap GetDetectedTargetsRaster()
        {
            return BmpFile.ToBitmap(ToBmp(Enumerable.Empty<I3DCoordinate>()));
        }

        /// <summary>
        /// The scan's intensity raster with the target pixels in red and a green cross on each loaded target
        /// (given in the scan's frame); null where GDI+ is not available.
        /// </summary>
        public Bitmap GetDetectedAndLoadedTargetsRaster(IEnumerable<I3DCoordinate> loadedTargets)
        {
            return BmpFile.ToBitmap(ToBmp(loadedTargets));
        }

        internal byte[] ToBmp(IEnumerable<I3DCoordinate> loadedTargets)
        {
            return m_Raster.ToBmp(m_TargetPixels, loadedTargets);
        }

        /// <summary>
        /// The targets of the scan; null if no point of the scan is away from the scanner.
        /// </summary>
        internal static TargetDetection Detect(IEnumerable<I3DIntensityPoint> scan, TargetDetectionOptions options)
        {
            var points = scan.ToList();
            var raster = AngularRaster.Create(points, options.Dimensions, out int[] pixelOfPoint);
            if (raster == null)
            {
                return null;
            }

            Func<I3DIntensityPoint, bool> isBright = pt => pt.Intensity >= options.LowerIntensityThreshold && pt.Intensity <= options.UpperIntensityThreshold;
            var bright = new bool[raster.Width * raster.Height];
            for (int i = 0; i < points.Count; i++)
            {
                if (pixelOfPoint[i] >= 0 && isBright(points[i]))
                {
                    bright[pixelOfPoint[i]] = true;
                }
            }

            // label the 8-connected patches of bright pixels; patches too small get no label
            var label = Enumerable.Repeat(-1, bright.Length).ToArray();
            var targetPixels = new HashSet<int>();
            int targets = 0;
            var visited = new bool[bright.Length];
            for (int seed = 0; seed < bright.Length; seed++)
            {
                if (!bright[seed] || visited[seed])
                {
                    continue;
                }
                var patch = new List<int>();
                var stack = new Stack<int>();
                stack.Push(seed);
                visited[seed] = true;
                while (stack.Count > 0)
                {
                    int pixel = stack.Pop();
                    patch.Add(pixel);
                    int row = pixel / raster.Width, column = pixel % raster.Width;
                    for (int r = Math.Max(0, row - 1); r <= Math.Min(raster.Height - 1, row + 1); r++)
                    {
                        for (int c = Math.Max(0, column - 1); c <= Math.Min(raster.Width - 1, column + 1); c++)
                        {
                            int next = r * raster.Width + c;
                            if (bright[next] && !visited[next])
                            {
                                visited[next] = true;
                                stack.Push(next);
                            }
                        }
                    }
                }
                if (patch.Count >= options.MinimumNumberOfPixelsPerTarget)
                {
                    foreach (int pixel in patch)
                    {
                        label[pixel] = targets;
                        targetPixels.Add(pixel);
                    }
                    targets++;
                }
            }

            var sums = new double[targets, 4];
            for (int i = 0; i < points.Count; i++)
            {
                int target = pixelOfPoint[i] >= 0 ? label[pixelOfPoint[i]] : -1;
                if (target >= 0 && isBright(points[i]))
                {
                    sums[target, 0] += points[i].X;
                    sums[target, 1] += points[i].Y;
                    sums[target, 2] += points[i].Z;
                    sums[target, 3]++;
                }
            }
            var centroids = Enumerable.Range(0, targets)
                .Select(t => CoordinateFactory.Create3DCartesian(sums[t, 0] / sums[t, 3], sums[t, 1] / sums[t, 3], sums[t, 2] / sums[t, 3]))
                .AsI3DPointSet();
            return new TargetDetection(raster, targetPixels, centroids);
        }
    }
}
