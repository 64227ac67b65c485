using MathsLib;
using ScannerControl.Localisation;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace ScannerControl.SICK.LMS.LMS500States
{
    #region Scanners States
    
    /// <summary>
    /// To use the Sick LMS there are various "states" the system can be in which tell it what to
    /// do with the measurement process.
    /// 
    /// A quirk of the system is that to set many of these states you write request telegrams 
    /// which the scanner will respond to with a confirmation telegram. The system also requires its
    /// connection to be in a particular state for this to occur.
    /// 
    /// Therefore each SICK state will need to handle the opening of connections to the inner SICK
    /// system that add, send and close these requests.
    /// </summary>

    public interface IScannerState
    {
        void AppendToString(StringBuilder telegram_under_construction);
        bool ComparedParseVaule(string value_to_check);
    }

    public interface IScanAngularRes : IScannerState {
        AngleDifference AngularResolution { get; }
    }

    /// <summary>
    /// The states the scanner reports in its status telegrams.
    /// </summary>
    public enum ScannerStatus
    {
        UNDEFINED = 0,
        INITIALIZATION = 1,
        CONFIGURATION = 2,
        LOWERCASE = 3,
        ROTATING = 4,
        INPREP = 5,
        READY = 6,
        MEASUREMENTACTIVE = 7,
    }


    /// <summary>
    /// In the Sick systems there is a method for setting the scan frequency and it requires particular
    /// values. These elements model the speciific values.
    /// </summary>
    [DataContract]
    class ScanFreq75Hz : IScanFreqState
    {

        public void AppendToString(StringBuilder telegram_under_construction)
        {
            if (telegram_under_construction == null)
            {
                throw new ArgumentNullException("telegram_under_construction");
            }

            telegram_under_construction.Append("+7500");
        }

        /// <summary>
        /// In this system scan frequency is reported without a + prefix so it needs a separate 
        /// comparison.
        /// </summary>
        /// <param name="value_to_check"></param>
        /// <returns></returns>
        public bool 
            ComparedParseVaule(string value_to_check)
        {
            return value_to_check == "7500";
        }
    }

    /// <summary>
    /// In the Sick systems there is a method for setting the scan frequency and it requires particular
    /// values. These elements model the speciific values.
    /// </summary>
    [DataContract]
    class ScanFreq100Hz : IScanFreqState
    {

        public void AppendToString(StringBuilder telegram_under_construction)
        {
            if (telegram_under_construction == null)
            {
                throw new ArgumentNullException("telegram_under_construction");
            }

            telegram_under_construction.Append("+10000");
        }

        /// <summary>
        /// In this system scan frequency is reported without a + prefix so it needs a separate 
        /// comparison.
        /// </summary>
        /// <param name="value_to_check"></param>
        /// <returns></returns>
        public bool
            ComparedParseVaule(string value_to_check)
        {
            return value_to_check == "10000";
        }
    }

        /// <summary>
        /// The scan angle range of the Sick scanner: the start angle and the range must stay within
        /// the sector of -5 to 185 degrees.  This class also formats the various values in the manner
        /// expected by the scanner API.
        /// 
        /// Formatting consists of using scaled precision numbers (i.e. 00.000 -> 000000), and that negative
        /// values are represented by -ve signs (i.e. you can have either +ve or -ve signs but not both (e.g. 
        /// -0005000 is not a valid angle).
        /// 
        /// NB: The formatted values are computed properties because the object needs to be created so early
        /// in the scanner management process.
        /// </summary>
        class LMS500ScanAngleRange
        {
            // The amount the angle will be scaled by (scale factor of 10000 gives 4 degrees of freedom) 
            const double s_AngleScalingFactor = 10000;

            // The present sector the scanner is within.
            const double s_SectorStartAngle = -5;
            const double s_SectorRange = 190;

            const double s_SectorMaximumAngle = s_SectorStartAngle + s_SectorRange;

            // The default values
            const double s_DefaultStartAngle = s_SectorStartAngle;
            const double s_DefaultRange = s_SectorRange;

            /// <summary>
            /// Initializes a default instance of the LMS500ScanAngleRange.
            /// </summary>
            public LMS500ScanAngleRange() : this(Angle.CreateFromDegrees(s_DefaultStartAngle), AngleDifference.CreateFromDegrees(s_DefaultRange)) { }

            /// <summary>
            /// Initialize an instance of this object using angles in degrees.
            /// </summary>
            /// <param name="startAngle">Start angle.q</param>
            /// <param name="stopAngle">Stop angle.</param>
            public LMS500ScanAngleRange(double startAngle, double stopAngle) : this(Angle.CreateFromDegrees(startAngle), AngleDifference.CreateFromDegrees(stopAngle - startAngle)) { }


            /// <summary>
            /// Initialize an instance of this object using a start angle and a range.
            /// </summary>
            /// <param name="startAngle">Start angle.</param>
            /// <param name="range">Range from the start angle.</param>
            public LMS500ScanAngleRange(MathsLib.Angle startAngle, MathsLib.AngleDifference range)
            {
                if (startAngle.InDegrees < s_SectorStartAngle)
                    throw new ArgumentOutOfRangeException("startAngle");

                if (startAngle.InDegrees > s_SectorMaximumAngle)
                    throw new ArgumentOutOfRangeException("startAngle");

                if ((startAngle.InDegrees + range.InDegrees) < s_SectorStartAngle)
                    throw new ArgumentException(ErrorStrings.FINAL_ANGLE_IS_OUTSIDE_PERMITTED_RANGE);

                if ((startAngle.InDegrees + range.InDegrees) > (s_SectorMaximumAngle))
                    throw new ArgumentException(ErrorStrings.FINAL_ANGLE_IS_OUTSIDE_PERMITTED_RANGE);

                if (range.InDegrees < 0)
                    throw new ArgumentException(ErrorStrings.RANGE_MUST_BE_GREATER_THAN_ZERO, "range");

                Start = startAngle;
                Range = range;
            }

            public static LMS500ScanAngleRange CreateRangeForSectorConfiguration()
            {
                Angle start_angle = Angle.CreateFromDegrees(s_SectorStartAngle);
                AngleDifference range = AngleDifference.CreateFromDegrees(s_SectorRange);

                return new LMS500ScanAngleRange(start_angle,range);
            }

            /// <summary>
            /// The start angle to measure from.
            /// 
            /// Must be within the range -5 to 185 degrees and (start + range) must also be within the
            /// range -5 to 185 degrees.
            /// </summary>
            public MathsLib.Angle Start { get; private set; }

            /// <summary>
            /// The range to measure from the start position to.
            /// 
            /// Must not be negative and (start + this) must also be within the
            /// range -5 to 185 degrees.
            /// </summary>
            public MathsLib.AngleDifference Range { get; private set; }       
    
            private string StartAngleFragment
            {
                get { return Math.Round(Start.InDegrees * s_AngleScalingFactor).ToString("0.", CultureInfo.InvariantCulture); }
            }

            private string StartAngleSign
            {
                get
                {

                    if (Start.InDegrees < 0)
                        return "";

                    else return "+";
                }
            }

            private string StopAngleFragment
            {
                get { return Math.Round((Start.InDegrees + Range.InDegrees) * s_AngleScalingFactor).ToString("0.", CultureInfo.InvariantCulture); }
            }

            private string StopAngleSign
            {
                get
                {
                    if ((Start.InDegrees + Range.InDegrees) < 0)
                        return "";

                    else return "+";
                }
            }

            public void AppendStartAngle(StringBuilder telegramUnderConstruction)
            {
                if (telegramUnderConstruction == null)
                {
                    throw new ArgumentNullException("telegramUnderConstruction");
                }

                telegramUnderConstruction.Append(StartAngleSign + StartAngleFragment);
            }

            public bool CompareParsedStartAngle(string valueToCheck)
            {
                if (valueToCheck == null)
                {
                    throw new ArgumentNullException("valueToCheck");
                }

                return valueToCheck == StartAngleFragment;
            }


            public void AppendStopAngle(StringBuilder telegramUnderConstruction)
            {
                if (telegramUnderConstruction == null)
                {
                    throw new ArgumentNullException("telegramUnderConstruction");
                }

                telegramUnderConstruction.Append(StopAngleSign + StopAngleFragment);
            }

            public bool CompareParsedStopAngle(string valueToCheck)
            {
                if (valueToCheck == null)
                {
                    throw new ArgumentNullException("valueToCheck");
                }

                return valueToCheck == StopAngleFragment;
            }
        }

        

        /// <summary>
        /// This class is a namespaces collection of functions used to map between the
        /// string values of the various ScannerStatus states and the C# enum values.
        /// </summary>
        static class ScannerStatusFactory
        {
            /// <summary>
            /// Maps a status string read from the Sick scanner to the scanner state.
            /// </summary>
            /// <param name="frag">The start of the telegram.</param>
            /// <returns>Response indicating scanner state.</returns>
            internal static ScannerStatus CreateStatusFromTelegramFragment(string frag)
            {
                if (frag == null)
                {
                    throw new ArgumentNullException("frag");
                }

                if (frag == "0")
                {
                    return ScannerStatus.UNDEFINED;
                }
                else if (frag == "1")
                {
                    return ScannerStatus.INITIALIZATION;
                }
                else if (frag == "2")
                {
                    return ScannerStatus.CONFIGURATION;
                }
                else if (frag == "3")
                {
                    return ScannerStatus.LOWERCASE;
                }
                else if (frag == "4")
                {
                    return ScannerStatus.ROTATING;
                }
                else if (frag == "5")
                {
                    return ScannerStatus.INPREP;
                }
                else if (frag == "6")
                {
                    return ScannerStatus.READY;
                }
                else if (frag == "7")
                {
                    return ScannerStatus.MEASUREMENTACTIVE;
                }
                else
                {
                    throw new SickScannerException(ErrorStrings.TELEGRAM_FRAGMENT_DOES_NOT_CORRESPOND_TO_A_KNOWN_STATE);
                }
            }
        }

    #endregion
}
