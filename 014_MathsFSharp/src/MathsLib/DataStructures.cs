using System;
using System.Collections;
using System.Collections.Generic;
using MathsHelpers;
using Microsoft.FSharp.Core;

namespace MathsLib
{
    /// <summary>A node of a union-find forest: its item, its parent (None at a root) and its rank.</summary>
    [Serializable]
    internal sealed class MutableParentPointingTree<T>
    {
        internal T head;
        internal FSharpOption<MutableParentPointingTree<T>> parent;
        internal int rank;

        internal MutableParentPointingTree(T head)
        {
            this.head = head;
            this.parent = FSharpOption<MutableParentPointingTree<T>>.None;
            this.rank = 0;
        }
    }

    public partial class UnionFind<T>
    {
        public UnionFind(IEnumerable<T> items)
        {
            dictionary = new Dictionary<T, MutableParentPointingTree<T>>();
            OptimizedClosures.FSharpFunc<T, MutableParentPointingTree<T>, Unit> addTree = new UnionFindHelpers.UnionCallback<T> { @this = this };
            foreach (T item in items)
            {
                addTree.Invoke(item, UnionFindHelpers.TreeFactory<T>.Instance.Invoke(item));
            }
        }

        /// Joins the components of first and second (union by rank); both must have been added.
        public void Union(T first, T second)
        {
            UnionFindHelpers.Link(Find(first), Find(second), null);
        }
    }

    public partial class Distribution<T>
    {
        public Distribution(Dictionary<T, double> probabilities)
        {
            this.probabilities = probabilities;
        }
    }

    public partial class Conditional<TA, TB>
    {
        public Conditional(Dictionary<TA, Distribution<TB>> distributions)
        {
            this.distributions = distributions;
        }
    }
}

namespace MathsLib.DataStructures
{
    public abstract partial class BinaryTree<T>
    {
        public bool Equals(BinaryTree<T> obj)
        {
            return Equals(obj, LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            BinaryTree<T> other = obj as BinaryTree<T>;
            if (other == null || Tag != other.Tag)
            {
                return false;
            }
            Node node = this as Node;
            if (node == null)
            {
                return true;
            }
            Node node2 = (Node)other;
            return node.item1.Equals(node2.item1, comp)
                && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, node.item2, node2.item2)
                && node.item3.Equals(node2.item3, comp);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return BinaryTreeComparer.CompareTrees<T>(this, (BinaryTree<T>)obj, null);
        }
    }

    public static partial class BinaryTrees
    {
        public static a foldBase<a, b>(FSharpFunc<a, FSharpFunc<b, FSharpFunc<a, a>>> combine, FSharpFunc<BinaryTree<b>, FSharpOption<a>> baseCaseFunction, int parallelToDepth, BinaryTree<b> tree)
        {
            return FoldWithBaseCase<b, a>(combine, baseCaseFunction, parallelToDepth, 0, tree);
        }

        public static BinaryTree<b> accumulateUpwards3<b, a>(b zero, FSharpFunc<a, b> f, FSharpFunc<b, FSharpFunc<b, FSharpFunc<b, b>>> add3, int parallelToDepth, BinaryTree<a> tree)
        {
            return AccumulateSubtrees<a, b>(zero, f, add3, parallelToDepth, 0, tree);
        }

        public static BinaryTree<b> map<a, b>(FSharpFunc<a, b> f, int parallelToDepth, BinaryTree<a> tree)
        {
            return MapTreeParallel<a, b>(f, parallelToDepth, 0, tree);
        }

        public static DirectionChoice other(DirectionChoice direction)
        {
            return direction.IsLeft ? DirectionChoice.Right : DirectionChoice.Left;
        }

        internal sealed partial class AccumulateAddWrapper<b>
        {
            public override b Invoke(b x, b y, b z)
            {
                return add.Invoke(x).Invoke(add.Invoke(y).Invoke(z));
            }
        }

        internal sealed partial class AddOperatorWrapper<b>
        {
            public override b Invoke(b x, b y, b z)
            {
                return add.Invoke(x).Invoke(add.Invoke(y).Invoke(z));
            }
        }

        internal sealed partial class AnnotateClosure<a, b>
        {
            public override BinaryTree<Tuple<a, b>> Invoke(int parallelToDepth, BinaryTree<a> tree)
            {
                return annotate3<a, b>(MapFunction, zero, add3, parallelToDepth, tree);
            }
        }
    }

    public static partial class SignPostTrees
    {
        public static DirectionChoice other(DirectionChoice direction)
        {
            return direction.IsLeft ? DirectionChoice.Right : DirectionChoice.Left;
        }

        public abstract partial class NonEmptySignPostTree<signpost, leaf>
        {
            public bool Equals(NonEmptySignPostTree<signpost, leaf> obj)
            {
                return Equals(obj, LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                NonEmptySignPostTree<signpost, leaf> other = obj as NonEmptySignPostTree<signpost, leaf>;
                if (other == null || Tag != other.Tag)
                {
                    return false;
                }
                NELeaf thisLeaf = this as NELeaf;
                if (thisLeaf != null)
                {
                    return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, thisLeaf.item, ((NELeaf)other).item);
                }
                NENode node = (NENode)this;
                NENode node2 = (NENode)other;
                return node.item1.Equals(node2.item1, comp)
                    && LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, node.item2, node2.item2)
                    && node.item3.Equals(node2.item3, comp);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                NonEmptySignPostTree<signpost, leaf> other = (NonEmptySignPostTree<signpost, leaf>)obj;
                return other == null ? 1 : CompareNonEmptyTrees<signpost, leaf>(this, other, null);
            }
        }
    }

    /// <summary>Binary trees holding values at their leaves only.</summary>
    [CompilationMapping(SourceConstructFlags.Module)]
    public static class BinaryLeafTrees
    {
        [Serializable]
        public abstract class BinaryLeafTree<T>
        {
            internal static readonly BinaryLeafTree<T> _unique_Empty = new _Empty();

            internal BinaryLeafTree()
            {
            }

            public static BinaryLeafTree<T> Empty
            {
                get { return _unique_Empty; }
            }

            public static BinaryLeafTree<T> NewLeaf(T item)
            {
                return new Leaf(item);
            }

            public static BinaryLeafTree<T> NewNode(BinaryLeafTree<T> item1, BinaryLeafTree<T> item2)
            {
                return new Node(item1, item2);
            }

            [Serializable]
            internal sealed class _Empty : BinaryLeafTree<T>
            {
            }

            [Serializable]
            public sealed class Leaf : BinaryLeafTree<T>
            {
                internal readonly T item;

                internal Leaf(T item)
                {
                    this.item = item;
                }
            }

            [Serializable]
            public sealed class Node : BinaryLeafTree<T>
            {
                internal readonly BinaryLeafTree<T> item1;
                internal readonly BinaryLeafTree<T> item2;

                internal Node(BinaryLeafTree<T> item1, BinaryLeafTree<T> item2)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                }
            }
        }

        /// The pattern Node (left, right) | Leaf value | Empty.
        internal static FSharpChoice<Tuple<BinaryLeafTree<T>, BinaryLeafTree<T>>, T, Unit> ng<T>(BinaryLeafTree<T> tree)
        {
            BinaryLeafTree<T>.Node node = tree as BinaryLeafTree<T>.Node;
            if (node != null)
            {
                return FSharpChoice<Tuple<BinaryLeafTree<T>, BinaryLeafTree<T>>, T, Unit>.NewChoice1Of3(new Tuple<BinaryLeafTree<T>, BinaryLeafTree<T>>(node.item1, node.item2));
            }
            BinaryLeafTree<T>.Leaf leaf = tree as BinaryLeafTree<T>.Leaf;
            if (leaf != null)
            {
                return FSharpChoice<Tuple<BinaryLeafTree<T>, BinaryLeafTree<T>>, T, Unit>.NewChoice2Of3(leaf.item);
            }
            return FSharpChoice<Tuple<BinaryLeafTree<T>, BinaryLeafTree<T>>, T, Unit>.NewChoice3Of3(null);
        }
    }
}
