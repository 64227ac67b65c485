using System;
using MathsLib;

namespace PointsLib.ControlPoints.ShapeData
{
    /// <summary>
    /// Facing angles of a target: 0 when it faces the scanner squarely.
    /// </summary>
    public static class VectorAngleConversion
    {
        /// <summary>
        /// The azimuth of the facing less the azimuth of the direction to the scanner (anticlockwise about Z).
        /// </summary>
        public static Angle GetHorizontalFacingAngle(Vector3d facing, Vector3d direction_of_scanner)
        {
            return new Angle(Math.Atan2(facing.Y, facing.X) - Math.Atan2(direction_of_scanner.Y, direction_of_scanner.X));
        }

        /// <summary>
        /// The elevation of the facing less the elevation of the direction to the scanner.
        /// </summary>
        public static Angle GetVerticalFacingAngle(Vector3d facing, Vector3d direction_of_scanner)
        {
            return new Angle(elevation(facing) - elevation(direction_of_scanner));
        }

        /// <summary>
        /// The angle of the axis from the vertical, both projected onto the target's plane, anticlockwise as seen from the scanner.
        /// </summary>
        public static Angle GetRotationAboutFacingAngle(Vector3d facing, Vector3d axis, Vector3d direction_of_scanner)
        {
            Vector3d towards_scanner = facing.Dot(direction_of_scanner) < 0 ? -facing.Normalised : facing.Normalised;
            Vector3d up = Vector3d.Zhat.PerpendicularProjection(towards_scanner);
            Vector3d in_plane_axis = axis.PerpendicularProjection(towards_scanner);
            return new Angle(Math.Atan2(towards_scanner.Dot(up.Cross(in_plane_axis)), up.Dot(in_plane_axis)));
        }

        private static double elevation(Vector3d v)
        {
            return Math.Atan2(v.Z, Math.Sqrt(v.X * v.X + v.Y * v.Y));
        }
    }
}
