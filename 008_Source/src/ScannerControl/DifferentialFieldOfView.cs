/*
 * Pairs a vertical and a horizontal profile field of view, each made of a start angle, a signed
 * movement and a signed increment.
 */
using System;
using MathsLib;
using PointsLib;
using System.Collections.Generic;

namespace ScannerControl
{
    public class DifferentialFieldOfView : IDifferentialFieldOfView
    {
        public IProfileFieldOfView Vertical { get; private set; }

        public IProfileFieldOfView Horizontal { get; private set; }


        /// <summary>
        /// The arguments are stored unchecked, so it is up to the caller to keep the signs of each
        /// movement and increment consistent.
        /// </summary>
        public DifferentialFieldOfView(Angle start_vertical, AngleDifference vertical_movement, AngleDifference vertical_incr, Angle start_horizontal,
                                    AngleDifference horizontal_movement, AngleDifference horizontal_incr)
        {
            Vertical = new ProfileFieldOfView(start_vertical, vertical_movement, vertical_incr);
            Horizontal = new ProfileFieldOfView(start_horizontal, horizontal_movement,  horizontal_incr);
        }


        /// <summary>
        /// Converts start and stop angles in degrees into a start, a movement equal to stop −
        /// start, and an increment whose sign follows the direction, using one resolution for both
        /// axes. For example, a vertical range from 30° to 10° at resolution 0.5 gives start 30°,
        /// movement −20° and increment −0.5°. Equal start and stop angles give a movement of 0 and
        /// a positive increment.
        /// </summary>
        public static IDifferentialFieldOfView CreateFromAngles(double verticalStartAngle, double verticalStopAngle,
			double horizontalStartAngle, double horizontalStopAngle, double resolution)
        {
			double v_start = verticalStartAngle;
			double v_end = verticalStopAngle;
			double h_start = horizontalStartAngle;
			double h_end = horizontalStopAngle;
			double hori_res = resolution;					//Degrees per angle
			double vert_res = resolution;					//Degrees per angle

			double vert_incr = v_end >= v_start ? vert_res : (-1.0) * vert_res;				//Angle difference between each scanned point (if it needs to be -ve, multiple any +ve resolution by -1)

            return new DifferentialFieldOfView(Angle.CreateFromDegrees(v_start), AngleDifference.CreateFromDegrees(v_end - v_start), AngleDifference.CreateFromDegrees(vert_incr),
                Angle.CreateFromDegrees(h_start), AngleDifference.CreateFromDegrees(h_end - h_start), AngleDifference.CreateFromDegrees(h_end >= h_start ? hori_res : (-1.0) * hori_res));
        }

        /// <summary>
        /// Delegates to GetScannerKnownTypes for the profile field-of-view types.
        /// </summary>
        public static IEnumerable<Type> getKnownTypes()
        {
            return GetScannerKnownTypes.GetProfileFovTypes();
        }
    }
}
