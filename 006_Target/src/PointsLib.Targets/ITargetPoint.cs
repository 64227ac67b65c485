using System;

namespace PointsLib.Targets
{
    /// <summary>
    /// A point of a target's scan.
    /// </summary>
    public interface ITargetPoint : ILaserPoint
    {
        /// <summary>
        /// When the point was measured.
        /// </summary>
        DateTime Time { get; }

        /// <summary>
        /// The echo of the laser pulse that gave the point (1 for the first).
        /// </summary>
        int EchoNumber { get; }
    }

    public class TargetException : Exception
    {
        public TargetException(string message) : base(message)
        {
        }
    }
}
