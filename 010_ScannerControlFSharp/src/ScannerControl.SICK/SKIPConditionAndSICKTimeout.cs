/*
 * Defines two closed sets of cases: SKIPCondition, with the payload-free cases ACKSTX and STX, and
 * SICKTimeout, with either Indefinite or a Milliseconds case carrying an int. Callers get cases
 * through the static properties and NewMilliseconds, then test them with Tag or the Is*
 * properties. Every Equals, CompareTo and GetHashCode overload first compares the case, as a tag
 * number or a runtime type check, and only then any payload, so equal values always hash alike.
 * ToString and the debugger display hand formatting to FSharp.Core's printf with "%A"-style
 * formats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace ScannerControl.SICK
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public sealed partial class SKIPCondition : IEquatable<SKIPCondition>, IStructuralEquatable, IComparable<SKIPCondition>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Case number, with 0 for ACKSTX and 1 for STX. All equality, ordering and hashing below
        /// read only this field.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Internal, so outside code can only obtain the two shared instances from the static
        /// properties. Equality compares _tag, not references, so any extra instance built inside
        /// the assembly still equals the matching singleton.
        /// </summary>
        [DebuggerNonUserCode]
        internal SKIPCondition(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Returns the same cached instance on every call. The UnionCase attribute marks it as case
        /// 0 for FSharp.Core reflection and printing.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SKIPCondition ACKSTX
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return _unique_ACKSTX;
            }
        }

        /// <summary>
        /// True only when Tag is 0. Tag reads _tag, so this agrees with Equals(ACKSTX).
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsACKSTX
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 0;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SKIPCondition STX
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return _unique_STX;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSTX
        {
            [DebuggerNonUserCode]
            get
            {
                return Tag == 1;
            }
        }

        /// <summary>
        /// Public view of _tag. Callers can switch on it as 0 = ACKSTX and 1 = STX.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return _tag;
            }
        }

        /// <summary>
        /// Used by the DebuggerDisplay attribute above. "%+0.8A" asks FSharp.Core's structured
        /// printer for the value, with a precision of 8 for nested content.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SKIPCondition, string>, Unit, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Formats through FSharp.Core's "%A" printer, so output follows F# union printing and not
        /// the type's name.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SKIPCondition, string>, Unit, string, string, SKIPCondition>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders by case number. Traced: ACKSTX.CompareTo(STX) gives 0 - 1 = -1, so ACKSTX sorts
        /// first. A null argument sorts below any instance, so the method returns 1 for it.
        /// </summary>
        public int CompareTo(SKIPCondition obj)
        {
            
            if (this != null)
            {
                if (obj != null)
                {
                    int num = _tag;
                    int tag = obj._tag;
                    
                    if (num == tag)
                    {
                        return 0;
                    }
                    // Tags are only 0 or 1, so the subtraction stays within -1..1.
                    return num - tag;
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
        /// Any argument that is neither null nor a SKIPCondition throws InvalidCastException at the
        /// cast instead of returning a result.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((SKIPCondition)obj);
        }

        /// <summary>
        /// The comparer argument is ignored, because the cases carry no payload that would need it.
        /// The result matches CompareTo(SKIPCondition).
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            SKIPCondition tagged_obj = (SKIPCondition)obj;
            if (this != null)
            {
                if ((SKIPCondition)obj != null)
                {
                    int num = _tag;
                    int tag = tagged_obj._tag;
                    if (num == tag)
                    {
                        return 0;
                    }
                    return num - tag;
                }
                return 1;
            }
            if ((SKIPCondition)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// The hash is the tag itself, so ACKSTX hashes to 0 and STX to 1. This keeps it consistent
        /// with Equals, which also compares only tags.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                
                return _tag;
            }
            return 0;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false for null or for any object that is not a SKIPCondition, and otherwise
        /// compares tags.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                SKIPCondition tagged_obj = obj as SKIPCondition;
                if (tagged_obj != null)
                {
                    int t_tag = _tag;
                    int o_tag = tagged_obj._tag;
                    return t_tag == o_tag;
                }
                return false;
            }
            return !(obj != null);
        }

        public bool Equals(SKIPCondition obj)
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
            return !(obj != null);
        }

        /// <summary>
        /// A null argument or an argument of another type fails the "as" cast and yields false
        /// before the typed overload runs.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            SKIPCondition obj2 = obj as SKIPCondition;
            if (obj2 != null)
            {
                return Equals(obj2);
            }
            return false;
        }

        /// <summary>
        /// Shared instances returned by ACKSTX and STX, created once when the type is initialised.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static internal readonly SKIPCondition _unique_ACKSTX = new SKIPCondition(0);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static internal readonly SKIPCondition _unique_STX = new SKIPCondition(1);
    }
    
    /// <summary>
    /// Base of the two timeout cases. Indefinite is the private nested _Indefinite type, and
    /// Milliseconds is a public nested subclass holding the value. The case is found by runtime
    /// type tests, not by a stored tag field.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]

    public abstract class SICKTimeout : IEquatable<SICKTimeout>, IStructuralEquatable, IComparable<SICKTimeout>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Internal constructor, so only this assembly can add subclasses. Every method below
        /// assumes an instance is either _Indefinite or Milliseconds.
        /// </summary>
        [DebuggerNonUserCode]
        internal SICKTimeout()
        {
        }

        /// <summary>
        /// Always returns the single cached _Indefinite instance.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static SICKTimeout Indefinite
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return _unique_Indefinite;
            }
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsIndefinite
        {
            [DebuggerNonUserCode]
            get
            {
                // A type test rather than a reference check, so any _Indefinite instance counts as
                // Indefinite.
                return this is _Indefinite;
            }
        }
        
        /// <summary>
        /// Each call allocates a new Milliseconds. The value is stored as given, with no check, so
        /// zero or negative numbers are accepted. Two instances with the same number are still
        /// Equal.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static SICKTimeout NewMilliseconds(int item)
        {
            return new Milliseconds(item);
        }

        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsMilliseconds
        {
            [DebuggerNonUserCode]
            get
            {
                return this is Milliseconds;
            }
        }

        /// <summary>
        /// Derived from the runtime type: 1 for Milliseconds and 0 for anything else, which is
        /// Indefinite. This matches the UnionCase numbers on the factory members.
        /// </summary>
        [DebuggerNonUserCode]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                int num;
                if (this is Milliseconds)
                {
                    num = 1;
                }
                else
                {
                    num = 0;
                }
                return num;
            }
        }

        [SpecialName]
        [DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SICKTimeout, string>, Unit, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<SICKTimeout, string>, Unit, string, string, SICKTimeout>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Orders first by case, so Indefinite (0) sorts before every Milliseconds (1). Within
        /// Milliseconds it orders by the stored number. A null argument sorts below any instance.
        /// </summary>
        public int CompareTo(SICKTimeout obj)
        {
            
            if (this != null)
            {
                if (obj != null)
                {
                    // Case numbers are recomputed from the runtime types here; they are not read
                    // from Tag. The result is the same either way.
                    int num = this is Milliseconds ? 1 : 0;
                    int num2 = obj is Milliseconds ? 1 : 0;
                    if (num == num2)
                    {
                        if (this is Milliseconds)
                        {
                            Milliseconds milliseconds = (Milliseconds)this;
                            Milliseconds obj2 = (Milliseconds)obj;
                            int item = milliseconds.item;
                            int item2 = obj2.item;
                            // Comparing rather than subtracting keeps the result in -1..1 without
                            // overflow. For example, int.MinValue against int.MaxValue still gives
                            // -1.
                            if (item < item2)
                            {
                                return -1;
                            }
                            return (item <= item2) ? 0 : 1;
                        }
                        return 0;
                    }
                    // Only reached when the cases differ, so this gives -1 for Indefinite against
                    // Milliseconds and 1 the other way round.
                    return num - num2;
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
        /// A non-null argument of another type throws InvalidCastException at the cast.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((SICKTimeout)obj);
        }

        /// <summary>
        /// Same ordering as CompareTo(SICKTimeout). The comparer argument is not consulted, because
        /// the int payload is compared directly.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            SICKTimeout obj2 = (SICKTimeout)obj;
            if (this != null)
            {
                if ((SICKTimeout)obj != null)
                {
                    int num = this is Milliseconds ? 1 : 0;
                    int num2 = obj2 is Milliseconds ? 1 : 0;
                    if (num == num2)
                    {
                        if (this is Milliseconds)
                        {
                            Milliseconds milliseconds = (Milliseconds)this;
                            Milliseconds milliseconds2 = (Milliseconds)obj2;
                            int item = milliseconds.item;
                            int item2 = milliseconds2.item;
                            if (item < item2)
                            {
                                return -1;
                            }
                            return (item <= item2) ? 0 : 1;
                        }
                        return 0;
                    }
                    return num - num2;
                }
                return 1;
            }
            if ((SICKTimeout)obj != null)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Mixes the case number into the payload so equal values hash equally. Traced for
        /// Milliseconds 100: num = 1, (1 &lt;&lt; 6) + (1 &gt;&gt; 2) = 64, 100 + 64 = 164, then
        /// -1640531527 + 164 = -1640531363. Indefinite falls through and hashes to 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                
                int num = 0;
                Milliseconds milliseconds;
                if (this is Milliseconds)
                {
                    milliseconds = (Milliseconds)this;
                    num = 1;
                    // Integer addition here can wrap for large items. The result still depends
                    // only on the item, so equal values keep equal hashes.
                    num = -1640531527 + (milliseconds.item + ((num << 6) + (num >> 2)));
                    return num;
                }
                // Reached only for Indefinite, where the type test is false, so this returns 0.
                return this is Milliseconds ? 1 : 0;
            }
            return 0;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false when obj is null or not a SICKTimeout. Otherwise it requires the same case
        /// and, for Milliseconds, the same number. Two Indefinite values are always equal.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                SICKTimeout tagged_obj = obj as SICKTimeout;
                if (tagged_obj != null)
                {
                    int num = this is Milliseconds ? 1 : 0;
                    int num2 = tagged_obj is Milliseconds ? 1 : 0;
                    if (num == num2)
                    {
                        if (this is Milliseconds)
                        {
                            Milliseconds milliseconds = (Milliseconds)this;
                            Milliseconds milliseconds2 = (Milliseconds)tagged_obj;
                            return milliseconds.item == milliseconds2.item;
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }

        /// <summary>
        /// Value equality: two separately created Milliseconds(500) instances are Equal, while
        /// Milliseconds(500) and Indefinite are not.
        /// </summary>
        public bool Equals(SICKTimeout obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int num = this is Milliseconds ? 1 : 0;
                    int num2 = obj is Milliseconds ? 1 : 0;
                    if (num == num2)
                    {
                        if (this is Milliseconds)
                        {
                            Milliseconds milliseconds = (Milliseconds)this;
                            Milliseconds milliseconds2 = (Milliseconds)obj;
                            return milliseconds.item == milliseconds2.item;
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return !(obj != null);
        }

        /// <summary>
        /// A null argument or an argument of another type yields false without reaching the typed
        /// overload.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            SICKTimeout obj2 = obj as SICKTimeout;
            if (obj2 != null)
            {
                return Equals(obj2);
            }
            return false;
        }
        
        /// <summary>
        /// Indefinite case with no data. Callers outside the assembly reach it only through
        /// Indefinite, because the class is internal.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(IndefiniteDebugView))]
        internal class _Indefinite : SICKTimeout
        {
            [DebuggerNonUserCode]
            internal _Indefinite()
            {
            }
        }

        /// <summary>
        /// Public so callers can type-test or cast to read Item after checking IsMilliseconds. Its
        /// constructor is internal, so new values come only from NewMilliseconds.
        /// </summary>
        [Serializable]
        [SpecialName]
        [DebuggerTypeProxy(typeof(MillisecondsDebugView))]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class Milliseconds : SICKTimeout
        {
            /// <summary>
            /// The timeout value read by Equals, CompareTo and GetHashCode. It is readonly, so
            /// hashes stay stable once the instance is built.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int item;

            [DebuggerNonUserCode]
            internal Milliseconds(int item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public int Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return item;
                }
            }
        }

        /// <summary>
        /// Backing instance for Indefinite, created once when the type is initialised.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        static internal readonly SICKTimeout _unique_Indefinite = new _Indefinite();

        /// <summary>
        /// Debugger proxy for _Indefinite. It exposes no members, so the debugger shows no fields
        /// for this case.
        /// </summary>
        [SpecialName]
        internal class IndefiniteDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SICKTimeout._Indefinite _obj;

            [DebuggerNonUserCode]
            public IndefiniteDebugView(SICKTimeout._Indefinite obj)
            {
                _obj = obj;
            }
        }

        /// <summary>
        /// Debugger proxy for Milliseconds. It shows only Item and hides the raw field through
        /// _obj.
        /// </summary>
        [SpecialName]
        internal class MillisecondsDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal SICKTimeout.Milliseconds _obj;

            [DebuggerNonUserCode]
            public MillisecondsDebugView(SICKTimeout.Milliseconds obj)
            {
                _obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
            [DebuggerNonUserCode]
            public int Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return _obj.item;
                }
            }
        }
    }
}
