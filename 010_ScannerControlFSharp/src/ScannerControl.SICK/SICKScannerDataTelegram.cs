/*
 * Builds the text command that sets a laser scanner's scan data output configuration, and checks
 * the reply to it. ScanDataCfg has two variants, LMS1xx_ScanDataCfg and LMS5xx_ScanDataCfg, each
 * holding eight read-only settings fixed at construction. Telegram turns the settings into one
 * space-separated command string. Parse pulls the expected acknowledgement from the reply text,
 * and Validate compares Parse's output with that acknowledgement, so Parse runs first. Telegram
 * and Equals treat every instance that is not LMS5xx_ScanDataCfg as LMS1xx_ScanDataCfg.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Reflection;
using FParsec;
using ParsecLib;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ScannerControl.SICK
{
  public static partial class SICKScannerTelegramData
  {
    // Sent to change the scan data configurationon data output interface(4.2.6.1
    public abstract partial class ScanDataCfg : IEquatable<ScanDataCfg>, IStructuralEquatable, IComparable<ScanDataCfg>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Rebuilds the command from the current fields on each read, with no caching. Both branches
      /// fill the same ten-slot format in this order: data channel, remission, two fixed "0" slots,
      /// encoder, position, device name, comment, time and output rate.
      /// </summary>
      public string Telegram
      {
        get
        {
          // Only the LMS5xx variant takes this branch. Every other instance falls through to the
          // cast below, which throws InvalidCastException unless the instance is an
          // LMS1xx_ScanDataCfg.
          if (this is LMS5xx_ScanDataCfg)
          {
            var lmS5xx_ScanDataCfg = (LMS5xx_ScanDataCfg)this;

            SICKBool time = lmS5xx_ScanDataCfg.time;
            SICKBool remission = lmS5xx_ScanDataCfg.remission;
            SICKBool positionValaue = lmS5xx_ScanDataCfg.positionValaue;
            ushort outputRate = lmS5xx_ScanDataCfg.outputRate;
            LMSEncoder encoder = lmS5xx_ScanDataCfg.encoder;
            SICKBool deviceName = lmS5xx_ScanDataCfg.deviceName;
            SICKBool comment = lmS5xx_ScanDataCfg.comment;
            FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>> printFormatToStringThen =
                PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>>, Unit, string, string, Tuple<string, string, string, string, string, string, string, Tuple<string, string, string>>>
                ("sWN LMDscandatacfg %s %s %s %s %s %s %s %s %s %s"));
            var func = new CurriedClosure9Head(printFormatToStringThen);
            // This branch always sends the data channel as "00 00" and never reads the stored
            // dataChannel field.
            string dataChannelText = "00 00";
            // Each flag becomes "1" only when its union tag is 1; every other tag gives "0".
            string remissionText = remission.Tag == 1 ? "1" : "0";
            // The encoder fills one %s slot with two space-separated tokens: "01 00" for tag 1 and
            // "00 00" otherwise.
            string encoderText = encoder.Tag == 1 ? "01 00" : "00 00";
            string positionValaueText = positionValaue.Tag == 1 ? "1" : "0";
            string deviceNameText = deviceName.Tag == 1 ? "1" : "0";
            string commentText = comment.Tag == 1 ? "1" : "0";
            string timeText = time.Tag == 1 ? "1" : "0";

            // The '+' flag puts a sign in front of the unsigned value, so an outputRate of 1
            // becomes "+1" and 0 becomes "+0".
            string outputRateText = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<ushort, string>, Unit, string, string, ushort>("+%u"))
                                          .Invoke(outputRate);

            // The argument order must match the format slots; the two literal "0" values sit
            // between remission and encoder.
            return func.Invoke(dataChannelText).Invoke(remissionText).Invoke("0").Invoke("0").Invoke(encoderText)
                       .Invoke(positionValaueText).Invoke(deviceNameText).Invoke(commentText).Invoke(timeText)
                       .Invoke(outputRateText);
          }
          var lmS1xx_ScanDataCfg = (LMS1xx_ScanDataCfg)this;
          SICKBool time1 = lmS1xx_ScanDataCfg.time;
          SICKBool remission1 = lmS1xx_ScanDataCfg.remission;
          SICKBool positionValaue1 = lmS1xx_ScanDataCfg.positionValaue;
          ushort outputRate1 = lmS1xx_ScanDataCfg.outputRate;
          LMSEncoder encoder1 = lmS1xx_ScanDataCfg.encoder;
          SICKBool deviceName1 = lmS1xx_ScanDataCfg.deviceName;
          // Unlike the LMS5xx branch, this one reads dataChannel and encodes it in the first slot.
          LMS1xxDataChannel dataChannel = lmS1xx_ScanDataCfg.dataChannel;
          SICKBool comment1 = lmS1xx_ScanDataCfg.comment;
          FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>> printFormatToStringThen1 =
              PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>>>>>>, Unit, string, string, Tuple<string, string, string, string, string, string, string, Tuple<string, string, string>>>
                ("sWN LMDscandatacfg %s %s %s %s %s %s %s %s %s %s"));
          CurriedClosure10 func1 = new CurriedClosure10(printFormatToStringThen1);
          string at;
          // Maps the channel tag to two tokens: tag 1 gives "02 00", tag 2 gives "03 00", and any
          // other tag, including 0, gives "01 00".
          switch (dataChannel.Tag)
          {
            case 1:
              at = "02 00";
              break;
            case 2:
              at = "03 00";
              break;
            default:
              at = "01 00";
              break;
          }
          string remissionText1 = remission1.Tag == 1 ? "1" : "0";
          string encoderText1 = encoder1.Tag == 1 ? "01 00" : "00 00";
          string positionValaueText1 = positionValaue1.Tag == 1 ? "1" : "0";
          string deviceNameText1 = deviceName1.Tag == 1 ? "1" : "0";
          string commentText1 = comment1.Tag == 1 ? "1" : "0";
          string timeText1 = time1.Tag == 1 ? "1" : "0";

          string outputRateText1 = PrintfModule.PrintFormatToStringThen(new PrintfFormat<FSharpFunc<ushort, string>, Unit, string, string, ushort>("+%u"))
                                        .Invoke(outputRate1);

          // Worked example: dataChannel tag 1, remission tag 1, the encoder and all other flags on
          // tag 0, and outputRate 1 give "sWN LMDscandatacfg 02 00 1 0 0 00 00 0 0 0 0 +1".
          return func1.Invoke(at).Invoke(remissionText1).Invoke("0").Invoke("0").Invoke(encoderText1)
                      .Invoke(positionValaueText1).Invoke(deviceNameText1).Invoke(commentText1).Invoke(timeText1)
                      .Invoke(outputRateText1);
        }
      }
      /// <summary>
      /// Runs an FParsec string parser over the reply. pstring matches only the leading text and
      /// returns exactly that text, so any characters after the acknowledgement are not examined.
      /// How a failed match surfaces depends on Parsers.parseResult.
      /// </summary>
      public string Parse(string response)
      {
        FSharpFunc<CharStream<Unit>, Reply<string>> f = CharParsers.pstring<Unit>("sWA LMDscandatacfg");
        return Parsers.parseResult<string, Unit>(CharParsers.run(f, response));
      }
      /// <summary>
      /// Ordinal, case-sensitive comparison with the acknowledgement text, where a null result
      /// gives false. It expects Parse's output, not the raw reply, which could carry trailing
      /// text.
      /// </summary>
      public bool Validate(string result)
      {
        return string.Equals(result, "sWA LMDscandatacfg");
      }
      /// <summary>
      /// Value equality: instances of different variants are never equal. Instances of the same
      /// variant must match on all eight fields, with outputRate compared as a number and the other
      /// fields through their own Equals.
      /// </summary>
      public bool Equals(ScanDataCfg obj)
      {
        if (this != null)
        {
          // A null argument gives false.
          if (obj != null)
          {
            // num and num2 are 1 for the LMS5xx variant and 0 otherwise, so a variant mismatch
            // returns false before any cast runs.
            int num;
            if (this is LMS5xx_ScanDataCfg)
            {
              num = 1;
            }
            else
            {
              num = 0;
            }
            int num2;
            if (obj is LMS5xx_ScanDataCfg)
            {
              num2 = 1;
            }
            else
            {
              num2 = 0;
            }
            if (num == num2)
            {
              if (this is LMS1xx_ScanDataCfg)
              {
                var lmS1xx_ScanDataCfg = (LMS1xx_ScanDataCfg)this;
                // Casting obj is valid here only because the matching variant flags above already
                // confirmed both sides are the same variant.
                var lmS1xx_ScanDataCfg2 = (LMS1xx_ScanDataCfg)obj;
                return lmS1xx_ScanDataCfg.dataChannel.Equals(lmS1xx_ScanDataCfg2.dataChannel) &&
                  lmS1xx_ScanDataCfg.remission.Equals(lmS1xx_ScanDataCfg2.remission) &&
                  lmS1xx_ScanDataCfg.encoder.Equals(lmS1xx_ScanDataCfg2.encoder) &&
                  lmS1xx_ScanDataCfg.positionValaue.Equals(lmS1xx_ScanDataCfg2.positionValaue) &&
                  lmS1xx_ScanDataCfg.deviceName.Equals(lmS1xx_ScanDataCfg2.deviceName) &&
                  lmS1xx_ScanDataCfg.comment.Equals(lmS1xx_ScanDataCfg2.comment) &&
                  lmS1xx_ScanDataCfg.time.Equals(lmS1xx_ScanDataCfg2.time) &&
                  lmS1xx_ScanDataCfg.outputRate == lmS1xx_ScanDataCfg2.outputRate;
              }
              var lmS5xx_ScanDataCfg = (LMS5xx_ScanDataCfg)this;
              var lmS5xx_ScanDataCfg2 = (LMS5xx_ScanDataCfg)obj;
              // Same eight-field comparison as the LMS1xx path, this time over the LMS5xx fields,
              // including its dataChannel.
              return lmS5xx_ScanDataCfg.dataChannel.Equals(lmS5xx_ScanDataCfg2.dataChannel) &&
                lmS5xx_ScanDataCfg.remission.Equals(lmS5xx_ScanDataCfg2.remission) &&
                lmS5xx_ScanDataCfg.encoder.Equals(lmS5xx_ScanDataCfg2.encoder) &&
                lmS5xx_ScanDataCfg.positionValaue.Equals(lmS5xx_ScanDataCfg2.positionValaue) &&
                lmS5xx_ScanDataCfg.deviceName.Equals(lmS5xx_ScanDataCfg2.deviceName) &&
                lmS5xx_ScanDataCfg.comment.Equals(lmS5xx_ScanDataCfg2.comment) &&
                lmS5xx_ScanDataCfg.time.Equals(lmS5xx_ScanDataCfg2.time) &&
                lmS5xx_ScanDataCfg.outputRate == lmS5xx_ScanDataCfg2.outputRate;
            }
            return false;
          }
          return false;
        }
        return obj == null;
      }
      /// <summary>
      /// Sealed, so subclasses cannot change it. A null or non-ScanDataCfg argument gives false;
      /// otherwise the typed Equals decides.
      /// </summary>
      public sealed override bool Equals(Object obj)
      {
        var scanDataCfg = obj as ScanDataCfg;
        return scanDataCfg != null && Equals(scanDataCfg);
      }
      /// <summary>
      /// First variant. Its eight settings are stored once by the internal constructor and exposed
      /// through read-only properties, so an instance never changes after creation.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(LMS1xxScanDataCfgDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class LMS1xx_ScanDataCfg : ScanDataCfg
      {
        /// <summary>
        /// The backing fields are hidden from the debugger's variable view. The public properties
        /// below return them directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly LMS1xxDataChannel dataChannel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly SICKBool remission;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly LMSEncoder encoder;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly SICKBool positionValaue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly SICKBool deviceName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly SICKBool comment;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly SICKBool time;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ushort outputRate;
        /// <summary>
        /// Internal, so instances can only be built inside this assembly. Arguments are stored as
        /// given with no checks.
        /// </summary>
        [DebuggerNonUserCode]
        internal LMS1xx_ScanDataCfg(LMS1xxDataChannel dataChannel, SICKBool remission, LMSEncoder encoder, SICKBool positionValaue, SICKBool deviceName, SICKBool comment, SICKBool time, ushort outputRate)
        {
          this.dataChannel = dataChannel;
          this.remission = remission;
          this.encoder = encoder;
          this.positionValaue = positionValaue;
          this.deviceName = deviceName;
          this.comment = comment;
          this.time = time;
          this.outputRate = outputRate;
        }
        /// <summary>
        /// CompilationMapping tells F# reflection that this is field position 0 of case 0.
        /// Positions 0 to 7 follow the constructor's parameter order.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        [DebuggerNonUserCode]
        public LMS1xxDataChannel DataChannel
        {
          [DebuggerNonUserCode]
          get
          {
            return dataChannel;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        [DebuggerNonUserCode]
        public SICKBool Remission
        {
          [DebuggerNonUserCode]
          get
          {
            return remission;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
        [DebuggerNonUserCode]
        public LMSEncoder Encoder
        {
          [DebuggerNonUserCode]
          get
          {
            return encoder;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 3)]
        [DebuggerNonUserCode]
        public SICKBool PositionValaue
        {
          [DebuggerNonUserCode]
          get
          {
            return positionValaue;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 4)]
        [DebuggerNonUserCode]
        public SICKBool DeviceName
        {
          [DebuggerNonUserCode]
          get
          {
            return deviceName;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 5)]
        [DebuggerNonUserCode]
        public SICKBool Comment
        {
          [DebuggerNonUserCode]
          get
          {
            return comment;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 0, 6)]
        [DebuggerNonUserCode]
        public SICKBool Time
        {
          [DebuggerNonUserCode]
          get
          {
            return time;
          }
        }
        /// <summary>
        /// Field position 7, the last one. Telegram prints this value with an explicit sign.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0, 7)]
        [DebuggerNonUserCode]
        public ushort OutputRate
        {
          [DebuggerNonUserCode]
          get
          {
            return outputRate;
          }
        }
      }
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(LMS5xxScanDataCfgDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public partial class LMS5xx_ScanDataCfg : ScanDataCfg
      {
        /// <summary>
        /// The field order mirrors the LMS1xx variant, but dataChannel has type LMS5xxDataChannel.
        /// Equals reads it; Telegram does not.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly LMS5xxDataChannel dataChannel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly SICKBool remission;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly LMSEncoder encoder;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly SICKBool positionValaue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly SICKBool deviceName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly SICKBool comment;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly SICKBool time;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ushort outputRate;
        /// <summary>
        /// Stores the arguments as given, with no checks, just like the LMS1xx constructor.
        /// </summary>
        [DebuggerNonUserCode]
        internal LMS5xx_ScanDataCfg(LMS5xxDataChannel dataChannel, SICKBool remission, LMSEncoder encoder, SICKBool positionValaue, SICKBool deviceName, SICKBool comment, SICKBool time, ushort outputRate)
        {
          this.dataChannel = dataChannel;
          this.remission = remission;
          this.encoder = encoder;
          this.positionValaue = positionValaue;
          this.deviceName = deviceName;
          this.comment = comment;
          this.time = time;
          this.outputRate = outputRate;
        }
        /// <summary>
        /// Case index 1 on these properties, against 0 on the LMS1xx ones, tells the two variants
        /// apart in F# reflection; the second number is the field position.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        [DebuggerNonUserCode]
        public LMS5xxDataChannel DataChannel
        {
          [DebuggerNonUserCode]
          get
          {
            return dataChannel;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        [DebuggerNonUserCode]
        public SICKBool Remission
        {
          [DebuggerNonUserCode]
          get
          {
            return remission;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
        [DebuggerNonUserCode]
        public LMSEncoder Encoder
        {
          [DebuggerNonUserCode]
          get
          {
            return encoder;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 3)]
        [DebuggerNonUserCode]
        public SICKBool PositionValaue
        {
          [DebuggerNonUserCode]
          get
          {
            return positionValaue;
          }
        }
        [CompilationMapping(SourceConstructFlags.Field, 1, 4)]
        [DebuggerNonUserCode]
        public SICKBool DeviceName
        {
          [DebuggerNonUserCode]
          get
          {
            return deviceName;
          }
        }
        /// <summary>
        /// Field position 5, read by Telegram and Equals together with the other flag fields.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 1, 5)]
        [DebuggerNonUserCode]
        public SICKBool Comment
        {
          [DebuggerNonUserCode]
          get
          {
            return comment;
          }
        }
      }
    }
  }
}
