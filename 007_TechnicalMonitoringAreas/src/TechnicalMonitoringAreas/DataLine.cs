/*
 * Pairs a current and a previous sequence of 2D coordinates in one immutable value that prints in
 * F# structured format and compares by value. Both equality paths and the hash hand the two
 * sequences to FSharp.Core generic equality and hashing. Whether two instances match therefore
 * depends on how the sequences themselves compare at runtime. If a field is added or removed,
 * Equals and GetHashCode must change together.
 */
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using PointsLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TechnicalMonitoringAreas
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType | SourceConstructFlags.NonPublicRepresentation)]
    internal sealed class DataLine : IEquatable<DataLine>, IStructuralEquatable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly IEnumerable<I2DCoordinate> CurrentLineSource;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly IEnumerable<I2DCoordinate> PreviousLineSource;

        [CompilationMapping(SourceConstructFlags.Field, 0)]
        internal IEnumerable<I2DCoordinate> CurrentLine
        {
            get
            {
                return CurrentLineSource;
            }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1)]
        internal IEnumerable<I2DCoordinate> PreviousLine
        {
            get
            {
                return PreviousLineSource;
            }
        }

        internal DataLine(IEnumerable<I2DCoordinate> currentLine, IEnumerable<I2DCoordinate> previousLine)
        {
            // Stores the references exactly as passed, without copying or checking them, so a null
            // sequence is accepted here.
            CurrentLineSource = currentLine;
            PreviousLineSource = previousLine;
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<DataLine, string>>(new PrintfFormat<FSharpFunc<DataLine, string>, Unit, string, string, DataLine>("%+A")).Invoke(this);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            int result;
            if (this != null)
            {
                int num = 0;
                // Folds previous first, then current. Because num starts at 0, after this step num
                // = -1640531527 + hash(previous). The next step shifts that value into the mix, so
                // swapping the two sequences generally changes the hash.
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, PreviousLineSource) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, CurrentLineSource) + ((num << 6) + (num >> 2)));
                result = num;
            }
            else
            {
                result = 0;
            }
            return result;
        }

        public sealed override int GetHashCode()
        {
            // Passes FSharp.Core's generic equality comparer so the parameterless hash follows the
            // same rules as the comparer-based path.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            bool result;
            if (this != null)
            {
                DataLine dataLine = obj as DataLine;
                if (dataLine != null)
                {
                    DataLine dataLine2 = dataLine;
                    // Both sequences must match under the supplied comparer. Current is checked
                    // first, and previous is compared only if current matched.
                    result = (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, CurrentLineSource, dataLine2.CurrentLineSource) && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, PreviousLineSource, dataLine2.PreviousLineSource));
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = (obj == null);
            }
            return result;
        }

        public bool Equals(DataLine obj)
        {
            bool result;
            if (this != null)
            {
                if (obj != null)
                {
                    DataLine obj2 = obj;
                    // Uses FSharp.Core ER equality without a comparer. Equals(object) takes this
                    // path for any DataLine argument.
                    result = (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(CurrentLineSource, obj2.CurrentLineSource) && LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(PreviousLineSource, obj2.PreviousLineSource));
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = (obj == null);
            }
            return result;
        }

        public sealed override bool Equals(object obj)
        {
            DataLine dataLine = obj as DataLine;
            // A non-DataLine argument goes to Equals(obj, null), where the failed type test
            // returns false before the null comparer is ever used.
            return (dataLine != null) ? Equals(dataLine) : Equals(obj, null);
        }
    }
}
