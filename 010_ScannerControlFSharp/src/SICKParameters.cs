/*
 * Builds, reads and checks the scan-configuration telegram for two scanner families, LMS1xx and
 * LMS5xx. A value is always one of two nested cases, and each holds a scan frequency, an angular
 * resolution and an angle range. Telegram renders the held settings as an "sMN mLMPsetscancfg"
 * command. Parse reads an "sAN mLMPsetscancfg" answer into a five-part tuple, which has the shape
 * Validate accepts for checking the answer against the held frequency and resolution. Equality is
 * structural, by case and then by the three fields in order. Two small function classes at the end
 * adapt curried string functions to FSharpFunc.
 */
using System;
using System.Collections;
using System.Diagnostics;
using FParsec;
using ParsecLib;
using Microsoft.FSharp.Core;

namespace ScannerControl.SICK
{
  public static partial class SICKScannerTelegramData
  {
    public abstract partial class AngularFrequencyAndAngularResolution : IEquatable<AngularFrequencyAndAngularResolution>, IStructuralEquatable
    {
      /// <summary>
      /// Comparer-aware structural equality, used when these values sit inside collections or
      /// tuples compared with a custom IEqualityComparer. The comparer is passed down to the
      /// frequency and resolution Equals overloads and to the angle-range comparison.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          var obj2 = obj as AngularFrequencyAndAngularResolution;
          if (obj2 != null)
          {
            // Each side gets tag 1 if it is the LMS5xx case and 0 otherwise. An LMS1xx value
            // compared with an LMS5xx value therefore returns false at once, even if their fields
            // print alike.
            int tag1 = this is AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution ? 1 : 0;
            int tag2 = obj2 is AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution ? 1 : 0;
            if (tag1 == tag2)
            {
              AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution data;
              AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution data1;
              // When the tags match and this is LMS1xx, obj2 is also LMS1xx, so the cast on the
              // next lines cannot fail.
              if (this is AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution)
              {
                data = (AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution) this;
                data1 = (AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution) obj2;
                // Fields are checked in a fixed order: scan frequency, then angular resolution,
                // then angle range. The first mismatch returns false, so later fields are not
                // compared.
                if (data.scanFrequency.Equals(data1.scanFrequency, comp))
                {
                  if (data.angularResolution.Equals(data1.angularResolution, comp))
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, data.angleRange, data1.angleRange);
                  return false;
                }

                return false;
              }

              // Reaching this point means the tags matched and this is not LMS1xx, so both sides
              // are the LMS5xx case.
              AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution data3;
              AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution data4;
              data3 = (AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution) this;
              data4 = (AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution) obj2;
              if (data3.scanFrequency.Equals(data4.scanFrequency, comp))
              {
                if (data3.angularResolution.Equals(data4.angularResolution, comp))
                  return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, data3.angleRange, data4.angleRange);
                return false;
              }

              return false;
            }

            return false;
          }

          return false;
        }

        return obj == null;
      }

      /// <summary>
      /// Builds the command text from the held settings. Both cases use the same format, "sMN
      /// mLMPsetscancfg %s +1 %s %s", which has three holes and a fixed "+1" between the first and
      /// second.
      /// </summary>
      public string Telegram
      {
        get
        {
          if (this is AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution)
          {
            AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution frequencyAndAngularResolution = (AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution) this;
            LMS5xxScanFrequency scanFrequency = frequencyAndAngularResolution.scanFrequency;
            LMS5xxAngularResolution angularResolution = frequencyAndAngularResolution.angularResolution;
            AngleRange.LMS5xxAngleRange lmS5xxAngleRange = frequencyAndAngularResolution.angleRange;
            // The format is turned into a curried three-string function. The holes take, in order,
            // the frequency text, the resolution text and the angle-range fragment.
            FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> partialApplication = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>((PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, string, string>>) new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, string, string>>("sMN mLMPsetscancfg %s +1 %s %s"));
            string telegramFragment = scanFrequency.TelegramFragment;
            string fragment = angularResolution.TelegramFragment;
            MathsLib.Angle startAngle = lmS5xxAngleRange.startAngle;
            MathsLib.Angle stopAngle = lmS5xxAngleRange.stopAngle;
            // For LMS5xx, the frequency and resolution supply their own TelegramFragment text.
            // With fragments "F" and "R" and angle fragment "A", the result is "sMN mLMPsetscancfg
            // F +1 R A".
            return FSharpFunc<string, string>.InvokeFast<string, string>((FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>) new CurryWrapperDeep(partialApplication), telegramFragment, fragment, AngleRange.makeTelegramFragment(startAngle, stopAngle));
          }
          else
          {
            AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution frequencyAndAngularResolution = (AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution) this;
            LMS1xxScanFrequency scanFrequency = frequencyAndAngularResolution.scanFrequency;
            LMS1xxAngularResolution angularResolution = frequencyAndAngularResolution.angularResolution;
            AngleRange.LMS1xxAngleRange lmS1xxAngleRange = frequencyAndAngularResolution.angleRange;
            FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> partialApplication = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>((PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, string, string>>) new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, string, string>>("sMN mLMPsetscancfg %s +1 %s %s"));
            FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> partial = (FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>) new CurryWrapperMid(partialApplication);
            // For LMS1xx, each field is reduced to one of two literals: Tag 1 gives "+5000" and
            // any other tag gives "+2500". For example, frequency Tag 1 and resolution Tag 0 yield
            // "sMN mLMPsetscancfg +5000 +1 +2500 " followed by the angle fragment.
            return FSharpFunc<string, string>.InvokeFast<string, string>(partial, scanFrequency.Tag == 1 ? "+5000" : "+2500", angularResolution.Tag == 1 ? "+5000" : "+2500", AngleRange.makeTelegramFragment(lmS1xxAngleRange.startAngle, lmS1xxAngleRange.stopAngle));
          }
        }
      }

      /// <summary>
      /// Reads the scanner's answer to the set command. The reply must begin with "sAN
      /// mLMPsetscancfg", and five numeric fields are then read in sequence.
      /// </summary>
      public Tuple<sbyte, uint, uint, int, int> Parse(string response)
      {
        // The literal prefix is matched and dropped. tuple5 then reads an int8, a uint32, a uint32
        // and two int32 values. The second slot reads a uint32 followed by a uint16 and keeps only
        // the uint32, so the tuple has five items although six numbers are consumed.
        FSharpFunc<CharStream<Unit>, Reply<Tuple<sbyte, uint, uint, int, int>>> func = Primitives.op_GreaterGreaterDot<string, Unit, Tuple<sbyte, uint, uint, int, int>>(CharParsers.pstring<Unit>("sAN mLMPsetscancfg"), Primitives.tuple5<sbyte, Unit, uint, uint, int, int>(Parsers.pwsstringHex2int8, Primitives.op_DotGreaterGreater<uint, Unit, ushort>(Parsers.pwsstringHex2uint32, Parsers.pwsstringHex2uint16), Parsers.pwsstringHex2uint32, Parsers.pwsstringHex2int32, Parsers.pwsstringHex2int32));
        // The parser runs over the whole response string, and parseResult turns the FParsec reply
        // into the tuple.
        return Parsers.parseResult<Tuple<sbyte, uint, uint, int, int>, Unit>(CharParsers.run<Tuple<sbyte, uint, uint, int, int>>(func, response));
      }

      /// <summary>
      /// Checks a parsed answer against this value's settings. Item1 goes to the error helper,
      /// Item2 to the scan-frequency check and Item3 to the angular-resolution check. The last two
      /// items are generic and are not examined, so Parse's int32 values fit.
      /// </summary>
      public bool Validate<a, b>(Tuple<sbyte, uint, uint, a, b> result)
      {
        uint Item3 = result.Item3;
        uint Item2 = result.Item2;
        sbyte Item1 = result.Item1;
        // The status byte is handed to AngularFrequencyAndAngularResolutionErrors before any field
        // check runs.
        sbyte frequencyAndAngularResolutionErrors = SICKScannerTelegramData.AngularFrequencyAndAngularResolutionErrors(Item1);
        // Scan frequency is checked before angular resolution for both cases. When both are wrong,
        // the exception names "ScanFrequency".
        if (this is AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution)
        {
          AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution frequencyAndAngularResolution = (AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution) this;
          if (!frequencyAndAngularResolution.scanFrequency.Validate(Item2))
            throw new ParameterFailedToValidate("ScanFrequency");
        }
        if (this is AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution)
        {
          AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution frequencyAndAngularResolution = (AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution) this;
          if (!frequencyAndAngularResolution.scanFrequency.Validate(Item2))
            throw new ParameterFailedToValidate("ScanFrequency");
        }
        // The resolution checks repeat the case test, because each case holds its own resolution
        // type with its own Validate.
        if (this is AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution)
        {
          AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution frequencyAndAngularResolution = (AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution) this;
          if (!frequencyAndAngularResolution.angularResolution.Validate(Item3))
            throw new ParameterFailedToValidate("AngularResolution");
        }
        if (this is AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution)
        {
          AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution frequencyAndAngularResolution = (AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution) this;
          if (!frequencyAndAngularResolution.angularResolution.Validate(Item3))
            throw new ParameterFailedToValidate("AngularResolution");
        }

        // Reached only when no check threw, so a mismatch is reported by exception and never by a
        // false return.
        return true;
      }

      /// <summary>
      /// Typed equality without a comparer. It follows the same tag-then-fields order as the
      /// comparer overload but uses each field's default Equals.
      /// </summary>
      public bool Equals(SICKScannerTelegramData.AngularFrequencyAndAngularResolution obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            // As in the comparer overload, differing cases are unequal before any field is looked
            // at.
            int tag1 = this is AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution ? 1 : 0;
            int tag2 = obj is AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution ? 1 : 0;
            if (tag1 == tag2)
            {
              AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution data;
              AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution data1;
              AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution data3;
              if (this is AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution)
              {
                data = (AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution) this;
                data1 = (AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution) obj;
                if (data.scanFrequency.Equals(data1.scanFrequency))
                {
                  if (data.angularResolution.Equals(data1.angularResolution))
                    return LanguagePrimitives.GenericEqualityER((IStructuralEquatable) data.angleRange, (IStructuralEquatable) data1.angleRange);
                  return false;
                }

                return false;
              }

              // Here both sides are the LMS5xx case, because the tags matched and this was not
              // LMS1xx.
              data3 = (AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution) this;
              AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution resolutionAngularResolution = (AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution) obj;
              if (data3.scanFrequency.Equals(resolutionAngularResolution.scanFrequency))
              {
                if (data3.angularResolution.Equals(resolutionAngularResolution.angularResolution))
                  return LanguagePrimitives.GenericEqualityER((IStructuralEquatable) data3.angleRange, (IStructuralEquatable) resolutionAngularResolution.angleRange);
                return false;
              }

              return false;
            }

            return false;
          }

          return false;
        }

        return obj == null;
      }

      /// <summary>
      /// The object is narrowed with "as", so any object of another type becomes null. The typed
      /// overload then returns false, for example when a string is passed.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        return this.Equals(obj as AngularFrequencyAndAngularResolution);
      }

      /// <summary>
      /// The LMS1xx case, an immutable triple fixed at construction. Its fields are hidden from the
      /// debugger, and LMS1xxDebugView shows them instead.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(LMS1xxDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class LMS1xx_AngularFrequencyAndAngularResolution : AngularFrequencyAndAngularResolution
      {
        /// <summary>
        /// The three fields are readonly and internal, so the Equals, Telegram and Validate members
        /// above read them directly rather than through the properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly LMS1xxScanFrequency scanFrequency;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly LMS1xxAngularResolution angularResolution;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AngleRange.LMS1xxAngleRange angleRange;

        /// <summary>
        /// The constructor is internal, so code outside this assembly cannot create the case
        /// through it.
        /// </summary>
        [DebuggerNonUserCode]
        internal LMS1xx_AngularFrequencyAndAngularResolution(LMS1xxScanFrequency scanFrequency, LMS1xxAngularResolution angularResolution, AngleRange.LMS1xxAngleRange angleRange)
        {
          this.scanFrequency = scanFrequency;
          this.angularResolution = angularResolution;
          this.angleRange = angleRange;
        }

        /// <summary>
        /// CompilationMapping marks this as field 0 of case 0. The second number gives the field's
        /// position, matching the constructor's parameter order.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public LMS1xxScanFrequency ScanFrequency => this.scanFrequency;

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        public LMS1xxAngularResolution AngularResolution => this.angularResolution;

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
        public AngleRange.LMS1xxAngleRange AngleRange => this.angleRange;
      }

      /// <summary>
      /// The LMS5xx case, holding that family's frequency, resolution and angle-range types. It has
      /// the same shape as the LMS1xx case.
      /// </summary>
      [Serializable]
      [DebuggerTypeProxy(typeof(LMS5xxDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class LMS5xx_AngularFrequencyAndAngularResolution : AngularFrequencyAndAngularResolution
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly LMS5xxScanFrequency scanFrequency;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly LMS5xxAngularResolution angularResolution;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly AngleRange.LMS5xxAngleRange angleRange;

        [DebuggerNonUserCode]
        internal LMS5xx_AngularFrequencyAndAngularResolution(LMS5xxScanFrequency scanFrequency, LMS5xxAngularResolution angularResolution, AngleRange.LMS5xxAngleRange angleRange)
        {
          this.scanFrequency = scanFrequency;
          this.angularResolution = angularResolution;
          this.angleRange = angleRange;
        }

        /// <summary>
        /// Marked as case 1, consistent with the tag 1 that the equality members give to LMS5xx.
        /// </summary>
        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public LMS5xxScanFrequency ScanFrequency => this.scanFrequency;

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        public LMS5xxAngularResolution AngularResolution => this.angularResolution;

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
        public AngleRange.LMS5xxAngleRange AngleRange => this.angleRange;
      }

      /// <summary>
      /// Debugger proxy for the LMS1xx case. It exposes the three hidden fields as properties so
      /// that an inspected value shows them by name.
      /// </summary>
      internal class LMS1xxDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal LMS1xx_AngularFrequencyAndAngularResolution _obj;

        [DebuggerNonUserCode]
        public LMS1xxDebugView(LMS1xx_AngularFrequencyAndAngularResolution obj)
        {
          this._obj = obj;
        }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
        public LMS1xxScanFrequency ScanFrequency => this._obj.scanFrequency;

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
        public LMS1xxAngularResolution AngularResolution => this._obj.angularResolution;

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
        public AngleRange.LMS1xxAngleRange AngleRange => this._obj.angleRange;
      }

      /// <summary>
      /// Debugger proxy for the LMS5xx case, built the same way as LMS1xxDebugView.
      /// </summary>
      internal class LMS5xxDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal LMS5xx_AngularFrequencyAndAngularResolution _obj;

        [DebuggerNonUserCode]
        public LMS5xxDebugView(LMS5xx_AngularFrequencyAndAngularResolution obj)
        {
          this._obj = obj;
        }

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
        public LMS5xxScanFrequency ScanFrequency => this._obj.scanFrequency;

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
        public LMS5xxAngularResolution AngularResolution => this._obj.angularResolution;

        [DebuggerNonUserCode]
        [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
        public AngleRange.LMS5xxAngleRange AngleRange => this._obj.angleRange;
      }
    }

    /// <summary>
    /// A one-argument string function that forwards every call to the wrapped Inner function
    /// unchanged.
    /// </summary>
    [Serializable]
    internal sealed class StringFunctionWrapper : FSharpFunc<string, string>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, string> Inner;
      [DebuggerNonUserCode]
      internal StringFunctionWrapper(FSharpFunc<string, string> inner)
      {
        this.Inner = inner;
      }

      /// <summary>
      /// Returns whatever Inner returns for the same argument.
      /// </summary>
      public override string Invoke(string arg30)
      {
        return this.Inner.Invoke(arg30);
      }
    }

    /// <summary>
    /// A curried two-string function over Inner. Applying one string gives back a one-string
    /// function that completes the call.
    /// </summary>
    [Serializable]
    internal sealed class CurriedStringFunction : FSharpFunc<string, FSharpFunc<string, string>>
    {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<string, FSharpFunc<string, string>> Inner;
      [DebuggerNonUserCode]
      internal CurriedStringFunction(FSharpFunc<string, FSharpFunc<string, string>> inner)
      {
        this.Inner = inner;
      }

      public override FSharpFunc<string, string> Invoke(string arg20)
      {
        // Inner is applied to the first string. Its result function is wrapped in
        // StringFunctionWrapper, so the second string later reaches it through that wrapper.
        FSharpFunc<string, string> func = this.Inner.Invoke(arg20);
        return new StringFunctionWrapper(func);
      }
    }
  }
}
