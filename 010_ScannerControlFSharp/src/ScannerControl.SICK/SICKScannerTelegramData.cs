// Members of SICKScannerTelegramData: client types, LMS1xx/LMS5xx scan frequencies and LMS1xx resolutions, the two
// angle-range records, the map of the SOPAS error codes to their texts, the set-scan-config status check and its exception.
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using MathsLib;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace ScannerControl.SICK
{
    public static partial class SICKScannerTelegramData
    {
        /// <summary>SOPAS user levels for SetAccessMode: 02, 03 and 04, each with its password.</summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class ClientType : IEquatable<ClientType>, IStructuralEquatable, IComparable<ClientType>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Case number of this value: 0 for Installer, 1 for Maintainence, 2 for Service,
            /// matching the Tags constants below. Comparison, hashing and equality all read only
            /// this field.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// The constructor is internal, so code outside this assembly can only get the three
            /// shared instances exposed by the static properties.
            /// </summary>
            [DebuggerNonUserCode]
            internal ClientType(int _tag) { this._tag = _tag; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly ClientType _unique_Installer = new ClientType(0);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static ClientType Installer { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return _unique_Installer; } }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly ClientType _unique_Maintainence = new ClientType(1);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static ClientType Maintainence { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_Maintainence; } }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly ClientType _unique_Service = new ClientType(2);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static ClientType Service { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return _unique_Service; } }
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag { [DebuggerNonUserCode] get { return _tag; } }
            /// <summary>
            /// These constants hold the same numbers as _tag, so a caller can switch on Tag without
            /// touching the instances. For example, Service.Tag equals Tags.Service, which is 2.
            /// </summary>
            public static class Tags
            {
                public const int Installer = 0;
                public const int Maintainence = 1;
                public const int Service = 2;
            }
            [SpecialName, DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                // Used by the DebuggerDisplay attribute on the class. F# %A structured formatting
                // shows the case in the debugger.
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ClientType, string>>(new PrintfFormat<FSharpFunc<ClientType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            public override string ToString()
            {
                // F# %A formatting prints the union case name, so Installer.ToString() gives
                // "Installer".
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ClientType, string>>(new PrintfFormat<FSharpFunc<ClientType, string>, Unit, string, string, ClientType>("%+A")).Invoke(this);
            }
            public int CompareTo(ClientType obj)
            {
                // Orders by the difference of the tags, which follows declaration order: Installer
                // < Maintainence < Service. For example, Service.CompareTo(Installer) is 2 - 0 =
                // 2. A null argument returns 1, so null sorts before every case.
                if (this != null) { return obj != null ? _tag - obj._tag : 1; }
                return obj != null ? -1 : 0;
            }
            /// <summary>
            /// The cast throws InvalidCastException when obj is not a ClientType. The
            /// three-argument overload below ignores the comparer it is given.
            /// </summary>
            public int CompareTo(object obj) { return CompareTo((ClientType)obj); }
            public int CompareTo(object obj, IComparer comp) { return CompareTo((ClientType)obj); }
            /// <summary>
            /// The hash is the tag itself (0, 1 or 2), so equal cases always hash alike.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) { return this != null ? _tag : 0; }
            public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
            /// <summary>
            /// The `as` cast turns an object of another type into null, which then compares unequal
            /// to this value.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) { return Equals(obj as ClientType); }
            /// <summary>
            /// Two values are equal exactly when their tags match. A null argument gives false.
            /// </summary>
            public bool Equals(ClientType obj)
            {
                if (this != null) { return obj != null && _tag == obj._tag; }
                return obj == null;
            }
            public sealed override bool Equals(object obj) { return Equals(obj as ClientType); }
        }

        /// <summary>LMS1xx scan frequencies; the scanner reports them in 1/100 Hz.</summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class LMS1xxScanFrequency : IEquatable<LMS1xxScanFrequency>, IStructuralEquatable, IComparable<LMS1xxScanFrequency>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Case number: 0 for Freq25Hz, 1 for Freq50Hz. CompareTo therefore orders 25 Hz before
            /// 50 Hz.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            [DebuggerNonUserCode]
            internal LMS1xxScanFrequency(int _tag) { this._tag = _tag; }
            /// <summary>
            /// Shared singleton for the 25 Hz case; every use of Freq25Hz returns this object.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly LMS1xxScanFrequency _unique_Freq25Hz = new LMS1xxScanFrequency(0);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static LMS1xxScanFrequency Freq25Hz { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return _unique_Freq25Hz; } }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly LMS1xxScanFrequency _unique_Freq50Hz = new LMS1xxScanFrequency(1);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static LMS1xxScanFrequency Freq50Hz { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_Freq50Hz; } }
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag { [DebuggerNonUserCode] get { return _tag; } }
            /// <summary>
            /// These constants mirror the two tag values, for switching on Tag.
            /// </summary>
            public static class Tags
            {
                public const int Freq25Hz = 0;
                public const int Freq50Hz = 1;
            }
            [SpecialName, DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS1xxScanFrequency, string>>(new PrintfFormat<FSharpFunc<LMS1xxScanFrequency, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS1xxScanFrequency, string>>(new PrintfFormat<FSharpFunc<LMS1xxScanFrequency, string>, Unit, string, string, LMS1xxScanFrequency>("%+A")).Invoke(this);
            }
            /// <summary>
            /// The result is the tag difference, so Freq50Hz.CompareTo(Freq25Hz) is 1 - 0 = 1, and
            /// a null argument gives 1.
            /// </summary>
            public int CompareTo(LMS1xxScanFrequency obj)
            {
                if (this != null) { return obj != null ? _tag - obj._tag : 1; }
                return obj != null ? -1 : 0;
            }
            public int CompareTo(object obj) { return CompareTo((LMS1xxScanFrequency)obj); }
            public int CompareTo(object obj, IComparer comp) { return CompareTo((LMS1xxScanFrequency)obj); }
            /// <summary>
            /// The hash is the tag, 0 or 1.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) { return this != null ? _tag : 0; }
            public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
            public bool Equals(object obj, IEqualityComparer comp) { return Equals(obj as LMS1xxScanFrequency); }
            public bool Equals(LMS1xxScanFrequency obj)
            {
                if (this != null) { return obj != null && _tag == obj._tag; }
                return obj == null;
            }
            public sealed override bool Equals(object obj) { return Equals(obj as LMS1xxScanFrequency); }
            /// <summary>
            /// Checks a frequency the scanner reports back, in 1/100 Hz, against this case.
            /// Freq25Hz accepts only 2500. A raw reading of 25 fails because it is not scaled.
            /// </summary>
            public bool Validate(uint trial)
            {
                switch (_tag)
                {
                    case 0: return trial == 2500;
                    // The default branch serves Freq50Hz (tag 1) and accepts only 5000.
                    default: return trial == 5000;
                }
            }
        }

        /// <summary>LMS5xx scan frequencies; the scanner reports them in 1/100 Hz.</summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class LMS5xxScanFrequency : IEquatable<LMS5xxScanFrequency>, IStructuralEquatable, IComparable<LMS5xxScanFrequency>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Case number, 0 to 4, in ascending frequency: 25, 35, 50, 75 and 100 Hz. Because the
            /// tags follow frequency, CompareTo orders by frequency. For example,
            /// Freq100Hz.CompareTo(Freq35Hz) is 4 - 1 = 3.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            [DebuggerNonUserCode]
            internal LMS5xxScanFrequency(int _tag) { this._tag = _tag; }
            /// <summary>
            /// One shared instance per case, created at type initialization. This shared instance
            /// plays the same role for the other four cases.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxScanFrequency _unique_Freq25Hz = new LMS5xxScanFrequency(0);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static LMS5xxScanFrequency Freq25Hz { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return _unique_Freq25Hz; } }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxScanFrequency _unique_Freq35Hz = new LMS5xxScanFrequency(1);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static LMS5xxScanFrequency Freq35Hz { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_Freq35Hz; } }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxScanFrequency _unique_Freq50Hz = new LMS5xxScanFrequency(2);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static LMS5xxScanFrequency Freq50Hz { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return _unique_Freq50Hz; } }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxScanFrequency _unique_Freq75Hz = new LMS5xxScanFrequency(3);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static LMS5xxScanFrequency Freq75Hz { [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get { return _unique_Freq75Hz; } }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxScanFrequency _unique_Freq100Hz = new LMS5xxScanFrequency(4);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static LMS5xxScanFrequency Freq100Hz { [CompilationMapping(SourceConstructFlags.UnionCase, 4)] get { return _unique_Freq100Hz; } }
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag { [DebuggerNonUserCode] get { return _tag; } }
            /// <summary>
            /// These constants mirror the five tag values; Freq75Hz is 3, for instance.
            /// </summary>
            public static class Tags
            {
                public const int Freq25Hz = 0;
                public const int Freq35Hz = 1;
                public const int Freq50Hz = 2;
                public const int Freq75Hz = 3;
                public const int Freq100Hz = 4;
            }
            [SpecialName, DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS5xxScanFrequency, string>>(new PrintfFormat<FSharpFunc<LMS5xxScanFrequency, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS5xxScanFrequency, string>>(new PrintfFormat<FSharpFunc<LMS5xxScanFrequency, string>, Unit, string, string, LMS5xxScanFrequency>("%+A")).Invoke(this);
            }
            public int CompareTo(LMS5xxScanFrequency obj)
            {
                // A null argument returns 1, so null sorts before every frequency.
                if (this != null) { return obj != null ? _tag - obj._tag : 1; }
                return obj != null ? -1 : 0;
            }
            public int CompareTo(object obj) { return CompareTo((LMS5xxScanFrequency)obj); }
            public int CompareTo(object obj, IComparer comp) { return CompareTo((LMS5xxScanFrequency)obj); }
            /// <summary>
            /// The hash is the tag, 0 to 4.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) { return this != null ? _tag : 0; }
            public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
            public bool Equals(object obj, IEqualityComparer comp) { return Equals(obj as LMS5xxScanFrequency); }
            public bool Equals(LMS5xxScanFrequency obj)
            {
                if (this != null) { return obj != null && _tag == obj._tag; }
                return obj == null;
            }
            public sealed override bool Equals(object obj) { return Equals(obj as LMS5xxScanFrequency); }
            /// <summary>
            /// The text to put in an outgoing telegram: a plus sign followed by the frequency in
            /// 1/100 Hz. These are the same numbers Validate accepts, so a frequency written with
            /// this fragment and read back passes. For example, Freq75Hz writes "+7500" and
            /// Validate(7500) is true.
            /// </summary>
            public string TelegramFragment
            {
                get
                {
                    switch (_tag)
                    {
                        case 0: return "+2500";
                        case 1: return "+3500";
                        case 2: return "+5000";
                        case 3: return "+7500";
                        // The default branch serves Freq100Hz (tag 4).
                        default: return "+10000";
                    }
                }
            }
            /// <summary>
            /// Checks a reported frequency in 1/100 Hz. It is true only for the one value belonging
            /// to this case, so Freq35Hz.Validate(3500) is true and Freq35Hz.Validate(5000) is
            /// false.
            /// </summary>
            public bool Validate(uint trial)
            {
                switch (_tag)
                {
                    case 0: return trial == 2500;
                    case 1: return trial == 3500;
                    case 2: return trial == 5000;
                    case 3: return trial == 7500;
                    // Reached for Freq100Hz (tag 4), which accepts only 10000.
                    default: return trial == 10000;
                }
            }
        }

        /// <summary>LMS1xx angular resolutions; the scanner reports them in 1/10000 degree.</summary>
        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed class LMS1xxAngularResolution : IEquatable<LMS1xxAngularResolution>, IStructuralEquatable, IComparable<LMS1xxAngularResolution>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// Case number: 0 for ZeroPt25deg, 1 for ZeroPt5deg. The finer resolution therefore
            /// sorts first.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            [DebuggerNonUserCode]
            internal LMS1xxAngularResolution(int _tag) { this._tag = _tag; }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly LMS1xxAngularResolution _unique_ZeroPt25deg = new LMS1xxAngularResolution(0);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static LMS1xxAngularResolution ZeroPt25deg { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return _unique_ZeroPt25deg; } }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly LMS1xxAngularResolution _unique_ZeroPt5deg = new LMS1xxAngularResolution(1);
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public static LMS1xxAngularResolution ZeroPt5deg { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_ZeroPt5deg; } }
            [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag { [DebuggerNonUserCode] get { return _tag; } }
            /// <summary>
            /// These constants mirror the two tag values.
            /// </summary>
            public static class Tags
            {
                public const int ZeroPt25deg = 0;
                public const int ZeroPt5deg = 1;
            }
            [SpecialName, DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS1xxAngularResolution, string>>(new PrintfFormat<FSharpFunc<LMS1xxAngularResolution, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS1xxAngularResolution, string>>(new PrintfFormat<FSharpFunc<LMS1xxAngularResolution, string>, Unit, string, string, LMS1xxAngularResolution>("%+A")).Invoke(this);
            }
            public int CompareTo(LMS1xxAngularResolution obj)
            {
                // Tag difference, so ZeroPt5deg.CompareTo(ZeroPt25deg) is 1. A null argument gives
                // 1.
                if (this != null) { return obj != null ? _tag - obj._tag : 1; }
                return obj != null ? -1 : 0;
            }
            public int CompareTo(object obj) { return CompareTo((LMS1xxAngularResolution)obj); }
            public int CompareTo(object obj, IComparer comp) { return CompareTo((LMS1xxAngularResolution)obj); }
            public int GetHashCode(IEqualityComparer comp) { return this != null ? _tag : 0; }
            public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
            public bool Equals(object obj, IEqualityComparer comp) { return Equals(obj as LMS1xxAngularResolution); }
            public bool Equals(LMS1xxAngularResolution obj)
            {
                if (this != null) { return obj != null && _tag == obj._tag; }
                return obj == null;
            }
            public sealed override bool Equals(object obj) { return Equals(obj as LMS1xxAngularResolution); }
            /// <summary>
            /// Checks a reported resolution in 1/10000 degree. 0.25 degree is 0.25 × 10000 = 2500,
            /// and 0.5 degree is 5000.
            /// </summary>
            public bool Validate(uint trial)
            {
                switch (_tag)
                {
                    case 0: return trial == 2500;
                    // The default branch serves ZeroPt5deg and accepts only 5000.
                    default: return trial == 5000;
                }
            }
        }

        [Serializable]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [CompilationMapping(SourceConstructFlags.SumType)]
        public sealed partial class LMS5xxAngularResolution
        {
            /// <summary>
            /// Case number of the resolution value. It is read the same way as the tags of the
            /// other types in this class.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
        }

        public static partial class AngleRange
        {
            /// <summary>Start and stop angle of an LMS1xx (-45 to 225 degrees).</summary>
            [Serializable]
            [CompilationMapping(SourceConstructFlags.RecordType)]
            public sealed class LMS1xxAngleRange : IEquatable<LMS1xxAngleRange>, IStructuralEquatable
            {
                /// <summary>
                /// Both angles are readonly and are assigned once, in the constructor, after the
                /// range check.
                /// </summary>
                internal readonly Angle startAngle;
                internal readonly Angle stopAngle;

                public LMS1xxAngleRange(Angle startAngle, Angle stopAngle)
                {
                    // validateAngle is given the start and stop angles together with -45 and 225
                    // degrees as its bounds. It runs before either field is set, so if it throws,
                    // no instance is created.
                    validateAngle(startAngle, stopAngle, Angle.CreateFromDegrees(-45.0), Angle.CreateFromDegrees(225.0));
                    this.startAngle = startAngle;
                    this.stopAngle = stopAngle;
                }

                /// <summary>
                /// StartAngle and StopAngle are exposed read-only, as fields 0 and 1 of the record.
                /// </summary>
                [CompilationMapping(SourceConstructFlags.Field, 0)]
                public Angle StartAngle => startAngle;

                [CompilationMapping(SourceConstructFlags.Field, 1)]
                public Angle StopAngle => stopAngle;

                public int GetHashCode(IEqualityComparer comp)
                {
                    // Seeds the stop angle's hash, spreads it by adding its left shift by 6 and
                    // right shift by 2, then adds the seeded start-angle hash. The two angles
                    // enter differently, so swapping start and stop usually changes the hash.
                    int num = -1640531527 + stopAngle.GetHashCode(comp);
                    return -1640531527 + startAngle.GetHashCode(comp) + (num << 6) + (num >> 2);
                }

                public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

                /// <summary>
                /// Structural equality passes the comparer through to both Angle comparisons. An
                /// object of another type is never equal.
                /// </summary>
                public bool Equals(object obj, IEqualityComparer comp) => obj is LMS1xxAngleRange other && startAngle.Equals(other.startAngle, comp) && stopAngle.Equals(other.stopAngle, comp);

                /// <summary>
                /// Equal only when both the start and stop angles are equal by Angle's own Equals.
                /// A null argument gives false.
                /// </summary>
                public bool Equals(LMS1xxAngleRange obj) => obj != null && startAngle.Equals(obj.startAngle) && stopAngle.Equals(obj.stopAngle);

                public override bool Equals(object obj) => Equals(obj as LMS1xxAngleRange);
            }

            /// <summary>Start and stop angle of an LMS5xx (-5 to 185 degrees).</summary>
            [Serializable]
            [CompilationMapping(SourceConstructFlags.RecordType)]
            public sealed class LMS5xxAngleRange : IEquatable<LMS5xxAngleRange>, IStructuralEquatable
            {
                /// <summary>
                /// Readonly angles, set once in the constructor after the range check passes.
                /// </summary>
                internal readonly Angle startAngle;
                internal readonly Angle stopAngle;

                public LMS5xxAngleRange(Angle startAngle, Angle stopAngle)
                {
                    // Same check as the other range type, but with bounds of -5 and 185 degrees.
                    // The fields stay unset if validateAngle throws, because no instance results.
                    validateAngle(startAngle, stopAngle, Angle.CreateFromDegrees(-5.0), Angle.CreateFromDegrees(185.0));
                    this.startAngle = startAngle;
                    this.stopAngle = stopAngle;
                }

                [CompilationMapping(SourceConstructFlags.Field, 0)]
                public Angle StartAngle => startAngle;

                [CompilationMapping(SourceConstructFlags.Field, 1)]
                public Angle StopAngle => stopAngle;

                public int GetHashCode(IEqualityComparer comp)
                {
                    // Same hash mixing as the other range record: the seeded stop-angle hash is
                    // spread by shifts and added to the seeded start-angle hash.
                    int num = -1640531527 + stopAngle.GetHashCode(comp);
                    return -1640531527 + startAngle.GetHashCode(comp) + (num << 6) + (num >> 2);
                }

                public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

                public bool Equals(object obj, IEqualityComparer comp) => obj is LMS5xxAngleRange other && startAngle.Equals(other.startAngle, comp) && stopAngle.Equals(other.stopAngle, comp);

                /// <summary>
                /// Equal only when both angles match. A null argument gives false.
                /// </summary>
                public bool Equals(LMS5xxAngleRange obj) => obj != null && startAngle.Equals(obj.startAngle) && stopAngle.Equals(obj.stopAngle);

                public override bool Equals(object obj) => Equals(obj as LMS5xxAngleRange);
            }

            internal sealed partial class AngleRangeClosure
            {
                /// <summary>
                /// Applies InnerFunction to value and wraps the result in a new StringClosureThree.
                /// Each call therefore returns a fresh function from string to string, not a
                /// finished string.
                /// </summary>
                public override FSharpFunc<string, string> Invoke(string value)
                {
                    return new StringClosureThree(InnerFunction.Invoke(value));
                }
            }
        }

        /// <summary>Texts of the SOPAS error codes that a scanner sends as "sFA code" (008's SICKScannerErrorsCSharp strings).</summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        public static FSharpMap<int, string> sickScannerErrorMap => SickScannerErrors.Map;

        /// <summary>
        /// The map is built once, when this class is initialized, and sickScannerErrorMap returns
        /// this same immutable instance on every access.
        /// </summary>
        internal static class SickScannerErrors
        {
            /// <summary>
            /// Keys 0 to 26, each with one text and no duplicates. A code outside that range has no
            /// entry, so Map.find on it throws KeyNotFoundException, while Map.tryFind returns
            /// None.
            /// </summary>
            internal static readonly FSharpMap<int, string> Map = MapModule.OfArray(new[]
            {
                Tuple.Create(0, SICKScannerErrorsCSharp.Sopas_Ok),
                Tuple.Create(1, SICKScannerErrorsCSharp.Sopas_Error_METHODN_ACCESSDENIED),
                Tuple.Create(2, SICKScannerErrorsCSharp.Sopas_Error_METHODIN_UNKNOWNINDEX),
                Tuple.Create(3, SICKScannerErrorsCSharp.Sopas_Error_VARIABLE_UNKNOWNINDEX),
                Tuple.Create(4, SICKScannerErrorsCSharp.Sopas_Error_LOCALCONDITIONFAILED),
                Tuple.Create(5, SICKScannerErrorsCSharp.Sopas_Error_INVALID_DATA),
                Tuple.Create(6, SICKScannerErrorsCSharp.Sopas_Error_UNKNOWN_ERROR),
                Tuple.Create(7, SICKScannerErrorsCSharp.Sopas_Error_BUFFER_OVERFLOW),
                Tuple.Create(8, SICKScannerErrorsCSharp.Sopas_Error_BUFFER_UNDERFLOW),
                Tuple.Create(9, SICKScannerErrorsCSharp.Sopas_Error_ERROR_UNKNOWN_TYPE),
                Tuple.Create(10, SICKScannerErrorsCSharp.Sopas_Error_VARIBLE_WRITE_ACCESSDENIED),
                Tuple.Create(11, SICKScannerErrorsCSharp.Sopas_Error_UNKNOWN_CMD_FOR_NAMESERVER),
                Tuple.Create(12, SICKScannerErrorsCSharp.Sopas_Error_UNKNOWN_COLA_COMMAND),
                Tuple.Create(13, SICKScannerErrorsCSharp.Sopas_Error_METHODID_SERVER_BUSY),
                Tuple.Create(14, SICKScannerErrorsCSharp.Sopas_Error_FLEX_OUT_OF_BOUNDS),
                Tuple.Create(15, SICKScannerErrorsCSharp.Sopas_Error_EVENTREG_INKNOWNINDEX),
                Tuple.Create(16, SICKScannerErrorsCSharp.Sopas_Error_COLA_A_VALUE_OVERFLOW),
                Tuple.Create(17, SICKScannerErrorsCSharp.Sopas_Error_ERROR_COLA_A_INVALID_CHARACTER),
                Tuple.Create(18, SICKScannerErrorsCSharp.Sopas_Error_OSAI_NO_MESSAGE),
                Tuple.Create(19, SICKScannerErrorsCSharp.Sopas_Error_OSAI_NO_ANSWER_MESSAGE),
                Tuple.Create(20, SICKScannerErrorsCSharp.Sopas_Error_INTERNAL),
                Tuple.Create(21, SICKScannerErrorsCSharp.Sopas_Error_HubAddressCorrupted),
                Tuple.Create(22, SICKScannerErrorsCSharp.Sopas_Error_HubAddressDecoding),
                Tuple.Create(23, SICKScannerErrorsCSharp.Sopas_Error_HubAddressExceeded),
                Tuple.Create(24, SICKScannerErrorsCSharp.Sopas_Error_HubAddressBlankExpected),
                Tuple.Create(25, SICKScannerErrorsCSharp.Sopas_Error_AsyncMethodsNotSupported),
                Tuple.Create(26, SICKScannerErrorsCSharp.Sopas_Error_ComplexArrayNotSupported)
            });
        }

        /// <summary>
        /// Status code of the mLMPsetscancfg answer: 0 is returned, any other code is raised as
        /// ParameterFailedToValidate naming what the scanner refused.
        /// </summary>
        public static sbyte AngularFrequencyAndAngularResolutionErrors(sbyte status)
        {
            // Status 0 is returned unchanged, so a caller can pass it on once the check has
            // passed. Every other value throws, so the method never returns a non-zero status.
            switch (status)
            {
                case 0:
                    return status;
                // Codes 1 to 4 each name what was refused. For example, status 3 throws an
                // exception whose Message is ParameterFailedToValidate "Resolution and scan area
                // error".
                case 1:
                    throw new ParameterFailedToValidate("Frequency error");
                case 2:
                    throw new ParameterFailedToValidate("Resolution error");
                case 3:
                    throw new ParameterFailedToValidate("Resolution and scan area error");
                case 4:
                    throw new ParameterFailedToValidate("Scan area error");
                // Negative values and values above 4 share this message.
                default:
                    throw new ParameterFailedToValidate("Other error");
            }
        }

        /// <summary>The scanner's answer does not confirm the value that was set.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.Exception)]
        public class ParameterFailedToValidate : Exception, IStructuralEquatable
        {
            /// <summary>
            /// The text given at construction. It is the only state used by Message, hashing and
            /// equality.
            /// </summary>
            internal string Data0_;

            /// <summary>
            /// The base Exception gets no message; Message is overridden below to supply the text.
            /// </summary>
            public ParameterFailedToValidate(string data0)
            {
                Data0_ = data0;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0)]
            public string Data0 => Data0_;

            /// <summary>
            /// Wraps Data0 in quotes after the type name. For example, "Frequency error" becomes
            /// ParameterFailedToValidate "Frequency error".
            /// </summary>
            public override string Message => "ParameterFailedToValidate \"" + Data0_ + "\"";

            /// <summary>
            /// Seeds the hash with a constant and adds the string's hash, or 0 when Data0_ is null.
            /// Two exceptions with the same text therefore hash alike.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp) => -1640531527 + (Data0_ == null ? 0 : Data0_.GetHashCode());

            public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

            /// <summary>
            /// Equality compares only the text, so two instances with the same Data0 are equal
            /// whatever their stack traces. The comparer argument is not consulted.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp) => obj is ParameterFailedToValidate other && string.Equals(Data0_, other.Data0_);

            /// <summary>
            /// Routes to the structural overload with the generic comparer, so equality again
            /// depends on Data0 alone.
            /// </summary>
            public override bool Equals(object obj) => Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        }
    }
}
