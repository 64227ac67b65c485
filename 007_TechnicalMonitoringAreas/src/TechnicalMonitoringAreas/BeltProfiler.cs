/*
 * Holds a belt-profile state as one of four cases: Valid carries a DataLine and a point sequence,
 * SecondScan carries two point sequences, FirstScan carries one, and Empty carries none. Each case
 * is a nested subclass built by its New… factory, except Empty, which is a single shared instance.
 * An integer tag fixed at construction records the case. The Is… properties, hashing and both
 * Equals overloads all branch on that tag and then cast to the matching subclass to reach its
 * fields, so a tag and its subclass must always agree. The nested debug-view classes expose the
 * case fields to the debugger.
 */
namespace TechnicalMonitoringAreas
{
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Base of the case hierarchy; instances can be compared directly through IEquatable or through
    /// a caller-supplied IEqualityComparer via IStructuralEquatable, and the debugger renders them
    /// through __DebugDisplay.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
    [Serializable, StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto), DebuggerDisplay("{__DebugDisplay(),nq}")]
    internal class ProfileData : IEquatable<ProfileData>, IStructuralEquatable
    {
        /// <summary>
        /// Case number: 0 Valid, 1 SecondScan, 2 FirstScan, 3 Empty; set once by the constructor
        /// and checked first in both Equals overloads, before any field is read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int _tag;
        /// <summary>
        /// Empty has no fields, so one instance with tag 3 is created once and handed out by Empty;
        /// two Empty values are therefore also the same reference.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly ProfileData _unique_Empty = new ProfileData(3);

        /// <summary>
        /// Called by the case subclasses with their fixed case number and by the Empty singleton
        /// with 3; a tag that didn't match the subclass would make the casts in Equals and
        /// GetHashCode throw InvalidCastException.
        /// </summary>
        [DebuggerNonUserCode]
        internal ProfileData(int _tag)
        {
            this._tag = _tag;
        }

        /// <summary>
        /// Factory for case 0; both arguments are stored as given, with no copy and no null check,
        /// so the point sequence is whatever the caller passed, lazy or not.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        internal static ProfileData NewValid(DataLine item1, IEnumerable<PointsLib.I2DCoordinate> item2)
        {
            return new Valid(item1, item2);
        }

        /// <summary>
        /// Factory for case 1; Equals and GetHashCode treat item1 and item2 as ordered, so swapping
        /// the two sequences produces a different, unequal value.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        internal static ProfileData NewSecondScan(IEnumerable<PointsLib.I2DCoordinate> item1, IEnumerable<PointsLib.I2DCoordinate> item2)
        {
            return new SecondScan(item1, item2);
        }

        /// <summary>
        /// Factory for case 2, storing its one point sequence as given.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        internal static ProfileData NewFirstScan(IEnumerable<PointsLib.I2DCoordinate> item)
        {
            return new FirstScan(item);
        }

        /// <summary>
        /// Returns the shared singleton rather than allocating a new value on each read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
        internal static ProfileData Empty
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
            get
            {
                return _unique_Empty;
            }
        }

        /// <summary>
        /// Each Is… property compares Tag with the case number listed on _tag, so it answers
        /// without a type test.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
        internal bool IsEmpty
        {
            [DebuggerNonUserCode]
            get
            {
                return (this.Tag == 3);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
        internal bool IsFirstScan
        {
            [DebuggerNonUserCode]
            get
            {
                return (this.Tag == 2);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
        internal bool IsSecondScan
        {
            [DebuggerNonUserCode]
            get
            {
                return (this.Tag == 1);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
        internal bool IsValid
        {
            [DebuggerNonUserCode]
            get
            {
                return (this.Tag == 0);
            }
        }

        /// <summary>
        /// Read by every Is… property and by the switches in GetHashCode and Equals.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
        internal int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                return this._tag;
            }
        }

        /// <summary>
        /// Debugger text built with F# structured %A formatting; it differs from ToString only in
        /// the 0.8 width and precision flags of its format.
        /// </summary>
        [SpecialName, DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ProfileData, string>>(new PrintfFormat<FSharpFunc<ProfileData, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        /// <summary>
        /// Formats through F# %A structured printing, which shows the case name followed by its
        /// fields.
        /// </summary>
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ProfileData, string>>(new PrintfFormat<FSharpFunc<ProfileData, string>, Unit, string, string, ProfileData>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Seeds an accumulator with the tag, then folds in field hashes, last field first, each
        /// step computing num = K + (fieldHash + ((num &lt;&lt; 6) + (num &gt;&gt; 2))) with the
        /// fixed constant K shown below. C# arithmetic is unchecked by default, so large sums wrap
        /// instead of throwing.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
                int num = 0;
                switch (this.Tag)
                {
                    case 0:
                        {
                            Valid valid = (Valid)this;
                            // With num = 0 the shift term (0 << 6) + (0 >> 2) is 0, so the first
                            // step is K plus the hash of item2; item1's hash is folded in second,
                            // using DataLine's own comparer-based GetHashCode.
                            num = 0;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(comp, valid.item2) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (valid.item1.GetHashCode(comp) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 1:
                        {
                            SecondScan scan = (SecondScan)this;
                            // Seeding with the tag keeps cases apart: num = 1 gives a shift term
                            // of (1 << 6) + (1 >> 2) = 64 + 0 = 64 before item2 is mixed in, then
                            // item1 follows.
                            num = 1;
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(comp, scan.item2) + ((num << 6) + (num >> 2)));
                            num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(comp, scan.item1) + ((num << 6) + (num >> 2)));
                            return num;
                        }
                    case 2:
                        {
                            FirstScan scan2 = (FirstScan)this;
                            // num = 2 gives a shift term of (2 << 6) + (2 >> 2) = 128 + 0 = 128,
                            // and the single field is mixed in one step.
                            num = 2;
                            return (-1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(comp, scan2.item) + ((num << 6) + (num >> 2))));
                        }
                }
                // Reached for Empty, which has no fields, so its hash is simply its tag, 3.
                return this._tag;
            }
            return 0;
        }

        /// <summary>
        /// Delegates to the comparer overload with F#'s generic equality comparer, so the
        /// parameterless hash agrees with the parameterless Equals.
        /// </summary>
        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Comparer-based equality; how the point sequences compare, element by element or by
        /// reference, is decided by comp and their runtime type.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this != null)
            {
                ProfileData data = obj as ProfileData;
                // A null obj or one of another type is unequal; returning here also keeps the
                // later cast of obj from failing.
                if (data == null)
                {
                    return false;
                }
                // Different tags mean different cases, and this check is what guarantees the two
                // casts in each branch below match the actual subclass.
                if (this._tag != data._tag)
                {
                    return false;
                }
                switch (this.Tag)
                {
                    case 0:
                        {
                            Valid valid = (Valid)this;
                            Valid valid2 = (Valid)data;
                            // Short-circuits: item2 is compared only when the DataLine values are
                            // equal under comp.
                            if (valid.item1.Equals(valid2.item1, comp))
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(comp, valid.item2, valid2.item2);
                            }
                            return false;
                        }
                    case 1:
                        {
                            SecondScan scan = (SecondScan)this;
                            SecondScan scan2 = (SecondScan)data;
                            // Fields are compared in order; a mismatch on item1 returns false
                            // without comparing item2.
                            if (!LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(comp, scan.item1, scan2.item1))
                            {
                                return false;
                            }
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(comp, scan.item2, scan2.item2);
                        }
                    case 2:
                        {
                            FirstScan scan3 = (FirstScan)this;
                            FirstScan scan4 = (FirstScan)data;
                            return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(comp, scan3.item, scan4.item);
                        }
                }
                // Reached for Empty: the tags already match and there are no fields, so two Empty
                // values are equal.
                return true;
            }
            return (obj == null);
        }

        /// <summary>
        /// Typed equality used by Equals(object); same structure as the comparer overload, but
        /// DataLine uses its parameterless Equals and the sequences use F# ER
        /// (equivalence-relation) generic equality.
        /// </summary>
        public bool Equals(ProfileData obj)
        {
            if (this != null)
            {
                if (obj == null)
                {
                    return false;
                }
                // Rejecting a different tag first lets the casts below assume both operands are
                // the same case.
                if (this._tag != obj._tag)
                {
                    return false;
                }
                switch (this.Tag)
                {
                    case 0:
                        {
                            Valid valid = (Valid)this;
                            Valid valid2 = (Valid)obj;
                            if (valid.item1.Equals(valid2.item1))
                            {
                                return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(valid.item2, valid2.item2);
                            }
                            return false;
                        }
                    case 1:
                        {
                            SecondScan scan = (SecondScan)this;
                            SecondScan scan2 = (SecondScan)obj;
                            // Sequence order matters; when item1 differs, item2 is never compared.
                            if (!LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(scan.item1, scan2.item1))
                            {
                                return false;
                            }
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(scan.item2, scan2.item2);
                        }
                    case 2:
                        {
                            FirstScan scan3 = (FirstScan)this;
                            FirstScan scan4 = (FirstScan)obj;
                            return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<IEnumerable<PointsLib.I2DCoordinate>>(scan3.item, scan4.item);
                        }
                }
                return true;
            }
            return (obj == null);
        }

        /// <summary>
        /// Null or a value of another type gives false before the typed overload runs, so that
        /// overload only sees ProfileData arguments here.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            ProfileData data = obj as ProfileData;
            return ((data != null) && this.Equals(data));
        }

        /// <summary>
        /// Case 0 subclass; its two read-only fields are set once in the constructor, and the
        /// debugger shows it through ValidDebugView.
        /// </summary>
        [SpecialName, Serializable, DebuggerTypeProxy(typeof(ValidDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class Valid : ProfileData
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly DataLine item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly IEnumerable<PointsLib.I2DCoordinate> item2;

            [DebuggerNonUserCode]
            internal Valid(DataLine item1, IEnumerable<PointsLib.I2DCoordinate> item2) : base(0)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
            internal DataLine Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1), DebuggerNonUserCode]
            internal IEnumerable<PointsLib.I2DCoordinate> Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }
        }

        /// <summary>
        /// Case 1 subclass; holds two point sequences in a fixed order that hashing and equality
        /// both depend on.
        /// </summary>
        [SpecialName, Serializable, DebuggerTypeProxy(typeof(SecondScanDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class SecondScan : ProfileData
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly IEnumerable<PointsLib.I2DCoordinate> item1;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly IEnumerable<PointsLib.I2DCoordinate> item2;

            [DebuggerNonUserCode]
            internal SecondScan(IEnumerable<PointsLib.I2DCoordinate> item1, IEnumerable<PointsLib.I2DCoordinate> item2) : base(1)
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
            internal IEnumerable<PointsLib.I2DCoordinate> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
            internal IEnumerable<PointsLib.I2DCoordinate> Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }
        }

        /// <summary>
        /// Case 2 subclass; holds a single point sequence.
        /// </summary>
        [SpecialName, Serializable, DebuggerTypeProxy(typeof(FirstScanDebugView)), DebuggerDisplay("{__DebugDisplay(),nq}")]
        internal class FirstScan : ProfileData
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly IEnumerable<PointsLib.I2DCoordinate> item;

            [DebuggerNonUserCode]
            internal FirstScan(IEnumerable<PointsLib.I2DCoordinate> item) : base(2)
            {
                this.item = item;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
            internal IEnumerable<PointsLib.I2DCoordinate> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for Valid: shows Item1 and Item2 while the raw fields stay hidden by
        /// DebuggerBrowsable Never.
        /// </summary>
        [SpecialName]
        internal class ValidDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ProfileData.Valid _obj;

            [DebuggerNonUserCode]
            public ValidDebugView(ProfileData.Valid obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 0), DebuggerNonUserCode]
            public DataLine Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 0, 1), DebuggerNonUserCode]
            public IEnumerable<PointsLib.I2DCoordinate> Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item2;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for SecondScan, showing its two sequences in order.
        /// </summary>
        [SpecialName]
        internal class SecondScanDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ProfileData.SecondScan _obj;

            [DebuggerNonUserCode]
            public SecondScanDebugView(ProfileData.SecondScan obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
            public IEnumerable<PointsLib.I2DCoordinate> Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
            public IEnumerable<PointsLib.I2DCoordinate> Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item2;
                }
            }
        }

        /// <summary>
        /// Debugger proxy for FirstScan, showing its one sequence.
        /// </summary>
        [SpecialName]
        internal class FirstScanDebugView
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal ProfileData.FirstScan _obj;

            [DebuggerNonUserCode]
            public FirstScanDebugView(ProfileData.FirstScan obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
            public IEnumerable<PointsLib.I2DCoordinate> Item
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item;
                }
            }
        }
    }
}
