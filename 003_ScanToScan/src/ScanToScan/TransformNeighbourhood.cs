/*
 * Models a set of transforms as a tree with three kinds of node. All is one shared instance. A
 * Simple leaf holds a correspondence, an angle and a distance. A Compound node pairs two
 * neighbourhoods. Intersect grows the tree: All acts as the identity, and any other pair becomes a
 * new Compound without merging or removing duplicates. Simples flattens the tree into its leaves
 * from left to right. IsCompatible tests a correspondence by its transform through Contains.
 * Hashing, Tag and the debugger proxies all follow the same three-way split.
 */
using MathsLib;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ScanToScan
{
    [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.SumType)]
    public abstract partial class TransformNeighbourhood : IEquatable<TransformNeighbourhood>, IStructuralEquatable
    {
        
        /// <summary>
        /// The constructor is internal, so outside the assembly new nodes come only from All,
        /// NewSimple and NewCompound.
        /// </summary>
        [DebuggerNonUserCode]
        internal TransformNeighbourhood()
        {
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static TransformNeighbourhood All
        {
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            get
            {
                return _unique_All;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
        public bool IsAll
        {
            [DebuggerNonUserCode]
            get
            {
                return this is AllNeighbourhood;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
        public static TransformNeighbourhood NewSimple(OreienetdCorrespondence item1, Angle item2, double item3)
        {
            return new Simple(item1, item2, item3);
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public bool IsSimple
        {
            [DebuggerNonUserCode]
            get
            {
                return this is Simple;
            }
        }

        [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
        public static TransformNeighbourhood NewCompound(TransformNeighbourhood item1, TransformNeighbourhood item2)
        {
            return new Compound(item1, item2);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never), DebuggerNonUserCode]
        public bool IsCompound
        {
            [DebuggerNonUserCode]
            get
            {
                return this is Compound;
            }
        }

        [DebuggerNonUserCode, DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public int Tag
        {
            [DebuggerNonUserCode]
            get
            {
                // Compound is 2, Simple is 1, and everything else, which is All, is 0. The hash
                // seeds use the same numbers.
                return this is Compound ? 2 : this is Simple ? 1 : 0;
            }
        }

        [SpecialName, DebuggerNonUserCode]
        internal object __DebugDisplay()
        {
            // Debugger text uses F# "%+0.8A" printing, while ToString below uses plain "%+A".
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<TransformNeighbourhood, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString(new PrintfFormat<FSharpFunc<TransformNeighbourhood, string>, Unit, string, string, TransformNeighbourhood>("%+A")).Invoke(this);
        }

        /// <summary>
        /// Each case seeds its hash with its tag and then folds in its fields using the same mixing
        /// step as SemiOrientedPoint. Simple folds item3, item2 and then item1. Compound folds
        /// item2 and then item1, hashing each subtree recursively, so the recursion depth equals
        /// the tree depth. All matches neither test and hashes to 0.
        /// </summary>
        public int GetHashCode(IEqualityComparer comp)
        {
            if (this != null)
            {
int a = 0;
                var matchValue_1 = this as Simple;
                if (matchValue_1 != null)
                {
                    a = 1;
                    a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, matchValue_1.item3) + ((a << 6) + (a >> 2)));
                    a = -1640531527 + (matchValue_1.item2.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                    a = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<OreienetdCorrespondence>(comp, matchValue_1.item1) + ((a << 6) + (a >> 2)));
                    return a;
                }
                var matchValue_2 = this as Compound;
                if (matchValue_2 != null)
                {
                    a = 2;
                    a = -1640531527 + (matchValue_2.item2.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                    a = -1640531527 + (matchValue_2.item1.GetHashCode(comp) + ((a << 6) + (a >> 2)));
                    return a;
                }
                return this as Compound != null ? 2 : this as Simple != null ? 1 : 0;
            }
            else
            {
                return 0;
            }
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Examples: All∩S gives S, S∩All gives S, and All∩All gives All. S1∩S2 gives Compound(S1,
        /// S2), and S∩S gives Compound(S, S). Chaining calls on the result nests to the left:
        /// ((S1∩S2)∩S3) is Compound(Compound(S1, S2), S3), so depth grows by one per call.
        /// </summary>
        public TransformNeighbourhood Intersect(TransformNeighbourhood other)
        {
            var matchValue = new Tuple<TransformNeighbourhood, TransformNeighbourhood>(this, other);
            if (matchValue.Item1 is AllNeighbourhood)
            {
                return other;
            }
            else
            {
                if (matchValue.Item2 is AllNeighbourhood)
                {
                    return this;
                }
                else
                {
                    return NewCompound(this, other);
                }
            }
        }

        public bool IsCompatible(OreienetdCorrespondence cor)
        {
            // Builds the correspondence's transform and asks this neighbourhood whether it
            // contains it.
            return Contains(cor.Transform);
        }

        /// <summary>
        /// A Simple leaf yields the adapter sequence built over itself. A Compound lazily appends
        /// the left subtree's leaves before the right's. All yields nothing, so a tree such as
        /// Compound(S1, S2) lists S1 and then S2.
        /// </summary>
        public IEnumerable<TransformNeighbourhood> Simples()
        {
            var self = this;
            if (self as Simple != null)
            {
                return new NeighbourhoodAdapters.TransformNeighbourhoodAdapters.NeighbourhoodSequence(this, 0, null);
            }
            else if (self as Compound != null)
            {
                var tupledArg = new Tuple<TransformNeighbourhood, TransformNeighbourhood>(((Compound)self).item1, ((Compound)self).item2);
                var b = tupledArg.Item2;
                var a = tupledArg.Item1;
                return SeqModule.Append(a.Simples(), b.Simples());
            }
            return SeqModule.Empty<TransformNeighbourhood>();
        }

        /// <summary>
        /// The argument-count attribute lets F# see this as a curried two-argument function. A null
        /// first argument throws before Intersect runs.
        /// </summary>
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static TransformNeighbourhood Intersection(TransformNeighbourhood first, TransformNeighbourhood second)
        {
            return first.Intersect(second);
        }

        public sealed override bool Equals(object obj)
        {
            // A null argument or one of another type is unequal. Otherwise the call goes to the
            // typed overload.
            var objTransformNeighbourhood = obj as TransformNeighbourhood;
            if (objTransformNeighbourhood != null)
            {
                return Equals(objTransformNeighbourhood);
            }
            else
            {
                return false;
            }
        }

        [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(AllNeighbourhoodDebugProxy))]
        [SpecialName]
        internal class AllNeighbourhood : TransformNeighbourhood
        {
            [DebuggerNonUserCode]
            internal AllNeighbourhood() : base()
            {
            }
        }

        [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(SimpleNeighbourhoodDebugProxy))]
        [SpecialName]
        public class Simple : TransformNeighbourhood
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly OreienetdCorrespondence item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly Angle item2;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly double item3;

            [DebuggerNonUserCode]
            internal Simple(OreienetdCorrespondence item1, Angle item2, double item3)
                : base()
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
            public OreienetdCorrespondence Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
            public Angle Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 2), DebuggerNonUserCode]
            public double Item3
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item3;
                }
            }
        }

        [Serializable, DebuggerDisplay("{__DebugDisplay(),nq}")]
        [DebuggerTypeProxy(typeof(CompoundNeighbourhoodDebugProxy))]
        [SpecialName]
        public class Compound : TransformNeighbourhood
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly TransformNeighbourhood item1;

            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly TransformNeighbourhood item2;

            [DebuggerNonUserCode]
            internal Compound(TransformNeighbourhood item1, TransformNeighbourhood item2)
                : base()
            {
                this.item1 = item1;
                this.item2 = item2;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
            public TransformNeighbourhood Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 1), DebuggerNonUserCode]
            public TransformNeighbourhood Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this.item2;
                }
            }
        }

        [SpecialName]
        internal class AllNeighbourhoodDebugProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal AllNeighbourhood _obj;

            [DebuggerNonUserCode]
            public AllNeighbourhoodDebugProxy(AllNeighbourhood obj)
            {
                this._obj = obj;
            }
        }

        [SpecialName]
        internal class SimpleNeighbourhoodDebugProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Simple _obj;

            [DebuggerNonUserCode]
            public SimpleNeighbourhoodDebugProxy(Simple obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 0), DebuggerNonUserCode]
            public OreienetdCorrespondence Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 1), DebuggerNonUserCode]
            public Angle Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item2;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 1, 2), DebuggerNonUserCode]
            public double Item3
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item3;
                }
            }
        }

        [SpecialName]
        internal class CompoundNeighbourhoodDebugProxy
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal Compound _obj;

            [DebuggerNonUserCode]
            public CompoundNeighbourhoodDebugProxy(Compound obj)
            {
                this._obj = obj;
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 0), DebuggerNonUserCode]
            public TransformNeighbourhood Item1
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item1;
                }
            }

            [CompilationMapping(SourceConstructFlags.Field, 2, 1), DebuggerNonUserCode]
            public TransformNeighbourhood Item2
            {
                [DebuggerNonUserCode]
                get
                {
                    return this._obj.item2;
                }
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly TransformNeighbourhood _unique_All = new AllNeighbourhood();
    }
}
