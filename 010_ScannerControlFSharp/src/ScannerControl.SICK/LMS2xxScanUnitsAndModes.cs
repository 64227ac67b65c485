/*
 * Defines three sealed two-case choice types. Each case is a shared static instance that carries
 * an integer tag, 0 for the first case and 1 for the second. Callers get a case from its static
 * property and test it with the Is properties or with Tag. Equality, hashing and ordering in all
 * three types look only at that tag, so two instances with the same tag are equal and hash alike
 * whatever their reference. ToString and the debugger display use FSharp.Core's structured %A
 * formatting, which prints the case name.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;


namespace ScannerControl.SICK
{
    [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), DebuggerDisplay("{__DebugDisplay(),nq}"), CompilationMapping(SourceConstructFlags.SumType)]
    public sealed partial class LMS2xxScanUnits : IEquatable<LMS2xxScanUnits>, IStructuralEquatable, IComparable<LMS2xxScanUnits>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case number behind every comparison, hash and Is test: 0 for Millimetres, 1 for
        /// Centimetres. It is readonly, so an instance never changes case after construction.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Created once when the type initializes and returned by Millimetres, so repeated reads of
        /// that property give the same reference.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxScanUnits _unique_Millimetres = new LMS2xxScanUnits(0);

        /// <summary>
        /// Internal, so code outside the assembly can reach only the shared instances. An instance
        /// made inside the assembly with an existing tag still equals that case, because equality
        /// reads only the tag.
        /// </summary>
        [DebuggerNonUserCode]
        internal LMS2xxScanUnits(int _tag) => this._tag = _tag;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never), CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static LMS2xxScanUnits Millimetres => _unique_Millimetres;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsMillimetres => Tag == 0;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxScanUnits _unique_Centimetres = new LMS2xxScanUnits(1);

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never), CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static LMS2xxScanUnits Centimetres => _unique_Centimetres;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsCentimetres => Tag == 1;

        /// <summary>
        /// Exposes the case number for switching. The shared instances produce only 0 and 1.
        /// </summary>
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag => _tag;

        [SpecialName, DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Supplies the text for the DebuggerDisplay attribute on the class; the nq specifier
            // there shows the returned string without quotes.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<LMS2xxScanUnits, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            // %A prints a fieldless union case by its name, so Centimetres.ToString() returns
            // "Centimetres".
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<LMS2xxScanUnits, string>, Unit, string, string, LMS2xxScanUnits>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by tag difference. Centimetres.CompareTo(Millimetres) computes 1 - 0 = 1, and the
        /// reverse gives 0 - 1 = -1. With tags limited to 0 and 1, the subtraction stays within
        /// -1..1. A null argument returns 1, so every case sorts after null.
        /// </summary>
        public int CompareTo(LMS2xxScanUnits obj)
        {
            // The receiver-side null rule mirrors the argument-side one: null against null is 0
            // and null against a case is -1. This keeps a.CompareTo(b) and b.CompareTo(a) opposite
            // in sign.
            if (this == null)
            {
                object obj2 = obj;
                if (obj2 == null)
                {
                    return 0;
                }
                return -1;
            }
            LMS2xxScanUnits other = obj;
            if (other == null)
            {
                return 1;
            }
            int num = _tag;
            int tag = other._tag;
            if (num == tag)
            {
                return 0;
            }
            return num - tag;
        }

        public int CompareTo(object obj)
        {
            // The explicit cast throws InvalidCastException when obj is another type. A null obj
            // passes the cast and reaches the null rule, returning 1.
            return CompareTo((LMS2xxScanUnits)obj);
        }

        /// <summary>
        /// Structural form used by FSharp.Core generic comparison. comp is not consulted because a
        /// case holds no nested values, so the result always matches the typed CompareTo.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            LMS2xxScanUnits other = (LMS2xxScanUnits)obj;
            if (this == null)
            {
                if (other == null)
                {
                    return 0;
                }
                return -1;
            }
            if (other == null)
            {
                return 1;
            }
            int num = _tag;
            int tag = other._tag;
            if (num == tag)
            {
                return 0;
            }
            return num - tag;
        }

        /// <summary>
        /// The hash is the tag itself: Millimetres hashes to 0 and Centimetres to 1. This matches
        /// Equals, which also compares tags only; comp is ignored.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                return _tag;
            }
            return 0;
        }

        public override sealed int GetHashCode()
        {
            // Delegates to the structural overload with FSharp.Core's generic equality comparer,
            // which yields the same tag value.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// For a non-null receiver, the as cast turns null or a value of another type into null,
        /// and the result is false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                LMS2xxScanUnits other = obj as LMS2xxScanUnits;
                if (other != null)
                {
                    int num = _tag;
                    int tag = other._tag;
                    return num == tag;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// True only when both tags match. A null argument gives false for a non-null receiver.
        /// </summary>
        public bool Equals(LMS2xxScanUnits obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int tag = obj._tag;
                    return num == tag;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// Uses as to filter out null and other types before delegating, so
        /// Millimetres.Equals("Millimetres") is false.
        /// </summary>
        public override sealed bool Equals(object obj)
        {
            LMS2xxScanUnits other = obj as LMS2xxScanUnits;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }

    [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), DebuggerDisplay("{__DebugDisplay(),nq}"), CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class LMS2xxRequestMeasuredValues : IEquatable<LMS2xxRequestMeasuredValues>, IStructuralEquatable, IComparable<LMS2xxRequestMeasuredValues>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case number: 0 for All, 1 for Partial. Every member below reads only this field.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Shared instance for All, returned on each read of the property so callers need not
        /// allocate.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxRequestMeasuredValues _unique_All = new LMS2xxRequestMeasuredValues(0);

        /// <summary>
        /// Only the two static fields call this constructor in the code shown, so the only tags
        /// seen outside the assembly are 0 and 1.
        /// </summary>
        [DebuggerNonUserCode]
        internal LMS2xxRequestMeasuredValues(int _tag) => this._tag = _tag;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never), CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static LMS2xxRequestMeasuredValues All => _unique_All;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsAll => Tag == 0;

        /// <summary>
        /// Shared instance for Partial with tag 1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxRequestMeasuredValues _unique_Partial = new LMS2xxRequestMeasuredValues(1);

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never), CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static LMS2xxRequestMeasuredValues Partial => _unique_Partial;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPartial => Tag == 1;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag => _tag;

        [SpecialName, DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Debugger text comes from the same %A formatting as ToString, shaped by the extra
            // flags in the format string.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<LMS2xxRequestMeasuredValues, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<LMS2xxRequestMeasuredValues, string>, Unit, string, string, LMS2xxRequestMeasuredValues>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Same tag-difference ordering as the other types, so All sorts before Partial: 0 - 1 =
        /// -1.
        /// </summary>
        public int CompareTo(LMS2xxRequestMeasuredValues obj)
        {
            if (this == null)
            {
                object obj2 = obj;
                if (obj2 == null)
                {
                    return 0;
                }
                return -1;
            }
            LMS2xxRequestMeasuredValues other = obj;
            if (other == null)
            {
                return 1;
            }
            int num = _tag;
            int tag = other._tag;
            if (num == tag)
            {
                return 0;
            }
            return num - tag;
        }

        public int CompareTo(object obj)
        {
            // Throws InvalidCastException for an object of another type, since the cast is
            // explicit rather than as.
            return CompareTo((LMS2xxRequestMeasuredValues)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            // The cast happens before any null checks. A null obj therefore reaches the other ==
            // null branch and returns 1, while a wrong type throws.
            LMS2xxRequestMeasuredValues other = (LMS2xxRequestMeasuredValues)obj;
            if (this == null)
            {
                if (other == null)
                {
                    return 0;
                }
                return -1;
            }
            if (other == null)
            {
                return 1;
            }
            int num = _tag;
            int tag = other._tag;
            if (num == tag)
            {
                return 0;
            }
            return num - tag;
        }

        /// <summary>
        /// All hashes to 0 and Partial to 1, consistent with the tag-only Equals below.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                return _tag;
            }
            return 0;
        }

        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The comparer argument is unused; the result rests on the tag match alone.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                LMS2xxRequestMeasuredValues other = obj as LMS2xxRequestMeasuredValues;
                if (other != null)
                {
                    int num = _tag;
                    int tag = other._tag;
                    return num == tag;
                }
                return false;
            }
            return obj == null;
        }

        public bool Equals(LMS2xxRequestMeasuredValues obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int tag = obj._tag;
                    return num == tag;
                }
                return false;
            }
            return obj == null;
        }

        public override sealed bool Equals(object obj)
        {
            // Returns false for null or another type instead of throwing, unlike
            // CompareTo(object).
            LMS2xxRequestMeasuredValues other = obj as LMS2xxRequestMeasuredValues;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }

    [Serializable, StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto), DebuggerDisplay("{__DebugDisplay(),nq}"), CompilationMapping(SourceConstructFlags.SumType)]
    public sealed partial class LMS2xxMonitoringMode : IEquatable<LMS2xxMonitoringMode>, IStructuralEquatable, IComparable<LMS2xxMonitoringMode>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case number: 0 for Continuous, 1 for WhenRequested.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Shared instance for Continuous.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxMonitoringMode _unique_Continuous = new LMS2xxMonitoringMode(0);

        [DebuggerNonUserCode]
        internal LMS2xxMonitoringMode(int _tag) => this._tag = _tag;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never), CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static LMS2xxMonitoringMode Continuous => _unique_Continuous;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsContinuous => Tag == 0;

        /// <summary>
        /// Shared instance for WhenRequested with tag 1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxMonitoringMode _unique_WhenRequested = new LMS2xxMonitoringMode(1);

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never), CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static LMS2xxMonitoringMode WhenRequested => _unique_WhenRequested;

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsWhenRequested => Tag == 1;

        /// <summary>
        /// Tag and the two Is properties read the same field, so IsWhenRequested is the same test
        /// as Tag == 1.
        /// </summary>
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag => _tag;

        [SpecialName, DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<LMS2xxMonitoringMode, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            // Produces the bare case name, for example "WhenRequested".
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<LMS2xxMonitoringMode, string>, Unit, string, string, LMS2xxMonitoringMode>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Continuous.CompareTo(WhenRequested) gives 0 - 1 = -1, and CompareTo(null) gives 1.
        /// </summary>
        public int CompareTo(LMS2xxMonitoringMode obj)
        {
            if (this == null)
            {
                object obj2 = obj;
                if (obj2 == null)
                {
                    return 0;
                }
                return -1;
            }
            LMS2xxMonitoringMode other = obj;
            if (other == null)
            {
                return 1;
            }
            int num = _tag;
            int tag = other._tag;
            if (num == tag)
            {
                return 0;
            }
            return num - tag;
        }

        public int CompareTo(object obj)
        {
            return CompareTo((LMS2xxMonitoringMode)obj);
        }

        /// <summary>
        /// comp is ignored. The outcome equals the typed CompareTo on the cast value.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            LMS2xxMonitoringMode other = (LMS2xxMonitoringMode)obj;
            if (this == null)
            {
                if (other == null)
                {
                    return 0;
                }
                return -1;
            }
            if (other == null)
            {
                return 1;
            }
            int num = _tag;
            int tag = other._tag;
            if (num == tag)
            {
                return 0;
            }
            return num - tag;
        }

        /// <summary>
        /// Continuous hashes to 0 and WhenRequested to 1. Equal cases therefore always share a
        /// hash, as dictionaries and sets require.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                return _tag;
            }
            return 0;
        }

        public override sealed int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The as cast is to this type, so a case of another type with the same tag still gives
        /// false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                LMS2xxMonitoringMode other = obj as LMS2xxMonitoringMode;
                if (other != null)
                {
                    int num = _tag;
                    int tag = other._tag;
                    return num == tag;
                }
                return false;
            }
            return obj == null;
        }

        public bool Equals(LMS2xxMonitoringMode obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int tag = obj._tag;
                    return num == tag;
                }
                return false;
            }
            return obj == null;
        }

        /// <summary>
        /// The as cast rejects other types before tags are read.
        /// WhenRequested.Equals(LMS2xxScanUnits.Centimetres) is false even though both carry tag 1.
        /// </summary>
        public override sealed bool Equals(object obj)
        {
            LMS2xxMonitoringMode other = obj as LMS2xxMonitoringMode;
            if (other != null)
            {
                return Equals(other);
            }
            return false;
        }
    }
}
