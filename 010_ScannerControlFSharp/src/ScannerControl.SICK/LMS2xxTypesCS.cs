/*
 * Defines a five-case F# union whose integer tag picks the case: 0 PowerOn, 1
 * OperatingModeChanged, 2 MeasuredValues, 3 AngularResolutionChanged, 4
 * AngularResolutionChangeAborted. The four cases without data are singletons built once in static
 * fields and returned by static properties. MeasuredValues is a nested subclass, created anew by
 * NewMeasuredValues and carrying an LMS2xxMeasuredValues payload. Equality, hashing and ordering
 * look at the tag first and reach into the payload only for tag 2, handing that part to the
 * payload's own structural members.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScannerControl.SICK
{
    [Serializable]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    [CompilationMapping(SourceConstructFlags.SumType)]

    public class LMS2xxResponse : IEquatable<LMS2xxResponse>, IStructuralEquatable, IComparable<LMS2xxResponse>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// The tag alone decides the case; the casts in comparison, hashing and equality rely on
        /// tag 2 meaning a MeasuredValues object, which holds because only that subclass passes 2
        /// to the base constructor.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;

        /// <summary>
        /// Internal, so code outside the assembly gets instances only from the static case
        /// properties and NewMeasuredValues.
        /// </summary>
        [DebuggerNonUserCodeAttribute]
        internal LMS2xxResponse(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Returns the same shared instance on every call; Equals still compares by tag rather than
        /// by reference.
        /// </summary>
        [DebuggerNonUserCodeAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]

        public static LMS2xxResponse PowerOn
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get => LMS2xxResponse._unique_PowerOn;
        }

        [DebuggerNonUserCodeAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsPowerOn => this.Tag == 0;

        [DebuggerNonUserCodeAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxResponse OperatingModeChanged
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            get => LMS2xxResponse._unique_OperatingModeChanged;
        }

        [DebuggerNonUserCodeAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsOperatingModeChanged => this.Tag == 1;

        /// <summary>
        /// Allocates a new tag-2 instance on each call and stores the item as given.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static LMS2xxResponse NewMeasuredValues(LMS2xxMeasuredValues item) => (LMS2xxResponse)new LMS2xxResponse.MeasuredValues(item);

        [DebuggerNonUserCodeAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsMeasuredValues => this.Tag == 2;

        [DebuggerNonUserCodeAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxResponse AngularResolutionChanged
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            get => LMS2xxResponse._unique_AngularResolutionChanged;
        }

        [DebuggerNonUserCodeAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsAngularResolutionChanged => this.Tag == 3;

        [DebuggerNonUserCodeAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static LMS2xxResponse AngularResolutionChangeAborted
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 4)]
            get => LMS2xxResponse._unique_AngularResolutionChangeAborted;
        }

        [DebuggerNonUserCodeAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsAngularResolutionChangeAborted => this.Tag == 4;

        /// <summary>
        /// Switch on this to dispatch over cases; a value of 2 means the instance can be cast to
        /// MeasuredValues to read Item.
        /// </summary>
        [DebuggerNonUserCodeAttribute]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag => this._tag;

        /// <summary>
        /// No singleton exists for tag 2, since that case carries data and is built per value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxResponse _unique_PowerOn = new LMS2xxResponse(0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxResponse _unique_OperatingModeChanged = new LMS2xxResponse(1);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxResponse _unique_AngularResolutionChanged = new LMS2xxResponse(3);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly LMS2xxResponse _unique_AngularResolutionChangeAborted = new LMS2xxResponse(4);

        /// <summary>
        /// The only case with data; its constructor is internal, so outside code builds one through
        /// NewMeasuredValues.
        /// </summary>
        [Serializable]
        [DebuggerTypeProxy(typeof(LMS2xxResponse.MeasuredValuesDebugView))]
        [SpecialName]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public class MeasuredValues : LMS2xxResponse
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly LMS2xxMeasuredValues item;

            [DebuggerNonUserCodeAttribute]
            internal MeasuredValues(LMS2xxMeasuredValues item)
                : base(2)
            {
                this.item = item;
            }

            [DebuggerNonUserCodeAttribute]
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public LMS2xxMeasuredValues Item => this.item;
        }

        /// <summary>
        /// Named by MeasuredValues' DebuggerTypeProxy attribute, so the debugger shows Item instead
        /// of the raw fields.
        /// </summary>
        [SpecialName]
        internal class MeasuredValuesDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly LMS2xxResponse.MeasuredValues _obj;

            [DebuggerNonUserCodeAttribute]
            public MeasuredValuesDebugView(
              LMS2xxResponse.MeasuredValues obj)
            {
                this._obj = obj;
            }

            [DebuggerNonUserCodeAttribute]
            [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
            public LMS2xxMeasuredValues Item => this._obj.item;
        }

        /// <summary>
        /// Supplies the text for the DebuggerDisplay attributes on this type and on MeasuredValues,
        /// using a different format string than ToString.
        /// </summary>
        [SpecialName]
        [DebuggerNonUserCodeAttribute]
        internal object __DebugDisplay() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS2xxResponse, string>>(new PrintfFormat<FSharpFunc<LMS2xxResponse, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);

        public override string ToString() => ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS2xxResponse, string>>(new PrintfFormat<FSharpFunc<LMS2xxResponse, string>, Unit, string, string, LMS2xxResponse>("%+A")).Invoke(this);

        public int CompareTo(LMS2xxResponse obj) => LMS2xxResponse.DynamicCompare(this, obj, LanguagePrimitives.GenericComparer);

        /// <summary>
        /// A non-null obj of another type throws InvalidCastException; a null obj yields 1.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo((LMS2xxResponse)obj);

        public int CompareTo(object obj, IComparer comp) => LMS2xxResponse.DynamicCompare(this, (LMS2xxResponse)obj, comp);

        /// <summary>
        /// Orders null before any instance, then by tag difference, so cases sort in tag order:
        /// PowerOn (0) against AngularResolutionChanged (3) gives 0 - 3 = -3. Equal tags other than
        /// 2 return 0, and two MeasuredValues defer to their payloads.
        /// </summary>
        private static int DynamicCompare(LMS2xxResponse _this, LMS2xxResponse obj, IComparer comp)
        {
            if (_this == null)
                return obj != null ? -1 : 0;
            if (obj == null)
                return 1;
            int num = _this._tag - obj._tag;
            if (num != 0)
                return num;
            if (_this.Tag != 2)
                return 0;
            // Both casts hold because the tags are equal and this one is 2.
            return ((IStructuralComparable)((LMS2xxResponse.MeasuredValues)_this).item).CompareTo((object)((LMS2xxResponse.MeasuredValues)obj).item, comp);
        }

        /// <summary>
        /// Cases without data hash to their tag, so OperatingModeChanged gives 1. For tag 2 the
        /// payload hash is mixed with 2 as C + (itemHash + (2 &lt;&lt; 6) + (2 &gt;&gt; 2)), which
        /// is C + itemHash + 128.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            if (this.Tag != 2)
                return this._tag;
            int num = 2;
            return -1640531527 + (((IStructuralEquatable)((LMS2xxResponse.MeasuredValues)this).item).GetHashCode(comp) + (num << 6) + (num >> 2));
        }

        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        /// <summary>
        /// Tags must match; for tag 2 the payloads are then compared through comp, while for other
        /// tags the tag match alone decides.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
                return obj == null;
            return obj is LMS2xxResponse &&
            LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<int>(this._tag) == LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<int>(LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<LMS2xxResponse>(obj)._tag) && (this.Tag != 2 || ((IStructuralEquatable)((LMS2xxResponse.MeasuredValues)this).item).Equals((object)((LMS2xxResponse.MeasuredValues)LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<LMS2xxResponse>(obj)).item, comp));
        }

        /// <summary>
        /// Compares tags, then for tag 2 calls the payload's typed Equals, so the range lists are
        /// matched with F# ER equality.
        /// </summary>
        public bool Equals(LMS2xxResponse obj)
        {
            if (this == null)
                return obj == null;
            if (obj == null)
                return false;
            return this._tag == obj._tag && (this.Tag != 2 || ((LMS2xxResponse.MeasuredValues)this).item.Equals(((LMS2xxResponse.MeasuredValues)obj).item));
        }

        /// <summary>
        /// Returns false for null or another type instead of throwing as CompareTo(object) does.
        /// </summary>
        public sealed override bool Equals(object obj) => obj is LMS2xxResponse && this.Equals((LMS2xxResponse)obj);
    }
}
