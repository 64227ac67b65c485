namespace PointsLib.Images.ImageProcessing
{
    /// <summary>
    /// How retro-reflective targets are found in a scan's intensity raster.
    /// </summary>
    public class TargetDetectionOptions
    {
        /// <summary>
        /// The lowest intensity (0-255) of a target's points.
        /// </summary>
        public byte LowerIntensityThreshold { get; set; }

        /// <summary>
        /// The highest intensity (0-255) of a target's points.
        /// </summary>
        public byte UpperIntensityThreshold { get; set; } = byte.MaxValue;

        /// <summary>
        /// The fewest raster pixels a target covers; smaller bright patches are not targets.
        /// </summary>
        public int MinimumNumberOfPixelsPerTarget { get; set; } = 1;

        /// <summary>
        /// The raster's pixel size and width; null for a raster sized from the density of the scan's points.
        /// </summary>
        public RasterDimensions Dimensions { get; set; }
    }

    /// <summary>
    /// The size of a scan's angular (azimuth by elevation) raster: square pixels of the scan's angular resolution,
    /// and at most as many columns as the scanned horizontal range holds at that resolution (a scan whose points
    /// spread wider, e.g. over the top of a profile scanner, gets larger pixels).
    /// </summary>
    public class RasterDimensions
    {
        private RasterDimensions(double angularResolution, int columns)
        {
            AngularResolution = angularResolution;
            Columns = columns;
        }

        /// <summary>
        /// The angle a pixel spans, in degrees.
        /// </summary>
        public double AngularResolution { get; }

        /// <summary>
        /// The most columns of the raster.
        /// </summary>
        public int Columns { get; }

        public static class Factory
        {
            /// <param name="resolution">The horizontal angular resolution of the scan, in degrees.</param>
            /// <param name="angularRange">The horizontal angle scanned, in degrees (either sign).</param>
            public static RasterDimensions CreateDimensionsUsingAngularResolution(double resolution, double angularRange)
            {
                return new RasterDimensions(resolution, (int)System.Math.Round(System.Math.Abs(angularRange) / resolution) + 1);
            }
        }
    }
}
