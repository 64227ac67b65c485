using System;
using System.Collections.Generic;
using System.Linq;
using MathsLib;
using ScannerControl.Localisation;
using ScannerControl.SICK.LMS.LMS500States;
using PointsLib;

namespace ScannerControl.SICK.LMS
{
    /// <summary>
    /// Implements the ISickTelegram interface to gather data scans from
    /// a SICK LMS laser scanner.
    /// 
    /// A successful scan will set the Points property.
    /// </summary>
    internal class GetScanData: ISickTelegram
    {
        #region Variables and constants
        /// <summary>
        /// The command that we send to the laser scanner 
        /// to give us the latest scan data.
        /// </summary>
        private const string s_TelegramCommand = "sRN LMDscandata";

        /// <summary>
        /// The index in the scan values received of the most
        /// significant byte of the version number.
        /// </summary>
        private const int s_VersionNumberMSBIndex = 2;

        /// <summary>
        /// The index in the scan values received of the least
        /// significant byte of the version number.
        /// </summary>
        private const int s_VersionNumberLSBIndex = 3;

        /// <summary>
        /// The value of the most significant byte of the version number that
        /// we expect.
        /// </summary>
        private const string s_VersionNumberMSBValue = "0";

        /// <summary>
        /// The value of the least significant byte of the version number that
        /// we expect.
        /// </summary>
        private const string s_VersionNumberLSBValue = "1";

        /// <summary>
        /// The scaling factor for the measurements of the angles of the data is
        /// ten thousand.
        /// </summary>
        private const double s_AngleScalingFactor = 10000.0;

        /// <summary>
        /// The string that signifies the start of the range measurements in the
        /// data from the scanner.
        /// </summary>
        private const string s_Dist1Marker = "DIST1";

        /// <summary>
        /// The string that signifies the start of the second set of range measurements in the
        /// data from the scanner.
        /// </summary>
        private const string s_Dist2Marker = "DIST2";

        /// <summary>
        /// The string that signifies the start of the RSSI measurements in the
        /// data from the scanner.
        /// </summary>
        private const string s_Rssi1Marker = "RSSI1";
        
        /// <summary>
        /// The string that signifies the start of the second RSSI measurements in the
        /// data from the scanner.
        /// </summary>
        private const string s_Rssi2Marker = "RSSI2";

        /// <summary>
        /// The index in the scan values received of the scaling factor of
        /// the measurements.
        /// </summary>
        private const int s_ScalingFactorIndex = 0;

        /// <summary>
        /// The index in the scan values received of the start angle
        /// of the scan.
        /// </summary>
        private const int s_StartAngleIndex = 2;

        /// <summary>
        /// The index in the scan values received of the scan range (i.e. the
        /// difference between the first and last angle of the scan).
        /// </summary>
        private const int s_ScanRangeIndex = 3;

        /// <summary>
        /// The index in the scan values received of the number of angles
        /// for which there is a measurement in the data.
        /// </summary>
        private const int s_AnglesCountIndex = 4;

        /// <summary>
        /// The index in the scan values received of the start of the first 
        /// set of range measurement values in hexadecimal.
        /// </summary>
        private const int s_DataStartIndex = 5;

        /// <summary>
        /// The minimum number of elements in the array of data received from
        /// the scanner that we are prepared to accept, after extracting the range
        /// measurements.
        /// </summary>
        private const int s_MinimumElementsInData = 6;

        /// <summary>
        /// Conversion factor to convert millimetres to metres.
        /// </summary>
        private const double s_MillimetresToMetres = 1000.0;

        /// <summary>
        /// Reverses the sense of the range data collected.
        /// </summary>
        private bool m_ReverseData;

        /// <summary>
        /// The scaling factors for measurements that we accept.
        /// </summary>
        private Dictionary<string, double> m_DataScalings = new Dictionary<string, double>
            {
                { "3F800000", 1.0 },
                { "40000000", 2.0 }
            };
        #endregion Variables and constants

        #region Constructor
        /// <summary>
        /// Constructor for the scan data acquisition.
        /// </summary>
        /// <param name="reverseData">Reverses the sense of the range data collected.</param>
        public GetScanData(bool reverseData = false)
        {
            m_ReverseData = reverseData;
        }
        #endregion Constructor

        #region Implementation of ISickTelegram
        /// <summary>
        /// The command string to send to the scanner to get
        /// scan data from it.
        /// </summary>
        public string TelegramString { get { return s_TelegramCommand; } }

        /// <summary>
        /// The points in the recent scan from the scanner.
        /// </summary>
        public I2DPointSet<ISICKScannerPoint2D> Points { get; private set; }

        /// <summary>
        /// Processes the information returned from the scanner.
        /// </summary>
        /// <param name="response">The information returned from the scanner.</param>
        public void ParseResponse(string response)
        {
            if (response == null) {
                throw new ArgumentNullException("response");
            }
            String[] fragments = response.Split(new char[] { ' ' });

            if (!CheckResponseVersion(fragments))
            {
                throw new SickScannerException(ErrorStrings.DATA_RESPONSE_VERSION_INCORRECT);
            }

            // Everything up to "DIST1" is dropped, so parameters[0] is the field just after the
            // marker. If there is no "DIST1", parameters is empty and fails the length check
            // below.
            var fragments_to_take_from = fragments.ToList().SkipWhile(f => f != s_Dist1Marker);
            var parameters = fragments_to_take_from.Skip(1).ToArray();

            // At least six fields must follow the marker: scaling, start angle, step, count and
            // the first reading sit at fixed offsets.
            if (parameters == null || parameters.Length < s_MinimumElementsInData)
            {
                throw new SickScannerException(ErrorStrings.SCAN_DATA_INCORRECT);
            }

            // All header fields are hexadecimal. The start angle is read as signed 32-bit, so
            // "FFF92230" gives -450000, which is -45.0 degrees. The other two fields are unsigned
            // 16-bit.
            int anglesCount = Convert.ToUInt16(parameters[s_AnglesCountIndex], 16);
            Angle startAngle = Angle.CreateFromDegrees(Convert.ToInt32(parameters[s_StartAngleIndex], 16) / s_AngleScalingFactor);
            // This value is multiplied by the reading index below, so it acts as the angle between
            // neighbouring readings. For example, "1388" is 5000, which is 0.5 degrees.
            AngleDifference scanRange = AngleDifference.CreateFromDegrees(Convert.ToUInt16(parameters[s_ScanRangeIndex], 16) / s_AngleScalingFactor);
            
            List<Angle> readingAngles;

            // Reversed data mirrors the start angle about 180 degrees and steps downwards. A start
            // of -45 degrees becomes 225, then 224.5, 224, and so on for a 0.5 degree step.
            if (m_ReverseData)
            {
                Angle reversedStartAngle = (Angle)((double)Angle.CreateFromDegrees(180.0) - (double)startAngle);

                readingAngles =
                (from i in Enumerable.Range(0, anglesCount) select reversedStartAngle - (scanRange * i)).ToList();
            }
            else
            {
                readingAngles = (from i in Enumerable.Range(0, anglesCount) select startAngle + (scanRange * i)).ToList();
            }

            double scalingFactor;

            // The key is the raw hex text of the scaling field. Only the two listed strings are
            // accepted; any other value throws, even though the angles were already computed.
            if (!m_DataScalings.TryGetValue(parameters[0], out scalingFactor))
            {
                throw new SickScannerException(ErrorStrings.SCALING_FACTOR_NOT_FOUND_IN_SCANNER_DATA);
            }

            // Only the first echo is turned into points. Echo 2 is supported by GetPointsForEcho
            // but is not requested here.
            var firstEcho = GetPointsForEcho(fragments, readingAngles, 1, scalingFactor);
            List<SICKScannerPoint> points = new List<SICKScannerPoint>();
            points.AddRange(firstEcho);
            // Readings that land exactly on the origin (zero range) are removed. Points can
            // therefore hold fewer than anglesCount entries, or none at all.
            points.RemoveAll(x => x.X == 0 && x.Y == 0);

            Points = new PointSet2D<ISICKScannerPoint2D>(points);
        }

        /// <summary>
        /// Ranges and angles are paired by position, and Zip stops at the shorter list. Each point
        /// then reads the intensity at the same index, so the RSSI block must be at least as long
        /// as the zipped sequence, or enumeration throws.
        /// </summary>
        private IEnumerable<SICKScannerPoint> GetPointsForEcho(string[] fragments, List<Angle> angles, int echoNumber, double scalingFactor)
        {
            // Extract the range and intensity information about the requested set of echo measurements.
            
            if (echoNumber != 1 && echoNumber != 2) throw new ArgumentException("echoNumber");

            // Echo 1 reads DIST1/RSSI1 and echo 2 reads DIST2/RSSI2. Each missing block yields an
            // empty list, and so no points.
            string markerRange = (echoNumber == 1) ? s_Dist1Marker : s_Dist2Marker;
            string markerIntensity = (echoNumber == 1) ? s_Rssi1Marker : s_Rssi2Marker;
            var distanceReadings = ConvertRangeReadings(GetReadingsAfterMarker(fragments, markerRange, angles.Count), scalingFactor);
            var intensityReadings = ConvertIntensityReadings(GetReadingsAfterMarker(fragments, markerIntensity, angles.Count));

            return distanceReadings.Zip(angles, (r, a) => GetPointFromRangeAndAngle(r, (double)a)).Select((x, index) => new SICKScannerPoint(x.X, x.Y, (byte) intensityReadings[index], echoNumber));
        }

        private List<string> GetReadingsAfterMarker(string[] fragments, string marker, int countToTake)
        {
            // Skipping six elements skips the marker plus the five header fields that follow it,
            // which matches s_DataStartIndex in ParseResponse. An absent marker gives an empty
            // list.
            var values = fragments.ToList()
                          .SkipWhile(f => f != marker)
                          .Skip(s_MinimumElementsInData).Take(countToTake).ToList();
            return values;
        }

        private List<double> ConvertRangeReadings(List<string> readings, double scalingFactor)
        {
            // Each reading is hex millimetres times the scaling factor. For example, "1F4" is 500,
            // and 500 × 2.0 / 1000 gives 1.0 m.
            var values = (from f in readings
                          select Convert.ToInt32(f, 16)).Select(ui => Convert.ToDouble(ui) * scalingFactor / s_MillimetresToMetres).ToList();
            return values;
        }

        private List<int> ConvertIntensityReadings(List<string> readings)
        {
            var values = (from f in readings
                          select Convert.ToInt32(f, 16)).ToList();
            return values;
        }

        private SICKScannerPoint GetPointFromRangeAndAngle(double range, double angle)
        {
            // Math.Sin and Math.Cos take radians, so the angle must already be in radians. An
            // angle of 0 gives (0, -range); an angle of a quarter turn gives (range, 0).
            return new SICKScannerPoint(range * Math.Sin(angle),
                                        -range * Math.Cos(angle));
        }
        #endregion Implementation of ISickTelegram

        #region Public methods
        /// <summary>
        /// Checks that the version of the response from the scanner is acceptable.
        /// </summary>
        /// <param name="response">The response from the scanner.</param>
        /// <returns>True if the version is acceptable, false otherwise.</returns>
        public bool CheckResponseVersion(string response)
        {
            if (response == null) {
                throw new ArgumentNullException("response");
            }

            string[] fragments = response.Split(new char[] { ' ' });
            return CheckResponseVersion(fragments);
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Checks that the version of the response from the scanner is acceptable.
        /// </summary>
        /// <param name="fragments">The fragments into which the response from the scanner has been chopped.</param>
        /// <returns>True if the version is acceptable, false otherwise.</returns>
        private bool CheckResponseVersion(string[] fragments)
        {
            if (fragments == null) {
                throw new ArgumentNullException("fragments");
            }

            // Fewer than four fragments throws instead of returning false. ParseResponse lets this
            // ArgumentException escape rather than a SickScannerException.
            if (fragments.Length < 4) {
                throw new ArgumentException(ErrorStrings.INVALID_SCANNER_RESPONSE, "fragments");
            }

            // The version is the third and fourth fragment, and must be exactly "0" then "1".
            if (fragments[s_VersionNumberMSBIndex] != s_VersionNumberMSBValue 
                || fragments[s_VersionNumberLSBIndex] != s_VersionNumberLSBValue)
            {
                return false;
            }

            return true;
        }
        #endregion Private methods
    }
}
