/*
 * An immutable binary tree that is either the shared empty instance or a Node holding two subtrees
 * (item1, item3) and a value (item2). Tag, IsEmpty and IsNode tell the two cases apart by runtime
 * type. Hashing walks the whole tree recursively and folds each node's parts into one integer.
 * Ordering is handed to BinaryTreeComparer.CompareTrees, and ToString prints the tree with F#
 * "%+A" structured formatting.
 */
using System;
using System.Collections;
using MathsHelpers;
using Microsoft.FSharp.Core;

namespace MathsLib.DataStructures
{
    [Serializable]
    public abstract partial class BinaryTree<T> : IEquatable<BinaryTree<T>>, IStructuralEquatable, IComparable<BinaryTree<T>>, IComparable, IStructuralComparable
    {
        /// <summary>
        /// One empty instance is shared by every access to Empty, so building trees does not
        /// allocate a new leaf each time.
        /// </summary>
        internal static readonly BinaryTree<T> _unique_Empty = new _Empty();

        /// <summary>
        /// Because the constructor is internal, only code in this assembly can add subclasses, so a
        /// tree is an _Empty or a Node.
        /// </summary>
        internal BinaryTree()
        {
        }

        public static BinaryTree<T> Empty
        {
            get
            {
                return _unique_Empty;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return this is _Empty;
            }
        }

        public static BinaryTree<T> NewNode(BinaryTree<T> item1, T item2, BinaryTree<T> item3)
        {
            return new Node(item1, item2, item3);
        }

        public bool IsNode
        {
            get
            {
                return this is Node;
            }
        }

        public int Tag
        {
            get
            {
                // 1 means Node and 0 means empty, matching the two cases tested by IsNode and
                // IsEmpty.
                return this is Node ? 1 : 0;
            }
        }

        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<BinaryTree<T>, string>>(
                new PrintfFormat<FSharpFunc<BinaryTree<T>, string>, Unit, string, string, BinaryTree<T>>("%+A")).Invoke(this);
        }

        public int CompareTo(BinaryTree<T> obj)
        {
            return BinaryTreeComparer.CompareTrees<T>(this, obj, null);
        }

        public int CompareTo(object obj)
        {
            // A null argument is passed on as a null tree, while any other non-tree object makes
            // the cast throw InvalidCastException.
            return CompareTo((BinaryTree<T>)obj);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            Node node = this as Node;
            if (node != null)
            {
                int hash = 1;
                // Starting from 1, the hash folds in item3, then item2, then item1, each time
                // adding a constant and the shifted previous hash. For a node with an empty item3
                // the first step gives -1640531527 + 0 + (64 + 0) = -1640531463.
                hash = -1640531527 + (node.item3.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, node.item2) + ((hash << 6) + (hash >> 2)));
                hash = -1640531527 + (node.item1.GetHashCode(comp) + ((hash << 6) + (hash >> 2)));
                return hash;
            }
            // Every empty tree hashes to 0.
            return 0;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public sealed override bool Equals(object obj)
        {
            BinaryTree<T> other = obj as BinaryTree<T>;
            if (other != null)
            {
                // A null or non-tree argument is never equal; trees go to the typed Equals
                // overload.
                return Equals(other);
            }
            return false;
        }

        [Serializable]
        internal class _Empty : BinaryTree<T>
        {
            internal _Empty()
            {
            }
        }

        [Serializable]
        public class Node : BinaryTree<T>
        {
            /// <summary>
            /// The two subtrees are never null when built through Empty and NewNode; an empty side
            /// is the shared empty instance.
            /// </summary>
            internal readonly BinaryTree<T> item1;
            internal readonly T item2;
            internal readonly BinaryTree<T> item3;

            internal Node(BinaryTree<T> item1, T item2, BinaryTree<T> item3)
            {
                this.item1 = item1;
                this.item2 = item2;
                this.item3 = item3;
            }

            public BinaryTree<T> Item1
            {
                get
                {
                    return item1;
                }
            }

            public T Item2
            {
                get
                {
                    return item2;
                }
            }

            public BinaryTree<T> Item3
            {
                get
                {
                    return item3;
                }
            }
        }
    }
}
