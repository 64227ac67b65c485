/*
 * Defines three closed sets of option values, LMS2xxScanType, LMS2xxScanAngle and
 * LMS2xxAngularResolution, each shaped as an F# discriminated union whose cases carry no data.
 * Every case is one shared static instance holding an integer tag. Callers get a case through its
 * static property and test it with the matching Is property or by reading Tag. Equality, ordering
 * and hashing all reduce to that tag, so cases sort in tag order and two objects with the same tag
 * behave as the same value. Text output goes through F# printf formatting.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.IO.Ports;
using ScannerControl;

namespace ScannerControl.SICK {
    /// <summary>
    /// Five cases, tagged 0 through 4 in the order Partial00, Partial25, Partial50, Partial75,
    /// Complete. The tag is the only state, so sort order follows these numbers, and renumbering a
    /// case changes how existing values compare and hash.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class LMS2xxScanType : IEquatable<LMS2xxScanType>, IComparable<LMS2xxScanType>,
                                         System.Collections.IStructuralEquatable, System.IComparable, System.Collections.IStructuralComparable {
        /// <summary>
        /// The only per-instance state. Every equality check, comparison, hash and Is test reads
        /// it, and it cannot change after the constructor runs.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Internal, so outside code can only use the static case properties. Code inside the
        /// assembly could still build an instance with any int, including one outside 0 to 4, which
        /// no Is property would match.
        /// </summary>
        [DebuggerNonUserCode]
        internal LMS2xxScanType(int _tag) {
            this._tag = _tag;
        }
        /// <summary>
        /// Shared instance for tag 0, created once during static initialization. Partial00 returns
        /// this same object on every read, so values taken from the properties are also
        /// reference-equal.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxScanType _unique_Partial00 = new LMS2xxScanType(0);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxScanType Partial00 {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_Partial00; }
        }
        /// <summary>
        /// True only when the tag is 0. It tests the tag rather than the reference, so any instance
        /// carrying tag 0 passes.
        /// </summary>
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPartial00 {
            [DebuggerNonUserCode] get { return _tag == 0; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxScanType _unique_Partial25 = new LMS2xxScanType(1);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxScanType Partial25 {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get { return _unique_Partial25; }
        }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPartial25 {
            [DebuggerNonUserCode] get { return _tag == 1; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxScanType _unique_Partial50 = new LMS2xxScanType(2);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxScanType Partial50 {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            get { return _unique_Partial50; }
        }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPartial50 {
            [DebuggerNonUserCode] get { return _tag == 2; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxScanType _unique_Partial75 = new LMS2xxScanType(3);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxScanType Partial75 {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            get { return _unique_Partial75; }
        }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPartial75 {
            [DebuggerNonUserCode] get { return _tag == 3; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxScanType _unique_Complete = new LMS2xxScanType(4);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxScanType Complete {
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            get { return _unique_Complete; }
        }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsComplete {
            [DebuggerNonUserCode] get { return _tag == 4; }
        }
        /// <summary>
        /// Exposes the raw tag, from 0 for Partial00 to 4 for Complete, so callers can switch on an
        /// int instead of trying each Is property in turn.
        /// </summary>
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag {
            [DebuggerNonUserCode]
            get { return _tag; }
        }
        /// <summary>
        /// Backs the DebuggerDisplay attribute on the class. It passes "%+0.8A" to F# printf and
        /// returns the resulting text as object.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS2xxScanType, string>>(new PrintfFormat<FSharpFunc<LMS2xxScanType, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        /// <summary>
        /// Formats through F# structured printing with "%+A". The case has no fields, so the output
        /// is just the case name.
        /// </summary>
        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS2xxScanType, string>>(new PrintfFormat<FSharpFunc<LMS2xxScanType, string>, Unit, string, string, LMS2xxScanType>("%+A")).Invoke(this);
        }
        /// <summary>
        /// Orders by tag: equal tags give 0, otherwise the difference of the tags is returned, so
        /// only its sign carries meaning. For example, Partial00 against Complete gives 0 - 4 = -4,
        /// and Complete against Partial25 gives 4 - 1 = 3. A null argument sorts below every case,
        /// so it yields 1.
        /// </summary>
        public int CompareTo(LMS2xxScanType obj) {
            if (this == null) {
                if (obj == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else if (obj == null) {
                return 1;
            } else {
                int objTag = _tag;
                int i = obj._tag;
                if (objTag == i) {
                    return 0;
                }
                return objTag - i;
            }
        }
        /// <summary>
        /// Casts before delegating. An argument of another type throws InvalidCastException, while
        /// null casts cleanly and yields 1.
        /// </summary>
        public int CompareTo(object obj) {
            return CompareTo((LMS2xxScanType)obj);
        }
        /// <summary>
        /// Structural comparison path used by F# collections and operators. The comparer argument
        /// is never read, so the result is the same tag difference as the typed overload.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
            LMS2xxScanType obj2 = ((LMS2xxScanType)obj);
            if (this == null) {
                if ((LMS2xxScanType)obj == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else if ((LMS2xxScanType)obj == null) {
                return 1;
            } else {
                int objTag = _tag;
                int i = obj2._tag;
                if (objTag == i) {
                    return 0;
                }
                return objTag - i;
            }
        }
        /// <summary>
        /// The hash is the tag itself, for example 2 for Partial50. Equal values always share a
        /// tag, so they always hash alike, and the comparer plays no part.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            if (this == null) {
                return 0;
            } else {
                return this._tag;
            }
        }
        /// <summary>
        /// Routes through the structural overload with F#'s generic equality comparer, so both
        /// hashing paths return the same number.
        /// </summary>
        public sealed override int GetHashCode() {
            return ((System.Collections.IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Returns false for null or any argument that is not an LMS2xxScanType. Otherwise only the
        /// tags decide, and the comparer is ignored.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            if (this == null) {
                return obj == null;
            } else {
                LMS2xxScanType obj2 = obj as LMS2xxScanType;
                if (obj2 == null) {
                    return false;
                } else {
                    return _tag == obj2._tag;
                }
            }
        }
        /// <summary>
        /// Typed equality by tag; a null argument gives false.
        /// </summary>
        public bool Equals(LMS2xxScanType obj) {
            if (this == null) {
                return obj == null;
            } else if (obj == null) {
                return false;
            } else {
                int thisTag = _tag;
                int i = obj._tag;
                return thisTag == i;
            }
        }
        /// <summary>
        /// Used by object.Equals and by hash-based collections. A failed as-cast, whether from a
        /// wrong type or null, returns false before the typed overload compares tags.
        /// </summary>
        public sealed override bool Equals(object obj) {
            LMS2xxScanType obj2 = (obj as LMS2xxScanType);
            if (obj2 == null) {
                return false;
            } else {
                return this.Equals(obj2);
            }
        }
    }

    /// <summary>
    /// Two cases, FOV100Degrees with tag 0 and FOV180Degrees with tag 1. They follow the same
    /// tag-only equality, ordering and hashing rules as LMS2xxScanType.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class LMS2xxScanAngle : IEquatable<LMS2xxScanAngle>, IComparable<LMS2xxScanAngle>,
                                          System.Collections.IStructuralEquatable, System.IComparable, System.Collections.IStructuralComparable {
        /// <summary>
        /// Sole state of each instance; 0 or 1 for the two published cases.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Internal constructor, so outside code reaches only the two static instances.
        /// </summary>
        [DebuggerNonUserCode]
        internal LMS2xxScanAngle(int _tag) {
            this._tag = _tag;
        }
        /// <summary>
        /// Single shared object for tag 0, returned by FOV100Degrees on every access.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxScanAngle _unique_FOV100Degrees = new LMS2xxScanAngle(0);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxScanAngle FOV100Degrees {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_FOV100Degrees; }
        }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsFOV100Degrees {
            [DebuggerNonUserCode] get { return _tag == 0; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxScanAngle _unique_FOV180Degrees = new LMS2xxScanAngle(1);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxScanAngle FOV180Degrees {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get { return _unique_FOV180Degrees; }
        }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsFOV180Degrees {
            [DebuggerNonUserCode] get { return _tag == 1; }
        }
        /// <summary>
        /// Raw tag: 0 for FOV100Degrees, 1 for FOV180Degrees.
        /// </summary>
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag {
            [DebuggerNonUserCode]
            get { return _tag; }
        }
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS2xxScanAngle, string>>(new PrintfFormat<FSharpFunc<LMS2xxScanAngle, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS2xxScanAngle, string>>(new PrintfFormat<FSharpFunc<LMS2xxScanAngle, string>, Unit, string, string, LMS2xxScanAngle>("%+A")).Invoke(this);
        }
        /// <summary>
        /// Tag difference as the result: FOV100Degrees against FOV180Degrees gives 0 - 1 = -1, and
        /// the reverse gives 1. A null argument yields 1.
        /// </summary>
        public int CompareTo(LMS2xxScanAngle obj) {
            if (this == null) {
                if (obj == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else if (obj == null) {
                return 1;
            } else {
                int objTag = _tag;
                int i = obj._tag;
                if (objTag == i) {
                    return 0;
                }
                return objTag - i;
            }
        }
        /// <summary>
        /// An argument that is not an LMS2xxScanAngle fails the cast with InvalidCastException
        /// instead of returning a value.
        /// </summary>
        public int CompareTo(object obj) {
            return CompareTo((LMS2xxScanAngle)obj);
        }
        /// <summary>
        /// Ignores the supplied comparer and repeats the typed tag comparison.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
            LMS2xxScanAngle obj2 = ((LMS2xxScanAngle)obj);
            if (this == null) {
                if ((LMS2xxScanAngle)obj == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else if ((LMS2xxScanAngle)obj == null) {
                return 1;
            } else {
                int objTag = _tag;
                int i = obj2._tag;
                if (objTag == i) {
                    return 0;
                }
                return objTag - i;
            }
        }
        /// <summary>
        /// Hash equals the tag, so the two cases hash to 0 and 1.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            if (this == null) {
                return 0;
            } else {
                return this._tag;
            }
        }
        public sealed override int GetHashCode() {
            return ((System.Collections.IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// Any non-LMS2xxScanAngle argument, null included, is unequal. Otherwise the tags decide
        /// and the comparer is unused.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            if (this == null) {
                return obj == null;
            } else {
                LMS2xxScanAngle obj2 = obj as LMS2xxScanAngle;
                if (obj2 == null) {
                    return false;
                } else {
                    return _tag == obj2._tag;
                }
            }
        }
        public bool Equals(LMS2xxScanAngle obj) {
            if (this == null) {
                return obj == null;
            } else if (obj == null) {
                return false;
            } else {
                int thisTag = _tag;
                int i = obj._tag;
                return thisTag == i;
            }
        }
        /// <summary>
        /// Object-level entry point; a wrong type or null returns false before the typed
        /// comparison.
        /// </summary>
        public sealed override bool Equals(object obj) {
            LMS2xxScanAngle obj2 = (obj as LMS2xxScanAngle);
            if (obj2 == null) {
                return false;
            } else {
                return this.Equals(obj2);
            }
        }
    }

    /// <summary>
    /// Three cases: Res100 with tag 0, Res50 with tag 1, and Res25 with tag 2. Ordering follows the
    /// tag, not the number in the name, so Res100 sorts before Res50, which sorts before Res25.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class LMS2xxAngularResolution : IEquatable<LMS2xxAngularResolution>, IComparable<LMS2xxAngularResolution>,
                                                  System.Collections.IStructuralEquatable, System.IComparable, System.Collections.IStructuralComparable {
        /// <summary>
        /// Only per-instance state, 0 to 2 for the published cases.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Internal, so only the three static instances are reachable from outside the assembly.
        /// </summary>
        [DebuggerNonUserCode]
        internal LMS2xxAngularResolution(int _tag) {
            this._tag = _tag;
        }
        /// <summary>
        /// Shared object for tag 0, handed out by Res100 each time it is read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxAngularResolution _unique_Res100 = new LMS2xxAngularResolution(0);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxAngularResolution Res100 {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get { return _unique_Res100; }
        }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRes100 {
            [DebuggerNonUserCode] get { return _tag == 0; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxAngularResolution _unique_Res50 = new LMS2xxAngularResolution(1);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxAngularResolution Res50 {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get { return _unique_Res50; }
        }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRes50 {
            [DebuggerNonUserCode] get { return _tag == 1; }
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxAngularResolution _unique_Res25 = new LMS2xxAngularResolution(2);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxAngularResolution Res25 {
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            get { return _unique_Res25; }
        }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsRes25 {
            [DebuggerNonUserCode] get { return _tag == 2; }
        }
        /// <summary>
        /// Raw tag, which lets callers map the three cases with one switch.
        /// </summary>
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag {
            [DebuggerNonUserCode]
            get { return _tag; }
        }
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS2xxAngularResolution, string>>(new PrintfFormat<FSharpFunc<LMS2xxAngularResolution, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS2xxAngularResolution, string>>(new PrintfFormat<FSharpFunc<LMS2xxAngularResolution, string>, Unit, string, string, LMS2xxAngularResolution>("%+A")).Invoke(this);
        }
        /// <summary>
        /// Example: Res25 against Res100 gives 2 - 0 = 2, so Res25 sorts after Res100; Res50
        /// against Res25 gives -1. A null argument yields 1.
        /// </summary>
        public int CompareTo(LMS2xxAngularResolution obj) {
            if (this == null) {
                if (obj == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else if (obj == null) {
                return 1;
            } else {
                int objTag = _tag;
                int i = obj._tag;
                if (objTag == i) {
                    return 0;
                }
                return objTag - i;
            }
        }
        /// <summary>
        /// Throws InvalidCastException for an argument of another type; null yields 1.
        /// </summary>
        public int CompareTo(object obj) {
            return CompareTo((LMS2xxAngularResolution)obj);
        }
        /// <summary>
        /// Comparer argument unused; same tag subtraction as the typed overload.
        /// </summary>
        public int CompareTo(object obj, System.Collections.IComparer comp) {
            LMS2xxAngularResolution obj2 = ((LMS2xxAngularResolution)obj);
            if (this == null) {
                if ((LMS2xxAngularResolution)obj == null) {
                    return 0;
                } else {
                    return -1;
                }
            } else if ((LMS2xxAngularResolution)obj == null) {
                return 1;
            } else {
                int objTag = _tag;
                int i = obj2._tag;
                if (objTag == i) {
                    return 0;
                }
                return objTag - i;
            }
        }
        /// <summary>
        /// Hash is the tag, 0 to 2, matching the tag-based equality.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp) {
            if (this == null) {
                return 0;
            } else {
                return this._tag;
            }
        }
        public sealed override int GetHashCode() {
            return ((System.Collections.IStructuralEquatable)this).GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// False for null or a different type; otherwise decided by tag alone.
        /// </summary>
        public bool Equals(object obj, System.Collections.IEqualityComparer comp) {
            if (this == null) {
                return obj == null;
            } else {
                LMS2xxAngularResolution obj2 = obj as LMS2xxAngularResolution;
                if (obj2 == null) {
                    return false;
                } else {
                    return _tag == obj2._tag;
                }
            }
        }
        /// <summary>
        /// Equal exactly when both tags match; a null argument gives false.
        /// </summary>
        public bool Equals(LMS2xxAngularResolution obj) {
            if (this == null) {
                return obj == null;
            } else if (obj == null) {
                return false;
            } else {
                int thisTag = _tag;
                int i = obj._tag;
                return thisTag == i;
            }
        }
        /// <summary>
        /// Object-level equality used by collections; it falls back to false when the as-cast
        /// fails.
        /// </summary>
        public sealed override bool Equals(object obj) {
            LMS2xxAngularResolution obj2 = (obj as LMS2xxAngularResolution);
            if (obj2 == null) {
                return false;
            } else {
                return this.Equals(obj2);
            }
        }
    }
}
