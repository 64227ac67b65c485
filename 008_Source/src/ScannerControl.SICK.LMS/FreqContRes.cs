using System;
using System.Linq;
using System.Text;
using ScannerControl.SICK.LMS.LMS500States;
using ScannerControl.Localisation;

namespace ScannerControl.SICK.LMS
{
  /// <summary>
  /// Builds the "mLMPsetscancfg" command once, at construction. TelegramString never changes
  /// afterwards, so a new instance is needed for different settings.
  /// </summary>
  internal class FrequencyAndResolutionTelegram: ISickTelegram
  {
    #region Variables
    private IScanFreqState _freq;
    private IScanAngularRes _angular_res;
    private LMS500ScanAngleRange _angle_range;
    #endregion Variables

    #region Public properties
    /// <summary>
    /// Text sent to the laser scanner.
    /// </summary>
    public string TelegramString { get; private set; }
    #endregion Public properties

    #region Constructor
    /// <summary>
    /// Create a new telegram for configuring the laser scanner.
    /// </summary>
    /// <param name="freq">The desired scan speed for the scanner.</param>
    /// <param name="angular_res">The desired angle resolution for the scanner.</param>
    /// <param name="angle_range">The range of angles that the scanner shall provide readings for.</param>
    internal FrequencyAndResolutionTelegram(IScanFreqState freq, IScanAngularRes angular_res, ScannerControl.SICK.LMS.LMS500States.LMS500ScanAngleRange angle_range)
    {
        if (freq == null) {
            throw new ArgumentNullException("freq");
        }
        if (angular_res == null)
        {
            throw new ArgumentNullException("angular_res");
        }
        if (angle_range == null) {
            throw new ArgumentNullException("angle_range");
        }

        _freq = freq;
        _angular_res = angular_res;
        _angle_range = angle_range;

        // The order of the fields is frequency, a literal "+1", resolution, start angle, then stop
        // angle, separated by single spaces.
        StringBuilder _telegram = new StringBuilder("sMN mLMPsetscancfg ");
        _freq.AppendToString(_telegram);
        _telegram.Append(" +1 ");
        _angular_res.AppendToString(_telegram);
        _telegram.Append(" ");
        _angle_range.AppendStartAngle(_telegram);
        _telegram.Append(" ");
        _angle_range.AppendStopAngle(_telegram);

        TelegramString = _telegram.ToString();
    }
    #endregion Constructor

    #region Public methods
    /// <summary>
    /// Analyses the response from the scanner.
    /// </summary>
    /// <param name="response">The response from the laser scanner.</param>
    public void ParseResponse(string response)
    {
        if (response == null) {
            throw new ArgumentNullException("response");
        }

      string[] fragments = response.Split(new char[] { ' ' }).ToArray();

      // A two-field reply starting "sFA" is the scanner reporting an error code. The code is
      // passed on in the exception message.
      if (fragments.Length == 2 && fragments[0] == "sFA")
      {
          throw new SickScannerException("sFA " + fragments[1]);
      }

      // Success needs exactly eight space-separated fields, with the command name second and "0"
      // third. Any other reply, including a different status value, is a format error.
      if (fragments.Length == 8 && fragments[1] == "mLMPsetscancfg" && fragments[2] == "0")
      {
        return;
      }
      else
      {
        throw new SickScannerException(ErrorStrings.MESSAGE_FORMAT_INCORRECT);
      }
    }
    #endregion Public methods
  }
}
