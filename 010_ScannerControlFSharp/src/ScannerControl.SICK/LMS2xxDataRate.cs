// The LMS2xxDataRate union (the LMS2xx serial data rates) that SickLMS2xxTelegrams and LMS2xxSwitchOperatingMode use.
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace ScannerControl.SICK
{
    /// <summary>Serial data rates of the LMS2xx; SickLMS2xxTelegrams.getBaudSettings maps each to its mode byte, and BaudRateCache lists the cases by F# reflection.</summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed class LMS2xxDataRate : IEquatable<LMS2xxDataRate>, IStructuralEquatable, IComparable<LMS2xxDataRate>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        [DebuggerNonUserCode]
        internal LMS2xxDataRate(int _tag) { this._tag = _tag; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxDataRate _unique_Baud9600 = new LMS2xxDataRate(0);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxDataRate Baud9600 { [CompilationMapping(SourceConstructFlags.UnionCase, 0)] get { return _unique_Baud9600; } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxDataRate _unique_Baud19200 = new LMS2xxDataRate(1);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxDataRate Baud19200 { [CompilationMapping(SourceConstructFlags.UnionCase, 1)] get { return _unique_Baud19200; } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxDataRate _unique_Baud38400 = new LMS2xxDataRate(2);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxDataRate Baud38400 { [CompilationMapping(SourceConstructFlags.UnionCase, 2)] get { return _unique_Baud38400; } }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxDataRate _unique_Baud500000 = new LMS2xxDataRate(3);
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxDataRate Baud500000 { [CompilationMapping(SourceConstructFlags.UnionCase, 3)] get { return _unique_Baud500000; } }
        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag { [DebuggerNonUserCode] get { return _tag; } }
        public static class Tags
        {
            public const int Baud9600 = 0;
            public const int Baud19200 = 1;
            public const int Baud38400 = 2;
            public const int Baud500000 = 3;
        }
        [SpecialName, DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS2xxDataRate, string>>(new PrintfFormat<FSharpFunc<LMS2xxDataRate, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS2xxDataRate, string>>(new PrintfFormat<FSharpFunc<LMS2xxDataRate, string>, Unit, string, string, LMS2xxDataRate>("%+A")).Invoke(this);
        }
        public int CompareTo(LMS2xxDataRate obj)
        {
            if (this != null) { return obj != null ? _tag - obj._tag : 1; }
            return obj != null ? -1 : 0;
        }
        public int CompareTo(object obj) { return CompareTo((LMS2xxDataRate)obj); }
        public int CompareTo(object obj, IComparer comp) { return CompareTo((LMS2xxDataRate)obj); }
        public int GetHashCode(IEqualityComparer comp) { return this != null ? _tag : 0; }
        public sealed override int GetHashCode() { return GetHashCode(LanguagePrimitives.GenericEqualityComparer); }
        public bool Equals(object obj, IEqualityComparer comp) { return Equals(obj as LMS2xxDataRate); }
        public bool Equals(LMS2xxDataRate obj)
        {
            if (this != null) { return obj != null && _tag == obj._tag; }
            return obj == null;
        }
        public sealed override bool Equals(object obj) { return Equals(obj as LMS2xxDataRate); }
    }
}
