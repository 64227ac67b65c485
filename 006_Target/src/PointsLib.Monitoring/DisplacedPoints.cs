using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;
using PointsLib.Monitoring.Technical;

namespace PointsLib.Monitoring
{
    /// <summary>
    /// A point of a reference survey with its displacement to a later survey (e.g. the shotcrete sprayed on it).
    /// </summary>
    public interface IDisplacedPoint : IMonitorable
    {
        /// <summary>
        /// The reference point that moved.
        /// </summary>
        IMonitorable ReferencePoint { get; }

        /// <summary>
        /// The displacement from the reference point to the later surface [m].
        /// </summary>
        Vector3d GetThinknessVector();

        /// <summary>
        /// The length of the displacement [m].
        /// </summary>
        double GetThickness();
    }

    /// <summary>
    /// The displaced points of one survey, looked up by their reference points.
    /// </summary>
    public interface IDisplacedPointSet<out T> : I3DPointSet<T> where T : IDisplacedPoint
    {
        bool ContainsReference(IMonitorable reference);

        /// <summary>
        /// The displaced point of the reference point.
        /// </summary>
        T Map(IMonitorable reference);
    }

    public class DisplacedPointSet3D<T> : PointSet3D<T>, IDisplacedPointSet<T> where T : IDisplacedPoint
    {
        private readonly Lazy<Dictionary<IMonitorable, T>> _byReference;

        public DisplacedPointSet3D(IEnumerable<T> points)
            : base(points)
        {
            _byReference = new Lazy<Dictionary<IMonitorable, T>>(() => this.ToDictionary(pt => pt.ReferencePoint));
        }

        public bool ContainsReference(IMonitorable reference)
        {
            return _byReference.Value.ContainsKey(reference);
        }

        public T Map(IMonitorable reference)
        {
            return _byReference.Value[reference];
        }
    }

    /// <summary>
    /// Functions of the F# DisplacedPointSet3D module.
    /// </summary>
    public static class DisplacedPointSet3D
    {
        public static IDisplacedPointSet<T> ofSeq<T>(IEnumerable<T> points) where T : IDisplacedPoint
        {
            return new DisplacedPointSet3D<T>(points);
        }
    }

    public static class MonitoringPointFactory
    {
        public static IMonitorable CreateMonitoringPoint(double x, double y, double z)
        {
            return new MonitorableFactory.MonitorablePoint(x, y, z);
        }

        public static IMonitorable CreateMonitoringPoint(double x, double y, double z, byte intensity)
        {
            return new MonitorableFactory.MonitorablePoint(x, y, z, intensity);
        }

        /// <summary>
        /// The reference point with its displacement: a point at the reference point's place that carries the offset.
        /// </summary>
        public static IDisplacedPoint CreateDisplacedPoint(IMonitorable reference, Vector3d displacement)
        {
            return new MonitoringPsuedoPoint(reference, displacement);
        }
    }
}
