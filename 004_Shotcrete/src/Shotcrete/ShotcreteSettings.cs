/*
 * Extension methods that derive project settings from acquisition settings. Vertical angle limits
 * come from a motor calculation that combines the scanner orientation with a fixed ramp-bed
 * mounting. Registration (ICP) settings are chosen by scan environment type.
 */
using Shotcrete.Localisation;
using Shotcrete.Settings;
using System;



namespace Shotcrete
{
    public static class ShotcreteSettingsExtensions
    {
        

        /// <summary>
        /// The computed limits are copied into the scanner settings only when the calculation
        /// reports success. On false, the existing minimum and maximum are left unchanged and false
        /// is returned.
        /// </summary>
        public static bool SetVerticalAngleRanges(this ShotcreteProjectSettings self, ShotcreteAcquisitonSettings advanced)
        {
            double minVert;
            double maxVert;

            if (advanced.CalculateGUIVerticalAngleLimits(out minVert, out maxVert))
            {
                self.Scanner.MinimumVerticalAngle = minVert;
                self.Scanner.MaximumVerticalAngle = maxVert;
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool CalculateGUIVerticalAngleLimits(this ShotcreteAcquisitonSettings self, out double minimumVerticalAngle, out double maximumVerticalAngle)
        {
            // The mounting passed in is always RampBed, so only the orientation from these
            // settings affects the result.
            return MotorControl.AbsolutePositionMotor.CalculateGUIVerticalAngleLimits(self.ScannerOrientation, MotorControl.ScannerMotorMountings.RampBed, out minimumVerticalAngle, out maximumVerticalAngle);
        }

        public static GeneralisedICPNode GetGeneralisedICPSettings(this ShotcreteProjectSettings projectSettings)
        {
            // Uses the project's own environment type. The overload below lets a caller ask for
            // another environment's settings.
            return projectSettings.GetGeneralisedICPSettings(projectSettings.Project.ScanEnvironmentType);
        }

        public static GeneralisedICPNode GetGeneralisedICPSettings(this ShotcreteProjectSettings projectSettings, ScanEnvironmentTypes scanEnvironment)
        {
            switch (scanEnvironment)
            {
                case ScanEnvironmentTypes.ClosedTunnel:
                    return projectSettings.Project.RegistrationSettings.ClosedTunnel;
                case ScanEnvironmentTypes.OpenTunnel:
                    return projectSettings.Project.RegistrationSettings.OpenTunnel;
                default:
                    // Any value other than ClosedTunnel or OpenTunnel, including an integer cast
                    // to the enum, throws instead of falling back to a default.
                    throw new ArgumentException(string.Format("Scan environment is unrecognised: {0}", scanEnvironment));
            }
        }
    }



}
