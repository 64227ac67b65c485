/*
 * Defines two closed sum types with structural equality, hashing and text formatting.
 * ScanFieldOfViewInfo is either a Scannable case that carries a ScanFieldOfView and a double, or
 * one shared NonScannable value. SurveyAreaPath is either a Directory or an ExistingFile, each
 * wrapping a string, and it also supports ordering. Every equality, hash and compare method first
 * works out an integer tag for each value and compares payloads only when the tags match. Debugger
 * proxy classes expose each case's payload as named properties, while the raw fields are hidden
 * from the debugger.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using PointsLib.Acquisition;

namespace TechnicalMonitoringAreas {
    /// <summary>
    /// Callers tell the two cases apart with IsScannable, IsNonScannable, Tag or a type test
    /// against Scannable; _NonScannable is internal, so outside the assembly the NonScannable value
    /// is reached only through the static property.
    /// </summary>
    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class ScanFieldOfViewInfo : IEquatable<ScanFieldOfViewInfo>, IStructuralEquatable {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ScanFieldOfViewInfo _unique_NonScannable = new _NonScannable();

        [DebuggerNonUserCode]
        internal ScanFieldOfViewInfo() { }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static ScanFieldOfViewInfo NewScannable(ScanFieldOfView item1, double item2) {
            return new Scannable(item1, item2);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsScannable { [DebuggerNonUserCode] get { return this is Scannable; } }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static ScanFieldOfViewInfo NonScannable {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get { return _unique_NonScannable; }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsNonScannable { [DebuggerNonUserCode] get { return this is _NonScannable; } }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag { [DebuggerNonUserCode] get { return this is _NonScannable ? (1) : (0); } }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ScanFieldOfViewInfo, string>, Unit, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString() {
            // Uses the "%+A" structured format, which prints the case name followed by its fields.
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<ScanFieldOfViewInfo, string>, Unit, string, string, ScanFieldOfViewInfo>("%+A")).Invoke(this);
        }

        /// <summary>
        /// For Scannable, the hash mixes item2 first and item1 second, so the field order matters.
        /// NonScannable has no payload and always hashes to its tag, 1.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            if (this != null) {
                int hash = 0;
                if (this is Scannable) {
                    Scannable scannable = (Scannable)this;
                    int result;
                    hash = 0;
                    // Each step adds a fixed constant, the field's hash, and (hash << 6) + (hash
                    // >> 2) of the running value. For item2 the running value is still 0, so that
                    // step yields the constant plus the double's hash.
                    hash = (-1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, scannable.item2) + ((hash << 6) + (hash >> 2)));
                    hash = (-1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ScanFieldOfView>(comp, scannable.item1) + ((hash << 6) + (hash >> 2)));
                    result = hash;
                    return result;
                }
                else {
                    ScanFieldOfViewInfo f = this;
                    // Only _NonScannable reaches this branch in practice, because Scannable
                    // returned above, so the result is 1.
                    return (f is _NonScannable) ? (1) : (0);
                }
            }

            return 0;
        }

        public sealed override int GetHashCode() {
            // Delegates to the comparer-taking overload with the FSharp.Core generic equality
            // comparer, so both hash paths give the same value.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The ScanFieldOfView payloads are compared through comp. The doubles are compared with
        /// plain ==, so in this overload a NaN item2 is never equal, even to itself.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            if (this != null) {
                ScanFieldOfViewInfo other = obj as ScanFieldOfViewInfo;
                if (other != null) {
                    int thisTag = (this is _NonScannable) ? (1) : (0);
                    int otherTag = (other is _NonScannable) ? (1) : (0);
                    // Different tags mean different cases, so the result is false without any
                    // payload comparison.
                    if ((thisTag == otherTag)) {
                        bool result;
                        if (this is Scannable) {
                            Scannable scannable = (Scannable)this;
                            // This cast cannot fail: the tags match and this is Scannable, so
                            // other is Scannable too.
                            Scannable otherScannable = (Scannable)other;
                            result = ((LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ScanFieldOfView>(comp, scannable.item1, otherScannable.item1)) && (scannable.item2 == otherScannable.item2));
                        }
                        else {
                            result = true;
                        }

                        return result;
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }

            return (null == obj);
        }

        /// <summary>
        /// This is the overload that the Equals(object) override uses. It differs from the comparer
        /// overload only in how it treats a NaN item2.
        /// </summary>
        public bool Equals(ScanFieldOfViewInfo obj) {
            if (this != null) {
                if (obj != null) {
                    int thisTag = (this is _NonScannable) ? (1) : (0);
                    int otherTag = (obj is _NonScannable) ? (1) : (0);
                    if ((thisTag == otherTag)) {
                        bool result;
                        if (this is Scannable) {
                            Scannable scannable = (Scannable)this;
                            Scannable otherScannable = (Scannable)obj;
                            // The doubles count as equal when both are equal non-NaN values or
                            // both are NaN. For example, 1.5 and 1.5 match, NaN and NaN match, and
                            // NaN and 1.5 do not.
                            result = ((LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ScanFieldOfView>(scannable.item1, otherScannable.item1)) && (((scannable.item2 == otherScannable.item2) && (!(double.IsNaN(scannable.item2) || double.IsNaN(otherScannable.item2))) || (double.IsNaN(scannable.item2) && double.IsNaN(otherScannable.item2)))));
                        }
                        else {
                            result = true;
                        }

                        return result;
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }

            return (null == obj);
        }

        /// <summary>
        /// Returns false for null or for an object of any other type; otherwise it uses the
        /// NaN-aware typed Equals, not the comparer overload.
        /// </summary>
        public sealed override bool Equals(object obj) {
            ScanFieldOfViewInfo other = obj as ScanFieldOfViewInfo;
            return ((other != null) && Equals(other));
        }

        [global::System.Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(ScannableDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Scannable : ScanFieldOfViewInfo {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ScanFieldOfView item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double item2;
            [DebuggerNonUserCode]
            internal Scannable(ScanFieldOfView item1, double item2) {
                this.item1 = item1;
                this.item2 = item2;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public ScanFieldOfView Item1 { [DebuggerNonUserCode] get { return this.item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public double Item2 { [DebuggerNonUserCode] get { return this.item2; } }
        }

        [global::System.Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(NonScannableDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _NonScannable : ScanFieldOfViewInfo {
            [DebuggerNonUserCode]
            internal _NonScannable() : base() { }
        }

        [SpecialName]
        internal class ScannableDebugView {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Scannable _obj;

            [DebuggerNonUserCode]
            public ScannableDebugView(Scannable obj) {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public ScanFieldOfView Item1 { [DebuggerNonUserCode] get { return _obj.item1; } }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
            [DebuggerNonUserCode]
            public double Item2 { [DebuggerNonUserCode] get { return _obj.item2; } }
        }

        [SpecialName]
        internal class NonScannableDebugView {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal _NonScannable _obj;

            [DebuggerNonUserCode]
            public NonScannableDebugView(_NonScannable obj) {
                _obj = obj;
            }
        }
    }

    [global::System.Serializable]
    [global::System.Runtime.InteropServices.StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
    internal abstract class SurveyAreaPath : IEquatable<SurveyAreaPath>, IStructuralEquatable, IComparable<SurveyAreaPath>, IComparable, IStructuralComparable {
        [DebuggerNonUserCode]
        internal SurveyAreaPath() { }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        internal static SurveyAreaPath NewDirectory(string item) {
            return new Directory(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsDirectory => (this is Directory);

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        internal static SurveyAreaPath NewExistingFile(string item) {
            return new ExistingFile(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal bool IsExistingFile => (this is ExistingFile);

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal int Tag => (this is ExistingFile) ? (1) : (0);

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay() {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SurveyAreaPath, string>, Unit, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString() {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SurveyAreaPath, string>, Unit, string, string, SurveyAreaPath>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Compares tags first and then the wrapped strings ordinally, which is case-sensitive and
        /// culture-free.
        /// </summary>
        public int CompareTo(SurveyAreaPath obj) {
            if (this != null) {
                if (obj != null) {
                    int thisTag = (this is ExistingFile) ? (1) : (0);
                    int otherTag = (obj is ExistingFile) ? (1) : (0);
                    if ((thisTag == otherTag)) {
                        if (this is Directory) {
                            Directory thisDirectory = (Directory)this;
                            Directory otherDirectory = (Directory)obj;
                            return string.CompareOrdinal(thisDirectory.item, otherDirectory.item);
                        }
                        else {
                            ExistingFile thisFile = (ExistingFile)this;
                            ExistingFile otherFile = (ExistingFile)obj;
                            return string.CompareOrdinal(thisFile.item, otherFile.item);
                        }
                    }
                    else {
                        // For example, a Directory compared with an ExistingFile gives 0 - 1 = -1,
                        // so all directories sort first whatever their strings are.
                        return (thisTag - otherTag);
                    }
                }
                else {
                    // Any non-null value sorts after null.
                    return 1;
                }
            }
            else if (obj != null) {
                return -1;
            }

            return 0;
        }

        public int CompareTo(object obj) {
            // The explicit cast throws InvalidCastException for an object that is not a
            // SurveyAreaPath. A null argument casts to null and compares as 1.
            return CompareTo((SurveyAreaPath)obj);
        }

        public int CompareTo(object obj, IComparer comp) {
            // Uses the same tag-then-ordinal ordering as CompareTo(SurveyAreaPath), so structural
            // and plain comparisons agree.
            SurveyAreaPath other = (SurveyAreaPath)obj;
            if (this != null) {
                if (other != null) {
                    int thisTag = (this is ExistingFile) ? (1) : (0);
                    int otherTag = (other is ExistingFile) ? (1) : (0);
                    if ((thisTag == otherTag)) {
                        if (this is Directory) {
                            Directory thisDirectory = (Directory)this;
                            Directory otherDirectory = (Directory)other;
                            return string.CompareOrdinal(thisDirectory.item, otherDirectory.item);
                        }
                        else {
                            ExistingFile thisFile = (ExistingFile)this;
                            ExistingFile otherFile = (ExistingFile)other;
                            return string.CompareOrdinal(thisFile.item, otherFile.item);
                        }
                    }
                    else {
                        return (thisTag - otherTag);
                    }
                }
                else {
                    return 1;
                }
            }
            else if (other != null) {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Each case seeds the running hash with its own tag, so the same string gives different
        /// hashes as a Directory and as an ExistingFile. A null item contributes 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp) {
            if (this != null) {
                int hash = 0;
                if (this is Directory) {
                    Directory directory = (Directory)this;
                    hash = 0;
                    // The seed is 0, so (0 << 6) + (0 >> 2) adds nothing. A Directory wrapping
                    // null therefore hashes to exactly the constant.
                    hash = (-1640531527 + ((directory.item == null) ? (0) : (directory.item.GetHashCode())) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
                else {
                    ExistingFile file = (ExistingFile)this;
                    hash = 1;
                    // The seed is 1, so (1 << 6) + (1 >> 2) = 64 + 0 = 64. An ExistingFile
                    // wrapping null hashes to the constant plus 64.
                    hash = (-1640531527 + ((file.item == null) ? (0) : (file.item.GetHashCode())) + ((hash << 6) + (hash >> 2)));
                    return hash;
                }
            }

            return 0;
        }

        public sealed override int GetHashCode() {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// The comparer is not applied to the strings here: string.Equals compares ordinally,
        /// consistent with the ordinal ordering in CompareTo. Mismatched cases or
        /// non-SurveyAreaPath objects give false.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp) {
            if (this != null) {
                SurveyAreaPath other = obj as SurveyAreaPath;
                if (other != null) {
                    int thisTag = (this is ExistingFile) ? (1) : (0);
                    int otherTag = (other is ExistingFile) ? (1) : (0);
                    if ((thisTag == otherTag)) {
                        if (this is Directory) {
                            Directory thisDirectory = (Directory)this;
                            Directory otherDirectory = (Directory)other;
                            // string.Equals is true when both items are null, so two Directory
                            // values that wrap null are equal.
                            return string.Equals(thisDirectory.item, otherDirectory.item);
                        }
                        else {
                            ExistingFile thisFile = (ExistingFile)this;
                            ExistingFile otherFile = (ExistingFile)other;
                            return string.Equals(thisFile.item, otherFile.item);
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }

            return (null == obj);
        }

        /// <summary>
        /// Follows the same rules as the comparer overload: equal tags plus ordinally equal
        /// strings, where two null strings count as equal.
        /// </summary>
        public bool Equals(SurveyAreaPath obj) {
            if (this != null) {
                if (obj != null) {
                    int thisTag = (this is ExistingFile) ? (1) : (0);
                    int otherTag = (obj is ExistingFile) ? (1) : (0);
                    if ((thisTag == otherTag)) {
                        if (this is Directory) {
                            Directory thisDirectory = (Directory)this;
                            Directory otherDirectory = (Directory)obj;
                            return string.Equals(thisDirectory.item, otherDirectory.item);
                        }
                        else {
                            ExistingFile thisFile = (ExistingFile)this;
                            ExistingFile otherFile = (ExistingFile)obj;
                            return string.Equals(thisFile.item, otherFile.item);
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }

            return (null == obj);
        }

        /// <summary>
        /// Returns false for null or for foreign types before delegating to the typed Equals.
        /// </summary>
        public sealed override bool Equals(object obj) {
            SurveyAreaPath other = obj as SurveyAreaPath;
            return ((other != null) && Equals(other));
        }

        [global::System.Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(DirectoryDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Directory : SurveyAreaPath {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly string item;
            [DebuggerNonUserCode]
            internal Directory(string item) : base() {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            internal string Item { [DebuggerNonUserCode] get { return this.item; } }
        }

        [global::System.Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(ExistingFileDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class ExistingFile : SurveyAreaPath {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly string item;
            [DebuggerNonUserCode]
            internal ExistingFile(string item) : base() {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            internal string Item { [DebuggerNonUserCode] get { return this.item; } }
        }

        [SpecialName]
        internal class DirectoryDebugView {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Directory _obj;

            [DebuggerNonUserCode]
            public DirectoryDebugView(Directory obj) {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            [DebuggerNonUserCode]
            public string Item { [DebuggerNonUserCode] get { return _obj.item; } }
        }

        [SpecialName]
        internal class ExistingFileDebugView {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ExistingFile _obj;

            [DebuggerNonUserCode]
            public ExistingFileDebugView(ExistingFile obj) {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public string Item { [DebuggerNonUserCode] get { return _obj.item; } }
        }
    }
}
