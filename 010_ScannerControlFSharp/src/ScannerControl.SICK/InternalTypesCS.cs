/*
 * Holds one batch of measurements as an immutable record: a point count, a scan type and a list of
 * doubles, set once by the constructor and read through properties. Equality, hashing and ordering
 * are structural over the three fields, taken in the order count, scan type, ranges, so instances
 * with equal contents compare equal and hash alike.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ScannerControl.SICK
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class LMS2xxMeasuredValues : IEquatable<LMS2xxMeasuredValues>, IStructuralEquatable, IComparable<LMS2xxMeasuredValues>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly int pointCount;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public int Count => this.pointCount;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly LMS2xxScanType scanMode;

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public LMS2xxScanType ScanType => this.scanMode;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly FSharpList<double> angleRanges;

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public FSharpList<double> Ranges => this.angleRanges;

        /// <summary>
        /// The fields are readonly, so an instance never changes after construction; different data
        /// means building a new record.
        /// </summary>
        public LMS2xxMeasuredValues(int count, LMS2xxScanType scanType, FSharpList<double> ranges)
        {
            this.pointCount = count;
            this.scanMode = scanType;
            this.angleRanges = ranges;
        }

        public override string ToString()
        {
            // F# "%+A" prints the record structurally, with field names and the list contents.
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<LMS2xxMeasuredValues, string>>(new PrintfFormat<FSharpFunc<LMS2xxMeasuredValues, string>, Unit, string, string, LMS2xxMeasuredValues>("%+A")).Invoke(this);
        }

        public int CompareTo(LMS2xxMeasuredValues obj) => LMS2xxMeasuredValues.DynamicCompare(this, obj, LanguagePrimitives.GenericComparer);

        /// <summary>
        /// A non-null obj of another type throws InvalidCastException; a null obj passes the cast
        /// and yields 1, so null sorts first.
        /// </summary>
        public int CompareTo(object obj) => this.CompareTo((LMS2xxMeasuredValues)obj);

        public int CompareTo(object obj, IComparer comp) => LMS2xxMeasuredValues.DynamicCompare(this, (LMS2xxMeasuredValues)obj, comp);

        /// <summary>
        /// Orders null before any instance, then by pointCount, then scan type, then Ranges; a
        /// later field only counts when every earlier one ties, so counts 180 and 361 give a
        /// negative result without looking further.
        /// </summary>
        private static int DynamicCompare(LMS2xxMeasuredValues _this, LMS2xxMeasuredValues obj, IComparer comp)
        {
            if (_this == null)
            {
                return obj != null ? -1 : 0;
            }
            else if (obj != null)
            {
                // pointCount uses the default generic comparer rather than comp, so a caller's
                // comparer only affects scan type and ranges.
                int num1 = LanguagePrimitives.GenericComparer.Compare(_this.pointCount, obj.pointCount);
                if (num1 < 0)
                    return num1;
                if (num1 > 0)
                    return num1;
                IStructuralComparable structuralComparable1 = (IStructuralComparable)_this.scanMode;
                LMS2xxScanType lmS2xxScanType = obj.scanMode;
                int num2 = structuralComparable1.CompareTo((object)lmS2xxScanType, comp);
                if (num2 < 0)
                    return num2;
                if (num2 > 0)
                    return num2;
                FSharpList<double> ranges = _this.angleRanges;
                FSharpList<double> other = obj.angleRanges;
                // F# lists compare element by element, and a list that is a prefix of a longer one
                // sorts first.
                return ranges.CompareTo((object)other, comp);
            }
            else
            return 1;
        }

        /// <summary>
        /// Mixes field hashes from last to first as C + (fieldHash + (prev &lt;&lt; 6) + (prev
        /// &gt;&gt; 2)), starting with prev = 0, so the first step is just C + hash(ranges) and
        /// pointCount enters last.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
                return 0;
            int num = 0;
            int n = -1640531527 + (((IStructuralEquatable)this.angleRanges).GetHashCode(comp) + (num << 6) + (num >> 2));
            int num2 = -1640531527 + (((IStructuralEquatable)this.scanMode).GetHashCode(comp) + (n << 6) + (n >> 2));
            return -1640531527 + (this.pointCount + (num2 << 6) + (num2 >> 2));
        }

        public sealed override int GetHashCode() => this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
                return obj == null;
            // Count is compared with ==, while scan type and ranges go through comp, which decides
            // how the doubles are matched.
            return obj is LMS2xxMeasuredValues &&
            LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<LMS2xxMeasuredValues>(obj) != null &&
            this.pointCount == LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<LMS2xxMeasuredValues>(obj).pointCount &&
            ((IStructuralEquatable)this.scanMode).Equals((object)LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<LMS2xxMeasuredValues>(obj).scanMode, comp) &&
            ((IStructuralEquatable)this.angleRanges).Equals((object)LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<LMS2xxMeasuredValues>(obj).angleRanges, comp);
        }

        /// <summary>
        /// The range lists use F# ER equality, under which NaN equals NaN.
        /// </summary>
        public bool Equals(LMS2xxMeasuredValues obj)
        {
            if (this == null)
                return obj == null;
            return obj != null &&
            this.pointCount == obj.pointCount &&
            this.scanMode.Equals(obj.scanMode) &&
            LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpList<double>>(this.angleRanges, obj.angleRanges);
        }

        public sealed override bool Equals(object obj) => obj is LMS2xxMeasuredValues && this.Equals((LMS2xxMeasuredValues)obj);
    }
}
