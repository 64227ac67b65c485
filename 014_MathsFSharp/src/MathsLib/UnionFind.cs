/*
 * A disjoint-set structure over items. Each item added maps to its own MutableParentPointingTree
 * node. Lookups follow parent links to a root and rewrite links on the way so later lookups are
 * shorter. Two items count as joined when their roots are equal. Components groups every known
 * item by its set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathsHelpers;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace MathsLib
{
    [Serializable]
    public partial class UnionFind<T>
    {
        internal Dictionary<T, MutableParentPointingTree<T>> dictionary;

        /// <summary>
        /// If FindRoot returns the node itself, the node is a root. Otherwise the parent's root is
        /// found recursively and stored as this node's parent, which compresses the path before the
        /// result is read again.
        /// </summary>
        internal MutableParentPointingTree<T> InternalFind(MutableParentPointingTree<T> tree)
        {
            MutableParentPointingTree<T> parent = UnionFindHelpers.FindRoot(tree);
            if (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(parent, tree))
            {
                return tree;
            }
            MutableParentPointingTree<T> root = InternalFind(parent);
            tree.parent = FSharpOption<MutableParentPointingTree<T>>.Some(root);
            return UnionFindHelpers.FindRoot(tree);
        }

        internal FSharpOption<MutableParentPointingTree<T>> Find(T item)
        {
            MutableParentPointingTree<T> tree;
            if (dictionary.TryGetValue(item, out tree))
            {
                return FSharpOption<MutableParentPointingTree<T>>.Some(InternalFind(tree));
            }
            // An item that was never added has no root.
            return FSharpOption<MutableParentPointingTree<T>>.None;
        }

        public void Add(T item)
        {
            // Adding an existing item does nothing, so the links it already has are kept.
            if (!dictionary.ContainsKey(item))
            {
                dictionary.Add(item, new MutableParentPointingTree<T>(item));
            }
        }

        public bool Joined(T first, T second)
        {
            FSharpOption<MutableParentPointingTree<T>> firstRoot = Find(first);
            FSharpOption<MutableParentPointingTree<T>> secondRoot = Find(second);
            // F# None is null at runtime, so an unknown item is never joined to anything, not even
            // to itself.
            return firstRoot != null
                && secondRoot != null
                && LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(firstRoot.Value, secondRoot.Value);
        }

        public IEnumerable<IEnumerable<T>> Components()
        {
            var components = new Dictionary<T, FSharpList<T>>();
            // The collector is given this instance and the dictionary, and is run once per known
            // item to fill the groups.
            SeqModule.Iterate<T>(new UnionFindHelpers.ComponentCollector<T>(this, components), dictionary.Keys);
            return SeqModule.Map<FSharpList<T>, IEnumerable<T>>(UnionFindHelpers.ListToEnumerable<T>.Instance, components.Values);
        }

        public static UnionFind<T> Empty
        {
            get
            {
                // Each access builds a new instance rather than sharing one, so adding items to
                // one never affects another.
                return new UnionFind<T>(Enumerable.Empty<T>());
            }
        }
    }
}
