/*
 * Defines the value types used to build and check SICK laser-scanner command telegrams. SICKBool
 * and LMSEncoder are two-case types: each case is a shared static instance marked by an integer
 * tag, and their ordering, hashing and equality members work from that tag alone. These two types
 * and LMS5xxDataChannel each expose a TelegramFragment text to place in an outgoing telegram, and
 * a Validate method that checks a parsed raw value against the selected case.
 * AngularFrequencyAndAngularResolution is an abstract two-case type built through its New...
 * factories. It pairs a scan frequency, an angular resolution and an angle range for either the
 * LMS1xx or the LMS5xx family. Debugger display and ToString go through F# structured formatting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Linq.RuntimeHelpers;

namespace ScannerControl.SICK
{
  /// <summary>Contains a set of embedded telegram data that is type safe and used for command/query data matching and checksumming</summary>
  public static partial class SICKScannerTelegramData
  {
    #region LMS5xxDataChannel Type

    /// <summary>The SICK LMS 5xx family of scanners all have 32 bit data channels but a method to read only 16 bits. This type reflects the 16 bit encoding of the command to be sent to the scanner to select 32 bit data channel operating mode (laser, optics clean, optics dirty, temperature, etc.)</summary>
    public sealed partial class LMS5xxDataChannel : IEquatable<LMS5xxDataChannel>, IStructuralEquatable, IComparable<LMS5xxDataChannel>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Casts obj to this type first, so an object of another type throws InvalidCastException
      /// while a null argument passes the cast. Any two non-null instances compare as equal (0),
      /// since the type holds no state, and a null argument sorts below this instance (1).
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        LMS5xxDataChannel y = (LMS5xxDataChannel)obj;

        if (this != null)
        {
          if (null != y)
          {
            return 0;
          }
          else
          {
            return 1;
          }
        }
        else
        {
          if (null != y)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }

      /// <summary>
      /// The type carries no fields, so every instance hashes to 0, which keeps hashing consistent
      /// with Equals treating any two instances as equal.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        return 0;
      }

      /// <summary>
      /// Delegates to the comparer overload with F#'s generic equality comparer, so both hash paths
      /// give the same result.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Any object of this type counts as equal, since no state distinguishes instances; objects
      /// of other types and null give false.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          return obj is LMS5xxDataChannel;
        }
        else
        {
          return null == obj;
        }
      }

      #region Telegram fragment interface
      /// <summary>
      /// Always yields the fixed two-byte text "00 00" to insert into a telegram, whatever the
      /// instance.
      /// </summary>
      public string TelegramFragment
      {
        get
        {
          return "00 00"; }
      }
      #endregion Telegram fragment interface

      /// <summary>
      /// Returns true only when the parsed channel value is 0, matching the single fixed fragment;
      /// trial 0 gives true, trial 1 gives false.
      /// </summary>
      public bool Validate(Int32 trial) /// Use of type system eliminates check, but if you decide to parse rather than easily use command channel fragment this might still be useful
      {
        return 0 == trial;
      }

      /// <summary>
      /// True for any non-null argument, false for null, because no field exists to compare.
      /// </summary>
      public bool Equals(LMS5xxDataChannel obj)
      {
        if (this != null)
        {
          return null != obj;
        }
        else
        {
          return null == obj;
        }
      }

      /// <summary>
      /// The as-cast turns null and objects of other types into null, which yield false before the
      /// typed overload is reached.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        LMS5xxDataChannel y = obj as LMS5xxDataChannel;

        if (null != y)
        {
          return this.Equals(y);
        }
        else
        {
          return false;
        }
      }
    }

    #endregion LMS5xxDataChannel Type

    #region SICKBool Type

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed partial class SICKBool : IComparable<SICKBool>, IEquatable<SICKBool>, IStructuralComparable, IComparable, IStructuralEquatable
    {
      /// <summary>
      /// Case discriminator: 0 for No, 1 for Yes. Every ordering, hash, equality and fragment
      /// member reads only this value.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Int32 _tag;

      /// <summary>
      /// Shared instance for No, handed out by the No property so callers reuse one object instead
      /// of allocating.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly SICKBool _unique_No = new SICKBool(0);

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static SICKBool No
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return SICKBool._unique_No;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNo
      {
        [DebuggerNonUserCode]
        get
        {
          return _tag == 0;
        }
      }

      /// <summary>
      /// Shared instance for Yes, carrying tag 1.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly SICKBool _unique_Yes = new SICKBool(1);

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static SICKBool Yes
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get
        {
          return SICKBool._unique_Yes;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsYes
      {
        [DebuggerNonUserCode]
        get
        {
          return _tag == 1;
        }
      }

      /// <summary>
      /// Exposes the raw discriminator (0 or 1) so callers can switch on the case without type
      /// tests.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Int32 Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return _tag;
        }
      }

      /// <summary>
      /// Internal, so only this assembly can create values; the two static instances cover the only
      /// tags the other members expect.
      /// </summary>
      [DebuggerNonUserCode]
      internal SICKBool(Int32 _tag)
      {
        this._tag = _tag;
      }

      /// <summary>
      /// Target of the class's DebuggerDisplay attribute; the debugger shows the value through F#
      /// structured printing instead of the bare type name.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        PrintfFormat<FSharpFunc<SICKBool, string>, Unit, string, string, string> _fmt = new PrintfFormat<FSharpFunc<SICKBool, string>, Unit, string, string, string>("%+0.8A");
        PrintfFormat<FSharpFunc<SICKBool, string>, Unit, string, string, string> _arg = _fmt;
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SICKBool, string>>(_arg).Invoke(this);
      }

      /// <summary>
      /// Formats through F#'s structured printing, so the text names the case (for example Yes)
      /// rather than the type.
      /// </summary>
      public override string ToString()
      {
        PrintfFormat<FSharpFunc<SICKBool, string>, Unit, string, string, SICKBool> _fmt = new PrintfFormat<FSharpFunc<SICKBool, string>, Unit, string, string, SICKBool>("%+A");
        PrintfFormat<FSharpFunc<SICKBool, string>, Unit, string, string, SICKBool> _arg = _fmt;
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SICKBool, string>>(_arg).Invoke(this);
      }

      /// <summary>
      /// Once both sides are non-null, orders by tag difference. With this as Yes (1) and obj as No
      /// (0), the result is 1 - 0 = 1, so No sorts before Yes. Tags stay within 0..1, so the
      /// subtraction cannot overflow. A null argument sorts below any instance.
      /// </summary>
      public int CompareTo(SICKBool obj)
      {
        if (this != null)
        {
          if (null != obj)
          {
            int matchValue = this._tag;
            int matchValue_522 = obj._tag;
            if (matchValue == matchValue_522)
            {
              return 0;
            }
            return matchValue - matchValue_522;
          }
          else
          {
            return 1;
          }
        }
        else
        {
          if (null != obj)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }

      /// <summary>
      /// Casts and defers to the typed overload. A non-SICKBool argument throws
      /// InvalidCastException, while null becomes a null SICKBool and yields 1.
      /// </summary>
      public int CompareTo(object obj)
      {
        SICKBool obj_1 = (SICKBool)obj;
        return CompareTo(obj_1);
      }

      /// <summary>
      /// Same tag ordering as the typed CompareTo; the supplied comparer is not consulted, because
      /// a tag is a plain integer.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        SICKBool y = (SICKBool)obj;

        if (this != null)
        {
          if (null != y)
          {
            int matchValue = this._tag;
            int matchValue_522 = y._tag;
            if (matchValue == matchValue_522)
            {
              return 0;
            }
            return matchValue - matchValue_522;
          }
          else
          {
            return 1;
          }
        }
        else
        {
          if (null != y)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }

      /// <summary>
      /// The tag itself is the hash, so No hashes to 0 and Yes to 1; the comparer argument is
      /// unused.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        int matchValue = this._tag;
        return matchValue;
      }

      /// <summary>
      /// Routes through the comparer overload so both hash paths agree.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Equal only to another SICKBool with the same tag; null and other types give false.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          SICKBool y = obj as SICKBool;

          if (null == y)
          {
            return false;
          }
          else
          {
            int matchValue = this._tag;
            int matchValue_522 = y._tag;
            return matchValue == matchValue_522;
          }
        }
        else
        {
          return null == obj;
        }
      }
      #region Telegram fragment interface
      /// <summary>
      /// Yes renders as "1" and No as "0", the single-character flag text placed in a telegram.
      /// </summary>
      public string TelegramFragment
      {
        get
        {
          if (this.IsYes)
          {
            return "1"; }
          else {
            return "0"; }
        }
      }
      #endregion Telegram fragment interface

      /// <summary>
      /// Checks a parsed flag against this case: Yes accepts only true and No accepts only false,
      /// so No.Validate(false) returns true and Yes.Validate(false) returns false.
      /// </summary>
      public bool Validate(bool trial) /// Use of type system eliminates check, but if you decide to parse rather than easily use command channel fragment this might still be useful
      {
        System.Boolean type_alias_matchValue = true;

        if (this.IsYes)
        {
          return trial == type_alias_matchValue;
        }
        else
        {
          return !trial;
        }
      }

      /// <summary>
      /// Compares tags, so two distinct objects built with the same tag are equal even though the
      /// static properties normally supply shared instances.
      /// </summary>
      public bool Equals(SICKBool obj)
      {
        if (this != null)
        {
          if (null == obj)
          {
            return false;
          }
          else
          {
            int matchValue = this._tag;
            int matchValue_522 = obj._tag;
            return matchValue == matchValue_522;
          }
        }
        else
        {
          return null == obj;
        }
      }

      /// <summary>
      /// Null and non-SICKBool arguments fail the as-cast and return false; all others go on to the
      /// tag comparison.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        SICKBool y = obj as SICKBool;

        if (null != y)
        {
          return this.Equals(y);
        }
        else
        {
          return false;
        }
      }
    }

    #endregion SICKBool Type

    #region LMSEncoder Type

    /// <summary>All SICK laser scanners support the use of an encoder for supplying position or distance information to the scanner, to clock scans etc.</summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed partial class LMSEncoder : IComparable<LMSEncoder>, IEquatable<LMSEncoder>, IStructuralComparable, IComparable, IStructuralEquatable
    {
      /// <summary>
      /// Case discriminator: 0 for None, 1 for Channel1. Ordering, hashing, equality, fragment and
      /// validation all branch only on this value.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly Int32 _tag;

      /// <summary>
      /// Shared instance for None with tag 0, returned by the None property.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly LMSEncoder _unique_None = new LMSEncoder(0);

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static LMSEncoder None
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get
        {
          return LMSEncoder._unique_None;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNone
      {
        [DebuggerNonUserCode]
        get
        {
          return _tag == 0;
        }
      }

      /// <summary>
      /// Shared instance for Channel1 with tag 1, returned by the Channel1 property.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly LMSEncoder _unique_Channel1 = new LMSEncoder(1);

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static LMSEncoder Channel1
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        get
        {
          return LMSEncoder._unique_Channel1;
        }
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsChannel1
      {
        [DebuggerNonUserCode]
        get
        {
          return _tag == 1;
        }
      }

      /// <summary>
      /// Exposes the raw discriminator (0 or 1) for switch-style matching.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Int32 Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return _tag;
        }
      }

      /// <summary>
      /// Internal, so only this assembly can create values beyond the two shared instances.
      /// </summary>
      [DebuggerNonUserCode]
      internal LMSEncoder(Int32 _tag)
      {
        this._tag = _tag;
      }

      /// <summary>
      /// Target of the DebuggerDisplay attribute; renders the case through F# structured printing.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        PrintfFormat<FSharpFunc<LMSEncoder, string>, Unit, string, string, string> _fmt = new PrintfFormat<FSharpFunc<LMSEncoder, string>, Unit, string, string, string>("%+0.8A");
        PrintfFormat<FSharpFunc<LMSEncoder, string>, Unit, string, string, string> _arg = _fmt;
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMSEncoder, string>>(_arg).Invoke(this);
      }

      /// <summary>
      /// Produces the case name through F# structured printing, for example Channel1.
      /// </summary>
      public override string ToString()
      {
        PrintfFormat<FSharpFunc<LMSEncoder, string>, Unit, string, string, LMSEncoder> _fmt = new PrintfFormat<FSharpFunc<LMSEncoder, string>, Unit, string, string, LMSEncoder>("%+A");
        PrintfFormat<FSharpFunc<LMSEncoder, string>, Unit, string, string, LMSEncoder> _arg = _fmt;
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMSEncoder, string>>(_arg).Invoke(this);
      }

      /// <summary>
      /// Same tag-difference ordering as SICKBool: None (0) sorts before Channel1 (1). Comparing
      /// Channel1 with None gives 1 - 0 = 1, and a null argument gives 1.
      /// </summary>
      public int CompareTo(LMSEncoder obj)
      {
        if (this != null)
        {
          if (null != obj)
          {
            int matchValue = this._tag;
            int matchValue_522 = obj._tag;
            if (matchValue == matchValue_522)
            {
              return 0;
            }
            return matchValue - matchValue_522;
          }
          else
          {
            return 1;
          }
        }
        else
        {
          if (null != obj)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }

      /// <summary>
      /// Casts then defers to the typed overload; an argument of another type throws
      /// InvalidCastException.
      /// </summary>
      public int CompareTo(object obj)
      {
        LMSEncoder obj_1 = (LMSEncoder)obj;
        return CompareTo(obj_1);
      }

      /// <summary>
      /// Repeats the typed ordering without consulting the comparer, since the tag is a plain
      /// integer.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        LMSEncoder y = (LMSEncoder)obj;

        if (this != null)
        {
          if (null != y)
          {
            int matchValue = this._tag;
            int matchValue_522 = y._tag;
            if (matchValue == matchValue_522)
            {
              return 0;
            }
            return matchValue - matchValue_522;
          }
          else
          {
            return 1;
          }
        }
        else
        {
          if (null != y)
          {
            return -1;
          }
          else
          {
            return 0;
          }
        }
      }

      /// <summary>
      /// Uses the tag as the hash: None gives 0 and Channel1 gives 1.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        int matchValue = this._tag;
        return matchValue;
      }

      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Equal only to another LMSEncoder with the same tag; null and other types give false.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          LMSEncoder y = obj as LMSEncoder;

          if (null == y)
          {
            return false;
          }
          else
          {
            int matchValue = this._tag;
            int matchValue_522 = y._tag;
            return matchValue == matchValue_522;
          }
        }
        else
        {
          return null == obj;
        }
      }
      #region Telegram fragment interface
      /// <summary>
      /// Channel1 renders as "01 00" and None as "00 00"; both are space-separated two-byte text
      /// for the telegram.
      /// </summary>
      public string TelegramFragment
      {
        get
        {
          if (this.IsChannel1)
          {
            return "01 00"; }
          else {
            return "00 00"; }
        }
      }
      #endregion Telegram fragment interface

      /// <summary>
      /// Compares a parsed byte with a fixed code per case: Channel1 accepts only 2 and None
      /// accepts only 1. Any other byte, including 0, is rejected, so None.Validate(0) returns
      /// false.
      /// </summary>
      public bool Validate(byte trial) /// Use of type system eliminates check, but if you decide to parse rather than easily use command channel fragment this might still be useful
      {
        if (this.IsChannel1)
        {
          bool matchValue = 2 == trial;
          return matchValue;
        }
        else
        {
          bool matchValue = 1 == trial;
          return matchValue;
        }
      }

      /// <summary>
      /// Tag equality, so equal cases match whether or not they are the same shared object.
      /// </summary>
      public bool Equals(LMSEncoder obj)
      {
        if (this != null)
        {
          if (null == obj)
          {
            return false;
          }
          else
          {
            int matchValue = this._tag;
            int matchValue_522 = obj._tag;
            return matchValue == matchValue_522;
          }
        }
        else
        {
          return null == obj;
        }
      }

      /// <summary>
      /// Null and non-LMSEncoder arguments fail the as-cast and return false before tag comparison.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        LMSEncoder y = obj as LMSEncoder;

        if (null != y)
        {
          return this.Equals(y);
        }
        else
        {
          return false;
        }
      }
    }

    #endregion LMSEncoder Type

    #region AngularFrequencyAndAngularResolution Type

    /// <summary>Use of angular frequency determines angular resolution available</summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class AngularFrequencyAndAngularResolution : IEquatable<AngularFrequencyAndAngularResolution>, IStructuralEquatable
    {
      /// <summary>
      /// The internal constructor keeps the set of cases closed outside this assembly; callers
      /// obtain values through the two New... factories.
      /// </summary>
      [DebuggerNonUserCode]
      internal AngularFrequencyAndAngularResolution()
      {
      }
      /// <summary>
      /// Builds the LMS1xx case from LMS1xx-specific frequency, resolution and angle-range types,
      /// so one value cannot mix settings from the two scanner families.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static AngularFrequencyAndAngularResolution NewLMS1xx_AngularFrequencyAndAngularResolution(LMS1xxScanFrequency scanFrequency, LMS1xxAngularResolution angularResolution, AngleRange.LMS1xxAngleRange angleRange)
      {
        return new AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution(scanFrequency, angularResolution, angleRange);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsLMS1xx_AngularFrequencyAndAngularResolution
      {
        [DebuggerNonUserCode]
        get
        {
          return this is AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution;
        }
      }

      /// <summary>
      /// Builds the LMS5xx case from LMS5xx-specific frequency, resolution and angle-range types.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static AngularFrequencyAndAngularResolution NewLMS5xx_AngularFrequencyAndAngularResolution(LMS5xxScanFrequency scanFrequency, LMS5xxAngularResolution angularResolution, AngleRange.LMS5xxAngleRange angleRange)
      {
        return new AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution(scanFrequency, angularResolution, angleRange);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsLMS5xx_AngularFrequencyAndAngularResolution
      {
        [DebuggerNonUserCode]
        get
        {
          return this is AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution;
        }
      }

      /// <summary>
      /// Derived from the runtime type rather than stored: 0 for the LMS1xx case and 1 for anything
      /// else, which matches the two cases the factories create.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public Int32 Tag
      {
        [DebuggerNonUserCode]
        get
        {
          return this is AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution ? 0 : 1;
        }
      }

      /// <summary>
      /// Target of the DebuggerDisplay attribute; prints the case with its three fields through F#
      /// structured printing.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        PrintfFormat<FSharpFunc<AngularFrequencyAndAngularResolution, string>, Unit, string, string, string> _fmt = new PrintfFormat<FSharpFunc<AngularFrequencyAndAngularResolution, string>, Unit, string, string, string>("%+0.8A");
        PrintfFormat<FSharpFunc<AngularFrequencyAndAngularResolution, string>, Unit, string, string, string> _arg = _fmt;
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AngularFrequencyAndAngularResolution, string>>(_arg).Invoke(this);
      }

      /// <summary>
      /// Formats the case name and its field values through F# structured printing.
      /// </summary>
      public override string ToString()
      {
        PrintfFormat<FSharpFunc<AngularFrequencyAndAngularResolution, string>, Unit, string, string, AngularFrequencyAndAngularResolution> _fmt = new PrintfFormat<FSharpFunc<AngularFrequencyAndAngularResolution, string>, Unit, string, string, AngularFrequencyAndAngularResolution>("%+A");
        PrintfFormat<FSharpFunc<AngularFrequencyAndAngularResolution, string>, Unit, string, string, AngularFrequencyAndAngularResolution> _arg = _fmt;
        return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<AngularFrequencyAndAngularResolution, string>>(_arg).Invoke(this);
      }

      /// <summary>
      /// Folds the case and its three fields into one hash, passing the comparer on to each field's
      /// hash.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;

          if (this is AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution)
          {
            AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution _unboxPostCast = (AngularFrequencyAndAngularResolution.LMS1xx_AngularFrequencyAndAngularResolution)this;
            // Seeds with the case's tag (0 here, 1 in the other branch), so identical field hashes
            // in different families still produce different results.
            num = 0;
            // Each step takes the running value shifted left 6 plus the same value shifted right
            // 2, adds the field's hash and a fixed constant. Fields are folded in the order angle
            // range, resolution, frequency, and changing that order changes every hash. With seed
            // 0, the first step gives the constant plus hash(angleRange) plus 0.
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AngleRange.LMS1xxAngleRange>(comp, _unboxPostCast.angleRange) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_unboxPostCast.angularResolution.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_unboxPostCast.scanFrequency.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            return num;
          }
          else {
            AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution _unboxPostCast = (AngularFrequencyAndAngularResolution.LMS5xx_AngularFrequencyAndAngularResolution)this;
            // The LMS5xx seed is 1, so the first step's mix term is (1 << 6) + (1 >> 2) = 64 + 0 =
            // 64, added to the constant and hash(angleRange).
            num = 1;
            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<AngleRange.LMS5xxAngleRange>(comp, _unboxPostCast.angleRange) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_unboxPostCast.angularResolution.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            num = -1640531527 + (_unboxPostCast.scanFrequency.GetHashCode(comp) + ((num << 6) + (num >> 2)));
            return num;
          }
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// Delegates to the comparer overload with F#'s generic equality comparer, so both hash paths
      /// agree.
      /// </summary>
      sealed public override int GetHashCode()
      {
        return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
    }

    #endregion AngularFrequencyAndAngularResolution Type
  }
}
