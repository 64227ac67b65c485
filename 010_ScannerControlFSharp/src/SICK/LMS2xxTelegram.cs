/*
 * Holds one telegram as an immutable record of address, length, command byte, data bytes and a
 * Checksum case. It supports field-by-field structural equality, hashing and ordering. The
 * constructor stores the arguments as given, with no validation, so Length is not tied to
 * Data.Length and the data array is the caller's own, not a copy. Comparison walks the fields in
 * declaration order and stops at the first difference, while the hash mixes them in reverse order.
 * Every equality, hash and comparison member calls into checksum, so a telegram is expected to
 * carry a non-null Checksum.
 */
namespace ScannerControl.SICK
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using Microsoft.FSharp.Core;

    [Serializable, CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class LMS2xxTelegram : IEquatable<LMS2xxTelegram>, IStructuralEquatable, IComparable<LMS2xxTelegram>, IComparable, IStructuralComparable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte address;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal ushort length;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte command;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal byte[] data;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Checksum checksum;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public byte Address
        {
            get
            {
                return this.address;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public ushort Length
        {
            get
            {
                return this.length;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2)]
        public byte Command
        {
            get
            {
                return this.command;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 3)]
        public byte[] Data
        {
            get
            {
                return this.data;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 4)]
        public Checksum Checksum
        {
            get
            {
                return this.checksum;
            }
        }

        public LMS2xxTelegram(byte address, ushort length, byte command, byte[] data, Checksum checksum)
        {
            this.address = address;
            this.length = length;
            this.command = command;
            this.data = data;
            this.checksum = checksum;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString
            ((PrintfFormat<FSharpFunc<LMS2xxTelegram, string>, Unit, string, string>)new PrintfFormat<FSharpFunc<LMS2xxTelegram, string>, Unit, string, string, LMS2xxTelegram>("%+A"))
            .Invoke(this);
        }


        /// <summary>
        /// Lexicographic by field: address, then length, then command, then data contents, then the
        /// Checksum order (Checked before Unchecked). Example: telegrams with addresses 0x80 and
        /// 0x81 compare negative without looking at any later field. With equal headers, the data
        /// arrays decide before the checksum is reached.
        /// </summary>
        public int CompareTo(LMS2xxTelegram obj)
        {
            if (this == null)
            {
                return ((obj == null) ? 0 : -1);
            }
            if (obj == null)
            {
                return 1;
            }
            int num = LanguagePrimitives.GenericComparer.Compare(this.address, obj.address);
            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            int num2 = LanguagePrimitives.GenericComparer.Compare(this.length, obj.length);
            if (num2 < 0)
            {
                return num2;
            }
            if (num2 > 0)
            {
                return num2;
            }
            int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<byte>(LanguagePrimitives.GenericComparer, this.command, obj.command);
            if (num3 < 0)
            {
                return num3;
            }
            if (num3 > 0)
            {
                return num3;
            }
            // Compares the arrays by contents through F# generic comparison rather than by
            // reference.
            int num4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<byte[]>(LanguagePrimitives.GenericComparer, this.data, obj.data);
            if (num4 < 0)
            {
                return num4;
            }
            if (num4 > 0)
            {
                return num4;
            }
            return this.checksum.CompareTo(obj.checksum, LanguagePrimitives.GenericComparer);
        }

        public int CompareTo(object obj)
        {
            return this.CompareTo((LMS2xxTelegram)obj);
        }

        /// <summary>
        /// Uses comp only for data and checksum. The three header fields always use the F# generic
        /// comparer.
        /// </summary>
        public int CompareTo(object obj, IComparer comp)
        {
            LMS2xxTelegram objB = (LMS2xxTelegram)obj;
            if (this == null)
            {
                return ((objB == null) ? 0 : -1);
            }
            if (objB == null)
            {
                return 1;
            }
            int num = LanguagePrimitives.GenericComparer.Compare(this.address, objB.address);
            if (num < 0)
            {
                return num;
            }
            if (num > 0)
            {
                return num;
            }
            int num2 = LanguagePrimitives.GenericComparer.Compare(this.length, objB.length);
            if (num2 < 0)
            {
                return num2;
            }
            if (num2 > 0)
            {
                return num2;
            }
            int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<byte>(LanguagePrimitives.GenericComparer, this.command, objB.command);
            if (num3 < 0)
            {
                return num3;
            }
            if (num3 > 0)
            {
                return num3;
            }
            int num4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<byte[]>(comp, this.data, objB.data);
            if (num4 < 0)
            {
                return num4;
            }
            if (num4 > 0)
            {
                return num4;
            }
            return this.checksum.CompareTo(objB.checksum, comp);
        }

        /// <summary>
        /// Folds each field into num as num = -1640531527 + fieldHash + (num &lt;&lt; 6) + (num
        /// &gt;&gt; 2), starting from the checksum and ending with address. Because num is 0 at the
        /// first step, the checksum hash enters unshifted. Each later field is added to the shifted
        /// running value, so swapping two field values usually changes the result.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this == null)
            {
                return 0;
            }
            int num = 0;
            num = -1640531527 + this.checksum.GetHashCode(comp) + (num << 6) + (num >> 2);
            // Hashes the array by contents through comp, so two telegrams with equal bytes held in
            // different arrays hash alike.
            num = -1640531527 + LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<byte[]>(comp, this.data) + (num << 6) + (num >> 2);
            num = -1640531527 + this.command + (num << 6) + (num >> 2);
            num = -1640531527 + this.length + (num << 6) + (num >> 2);
            return (-1640531527 + this.address + (num << 6) + (num >> 2));
        }

        public sealed override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false for a null or non-telegram obj. It compares the header fields directly and
        /// passes comp on for data and checksum.
        /// </summary>
        public bool Equals(object obj, IEqualityComparer comp)
        {
            if (this == null)
            {
                return (obj == null);
            }
            LMS2xxTelegram telegram = obj as LMS2xxTelegram;
            return ((((telegram != null) && (this.address == telegram.address)) && (this.length == telegram.length)) && ((this.command == telegram.command) && (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<byte[]>(comp, this.data, telegram.data) && this.checksum.Equals(telegram.checksum, comp))));
        }

        public bool Equals(LMS2xxTelegram obj)
        {
            // Array equality here is by contents, matching GetHashCode, so Equals and the hash
            // stay consistent.
            return ((this == null) ? (obj == null) : ((obj != null) && ((this.address == obj.address) && ((this.length == obj.length) && ((this.command == obj.command) && (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<byte[]>(this.data, obj.data) && this.checksum.Equals(obj.checksum)))))));
        }

        public sealed override bool Equals(object obj)
        {
            LMS2xxTelegram telegram = obj as LMS2xxTelegram;
            return ((telegram != null) && this.Equals(telegram));
        }
    }
}
