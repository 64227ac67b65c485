// The scene an LMS5xx sees when it sits on the SR50's motor (the ModbusMotor stand-in): before each scan it reads
// the motor's encoder over Modbus/TCP and tilts its scan plane by that angle, then computes its ranges and remission
// in 3-D: the round tunnel of Tunnel running along X, and reflective discs placed in the motor's frame.
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace SickScannerStandIn
{
    /// <summary>
    /// The scanner on the SR50's motor, in the motor's frame (metres): X forward, Y along the motor's axis (the scan
    /// plane's 0°-180° line), Z up. At a tilt θ the ray at scan angle α leaves the laser, which sits 0.0496 m off the
    /// motor's axis as the SR50's head holds it, along (sin α sin θ, -cos α, sin α cos θ). The tunnel is Tunnel's circle
    /// (radius 5 m, its axis 1.5 m above the motor) running along X; the discs (radius 0.15 m) face the motor and return
    /// full scale, the wall the cosine of the angle of incidence. A ray that meets nothing within 80 m has no echo.
    /// </summary>
    public sealed class MotorScene
    {
        const double LaserOffset = 0.0495824001032624, LaserOffsetAngle = 0.787109513694813;
        const double StepsPerRevolution = 4096000;
        const int EncoderAddress = 2 * 16;
        const double DiscRadius = 0.15, MaximumRange = 80;

        readonly int motorPort;
        TcpClient motor;
        ushort transaction;

        public MotorScene(int motorPort)
        {
            this.motorPort = motorPort;
        }

        /// <summary>Centres of the reflective discs, in the motor's frame.</summary>
        public List<double[]> Discs { get; } = new List<double[]>();

        /// <summary>Range (m) and remission (share of full scale) along each scan angle (degrees) at the motor's present angle.</summary>
        public Func<double, (double Range, double Remission)> AtMotorAngle()
        {
            // the floor mount: the head turns against the encoder's count
            double tilt = -ReadEncoder() * 2 * Math.PI / StepsPerRevolution;
            double[] laser = { LaserOffset * Math.Sin(tilt + LaserOffsetAngle), 0, LaserOffset * Math.Cos(tilt + LaserOffsetAngle) };
            return degrees =>
            {
                double a = degrees * Math.PI / 180;
                double[] ray = { Math.Sin(a) * Math.Sin(tilt), -Math.Cos(a), Math.Sin(a) * Math.Cos(tilt) };
                return Measure(laser, ray);
            };
        }

        (double, double) Measure(double[] laser, double[] ray)
        {
            // the wall: (y)² + (z - 1.5)² = r² along the ray
            double oz = laser[2] - Tunnel.ScannerBelowAxis;
            double qa = ray[1] * ray[1] + ray[2] * ray[2], qb = 2 * (laser[1] * ray[1] + oz * ray[2]);
            double qc = laser[1] * laser[1] + oz * oz - Tunnel.Radius * Tunnel.Radius;
            double wall = qa < 1e-12 ? double.PositiveInfinity : (-qb + Math.Sqrt(qb * qb - 4 * qa * qc)) / (2 * qa);
            double range = wall, remission = 0;
            if (wall <= MaximumRange)
            {
                double ny = laser[1] + wall * ray[1], nz = oz + wall * ray[2];
                remission = Math.Abs(ray[1] * ny + ray[2] * nz) / Tunnel.Radius;
            }

            foreach (var disc in Discs)
            {
                double length = Math.Sqrt(disc[0] * disc[0] + disc[1] * disc[1] + disc[2] * disc[2]);
                double[] normal = { -disc[0] / length, -disc[1] / length, -disc[2] / length };
                double facing = ray[0] * normal[0] + ray[1] * normal[1] + ray[2] * normal[2];
                if (facing >= 0) continue;
                double t = ((disc[0] - laser[0]) * normal[0] + (disc[1] - laser[1]) * normal[1] + (disc[2] - laser[2]) * normal[2]) / facing;
                double dx = laser[0] + t * ray[0] - disc[0], dy = laser[1] + t * ray[1] - disc[1], dz = laser[2] + t * ray[2] - disc[2];
                if (t > 0 && t < range && dx * dx + dy * dy + dz * dz <= DiscRadius * DiscRadius)
                {
                    range = t;
                    remission = 1;
                }
            }
            return range <= MaximumRange ? (range, remission) : (0, 0);
        }

        /// <summary>The motor's encoder position (register 16), read as 002's V2/V3 code reads it: function 3, two words, low word first.</summary>
        int ReadEncoder()
        {
            if (motor == null) motor = new TcpClient("127.0.0.1", motorPort);
            var stream = motor.GetStream();
            transaction++;
            byte[] request = { (byte)(transaction >> 8), (byte)transaction, 0, 0, 0, 6, 1, 3, EncoderAddress >> 8, EncoderAddress & 0xFF, 0, 2 };
            stream.Write(request, 0, request.Length);
            var reply = new byte[13];
            stream.ReadExactly(reply);
            int low = (reply[9] << 8) | reply[10], high = (reply[11] << 8) | reply[12];
            return low | (high << 16);
        }
    }
}
