/*
 * Models a telegram checksum as one of two cases: Checked carries a 16-bit value, while Unchecked
 * carries nothing and is served from one shared instance. Callers build values through NewChecked
 * or the Unchecked property. They inspect a value through IsChecked, IsUnchecked or Tag before
 * reading Checked.Item. Equality, hashing and ordering are structural: the case is compared first,
 * and only when both sides are Checked do the stored values decide. ToString and the debugger
 * display both produce text through F# printf-style %A formatting.
 */
namespace ScannerControl.SICK
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Microsoft.FSharp.Core;

    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class Checksum : IEquatable<Checksum>, IStructuralEquatable, IComparable<Checksum>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// Created once when the type is initialised. The Unchecked property hands out this same
        /// object every time, but the equality members below do not rely on reference identity.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly Checksum _unique_Unchecked = new _Unchecked();

        [DebuggerHidden, DebuggerNonUserCode]
        internal Checksum()
        {
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        public static Checksum NewChecked(ushort item)
        {
            return new Checked(item);
        }

        [DebuggerNonUserCode, DebuggerHidden, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsChecked
        {
            [DebuggerNonUserCode, DebuggerHidden]
            get
            {
                return (this is Checked);
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1), DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerHidden]
        public static Checksum Unchecked
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get
            {
                return _unique_Unchecked;
            }
        }

        [DebuggerNonUserCode, DebuggerHidden, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsUnchecked
        {
            [DebuggerNonUserCode, DebuggerHidden]
            get
            {
                return (this is _Unchecked);
            }
        }

        [DebuggerNonUserCode, DebuggerHidden, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode, DebuggerHidden]
            get
            {
                // Case index: 1 for Unchecked and 0 otherwise, matching the UnionCase numbers on
                // NewChecked and Unchecked.
                return ((this is _Unchecked) ? 1 : 0);
            }
        }

        [CompilerGenerated, DebuggerHidden, SpecialName, DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Uses a different %A format string than ToString. The DebuggerDisplay attributes on
            // this class and its cases call it.
            return ExtraTopLevelOperators.PrintFormatToString
            ((PrintfFormat<FSharpFunc<Checksum, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<Checksum, string>, Unit, string, string, string>("%+0.8A"))
            .Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString
            ((PrintfFormat<FSharpFunc<Checksum, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<Checksum, string>, Unit, string, string, Checksum>("%+A"))
            .Invoke(this);
        }

        /// <summary>
        /// Orders by case first, then by value. Example: Checked(5) against Unchecked gives num 0
        /// and num2 1, so the result is -1 and every Checked sorts before Unchecked. Checked(5)
        /// against Checked(9) falls through to the ushort comparison and returns a negative number.
        /// Two Unchecked values return 0.
        /// </summary>
        public int CompareTo(Checksum obj)
        {
            if (this == null)
            {
                return ((obj == null) ? 0 : -1);
            }
            if (obj == null)
            {
                return 1;
            }
            int num = !(this is _Unchecked) ? 0 : 1;
            int num2 = !(obj is _Unchecked) ? 0 : 1;
            // The cast of obj to Checked is only reached when both case flags match and this is
            // Checked, so obj is Checked too.
            return ((num == num2) ? ((this is Checked) ? Operators.Compare<ushort>(((Checked)this).item, ((Checked)obj).item) : 0) : (num - num2));
        }

        /// <summary>
        /// A null obj casts to null and yields 1. An object of another type throws
        /// InvalidCastException from the cast.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.CompareTo((Checksum)obj);
        }

        /// <summary>
        /// Same ordering as CompareTo(Checksum). comp is not consulted, since the only payload is a
        /// ushort compared directly.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            Checksum objB = (Checksum)obj;
            if (this == null)
            {
                return ((objB == null) ? 0 : -1);
            }
            if (objB == null)
            {
                return 1;
            }
            int num = !(this is _Unchecked) ? 0 : 1;
            int num2 = !(objB is _Unchecked) ? 0 : 1;
            return ((num == num2) ? ((this is Checked) ? Operators.Compare<ushort>(((Checked)this).item, ((Checked)objB).item) : 0) : (num - num2));
        }

        /// <summary>
        /// Unchecked hashes to 1. Checked hashes to item - 1640531527 because num is 0 at the mix
        /// step; e.g. item 4660 gives -1640526867. Item values 0..65535 give hashes between
        /// -1640531527 and -1640465992, so a Checked value never shares the Unchecked hash.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            int num = 0;
            if (!(this is Checked))
            {
                return (!(this is _Unchecked) ? 0 : 1);
            }
            Checked checked2 = (Checked)this;
            num = 0;
            num = -1640531527 + (checked2.item + ((num << 6) + (num >> 2)));
            return num;
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false for a null or non-Checksum obj. Otherwise it compares case and value the
        /// same way CompareTo does, and ignores comp.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
            {
                return (obj == null);
            }
            Checksum checksum = obj as Checksum;
            if (checksum == null)
            {
                return false;
            }
            int num = !(this is _Unchecked) ? 0 : 1;
            int num2 = !(checksum is _Unchecked) ? 0 : 1;
            return ((num == num2) ? ((this is Checked) ? (((Checked)this).item == ((Checked)checksum).item) : true) : false);
        }

        public bool Equals(Checksum obj)
        {
            if (this == null)
            {
                return (obj == null);
            }
            if (obj == null)
            {
                return false;
            }
            int num = !(this is _Unchecked) ? 0 : 1;
            int num2 = !(obj is _Unchecked) ? 0 : 1;
            return ((num == num2) ? ((this is Checked) ? (((Checked)this).item == ((Checked)obj).item) : true) : false);
        }

        /// <summary>
        /// Routes through Equals(Checksum) after a type test, so it agrees with GetHashCode: equal
        /// values have equal hashes.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            Checksum checksum = obj as Checksum;
            return ((checksum != null) && this.Equals(checksum));
        }

        [Serializable, CompilationMapping(SourceConstructFlags.UnionCase, 0), DebuggerNonUserCode, DebuggerDisplay("{__DebugDisplay(),nq}"), DebuggerTypeProxy(typeof(CheckedDebugView))]
        public class Checked : Checksum
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly ushort item;

            [DebuggerNonUserCode, DebuggerHidden]
            internal Checked(ushort item)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode, DebuggerHidden]
            public ushort Item
            {
                [DebuggerNonUserCode, DebuggerHidden]
                get
                {
                    return this.item;
                }
            }
        }

        [Serializable, CompilationMapping(SourceConstructFlags.UnionCase, 1), DebuggerNonUserCode, DebuggerTypeProxy(typeof(UncheckedDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class _Unchecked : Checksum
        {
            [DebuggerNonUserCode, DebuggerHidden]
            internal _Unchecked()
            {
            }
        }

        /// <summary>
        /// Type proxy named on Checked. The debugger shows this object's Item instead of the raw
        /// fields, which are marked never-browsable.
        /// </summary>
        [CompilerGenerated, SpecialName]
        internal sealed class CheckedDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Checked _obj;

            [DebuggerNonUserCode, DebuggerHidden]
            public CheckedDebugView(Checked obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerHidden, DebuggerNonUserCode]
            public ushort Item
            {
                [DebuggerHidden, DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }

        [CompilerGenerated, SpecialName]
        internal sealed class UncheckedDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Checksum._Unchecked _obj;

            [DebuggerNonUserCode, DebuggerHidden]
            public UncheckedDebugView(Checksum._Unchecked obj)
            {
                this._obj = obj;
            }
        }


    }
}
