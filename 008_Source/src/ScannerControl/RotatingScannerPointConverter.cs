/*
 * Turns a 2D profiler point, taken at a given motor angle, into a 3D Cartesian point by rotating
 * about the y axis; the profiler's offset from that axis is rotated by the motor angle and added
 * to the rotated point.
 */
using System;
using MathsLib;
using PointsLib;
using PointsLib.Monitoring;
using System.Runtime.Serialization;

namespace ScannerControl
{
	/// <summary>
	/// Provides a mechanism for convert profiler point cloud to real 
	/// </summary>
	[DataContract]
	public class RotatingScannerPointConverter
	{
		[DataMember(Name="ScannerOffset")]
		private double _scanner_offset;
		[DataMember ( Name = "Roffset" )]
		private double _r_offset;
		[DataMember ( Name = "profile_laser_theta_offset" )]
		private double _profile_laser_theta_offset;

		public RotatingScannerPointConverter ( double profile_laser_x_offset, double profile_laser_z_offset, AngleDifference profile_laser_theta_offset )
		{
			_r_offset = Math.Sqrt ( profile_laser_x_offset * profile_laser_x_offset + profile_laser_z_offset * profile_laser_z_offset );
			// Atan2(x, z) measures the offset angle from the z axis towards x, matching sin for x
			// and cos for z below; x 0 and z 1 give radius 1 and angle 0.
			_scanner_offset = Math.Atan2 ( profile_laser_x_offset, profile_laser_z_offset );
			_profile_laser_theta_offset = profile_laser_theta_offset.InRadians;
		}

		private Vector3d computeRotatingLaserOffsetVector ( AngleDifference current_motor_angle )
		{
			return new Vector3d ( _r_offset * Math.Sin ( current_motor_angle.InRadians + _scanner_offset ), 0.0, _r_offset * Math.Cos ( current_motor_angle.InRadians + _scanner_offset ) );
		}

		private Vector3d resolve2DpointInto3D ( I2DCoordinate profiler_point, AngleDifference current_motor_angle )
		{
			return new Vector3d ( profiler_point.X * Math.Sin ( current_motor_angle.InRadians + _profile_laser_theta_offset ), profiler_point.Y, profiler_point.X * Math.Cos ( current_motor_angle.InRadians + _profile_laser_theta_offset ) );
		}


		public IMonitorable ConvertToScannerCoordinates(I2DCoordinate profiler_point , AngleDifference current_motor_angle)
		{
			if ( profiler_point == null )
			{
				throw new ArgumentNullException ( "profiler_point" );
			}
			
			// With x 0, z 1 and a theta offset of 0 at motor angle 0, profiler point (2, 5) maps
			// to (0, 0, 1) + (0, 5, 2) = (0, 5, 3).
			Vector3d position = computeRotatingLaserOffsetVector ( current_motor_angle ) + resolve2DpointInto3D ( profiler_point, current_motor_angle );

			return MonitorableFactory.CreateCartesian ( position );
		}

	}
}
