/*
 * Supplies the starting values for GeneralisedICPNode, chosen by scan environment. GetDefaults
 * maps an environment type to a subclass, and GeneralisedICPNode reads each property of the
 * returned object when it is built, or when an XML attribute is missing. The base class keeps the
 * values shared by all environments as constants behind virtual properties. Each subclass
 * overrides only the environment type, the downsampling percentage and the final overlap
 * percentage. For example, GetDefaults(ClosedTunnel) yields 500 iterations and a 5.0 separation
 * from the base class, but 50.0 for both percentages from the closed-tunnel subclass.
 */
using System;
using ScanToScan;
using UtilitiesLib;

namespace Shotcrete.Settings
{
    /// <summary>
    /// The defaults for <see cref="GeneralisedICPNode"/> properties, which will differ
    /// for each <see cref="ScanEnvironmentTypes"/>.
    /// </summary>
    public class GeneralisedICPNodeDefaults
    {
        /// <summary>
        /// These values are shared by every environment. Both subclasses replace the base
        /// environment type and the 40.0 and 30.0 percentages, so objects returned by GetDefaults
        /// never report them.
        /// </summary>
        private const ScanEnvironmentTypes s_ScanEnvironmentType = ScanEnvironmentTypes.OpenTunnel;
        private const int s_DefaultMaxIterations = 500;
        private const double s_DefaultMaxSeparation = 5.0;
        private const bool s_DefaultIsDownsamplingByPercentage = true;
        private const double s_DefaultDownsamplingPercentageOfPoints = 40.0;
        private const int s_DefaultDownsamplingNumberOfPoints = 100000;
        private const double s_DefaultFinalOverlapPercentage = 30.0;
        private const bool s_EnableDownsampling = true;
        private const bool s_EnableFinalOverlap = false;

        /// <summary>
        /// The properties are virtual so a subclass overrides only what differs; any property it
        /// does not override returns the base constant.
        /// </summary>
        public virtual ScanEnvironmentTypes ScanEnvironmentType => s_ScanEnvironmentType;
        public virtual int MaxIterations => s_DefaultMaxIterations;
        public virtual double MaxSeparation => s_DefaultMaxSeparation;
        public virtual bool IsDownsamplingByPercentage => s_DefaultIsDownsamplingByPercentage;
        public virtual double DownsamplingPercentageOfPoints => s_DefaultDownsamplingPercentageOfPoints;
        public virtual int DownsamplingNumberOfPoints => s_DefaultDownsamplingNumberOfPoints;
        public virtual double FinalOverlapPercentage => s_DefaultFinalOverlapPercentage;
        public virtual bool EnableDownsampling => s_EnableDownsampling;
        public virtual bool EnableFinalOverlap => s_EnableFinalOverlap;

        /// <summary>
        /// Creates a new defaults object on each call, keyed on the environment type. The switch
        /// has no default branch, so any other value falls through to the throw.
        /// </summary>
        public static GeneralisedICPNodeDefaults GetDefaults(ScanEnvironmentTypes scanEnvironmentType)
        {
            switch (scanEnvironmentType)
            {
                case ScanEnvironmentTypes.ClosedTunnel:
                    return new GICPClosedTunnelDefaults();

                case ScanEnvironmentTypes.OpenTunnel:
                    return new GICPOpenTunnelDefaults();
            }

            throw new ArgumentException($"Scan environment type is unrecognised: {scanEnvironmentType}");
        }
    }

    /// <summary>
    /// The defaults for <see cref="GeneralisedICPNode"/> properties in an open tunnel.
    /// </summary>
    public class GICPOpenTunnelDefaults : GeneralisedICPNodeDefaults
    {
        private const ScanEnvironmentTypes s_ScanEnvironmentType = ScanEnvironmentTypes.OpenTunnel;
        /// <summary>
        /// Open tunnels keep 80.0 percent of points when downsampling by percentage, and use 80.0
        /// for the final overlap.
        /// </summary>
        private const double s_DefaultDownsamplingPercentageOfPoints = 80.0;
        private const double s_DefaultFinalOverlapPercentage = 80.0;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override ScanEnvironmentTypes ScanEnvironmentType => s_ScanEnvironmentType;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override double DownsamplingPercentageOfPoints => s_DefaultDownsamplingPercentageOfPoints;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override double FinalOverlapPercentage => s_DefaultFinalOverlapPercentage;
    }

    /// <summary>
    /// The defaults for <see cref="GeneralisedICPNode"/> properties in a closed tunnel.
    /// </summary>
    public class GICPClosedTunnelDefaults : GeneralisedICPNodeDefaults
    {
        private const ScanEnvironmentTypes s_ScanEnvironmentType = ScanEnvironmentTypes.ClosedTunnel;
        /// <summary>
        /// Closed tunnels use 50.0 for both the downsampling percentage and the final overlap;
        /// every other value comes from the base class.
        /// </summary>
        private const double s_DefaultDownsamplingPercentageOfPoints = 50.0;
        private const double s_DefaultFinalOverlapPercentage = 50.0;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override ScanEnvironmentTypes ScanEnvironmentType => s_ScanEnvironmentType;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override double DownsamplingPercentageOfPoints => s_DefaultDownsamplingPercentageOfPoints;

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public override double FinalOverlapPercentage => s_DefaultFinalOverlapPercentage;
    }
}
