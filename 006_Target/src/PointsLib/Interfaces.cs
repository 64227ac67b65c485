using System;
using PointsLib.Acquisition;

namespace PointsLib
{
    public interface IUniquelyIdentifiable
    {
        Guid UniqueReference { get; }
    }

    /// <summary>
    /// Something a laser scanner can be pointed at.
    /// </summary>
    public interface ILaserScannable
    {
        bool IsScannable { get; }

        /// <summary>
        /// The region to scan.
        /// </summary>
        ScanFieldOfView ScanFieldOfView { get; }

        /// <summary>
        /// The distance from the scanner.
        /// </summary>
        double ScanRange { get; }
    }

    /// <summary>
    /// Marks code whose development is not finished, with the area and a note.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ApplicationDevelopmentAttribute : Attribute
    {
        public ApplicationDevelopmentAttribute(string area, string note)
        {
        }
    }
}
