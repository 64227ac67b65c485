/*
 * Turns a 2D profile point and a motor angle into a 3D Cartesian point. The point's X is rotated
 * about the y axis by the motor angle, and its Y is kept. A fixed-length offset vector is rotated
 * by the same angle plus a constant and then added. At motor angle 0, a point with X=2 and Y=1
 * resolves to (0, 1, 2) before the offset is added.
 */
using PointsLib;
using PointsLib.Monitoring;

using System;
using MathsLib;

namespace ScannerControl
{
    public class AbsoluteAnglePointConverter
    { 
        private const double s_VerticalAngle = 0.787109513694813;
        private const double s_Distance = 0.0495824001032624;

        private const double s_HorizontalAngle = 0.0d;

        private Vector3d ComputeRotatingLaserOffsetVector(Angle motorAngle)
        {
            double totalRotatedAngle = motorAngle.InRadians + s_VerticalAngle;
            return new Vector3d(s_Distance * Math.Sin(totalRotatedAngle), 0, s_Distance * Math.Cos(totalRotatedAngle));
        }

        private Vector3d Resolve2DpointInto3D(I2DCoordinate scannerPosition, Angle motorAngle)
        {
            double totalRotatedAngle = motorAngle.InRadians + s_HorizontalAngle;
            return new Vector3d(scannerPosition.X * Math.Sin(totalRotatedAngle), scannerPosition.Y, scannerPosition.X * Math.Cos(totalRotatedAngle));
        }

        public IMonitorable ConvertToScannerCoordinates(I2DCoordinate scannerPosition, Angle motorAngle)
        {
            if (scannerPosition == null) throw new ArgumentNullException("scannerPosition");

            Vector3d combinedVector = ComputeRotatingLaserOffsetVector(motorAngle) + Resolve2DpointInto3D(scannerPosition, motorAngle);
            return MonitorableFactory.CreateCartesian(combinedVector);
        }
    }
}
