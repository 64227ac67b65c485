/*
 * Models three closed sets of choices used when talking to the scanners (LMS1xx data channel,
 * LMS5xx angular resolution and LMS5xx data channel) as sealed classes with one shared instance
 * per case and an integer tag. Each case is reached through a static property and tested through
 * an Is… property, and the tag alone drives equality, ordering and hashing. For the first two
 * types, TelegramFragment gives the text a case writes into an outgoing telegram, and Validate
 * checks a value read back from the device against that same case. Both use the same case-by-case
 * branch chain, so the fragment written and the value accepted stay paired.
 */
using System;
using System.Collections.Generic;

using Microsoft.FSharp.Core;

namespace ScannerControl.SICK
{
    public static partial class SICKScannerTelegramData
    {
        /// <summary>
        /// Closed set of three data-channel choices for an LMS1xx, held as a tag from 0 to 2 in
        /// declaration order. It is marked for serialization and uses a debugger display routed
        /// through __DebugDisplay. It implements typed, untyped and structural equality and
        /// comparison, all decided by the tag.
        /// </summary>
        [Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public sealed class LMS1xxDataChannel : global::System.IEquatable<LMS1xxDataChannel>, global::System.Collections.IStructuralEquatable, global::System.IComparable<LMS1xxDataChannel>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Case index: 0 is Channel1, 1 is Channel2 and 2 is Channel1and2. Equals, CompareTo
            /// and GetHashCode read only this value, so reordering the cases changes sort order and
            /// hash values.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly int _tag;

            /// <summary>
            /// One shared instance per case, built once when the type is first used. Because the
            /// public properties return these, two values taken from the properties are equal both
            /// by reference and by tag.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly LMS1xxDataChannel _unique_Channel1 = new LMS1xxDataChannel(0);

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly LMS1xxDataChannel _unique_Channel2 = new LMS1xxDataChannel(1);

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly LMS1xxDataChannel _unique_Channel1and2 = new LMS1xxDataChannel(2);

            /// <summary>
            /// Internal, so code outside the assembly can only obtain the three shared instances.
            /// The tag is stored as given, with no range check.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LMS1xxDataChannel(int _tag)
            {
                this._tag = _tag;
            }

            /// <summary>
            /// Returns the shared Channel1 instance and never allocates a new one.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public static LMS1xxDataChannel Channel1
            {
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_Channel1;
                }
            }

            /// <summary>
            /// True when the tag is 0. The Is… properties are what TelegramFragment and Validate
            /// test, one after another.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsChannel1
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Tag == 0;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public static LMS1xxDataChannel Channel2
            {
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return _unique_Channel2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsChannel2
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Tag == 1;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public static LMS1xxDataChannel Channel1and2
            {
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return _unique_Channel1and2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsChannel1and2
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Tag == 2;
                }
            }

            /// <summary>
            /// Exposes the raw case index, for example 2 for Channel1and2, for callers that want to
            /// switch on a number.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _tag;
                }
            }

            /// <summary>
            /// Text the debugger shows for a value, built by F# structured printf with the "%+0.8A"
            /// format.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Runtime.CompilerServices.SpecialName]
            internal object __DebugDisplay()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS1xxDataChannel, string>>(new PrintfFormat<FSharpFunc<LMS1xxDataChannel, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Formats the value with F# "%+A" structured printing, which renders the case.
            /// </summary>
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS1xxDataChannel, string>>(new PrintfFormat<FSharpFunc<LMS1xxDataChannel, string>, Unit, string, string, LMS1xxDataChannel>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders values by tag, and a null argument sorts before any instance. For example,
            /// Channel2 compared with Channel1 returns 1 - 0 = 1, and Channel1 compared with
            /// Channel1and2 returns 0 - 2 = -2.
            /// </summary>
            public int CompareTo(LMS1xxDataChannel obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int _tag = this._tag;
                        int _tag2 = obj._tag;
                        if (_tag == _tag2)
                        {
                            return 0;
                        }
                        // The tag difference is at most 2 in either direction, so this subtraction
                        // cannot overflow for the three cases.
                        return _tag - _tag2;
                    }
                    // A non-null instance compared with null reports itself as greater.
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Direct cast, so passing an object of another type throws InvalidCastException
            /// instead of returning a result.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((LMS1xxDataChannel)obj);
            }

            /// <summary>
            /// Structural comparison with the same tag ordering as the typed overload. The supplied
            /// comparer is not consulted, and the cast runs before any null check, so an argument
            /// of another type throws.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                LMS1xxDataChannel lMS1xxDataChannel = (LMS1xxDataChannel)obj;
                if (this != null)
                {
                    if ((LMS1xxDataChannel)obj != null)
                    {
                        int _tag = this._tag;
                        int _tag2 = lMS1xxDataChannel._tag;
                        if (_tag == _tag2)
                        {
                            return 0;
                        }
                        return _tag - _tag2;
                    }
                    return 1;
                }
                if ((LMS1xxDataChannel)obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// The hash is the tag itself (0, 1 or 2), which the comparer does not influence. Equal
            /// values therefore always hash alike.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    return _tag;
                }
                return 0;
            }

            /// <summary>
            /// Delegates to the structural overload with F#'s generic equality comparer, so both
            /// hash paths give the same number.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Uses an 'as' cast, so an argument of another type, or null, yields false instead of
            /// throwing. The comparer is ignored.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    LMS1xxDataChannel lMS1xxDataChannel = obj as LMS1xxDataChannel;
                    if (lMS1xxDataChannel != null)
                    {
                        int _tag = this._tag;
                        int _tag2 = lMS1xxDataChannel._tag;
                        return _tag == _tag2;
                    }
                    return false;
                }
                // Reached only if the receiver were null, in which case equality holds only
                // against null.
                return !(obj != null);
            }

            /// <summary>
            /// Text this channel choice contributes to a telegram. Channel1 gives "01 00", Channel2
            /// gives "02 00" and Channel1and2 gives "03 00", matching the bytes Validate accepts.
            /// </summary>
            public string TelegramFragment
            {
                get
                {
                    if (!IsChannel1)
                    {
                        if (!IsChannel2)
                        {
                            if (!IsChannel1and2)
                            {
                                // Taken only for a tag outside 0 to 2, which then writes the same
                                // fragment as Channel1.
                                return "01 00";
                            }
                            return "03 00";
                        }
                        return "02 00";
                    }
                    return "01 00";
                }
            }

            /// <summary>
            /// Checks a byte read back from the device against this case. Channel1 accepts 1,
            /// Channel2 accepts 2 and Channel1and2 accepts 3. For example, Channel2.Validate(3) is
            /// false.
            /// </summary>
            public bool Validate(byte trial)
            {
                if (!IsChannel1)
                {
                    if (!IsChannel2)
                    {
                        if (!IsChannel1and2)
                        {
                            // Fallback for a tag outside the three cases. It accepts 1, mirroring
                            // the "01 00" fragment above.
                            return trial == 1;
                        }
                        return trial == 3;
                    }
                    return trial == 2;
                }
                return trial == 1;
            }

            /// <summary>
            /// Typed equality by tag. Null equals only null, and a non-null instance never equals
            /// null.
            /// </summary>
            public bool Equals(LMS1xxDataChannel obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int _tag = this._tag;
                        int _tag2 = obj._tag;
                        return _tag == _tag2;
                    }
                    return false;
                }
                return !(obj != null);
            }

            /// <summary>
            /// Non-generic entry point. Anything that is not this type, including null, is unequal,
            /// and matches are forwarded to the typed overload.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                LMS1xxDataChannel lMS1xxDataChannel = obj as LMS1xxDataChannel;
                if (lMS1xxDataChannel != null)
                {
                    return Equals(lMS1xxDataChannel);
                }
                return false;
            }
        }


        public sealed partial class LMS5xxAngularResolution : global::System.IEquatable<LMS5xxAngularResolution>, global::System.Collections.IStructuralEquatable, global::System.IComparable<LMS5xxAngularResolution>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Shared instances for the six resolution cases, tagged 0 to 5 in declaration order
            /// from ZeroPt1667deg to OneDeg. Comparison, hashing and the branch chains below all
            /// depend on that numbering.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxAngularResolution _unique_ZeroPt1667deg = new LMS5xxAngularResolution(0);

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxAngularResolution _unique_ZeroPt25deg = new LMS5xxAngularResolution(1);

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxAngularResolution _unique_ZeroPt333deg = new LMS5xxAngularResolution(2);

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxAngularResolution _unique_ZeroPt5deg = new LMS5xxAngularResolution(3);

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxAngularResolution _unique_ZeroPt667deg = new LMS5xxAngularResolution(4);

            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxAngularResolution _unique_OneDeg = new LMS5xxAngularResolution(5);

            /// <summary>
            /// Internal constructor that records the case index with no range check. Outside the
            /// assembly, values come only from the six static properties.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LMS5xxAngularResolution(int _tag)
            {
                this._tag = _tag;
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public static LMS5xxAngularResolution ZeroPt1667deg
            {
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_ZeroPt1667deg;
                }
            }

            /// <summary>
            /// Each Is… property tests one tag value. TelegramFragment and Validate walk them in
            /// tag order, so the first match decides the result.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsZeroPt1667deg
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Tag == 0;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public static LMS5xxAngularResolution ZeroPt25deg
            {
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return _unique_ZeroPt25deg;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsZeroPt25deg
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Tag == 1;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public static LMS5xxAngularResolution ZeroPt333deg
            {
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 2)]
                get
                {
                    return _unique_ZeroPt333deg;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsZeroPt333deg
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Tag == 2;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public static LMS5xxAngularResolution ZeroPt5deg
            {
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 3)]
                get
                {
                    return _unique_ZeroPt5deg;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsZeroPt5deg
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Tag == 3;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public static LMS5xxAngularResolution ZeroPt667deg
            {
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 4)]
                get
                {
                    return _unique_ZeroPt667deg;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsZeroPt667deg
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Tag == 4;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public static LMS5xxAngularResolution OneDeg
            {
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 5)]
                get
                {
                    return _unique_OneDeg;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public bool IsOneDeg
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return Tag == 5;
                }
            }

            /// <summary>
            /// Raw case index from 0 to 5, for example 3 for ZeroPt5deg.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return _tag;
                }
            }

            /// <summary>
            /// Debugger display text produced by F# structured printf with "%+0.8A".
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Runtime.CompilerServices.SpecialName]
            internal object __DebugDisplay()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS5xxAngularResolution, string>>(new PrintfFormat<FSharpFunc<LMS5xxAngularResolution, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Renders the case through F# "%+A" structured formatting.
            /// </summary>
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS5xxAngularResolution, string>>(new PrintfFormat<FSharpFunc<LMS5xxAngularResolution, string>, Unit, string, string, LMS5xxAngularResolution>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders by tag, so finer resolutions declared first sort lower. For example, OneDeg
            /// compared with ZeroPt25deg gives 5 - 1 = 4. Null sorts below any instance.
            /// </summary>
            public int CompareTo(LMS5xxAngularResolution obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int _tag = this._tag;
                        int _tag2 = obj._tag;
                        if (_tag == _tag2)
                        {
                            return 0;
                        }
                        return _tag - _tag2;
                    }
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Casts before comparing, so an argument of another type throws InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((LMS5xxAngularResolution)obj);
            }

            /// <summary>
            /// Same tag ordering as the typed overload. The comparer argument is unused, and a
            /// wrong-typed argument throws at the cast on entry.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                LMS5xxAngularResolution lMS5xxAngularResolution = (LMS5xxAngularResolution)obj;
                if (this != null)
                {
                    if ((LMS5xxAngularResolution)obj != null)
                    {
                        int _tag = this._tag;
                        int _tag2 = lMS5xxAngularResolution._tag;
                        if (_tag == _tag2)
                        {
                            return 0;
                        }
                        return _tag - _tag2;
                    }
                    return 1;
                }
                if ((LMS5xxAngularResolution)obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Hash equals the tag from 0 to 5, independent of the comparer.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    return _tag;
                }
                return 0;
            }

            /// <summary>
            /// Routes through the structural overload with F#'s generic equality comparer, so both
            /// hash paths agree.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Tag equality through an 'as' cast, so null or another type gives false. The comparer
            /// is not used.
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                if (this != null)
                {
                    LMS5xxAngularResolution lMS5xxAngularResolution = obj as LMS5xxAngularResolution;
                    if (lMS5xxAngularResolution != null)
                    {
                        int _tag = this._tag;
                        int _tag2 = lMS5xxAngularResolution._tag;
                        return _tag == _tag2;
                    }
                    return false;
                }
                return !(obj != null);
            }

            /// <summary>
            /// Signed text written into a telegram for this resolution. Its digits are exactly the
            /// number Validate accepts for the same case. For example, ZeroPt25deg writes "+2500"
            /// and OneDeg writes "+10000".
            /// </summary>
            public string TelegramFragment
            {
                get
                {
                    if (!IsZeroPt1667deg)
                    {
                        if (!IsZeroPt25deg)
                        {
                            if (!IsZeroPt333deg)
                            {
                                if (!IsZeroPt5deg)
                                {
                                    if (!IsZeroPt667deg)
                                    {
                                        if (!IsOneDeg)
                                        {
                                            // Only reached for a tag outside 0 to 5. It falls back
                                            // to the same text as ZeroPt1667deg.
                                            return "+1667";
                                        }
                                        return "+10000";
                                    }
                                    return "+6670";
                                }
                                return "+5000";
                            }
                            return "+3333";
                        }
                        return "+2500";
                    }
                    return "+1667";
                }
            }

            /// <summary>
            /// Compares an unsigned value read back from the device with the number this case
            /// writes. For example, ZeroPt333deg accepts only 3333, so 3334 is rejected.
            /// </summary>
            public bool Validate(uint trial)
            {
                if (!IsZeroPt1667deg)
                {
                    if (!IsZeroPt25deg)
                    {
                        if (!IsZeroPt333deg)
                        {
                            if (!IsZeroPt5deg)
                            {
                                if (!IsZeroPt667deg)
                                {
                                    if (!IsOneDeg)
                                    {
                                        // Fallback for an out-of-range tag. It accepts 1667,
                                        // matching the fragment fallback above.
                                        return trial == 1667;
                                    }
                                    return trial == 10000;
                                }
                                return trial == 6670;
                            }
                            return trial == 5000;
                        }
                        return trial == 3333;
                    }
                    return trial == 2500;
                }
                return trial == 1667;
            }

            /// <summary>
            /// Typed equality by tag. Null matches only null.
            /// </summary>
            public bool Equals(LMS5xxAngularResolution obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        int _tag = this._tag;
                        int _tag2 = obj._tag;
                        return _tag == _tag2;
                    }
                    return false;
                }
                return !(obj != null);
            }

            /// <summary>
            /// Object overload that rejects null and other types before delegating to the typed
            /// Equals.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                LMS5xxAngularResolution lMS5xxAngularResolution = obj as LMS5xxAngularResolution;
                if (lMS5xxAngularResolution != null)
                {
                    return Equals(lMS5xxAngularResolution);
                }
                return false;
            }
        }

        [Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.SumType)]
        [global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public sealed partial class LMS5xxDataChannel : global::System.IEquatable<LMS5xxDataChannel>, global::System.Collections.IStructuralEquatable, global::System.IComparable<LMS5xxDataChannel>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Single-case type with one shared instance. It has no tag field, so every instance
            /// represents the same choice.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal static readonly LMS5xxDataChannel _unique_Default = new LMS5xxDataChannel();

            /// <summary>
            /// Parameterless and internal, because there is no case index to record.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LMS5xxDataChannel()
            {
            }

            /// <summary>
            /// The only case, returned as the shared instance.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public static LMS5xxDataChannel Default
            {
                [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_Default;
                }
            }

            /// <summary>
            /// Constant 0, because Default is the only case.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            public int Tag
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return 0;
                }
            }

            /// <summary>
            /// Debugger display text produced by F# structured printf with "%+0.8A".
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            [global::System.Runtime.CompilerServices.SpecialName]
            internal object __DebugDisplay()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS5xxDataChannel, string>>(new PrintfFormat<FSharpFunc<LMS5xxDataChannel, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Renders the single case with F# "%+A" formatting.
            /// </summary>
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS5xxDataChannel, string>>(new PrintfFormat<FSharpFunc<LMS5xxDataChannel, string>, Unit, string, string, LMS5xxDataChannel>("%+A")).Invoke(this);
            }

            /// <summary>
            /// With only one case, any two non-null values compare as equal. Null still sorts below
            /// an instance.
            /// </summary>
            public int CompareTo(LMS5xxDataChannel obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        return 0;
                    }
                    return 1;
                }
                if (obj != null)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Direct cast to this type, so an object of another type throws InvalidCastException.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((LMS5xxDataChannel)obj);
            }
        }
    }
}
