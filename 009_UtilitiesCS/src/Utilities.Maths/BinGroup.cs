using System;
using System.Collections.Generic;
using System.Linq;

namespace Utilities.Maths
{
    /// <summary>
    /// How a bin group treats its lower or upper limit.
    /// </summary>
    public enum BinLimitHandling
    {
        /// <summary>The limit value is counted in the group's end bin; values beyond it are not counted.</summary>
        Neutral,

        /// <summary>The limit value and values beyond it are not counted (the limit belongs to the neighbouring group).</summary>
        Exclusive,

        /// <summary>The limit value is counted in the group's end bin; values beyond it are counted in an extra outlier bin, one of the group's bins.</summary>
        Outlier
    }

    /// <summary>
    /// Values to count in bins of equal width between two limits (see <see cref="StatisticalBinning.Binning"/>).
    /// </summary>
    public class BinGroup
    {
        /// <param name="binCount">The number of bins, outlier bins included.</param>
        public BinGroup(IEnumerable<double> values, int binCount, double minimum, double maximum, BinLimitHandling lowerLimitHandling, BinLimitHandling upperLimitHandling)
        {
            var outliers = (lowerLimitHandling == BinLimitHandling.Outlier ? 1 : 0) + (upperLimitHandling == BinLimitHandling.Outlier ? 1 : 0);
            if (binCount - outliers < 1)
                throw new ArgumentOutOfRangeException(nameof(binCount), "A bin group needs a bin between its limits besides its outlier bins.");
            if (maximum < minimum)
                throw new ArgumentException("The maximum of a bin group is below its minimum.", nameof(maximum));

            Values = values.ToList();
            BinCount = binCount;
            Minimum = minimum;
            Maximum = maximum;
            LowerLimitHandling = lowerLimitHandling;
            UpperLimitHandling = upperLimitHandling;
        }

        public IReadOnlyList<double> Values { get; }

        public int BinCount { get; }

        public double Minimum { get; }

        public double Maximum { get; }

        public BinLimitHandling LowerLimitHandling { get; }

        public BinLimitHandling UpperLimitHandling { get; }
    }

    /// <summary>
    /// The number of values in a bin, and the bin's span.
    /// </summary>
    public class Bin
    {
        public Bin(Range<double> span, int count)
        {
            Span = span;
            Count = count;
        }

        public Range<double> Span { get; }

        public int Count { get; }
    }

    public static class StatisticalBinning
    {
        /// <summary>
        /// Counts the group's values in its bins, from the lowest: the lower outlier bin (if any), the bins of equal width
        /// between the limits, the upper outlier bin (if any).
        /// </summary>
        public static IEnumerable<Bin> Binning(BinGroup group)
        {
            var lowerOutlier = group.LowerLimitHandling == BinLimitHandling.Outlier;
            var upperOutlier = group.UpperLimitHandling == BinLimitHandling.Outlier;
            var regular = group.BinCount - (lowerOutlier ? 1 : 0) - (upperOutlier ? 1 : 0);
            var width = (group.Maximum - group.Minimum) / regular;

            var counts = new int[regular];
            int below = 0, above = 0;
            foreach (var value in group.Values)
            {
                if (value < group.Minimum || value == group.Minimum && group.LowerLimitHandling == BinLimitHandling.Exclusive)
                {
                    if (value < group.Minimum && lowerOutlier)
                        below++;
                }
                else if (value > group.Maximum || value == group.Maximum && group.UpperLimitHandling == BinLimitHandling.Exclusive)
                {
                    if (value > group.Maximum && upperOutlier)
                        above++;
                }
                else
                {
                    var index = width > 0 ? (int)Math.Floor((value - group.Minimum) / width) : 0;
                    counts[Math.Min(index, regular - 1)]++;
                }
            }

            var bins = new List<Bin>();
            if (lowerOutlier)
                bins.Add(new Bin(new Range<double>(double.NegativeInfinity, group.Minimum), below));
            for (var i = 0; i < regular; i++)
                bins.Add(new Bin(new Range<double>(group.Minimum + i * width, i == regular - 1 ? group.Maximum : group.Minimum + (i + 1) * width), counts[i]));
            if (upperOutlier)
                bins.Add(new Bin(new Range<double>(group.Maximum, double.PositiveInfinity), above));
            return bins;
        }
    }
}
