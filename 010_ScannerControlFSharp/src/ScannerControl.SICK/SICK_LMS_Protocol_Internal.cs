/*
 * Defines two closed sets of cases used by the SICK LMS scanner code: ScannerType, naming a
 * scanner family, and LMSConnectionType, holding the TCP client or serial port a scanner is
 * reached through. Each is an abstract class whose only subclasses are nested here. Each has an
 * internal constructor, so no other assembly can add cases, and follows the attribute and member
 * layout of an F# union, so F# code can pattern-match on it. A Tag integer numbers the cases:
 * values of different cases are told apart by Tag, and values of the same case by their payload.
 * ScannerType supports equality and ordering, while LMSConnectionType supports equality, hashing
 * and a live IsConnected check but no ordering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;

namespace ScannerControl.SICK
{
    /// <summary>
    /// Scanner family with three cases. LMS1xx and LMS5xx carry no data and are shared singletons,
    /// while LMS2xx carries one byte and is allocated anew by each call to NewLMS2xx. Their Tags
    /// are 0, 1 and 2 in that order, which also fixes how they sort.
    /// </summary>
    [Serializable]
    [StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto), global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class ScannerType : IEquatable<ScannerType>, IStructuralEquatable, IComparable<ScannerType>, IComparable, global::System.Collections.IStructuralComparable
    {
        /// <summary>
        /// Returns the one shared LMS1xx instance, so every LMS1xx value is the same object and a
        /// reference check against this property agrees with IsLMS1xx.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static ScannerType LMS1xx
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return ScannerType._unique_LMS1xx;
            }
        }
        /// <summary>
        /// Case test by runtime type, so it stays correct even for an _LMS1xx built inside this
        /// assembly without the shared instance.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsLMS1xx
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this is ScannerType._LMS1xx;
            }
        }
        /// <summary>
        /// Returns the one shared LMS5xx instance, created once at type initialization like the
        /// LMS1xx singleton.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Diagnostics.DebuggerNonUserCode]
        public static ScannerType LMS5xx
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return ScannerType._unique_LMS5xx;
            }
        }
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsLMS5xx
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this is ScannerType._LMS5xx;
            }
        }
        /// <summary>
        /// Builds a new LMS2xx on every call. Two calls with the same byte give distinct objects
        /// that still count as equal, because Equals, GetHashCode and CompareTo look only at the
        /// byte.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static ScannerType NewLMS2xx(byte item)
        {
            return new ScannerType.LMS2xx(item);
        }
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsLMS2xx
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this is ScannerType.LMS2xx;
            }
        }
        /// <summary>
        /// Tests for LMS2xx first, then LMS5xx, and otherwise yields 0, giving LMS1xx = 0, LMS5xx =
        /// 1 and LMS2xx = 2. CompareTo subtracts these values, so any change to this mapping
        /// changes the sort order of mixed cases.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
        public int Tag
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return !(this is ScannerType.LMS2xx) ? (!(this is ScannerType._LMS5xx) ? 0 : 1) : 2;
            }
        }
        /// <summary>
        /// Debugger display text, produced by F# structured printing of the whole value so the
        /// debugger shows the case name and any payload.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName, global::System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return (object)global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ScannerType, string>>((PrintfFormat<FSharpFunc<ScannerType, string>, Unit, string, string, string>)new PrintfFormat<FSharpFunc<ScannerType, string>, Unit, string, string, string>("%+0.8A"))
                        .Invoke(this);
        }

        /// <summary>
        /// Formats with F# "%+A" structured printing, so LMS2xx shows its byte alongside the case
        /// name.
        /// </summary>
        public override string ToString()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ScannerType, string>>((PrintfFormat<FSharpFunc<ScannerType, string>, Unit, string, string, ScannerType>)new PrintfFormat<FSharpFunc<ScannerType, string>, Unit, string, string, ScannerType>("%+A"))
                       .Invoke(this);
        }


        /// <summary>
        /// Backing singleton for the LMS1xx property; it is created once when the type is first
        /// used.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly ScannerType _unique_LMS1xx = new ScannerType._LMS1xx();

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        internal static readonly ScannerType _unique_LMS5xx = new ScannerType._LMS5xx();

        /// <summary>
        /// Internal, so only the nested case classes in this assembly can derive and the case set
        /// stays closed for outside callers.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal ScannerType()
        {
        }

        /// <summary>
        /// Case class with no payload; it is internal, so outside code reaches it only through the
        /// LMS1xx property and IsLMS1xx.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName, DebuggerTypeProxy(typeof(ScannerType.LMS1xxDebugView)), global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _LMS1xx : ScannerType
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal _LMS1xx()
            {
            }
        }
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName, DebuggerTypeProxy(typeof(ScannerType.LMS5xxDebugView)), global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _LMS5xx : ScannerType
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            internal _LMS5xx()
            {
            }
        }
        /// <summary>
        /// The only public case class, so code outside the assembly can test for it and read Item
        /// directly after a type check.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName, DebuggerTypeProxy(typeof(ScannerType.LMS2xxDebugView)), global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class LMS2xx : ScannerType
        {
            /// <summary>
            /// Payload byte, set once in the constructor and never changed, which keeps hashes and
            /// ordering stable while the value sits in a dictionary or sorted set.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly byte item;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal LMS2xx(byte item)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public byte Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Debugger proxy views replace the default field listing with just the case payload: the
        /// LMS1xx and LMS5xx views show nothing and the LMS2xx view shows Item.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class LMS1xxDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal ScannerType._LMS1xx _obj;
            [global::System.Diagnostics.DebuggerNonUserCode]
            public LMS1xxDebugView(ScannerType._LMS1xx obj)
            {
                this._obj = obj;
            }
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class LMS5xxDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal ScannerType._LMS5xx _obj;
            [global::System.Diagnostics.DebuggerNonUserCode]
            public LMS5xxDebugView(ScannerType._LMS5xx obj)
            {
                this._obj = obj;
            }
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class LMS2xxDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal ScannerType.LMS2xx _obj;
            [global::System.Diagnostics.DebuggerNonUserCode]
            public LMS2xxDebugView(ScannerType.LMS2xx obj)
            {
                this._obj = obj;
            }
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            [global::System.Diagnostics.DebuggerNonUserCode]
            public byte Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }

        /// <summary>
        /// Orders by Tag first and then, for two LMS2xx values, by their bytes. Example: LMS1xx
        /// against NewLMS2xx(5) returns 0 − 2 = −2, so LMS1xx sorts first. NewLMS2xx(3) against
        /// NewLMS2xx(7) compares 3 with 7 and returns a negative value. A null argument returns 1,
        /// so null sorts before any value.
        /// </summary>
        public int CompareTo(ScannerType obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this.Tag;
                    int num = obj.Tag;
                    if (tag == num)
                    {
                        // Tags already match here, so when this is LMS2xx the argument is also
                        // LMS2xx and the cast cannot fail.
                        if (this is ScannerType.LMS2xx)
                        {
                            ScannerType.LMS2xx lms2xx = (ScannerType.LMS2xx)this;
                            ScannerType.LMS2xx _LMS2xx = (ScannerType.LMS2xx)obj;
                            // F# generic comparison on two boxed bytes gives plain numeric order.
                            return LanguagePrimitives.GenericComparer.Compare((object)lms2xx.item, (object)_LMS2xx.item);
                        }
                        return 0;
                    }
                    else
                        return tag - num;
                }
                else
                    return 1;
            }
            else if (obj != null)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// Casts and then delegates. A non-ScannerType argument throws InvalidCastException at the
        /// cast, while null passes the cast and makes the typed overload return 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((ScannerType)obj);
        }

        /// <summary>
        /// Structural-comparison form: same Tag rules and null handling as CompareTo, except that
        /// LMS2xx bytes are ordered by the supplied comparer. This lets callers impose their own
        /// payload ordering while keeping the case order fixed. A non-ScannerType argument throws
        /// at the first cast.
        /// </summary>
        public int CompareTo(object obj, global::System.Collections.IComparer comp)
        {
            ScannerType scannerType = (ScannerType)obj;
            if (this != null)
            {
                if ((ScannerType)obj != null)
                {
                    int tag = this.Tag;
                    int num = scannerType.Tag;
                    if (tag == num)
                    {
                        if (this is ScannerType.LMS2xx)
                        {
                            ScannerType.LMS2xx lms2xx = (ScannerType.LMS2xx)this;
                            ScannerType.LMS2xx lms2xx2 = (ScannerType.LMS2xx)obj;
                            return comp.Compare((object)lms2xx.item, (object)lms2xx2.item);
                        }
                        return 0;
                    }
                    else
                        return tag - num;
                }
                else
                    return 1;
            }
            else if ((ScannerType)obj != null)
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// Payload-free cases hash to their Tag, 0 or 1. LMS2xx adds a fixed seed, the comparer's
        /// hash of the byte and the case term (2 &lt;&lt; 6) + (2 &gt;&gt; 2) = 128 + 0 = 128, so
        /// equal bytes always give equal hashes, as Equals requires.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                if (this is ScannerType.LMS2xx)
                {
                    ScannerType.LMS2xx lms2xx = (ScannerType.LMS2xx)this;
                    num = 2;
                    return -1640531527 + comp.GetHashCode((object)lms2xx.item) + ((num << 6) + (num >> 2));
                }
                else
                    return this.Tag;
            }
            else
                return 0;
        }

        /// <summary>
        /// Uses the F# generic equality comparer, so this hash agrees with Equals(object) and
        /// values can serve as dictionary keys.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Structural equality returns false for a non-ScannerType or a different Tag, true for two
        /// payload-free cases of the same Tag, and the comparer's verdict on the bytes for two
        /// LMS2xx values.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                ScannerType scannerType = obj as ScannerType;
                if (scannerType != null)
                {
                    int tag = this.Tag;
                    int num = scannerType.Tag;
                    if (tag == num)
                    {
                        if (this is ScannerType.LMS2xx)
                        {
                            ScannerType.LMS2xx lms2xx = (ScannerType.LMS2xx)this;
                            ScannerType.LMS2xx lms2xx2 = (ScannerType.LMS2xx)scannerType;
                            return comp.Equals((object)lms2xx.item, (object)lms2xx2.item);
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            else if (obj != null)
                return false;
            return true;
        }

        /// <summary>
        /// Typed equality follows the same case rules but compares the LMS2xx bytes with ==
        /// directly. Under the default comparer this gives the same result as the structural form.
        /// </summary>
        public bool Equals(ScannerType obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this.Tag;
                    int num = obj.Tag;
                    if (tag == num)
                    {
                        if (this is ScannerType.LMS2xx)
                        {
                            ScannerType.LMS2xx lms2xx = (ScannerType.LMS2xx)this;
                            ScannerType.LMS2xx _LMS2xx = (ScannerType.LMS2xx)obj;
                            return lms2xx.item == _LMS2xx.item;
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            else if (obj != null)
                return false;
            return true;
        }

        /// <summary>
        /// Anything that is not a ScannerType, including null, is unequal; otherwise the typed
        /// overload decides.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            ScannerType scannerType = obj as ScannerType;
            if (scannerType != null)
                return this.Equals(scannerType);
            return false;
        }
    }


    /// <summary>
    /// Transport to a scanner: TCP wraps a TcpClient with Tag 0, and Serial wraps a SerialPort with
    /// Tag 1. Unlike ScannerType, it implements no ordering interfaces, so values can be tested for
    /// equality and hashed but not sorted.
    /// </summary>
    [Serializable]
    [StructLayout(global::System.Runtime.InteropServices.LayoutKind.Auto, CharSet = global::System.Runtime.InteropServices.CharSet.Auto), global::System.Diagnostics.DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract class LMSConnectionType : IEquatable<LMSConnectionType>, IStructuralEquatable
    {
        [global::System.Diagnostics.DebuggerNonUserCode]
        internal LMSConnectionType()
        {
        }

        /// <summary>
        /// Holds the client passed to NewTCP. Only the reference is stored, so this value and its
        /// creator share one connection object, and nothing in this class closes or disposes it.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName, DebuggerTypeProxy(typeof(LMSConnectionType.TCPDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class TCP : LMSConnectionType
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::System.Net.Sockets.TcpClient item;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal TCP(global::System.Net.Sockets.TcpClient item)
            {
                this.item = item;
            }
            [global::System.Diagnostics.DebuggerNonUserCode, CompilationMapping(SourceConstructFlags.Field, 0, 0)]
            public global::System.Net.Sockets.TcpClient Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Holds the port passed to NewSerial by reference. Opening, closing and disposing the port
        /// are left to the caller, since nothing here does any of them.
        /// </summary>
        [Serializable]
        [global::System.Runtime.CompilerServices.SpecialName, DebuggerTypeProxy(typeof(LMSConnectionType.SerialDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Serial : LMSConnectionType
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal readonly global::System.IO.Ports.SerialPort item;

            [global::System.Diagnostics.DebuggerNonUserCode]
            internal Serial(global::System.IO.Ports.SerialPort item)
            {
                this.item = item;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0), global::System.Diagnostics.DebuggerNonUserCode]
            public global::System.IO.Ports.SerialPort Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }
        /// <summary>
        /// Debugger proxy views that expose only the wrapped client or port as Item.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class TCPDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal LMSConnectionType.TCP _obj;
            [global::System.Diagnostics.DebuggerNonUserCode]
            public TCPDebugView(LMSConnectionType.TCP obj)
            {
                this._obj = obj;
            }
            [CompilationMapping(SourceConstructFlags.Field, 0, 0), global::System.Diagnostics.DebuggerNonUserCode]
            public global::System.Net.Sockets.TcpClient Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }
        [global::System.Runtime.CompilerServices.SpecialName]
        internal class SerialDebugView
        {
            [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal LMSConnectionType.Serial _obj;
            [global::System.Diagnostics.DebuggerNonUserCode]
            public SerialDebugView(LMSConnectionType.Serial obj)
            {
                this._obj = obj;
            }
            [CompilationMapping(SourceConstructFlags.Field, 1, 0), global::System.Diagnostics.DebuggerNonUserCode]
            public global::System.IO.Ports.SerialPort Item
            {
                [global::System.Diagnostics.DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }

        /// <summary>
        /// Wraps the given client without checking it. A null client is stored as it is and makes
        /// IsConnected throw later.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static LMSConnectionType NewTCP(global::System.Net.Sockets.TcpClient item)
        {
            return new LMSConnectionType.TCP(item);
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsTCP
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this is LMSConnectionType.TCP;
            }
        }

        /// <summary>
        /// Wraps the given port without checking it. As with NewTCP, a null port makes IsConnected
        /// throw later.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static LMSConnectionType NewSerial(global::System.IO.Ports.SerialPort item)
        {
            return new LMSConnectionType.Serial(item);
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
        public bool IsSerial
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this is LMSConnectionType.Serial;
            }
        }

        /// <summary>
        /// Serial maps to 1 and every other value to 0. Since there are only two cases, TCP is 0.
        /// </summary>
        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never), global::System.Diagnostics.DebuggerNonUserCode]
        public int Tag
        {
            [global::System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return this is LMSConnectionType.Serial ? 1 : 0;
            }
        }

        [global::System.Runtime.CompilerServices.SpecialName, global::System.Diagnostics.DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return (object)global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMSConnectionType, string>>((PrintfFormat<FSharpFunc<LMSConnectionType, string>, Unit, string, string, string>)new PrintfFormat<FSharpFunc<LMSConnectionType, string>, Unit, string, string, string>("%+0.8A"))
                        .Invoke(this);
        }

        public override string ToString()
        {
            return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMSConnectionType, string>>((PrintfFormat<FSharpFunc<LMSConnectionType, string>, Unit, string, string, LMSConnectionType>)new PrintfFormat<FSharpFunc<LMSConnectionType, string>, Unit, string, string, LMSConnectionType>("%+A"))
                       .Invoke(this);
        }

        /// <summary>
        /// Each case adds a fixed seed, the comparer's hash of the wrapped object and a case term.
        /// That term is (0 &lt;&lt; 6) + (0 &gt;&gt; 2) = 0 for TCP and (1 &lt;&lt; 6) + (1
        /// &gt;&gt; 2) = 64 + 0 = 64 for Serial. The result therefore changes whenever the wrapped
        /// object's own hash does.
        /// </summary>
        public int GetHashCode(global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                if (this is LMSConnectionType.TCP)
                {
                    LMSConnectionType.TCP tcp = (LMSConnectionType.TCP)this;
                    num = 0;
                    return -1640531527 + comp.GetHashCode((object)tcp.item) + ((num << 6) + (num >> 2));
                }
                else
                {
                    // Any value that is not TCP is treated as Serial here; the cast holds because
                    // only these two cases exist.
                    LMSConnectionType.Serial serial = (LMSConnectionType.Serial)this;
                    num = 1;
                    return -1640531527 + comp.GetHashCode((object)serial.item) + ((num << 6) + (num >> 2));
                }
            }
            else
                return 0;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// A TCP value and a Serial value are never equal, whatever they wrap. Two values of the
        /// same case are equal exactly when the comparer calls their wrapped objects equal.
        /// </summary>
        public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                LMSConnectionType lmsConnectionType = obj as LMSConnectionType;
                if (lmsConnectionType != null)
                {
                    int tag = this.Tag;
                    int num = lmsConnectionType.Tag;
                    if (tag == num)
                    {
                        if (this is LMSConnectionType.TCP)
                        {
                            LMSConnectionType.TCP tcp = (LMSConnectionType.TCP)this;
                            LMSConnectionType.TCP _TCP = (LMSConnectionType.TCP)lmsConnectionType;
                            return comp.Equals((object)tcp.item, (object)_TCP.item);
                        }
                        else
                        {
                            LMSConnectionType.Serial serial = (LMSConnectionType.Serial)this;
                            LMSConnectionType.Serial _Serial = (LMSConnectionType.Serial)lmsConnectionType;
                            return comp.Equals((object)serial.item, (object)_Serial.item);
                        }                        
                    }
                    return false;
                }
                return false;
            }
            else if (obj != null)
                return false;
            return true;
        }

        /// <summary>
        /// Reports the live state of the link: SerialPort.IsOpen for Serial and TcpClient.Connected
        /// for every other value. The cast to TCP holds because there are only two cases, and a
        /// null wrapped object throws here instead of returning false.
        /// </summary>
        public bool IsConnected()
        {
            return this is LMSConnectionType.Serial ? ((LMSConnectionType.Serial)this).item.IsOpen
                    : ((LMSConnectionType.TCP)this).item.Connected;
        }

        /// <summary>
        /// Typed equality applies F# generic equality to the wrapped client or port. The result
        /// therefore rests on how those classes define Equals, not on host, port name or other
        /// settings.
        /// </summary>
        public bool Equals(LMSConnectionType obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int tag = this.Tag;
                    int num = obj.Tag;
                    if (tag == num)
                    {
                        if (this is LMSConnectionType.TCP)
                        {
                            LMSConnectionType.TCP tcp = (LMSConnectionType.TCP)this;
                            LMSConnectionType.TCP _TCP = (LMSConnectionType.TCP)obj;
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.Net.Sockets.TcpClient>(tcp.item, _TCP.item);
                        }
                        else
                        {
                            LMSConnectionType.Serial serial = (LMSConnectionType.Serial)this;
                            LMSConnectionType.Serial _Serial = (LMSConnectionType.Serial)obj;
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<global::System.IO.Ports.SerialPort>(serial.item, _Serial.item);
                        }
                    }
                    return false;
                }
                return false;
            }
            else if (obj != null)
                return false;
            return true;
        }

        /// <summary>
        /// Anything that is not an LMSConnectionType, including null, is unequal; otherwise the
        /// typed overload decides.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            LMSConnectionType lmsConnectionType = obj as LMSConnectionType;
            if (lmsConnectionType != null)
                return this.Equals(lmsConnectionType);
            return false;
        }
    }
}
