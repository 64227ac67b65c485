// Stand-in for ManagedLivox, the product's native wrapper (ManagedLdsLidar) of a Livox lidar, a device these
// machines lack; it is not Livox's SDK. It holds only the members that 004's LivoxManager calls. Instead of a
// device it connects a moment after Initialise (reporting its connection and a clean window through its status
// events, on another thread, as a device's callbacks come), and from Start to Stop it measures a computed scene at
// 100,000 points a second, in packets every 10 ms: a tunnel section with reflective targets (see TunnelScene).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace ManagedLivox
{
    /// <summary>
    /// A point measured by the lidar, in its own frame (X forward along its axis, Y left, Z up; metres), with the
    /// reflectivity of its return (0-255; above 150 a retro-reflector).
    /// </summary>
    public readonly struct LidarPoint
    {
        public LidarPoint(double x, double y, double z, byte reflectivity)
        {
            X = x;
            Y = y;
            Z = z;
            Reflectivity = reflectivity;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public byte Reflectivity { get; }
    }

    public class ManagedLdsLidar : IDisposable
    {
        private const int s_PointsPerSecond = 100000;
        private const int s_PacketMilliseconds = 10;
        private const int s_ConnectionDelayMilliseconds = 100;

        private readonly object m_Lock = new object();
        private List<LidarPoint> m_Points = new List<LidarPoint>();
        private bool m_Initialised;
        private bool m_Connected;
        private bool m_Disposed;
        private Thread m_Sampler;
        private CancellationTokenSource m_StopSampling;

        public event Action<bool> OnConnectionStatusChanged;
        public event Action<bool> OnDirtyStatusChanged;

        /// <summary>
        /// Looks for the lidar; it connects a moment later, reported through the status events.
        /// </summary>
        public void Initialise()
        {
            lock (m_Lock)
            {
                if (m_Initialised || m_Disposed)
                {
                    return;
                }
                m_Initialised = true;
            }

            Task.Delay(s_ConnectionDelayMilliseconds).ContinueWith(_ =>
            {
                lock (m_Lock)
                {
                    if (m_Disposed)
                    {
                        return;
                    }
                    m_Connected = true;
                }
                OnConnectionStatusChanged?.Invoke(true);
                OnDirtyStatusChanged?.Invoke(false);
            });
        }

        /// <summary>
        /// Begins a new capture (the points of an earlier one are dropped); 0 when the lidar samples, -1 when it is not connected.
        /// </summary>
        public int Start()
        {
            lock (m_Lock)
            {
                if (!m_Connected)
                {
                    return -1;
                }

                m_Points = new List<LidarPoint>();
                if (m_Sampler == null)
                {
                    m_StopSampling = new CancellationTokenSource();
                    m_Sampler = new Thread(Sample) { IsBackground = true, Name = "Livox stand-in sampling" };
                    m_Sampler.Start(m_StopSampling.Token);
                }
                return 0;
            }
        }

        /// <summary>
        /// Stops sampling, keeping the points captured; 0 when stopped, -1 when the lidar is not connected.
        /// </summary>
        public int Stop()
        {
            lock (m_Lock)
            {
                if (!m_Connected)
                {
                    return -1;
                }
            }
            StopSampling();
            return 0;
        }

        /// <summary>
        /// The points captured since the last Start (also while sampling).
        /// </summary>
        public LidarPoint[] GetPoints()
        {
            lock (m_Lock)
            {
                return m_Points.ToArray();
            }
        }

        public void Dispose()
        {
            bool wasConnected;
            lock (m_Lock)
            {
                if (m_Disposed)
                {
                    return;
                }
                m_Disposed = true;
                wasConnected = m_Connected;
                m_Connected = false;
            }

            StopSampling();
            if (wasConnected)
            {
                OnConnectionStatusChanged?.Invoke(false);
            }
        }

        private void StopSampling()
        {
            Thread sampler;
            CancellationTokenSource stop;
            lock (m_Lock)
            {
                sampler = m_Sampler;
                stop = m_StopSampling;
                m_Sampler = null;
                m_StopSampling = null;
            }

            if (sampler != null)
            {
                stop.Cancel();
                sampler.Join();
                stop.Dispose();
            }
        }

        private void Sample(object state)
        {
            var token = (CancellationToken)state;
            var scene = new TunnelScene();
            var clock = Stopwatch.StartNew();
            long measured = 0;

            while (!token.WaitHandle.WaitOne(s_PacketMilliseconds))
            {
                long due = (long)(clock.Elapsed.TotalSeconds * s_PointsPerSecond);
                var packet = new LidarPoint[due - measured];
                for (int i = 0; i < packet.Length; i++)
                {
                    packet[i] = scene.Measure(measured + i);
                }
                measured = due;

                lock (m_Lock)
                {
                    m_Points.AddRange(packet);
                }
            }
        }
    }

    /// <summary>
    /// The scene the stand-in measures, in the lidar's frame (X forward, Y left, Z up; metres). The lidar stands on the
    /// axis of a tunnel that runs along X: a circular arch of radius 3 m whose centre is 0.5 m above the lidar, a flat
    /// floor 1.5 m below it and the face 30 m ahead. Its field of view is a cone of 70° about X, swept in a
    /// non-repeating pattern that fills in with time. Six reflective targets, discs of radius 0.15 m, are fixed on the
    /// arch between 5 and 10 m ahead. Shotcrete returns a reflectivity of 30-60, the floor 20, the face 50, a target
    /// 240; ranges carry a noise of 2 cm.
    /// </summary>
    internal sealed class TunnelScene
    {
        private const double s_ArchRadius = 3.0;
        private const double s_ArchCentreZ = 0.5;
        private const double s_FloorZ = -1.5;
        private const double s_FaceX = 30.0;
        private const double s_HalfFieldOfView = 35 * Math.PI / 180;
        private const double s_TargetRadius = 0.15;
        private const double s_RangeNoise = 0.02;

        // The targets: distance along the axis, and angle about it from the left (+Y) side up towards the crown.
        private static readonly (double X, double AngleDegrees)[] s_Targets =
        {
            (5, 20), (6, 160), (7, 90), (8, 45), (9, 135), (10, -20)
        };

        // Steps of a two-dimensional low-discrepancy sequence (the inverses of the plastic number and of its square).
        private const double s_Step1 = 0.7548776662466927;
        private const double s_Step2 = 0.5698402909980532;

        private readonly Random m_Noise = new Random(16);

        public LidarPoint Measure(long index)
        {
            double offAxis = s_HalfFieldOfView * Math.Sqrt(Fraction(0.5 + index * s_Step1));
            double azimuth = 2 * Math.PI * Fraction(0.5 + index * s_Step2);
            double dx = Math.Cos(offAxis);
            double dy = Math.Sin(offAxis) * Math.Cos(azimuth);
            double dz = Math.Sin(offAxis) * Math.Sin(azimuth);

            double toFace = s_FaceX / dx;
            double toFloor = dz < 0 ? s_FloorZ / dz : double.PositiveInfinity;
            double toArch = ArchRange(dy, dz);
            double range = Math.Min(toFace, Math.Min(toFloor, toArch));

            byte reflectivity;
            if (range == toArch)
            {
                reflectivity = ArchReflectivity(dx * range, dy * range, dz * range);
            }
            else
            {
                reflectivity = (byte)(range == toFloor ? 20 : 50);
            }

            range += s_RangeNoise * Gaussian();
            return new LidarPoint(dx * range, dy * range, dz * range, reflectivity);
        }

        // Distance along a ray from the lidar to where it leaves the arch's cylinder.
        private static double ArchRange(double dy, double dz)
        {
            double a = dy * dy + dz * dz;
            if (a < 1e-12)
            {
                return double.PositiveInfinity;
            }
            double b = -2 * dz * s_ArchCentreZ;
            double c = s_ArchCentreZ * s_ArchCentreZ - s_ArchRadius * s_ArchRadius;
            return (-b + Math.Sqrt(b * b - 4 * a * c)) / (2 * a);
        }

        private static byte ArchReflectivity(double x, double y, double z)
        {
            foreach (var target in s_Targets)
            {
                double angle = target.AngleDegrees * Math.PI / 180;
                double ex = x - target.X;
                double ey = y - s_ArchRadius * Math.Cos(angle);
                double ez = z - (s_ArchCentreZ + s_ArchRadius * Math.Sin(angle));
                if (ex * ex + ey * ey + ez * ez <= s_TargetRadius * s_TargetRadius)
                {
                    return 240;
                }
            }

            double around = Math.Atan2(z - s_ArchCentreZ, y);
            return (byte)(45 + 15 * Math.Sin(1.3 * x) * Math.Cos(4 * around));
        }

        private double Gaussian()
        {
            return Math.Sqrt(-2 * Math.Log(1 - m_Noise.NextDouble())) * Math.Cos(2 * Math.PI * m_Noise.NextDouble());
        }

        private static double Fraction(double value)
        {
            return value - Math.Floor(value);
        }
    }
}
