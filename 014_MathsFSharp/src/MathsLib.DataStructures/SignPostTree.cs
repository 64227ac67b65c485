/*
 * Defines immutable binary trees whose internal nodes carry a signpost value and whose leaves
 * carry data, together with functions to build, fold, annotate and walk them. SignPostTree is
 * either a shared Empty value or NonEmpty wrapping a NonEmptySignPostTree made only of leaves and
 * nodes, so a non-empty tree has no empty subtrees, and makenode keeps it that way by rejecting
 * empty children. DecomposeTree turns any tree into a three-way choice (leaf, node with rewrapped
 * children, empty), and most operations match on that choice rather than on the case classes.
 * BuildTree grows a tree top-down from a splitter function, annotateLeafTree and reannotate
 * compute signposts bottom-up from leaf values, FoldTree reduces a tree to one result, and
 * FoldWithDownRule walks down guided by signposts. Above a chosen depth the recursive operations
 * process both children through Array.Parallel.map, using the closure classes at the end to
 * package the recursive call.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using static Microsoft.FSharp.Core.LanguagePrimitives.HashCompare;

namespace MathsLib.DataStructures
{
    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class SignPostTrees
    {

        /// SignPost Tree Implementation
        /// ============================
        [CompilationMapping(SourceConstructFlags.SumType)]
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract partial class NonEmptySignPostTree<signpost, leaf> : IEquatable<NonEmptySignPostTree<signpost, leaf>>, IStructuralEquatable, IComparable<NonEmptySignPostTree<signpost, leaf>>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// The constructor is internal, so values are made through NewNELeaf and NewNENode
            /// rather than by deriving from this type outside the assembly; the rest of the code
            /// tells the two cases apart by runtime type tests, not by a stored tag.
            /// </summary>
            [DebuggerNonUserCode]
            internal NonEmptySignPostTree()
            {
            }
            /// <summary>
            /// Wraps one leaf value; the result has Tag 0 and IsNELeaf true. The item is stored as
            /// given, without any check.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static NonEmptySignPostTree<signpost, leaf> NewNELeaf(leaf item)
            {
                return new SignPostTrees.NonEmptySignPostTree<signpost, leaf>.NELeaf(item);
            }
            /// <summary>
            /// Answers with a runtime type test, so it reads no field and is false for an NENode.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsNELeaf
            {
                get
                {
                    return this is SignPostTrees.NonEmptySignPostTree<signpost, leaf>.NELeaf;
                }
            }
            /// <summary>
            /// Builds a node from a left subtree (item1), a signpost (item2) and a right subtree
            /// (item3). Both children are typed as non-empty trees, which is what keeps empty
            /// branches out of a NonEmptySignPostTree; the references are stored as given, with no
            /// null check here.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static NonEmptySignPostTree<signpost, leaf> NewNENode(NonEmptySignPostTree<signpost, leaf> item1, signpost item2, NonEmptySignPostTree<signpost, leaf> item3)
            {
                return new SignPostTrees.NonEmptySignPostTree<signpost, leaf>.NENode(item1, item2, item3);
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsNENode
            {
                get
                {
                    return this is SignPostTrees.NonEmptySignPostTree<signpost, leaf>.NENode;
                }
            }
            /// <summary>
            /// 1 for NENode and 0 otherwise, the same numbering as the case indices in the
            /// CompilationMapping attributes and as CompareNonEmptyTrees, so leaves order before
            /// nodes.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is SignPostTrees.NonEmptySignPostTree<signpost, leaf>.NENode ? 1 : 0;
                }
            }
            /// <summary>
            /// Formats this value with F#'s structured %A printing using the format string %+0.8A;
            /// the DebuggerDisplay attribute on the type calls this to label the value in a
            /// debugger.
            /// </summary>
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NonEmptySignPostTree<signpost, leaf>, string>>(new PrintfFormat<FSharpFunc<NonEmptySignPostTree<signpost, leaf>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            /// <summary>
            /// Uses the same structured formatter as the debugger display, with the plain %+A
            /// format, so nested leaves and nodes print recursively with their fields.
            /// </summary>
            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<NonEmptySignPostTree<signpost, leaf>, string>>(new PrintfFormat<FSharpFunc<NonEmptySignPostTree<signpost, leaf>, string>, Unit, string, string, NonEmptySignPostTree<signpost, leaf>>("%+A")).Invoke(this);
            }

            /// <summary>
            /// A non-null argument is ordered by CompareNonEmptyTrees, which compares the case
            /// first and then the fields; a null argument returns 1, so null sorts before every
            /// tree.
            /// </summary>
            public int CompareTo(NonEmptySignPostTree<signpost, leaf> obj)
            {
                if (this != null) {
                    if (obj != null) {
                        return SignPostTrees.CompareNonEmptyTrees<signpost, leaf>(this, obj, null);
                    }
                    else {
                        return 1;
                    }
                }
                else if (obj != null) {
                    return -1;
                }
                else {
                    return 0;
                }
            }

            /// <summary>
            /// Casts the untyped argument, so an object of another type throws
            /// InvalidCastException, while null passes through as a null tree and gives 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((NonEmptySignPostTree<signpost, leaf>)obj);
            }
            /// <summary>
            /// Combines field hashes with the step acc = constant + fieldHash + (acc &lt;&lt; 6) +
            /// (acc &gt;&gt; 2), starting from the case number so leaves and nodes start from
            /// different seeds. Subtrees are hashed recursively with the same comparer; leaf and
            /// signpost values go through GenericHashWithComparerIntrinsic with that comparer.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null) {
                    return 0;
                }
                else {
                    var _this = this as SignPostTrees.NonEmptySignPostTree<signpost, leaf>.NELeaf;
                    if (((object)((object)_this)) != null) {
                        // The leaf seed is 0, so both shift terms are 0 and the hash is the
                        // constant plus the item hash; an item hashing to 10 gives -1640531527 +
                        // 10.
                        int tmp = 0;
                        int acc = tmp;
                        acc = ((-1640531527 + GenericHashWithComparerIntrinsic(comp, _this.item)) + (acc << 6) + (acc >> 2));
                        return acc;
                    }
                    else {
                        NonEmptySignPostTree<signpost, leaf>.NENode _this1 = (NonEmptySignPostTree<signpost, leaf>.NENode)this;
                        // The node seed is 1, so the first step adds (1 << 6) = 64 and (1 >> 2) =
                        // 0. Fields are folded right subtree first, then signpost, then left
                        // subtree, so swapping a node's children generally changes its hash.
                        int tmp = 1;
                        int acc = tmp;
                        acc = (-1640531527 + _this1.item3.GetHashCode(comp) + (acc << 6) + (acc >> 2));
                        acc = (-1640531527 + GenericHashWithComparerIntrinsic(comp, _this1.item2) + (acc << 6) + (acc >> 2));
                        acc = (-1640531527 + _this1.item1.GetHashCode(comp) + (acc << 6) + (acc >> 2));
                        return acc;
                    }
                }
            }
            /// <summary>
            /// Uses F#'s GenericEqualityComparer, so the hash follows the tree's structure and
            /// contents rather than object identity.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Null and objects that are not NonEmptySignPostTree give false; a tree argument is
            /// passed on to Equals with its narrower static type.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (Operators.IsNull(obj)) {
                    return false;
                }

                var failwith_result1 = obj as NonEmptySignPostTree<signpost, leaf>;
                if (failwith_result1 != null) {
                    return Equals(failwith_result1);
                }

                return false;
            }

            /// <summary>
            /// Leaf case: one readonly leaf value exposed as Item; the field is internal so the
            /// comparison, hashing and decomposition code reads it directly.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(SignPostTrees.NonEmptySignPostTree<,>.LeafDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class NELeaf : NonEmptySignPostTree<signpost, leaf>
            {
                /// <summary>
                /// Set once by the constructor; there is no way to change a leaf after
                /// construction.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly leaf item;
                [DebuggerNonUserCode]
                internal NELeaf(leaf item)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public leaf Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Node case: left subtree, signpost and right subtree, all readonly, so a node never
            /// changes once built and makenode can reuse existing subtrees as children without
            /// copying them.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(SignPostTrees.NonEmptySignPostTree<,>.NodeDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class NENode : NonEmptySignPostTree<signpost, leaf>
            {
                /// <summary>
                /// Left child; always a leaf or node, never an empty tree.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly NonEmptySignPostTree<signpost, leaf> item1;
                /// <summary>
                /// The signpost stored at this node, the value that annotateLeafTree and reannotate
                /// compute and that FoldWithDownRule consults when choosing a direction.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly signpost item2;
                /// <summary>
                /// Right child; like item1, a leaf or node only.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly NonEmptySignPostTree<signpost, leaf> item3;
                [DebuggerNonUserCode]
                internal NENode(NonEmptySignPostTree<signpost, leaf> item1, signpost item2, NonEmptySignPostTree<signpost, leaf> item3)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public NonEmptySignPostTree<signpost, leaf> Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public signpost Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item2;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
                [DebuggerNonUserCode]
                public NonEmptySignPostTree<signpost, leaf> Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item3;
                    }
                }
            }
            /// <summary>
            /// Debugger proxy named by NELeaf's DebuggerTypeProxy attribute; it shows the leaf
            /// value as Item and hides the wrapped object.
            /// </summary>
            [SpecialName]
            internal class LeafDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal NELeaf _obj;
                [DebuggerNonUserCode]
                public LeafDebugView(NELeaf obj)
                {
                    _obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public leaf Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }
            /// <summary>
            /// Debugger proxy for NENode that shows the left subtree, signpost and right subtree as
            /// Item1, Item2 and Item3 while hiding the wrapped object.
            /// </summary>
            [SpecialName]
            internal class NodeDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal NENode _obj;
                [DebuggerNonUserCode]
                public NodeDebugView(NENode obj)
                {
                    _obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public NonEmptySignPostTree<signpost, leaf> Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public signpost Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item2;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
                [DebuggerNonUserCode]
                public NonEmptySignPostTree<signpost, leaf> Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item3;
                    }
                }
            }
        }

        /// <summary>
        /// Top-level tree type: either the shared Empty case or NonEmpty around a
        /// NonEmptySignPostTree. Keeping emptiness in a separate type means it is checked once at
        /// the root, while everything below a NonEmpty contains at least one leaf.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.SumType)]
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract class SignPostTree<signpost, leaf> : IEquatable<SignPostTree<signpost, leaf>>, IStructuralEquatable, IComparable<SignPostTree<signpost, leaf>>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// One Empty instance per pair of type arguments, created when the generic type is
            /// initialised and returned by Empty; equality and comparison still go by case, not by
            /// identity.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly SignPostTrees.SignPostTree<signpost, leaf> _unique_Empty = (SignPostTrees.SignPostTree<signpost, leaf>) new SignPostTrees.SignPostTree<signpost, leaf>._Empty();

            [DebuggerNonUserCode]
            internal SignPostTree()
            {
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static SignPostTrees.SignPostTree<signpost, leaf> Empty
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                [DebuggerNonUserCode]
                get
                {
                    return _unique_Empty;
                }
            }
            /// <summary>
            /// A type test against _Empty, so it does not rely on the value having come from the
            /// Empty property.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsEmpty
            {
                [DebuggerNonUserCode]
                get
                {
                    return (object)((object)this) is SignPostTrees.SignPostTree<signpost, leaf>._Empty;
                }
            }
            /// <summary>
            /// Wraps a non-empty tree without checking it; DecomposeTree, makenode and the
            /// annotating functions use it to rewrap subtrees taken out of a node.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static SignPostTrees.SignPostTree<signpost, leaf> NewNonEmpty(NonEmptySignPostTree<signpost, leaf> item)
            {
                return new SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty(item);
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsNonEmpty
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty;
                }
            }
            /// <summary>
            /// 0 for Empty and 1 for NonEmpty; in CompareTo an Empty against a NonEmpty gives 0 - 1
            /// = -1, so empty trees sort first.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty ? 1 : 0;
                }
            }
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SignPostTrees.SignPostTree<signpost, leaf>, string>>(new PrintfFormat<FSharpFunc<SignPostTrees.SignPostTree<signpost, leaf>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SignPostTrees.SignPostTree<signpost, leaf>, string>>(new PrintfFormat<FSharpFunc<SignPostTrees.SignPostTree<signpost, leaf>, string>, Unit, string, string, SignPostTrees.SignPostTree<signpost, leaf>>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Tags are compared first and their difference returned; with equal tags two Empty
            /// trees compare as 0 and two NonEmpty trees compare their inner trees with F#'s
            /// GenericComparer.
            /// </summary>
            public int CompareTo(SignPostTrees.SignPostTree<signpost, leaf> obj)
            {
                if (this != null) {
                    if (obj != null) {
                        int tag1 = this.Tag;
                        int tag2 = obj.Tag;
                        if (tag1 == tag2) {
                            if (this is SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty) {
                                var x = this as SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty;
                                var y = obj as SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty;
                                return x.item.CompareTo(y.item, LanguagePrimitives.GenericComparer);
                            }
                            else {
                                return 0;
                            }
                        }
                        else {
                            return tag1 - tag2;
                        }
                    }
                    else {
                        return 1;
                    }
                }
                else if (obj != null) {
                    return -1;
                }
                else {
                    return 0;
                }
            }

            /// <summary>
            /// The cast throws InvalidCastException for a non-tree argument; null passes through
            /// and gives 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return CompareTo((SignPostTrees.SignPostTree<signpost, leaf>) obj);
            }
            /// <summary>
            /// Comparer-taking form: the same tag-first rule as CompareTo, but the inner trees are
            /// compared with the supplied comparer, which then reaches nested signposts and leaves.
            /// The argument is cast before anything else, so a foreign object throws.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var obj2 = (SignPostTrees.SignPostTree<signpost, leaf>) obj;
                if (this != null) {
                    if (obj2 != null) {
                        int tag1 = this.Tag;
                        int tag2 = obj2.Tag;
                        if (tag1 == tag2) {
                            if (this is SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty) {
                                var x = this as SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty;
                                var y = obj2 as SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty;
                                return x.item.CompareTo(y.item, comp);
                            }
                            else {
                                return 0;
                            }
                        }
                        else {
                            return tag1 - tag2;
                        }
                    }
                    else {
                        return 1;
                    }
                }
                else if (obj2 != null) {
                    return -1;
                }
                else {
                    return 0;
                }
            }

            /// <summary>
            /// Empty hashes to 0. NonEmpty starts from seed 1 and adds the inner tree's hash h,
            /// giving -1640531527 + h + 64, because 1 &lt;&lt; 6 is 64 and 1 &gt;&gt; 2 is 0.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null) {
                    return 0;
                }
                else {
                    var _this = this as SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty;
                    if (((object)((object)_this)) != null) {
                        int tmp = 1;
                        int acc = tmp;
                        acc = (-1640531527 + _this.item.GetHashCode(comp) + (acc << 6) + (acc >> 2));
                        return acc;
                    }
                    else {
                        return 0;
                    }
                }
            }
            /// <summary>
            /// Uses F#'s GenericEqualityComparer so the hash agrees with structural equality.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Structural equality through the supplied comparer: a null or non-tree argument is
            /// unequal, different cases are unequal, two Empty trees are equal, and two NonEmpty
            /// trees compare their inner trees with the comparer.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this == null) {
                    return obj == null;
                }
                else {
                    var obj2 = obj as SignPostTrees.SignPostTree<signpost, leaf>;
                    if (obj2 != null) {
                        int tag1 = this is SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty ? 1 : 0;
                        int tag2 = obj2 is SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty ? 1 : 0;
                        if (tag1 == tag2) {
                            if (this is SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty) {
                                var x = this as SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty;
                                var y = obj2 as SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty;
                                return x.item.Equals(y.item, comp);
                            }
                            else {
                                return true;
                            }
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Same case-then-contents rule as the comparer overload, except that the inner trees
            /// are compared through their own Equals instead of a passed comparer.
            /// </summary>
            public bool Equals(SignPostTrees.SignPostTree<signpost, leaf> obj)
            {
                if (this == null) {
                    return obj == null;
                }
                else {
                    if (obj != null) {
                        int tag1 = (this is SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty ? 1 : 0);
                        int tag2 = (obj is SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty ? 1 : 0);
                        if (tag1 == tag2) {
                            if (this is SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty) {
                                var x = this as SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty;
                                var y = obj as SignPostTrees.SignPostTree<signpost, leaf>.NonEmpty;
                                return x.item.Equals(y.item);
                            }
                            else {
                                return true;
                            }
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Null and non-tree objects give false; a tree is handed to the typed Equals overload.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (Operators.IsNull(obj)) {
                    return false;
                }

                var failwith_result1 = obj as SignPostTrees.SignPostTree<signpost, leaf>;
                if (failwith_result1 != null) {
                    return Equals(failwith_result1);
                }

                return false;
            }
            /// <summary>
            /// Empty case with no data; internal, so outside code reaches it only through Empty.
            /// IsEmpty recognises it by type, while DecomposeTree treats anything that is not
            /// NonEmpty as empty.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(SignPostTrees.SignPostTree<,>.EmptyDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            internal class _Empty : SignPostTree<signpost, leaf>
            {
                [DebuggerNonUserCode]
                internal _Empty()
                {
                }
            }
            /// <summary>
            /// Non-empty case holding the root of a NonEmptySignPostTree in a readonly field
            /// exposed as Item.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(SignPostTrees.SignPostTree<,>.NonEmptyDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class NonEmpty : SignPostTree<signpost, leaf>
            {
                /// <summary>
                /// Root of the non-empty tree; makenode and DecomposeTree take it out and put it
                /// back without copying.
                /// </summary>
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly NonEmptySignPostTree<signpost, leaf> item;
                [DebuggerNonUserCode]
                internal NonEmpty(NonEmptySignPostTree<signpost, leaf> item)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public NonEmptySignPostTree<signpost, leaf> Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Debugger proxy for the Empty case; there is no field to show, so it only hides the
            /// wrapped object.
            /// </summary>
            [SpecialName]
            internal class EmptyDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal _Empty _obj;
                [DebuggerNonUserCode]
                public EmptyDebugView(_Empty obj)
                {
                    _obj = obj;
                }
            }
            /// <summary>
            /// Debugger proxy for NonEmpty that shows the inner tree as Item.
            /// </summary>
            [SpecialName]
            internal class NonEmptyDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal NonEmpty _obj;
                [DebuggerNonUserCode]
                public NonEmptyDebugView(NonEmpty obj)
                {
                    _obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public NonEmptySignPostTree<signpost, leaf> Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }
        }


        /// <summary>
        /// Return type of the splitter used by BuildTree. SerialSplit and ParallelSplit each carry
        /// two inputs with the signpost to place between them, and LeafValue carries a finished
        /// leaf. The two split cases hold the same fields and differ only in whether BuildTree
        /// builds the halves one after the other or concurrently.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.SumType)]
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public abstract class SplitOrLeafValue<intype, signpost, leaf> : IEquatable<SplitOrLeafValue<intype, signpost, leaf>>, IStructuralEquatable, IComparable<SplitOrLeafValue<intype, signpost, leaf>>, IComparable, IStructuralComparable
        {
            [DebuggerNonUserCode]
            internal SplitOrLeafValue()
            {
            }

            /// <summary>
            /// item1 becomes the left input, item2 the node's signpost and item3 the right input.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
            public static SplitOrLeafValue<intype, signpost, leaf> NewSerialSplit(intype item1, signpost item2, intype item3)
            {
                return new SplitOrLeafValue<intype, signpost, leaf>.SerialSplit(item1, item2, item3);
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsSerialSplit
            {
                get
                {
                    return this is SignPostTrees.SplitOrLeafValue<intype, signpost, leaf>.SerialSplit;
                }
            }
            /// <summary>
            /// Same field order as NewSerialSplit: left input, signpost, right input.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
            public static SplitOrLeafValue<intype, signpost, leaf> NewParallelSplit(intype item1, signpost item2, intype item3)
            {
                return new SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit(item1, item2, item3);
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsParallelSplit
            {
                get
                {
                    return this is SignPostTrees.SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit;
                }
            }
            /// <summary>
            /// Ends recursion for this input; BuildTree turns the item straight into a leaf.
            /// </summary>
            [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
            public static SplitOrLeafValue<intype, signpost, leaf> NewLeafValue(leaf item)
            {
                return new SplitOrLeafValue<intype, signpost, leaf>.LeafValue(item);
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public bool IsLeafValue
            {
                get
                {
                    return this is SignPostTrees.SplitOrLeafValue<intype, signpost, leaf>.LeafValue;
                }
            }
            /// <summary>
            /// SerialSplit 0, ParallelSplit 1, LeafValue 2, decided by type tests. CompareTo
            /// returns the tag difference for different cases, so a SerialSplit against a LeafValue
            /// gives 0 - 2 = -2.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return this is SignPostTrees.SplitOrLeafValue<intype, signpost, leaf>.LeafValue ? 2 : (this is SignPostTrees.SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit ? 1 : 0);
                }
            }
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SignPostTrees.SplitOrLeafValue<intype, signpost, leaf>, string>>(new PrintfFormat<FSharpFunc<SignPostTrees.SplitOrLeafValue<intype, signpost, leaf>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SignPostTrees.SplitOrLeafValue<intype, signpost, leaf>, string>>(new PrintfFormat<FSharpFunc<SignPostTrees.SplitOrLeafValue<intype, signpost, leaf>, string>, Unit, string, string, SignPostTrees.SplitOrLeafValue<intype, signpost, leaf>>("%+A")).Invoke(this);
            }
            /// <summary>
            /// Only when the tags match does it call CompareSplitOrLeaf, which casts obj to this
            /// value's case without checking; for different cases the tag difference is the answer.
            /// </summary>
            public int CompareTo(SplitOrLeafValue<intype, signpost, leaf> obj)
            {
                if (this != null) {
                    if (obj != null) {
                        int tag1 = this.Tag;
                        int tag2 = obj.Tag;
                        if (tag1 == tag2) {
                            return CompareSplitOrLeaf<intype, signpost, leaf>(this, obj, null);
                        }
                        else {
                            return tag1 - tag2;
                        }
                    }
                    else {
                        return 1;
                    }
                }
                else if (obj != null) {
                    return -1;
                }
                else {
                    return 0;
                }
            }

            public int CompareTo(object obj)
            {
                return CompareTo((SplitOrLeafValue<intype, signpost, leaf>) obj);
            }
            /// <summary>
            /// Same as CompareTo except that field comparisons use the supplied comparer through
            /// CompareSplitOrLeafWith; the argument is cast first, so a foreign object throws.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var obj2 = (SplitOrLeafValue<intype, signpost, leaf>) obj;
                if (this != null) {
                    if (obj2 != null) {
                        int tag1 = this.Tag;
                        int tag2 = obj2.Tag;
                        if (tag1 == tag2) {
                            return CompareSplitOrLeafWith<intype, signpost, leaf>(comp, this, obj2, null);
                        }
                        else {
                            return tag1 - tag2;
                        }
                    }
                    else {
                        return 1;
                    }
                }
                else if (obj2 != null) {
                    return -1;
                }
                else {
                    return 0;
                }
            }

            /// <summary>
            /// Hashing is delegated to HashSplitOrLeaf, which seeds by case so values of different
            /// cases with equal fields still tend to hash apart.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null) {
                    return 0;
                }
                else {
                    return HashSplitOrLeaf<intype, signpost, leaf>(comp, this, null);
                }
            }
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }
            /// <summary>
            /// Both tags are computed inline, and EqualsSplitOrLeafWith runs only when they match,
            /// because that helper casts the other value to this value's case with as and would
            /// then read fields through a null reference.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this == null) {
                    return obj == null;
                }
                else {
                    var obj2 = obj as SplitOrLeafValue<intype, signpost, leaf>;
                    if (obj2 != null) {
                        int tag1 = (this is SplitOrLeafValue<intype, signpost, leaf>.LeafValue) ? 2 : ((this is SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit) ? 1 : 0);
                        int tag2 = (obj2 is SplitOrLeafValue<intype, signpost, leaf>.LeafValue) ? 2 : ((obj2 is SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit) ? 1 : 0);
                        if (tag1 == tag2) {
                            return EqualsSplitOrLeafWith<intype, signpost, leaf>(this, obj2, comp, null);
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
            }

            /// <summary>
            /// No tag check here: EqualsSplitOrLeaf compares the tags itself before reading fields.
            /// </summary>
            public bool Equals(SplitOrLeafValue<intype, signpost, leaf> obj)
            {
                if (this == null) {
                    return (SplitOrLeafValue<intype, signpost, leaf>)obj == null;
                }
                else {
                    if (obj != null) {
                        return EqualsSplitOrLeaf<intype, signpost, leaf>(this, obj, null);
                    }
                    else {
                        return false;
                    }
                }
            }
            /// <summary>
            /// Null and objects of other types give false; a SplitOrLeafValue goes to the typed
            /// Equals, which compares case and fields.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                if (Operators.IsNull(obj)) {
                    return false;
                }

                var failwith_result1 = obj as SignPostTrees.SplitOrLeafValue<intype, signpost, leaf>;
                if (failwith_result1 != null) {
                    return Equals(failwith_result1);
                }

                return false;
            }
            /// <summary>
            /// Split whose halves BuildTree builds in sequence, the left input (item1) before the
            /// right input (item3).
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(SignPostTrees.SplitOrLeafValue<,,>.SerialSplitDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class SerialSplit : SplitOrLeafValue<intype, signpost, leaf>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly intype item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly signpost item2;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly intype item3;
                [DebuggerNonUserCode]
                internal SerialSplit(intype item1, signpost item2, intype item3)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public intype Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public signpost Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item2;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
                [DebuggerNonUserCode]
                public intype Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item3;
                    }
                }
            }
            /// <summary>
            /// Split whose halves BuildTree builds concurrently through Array.Parallel.map, so the
            /// splitter function can then run on several threads at once.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(SignPostTrees.SplitOrLeafValue<,,>.ParallelSplitDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class ParallelSplit : SplitOrLeafValue<intype, signpost, leaf>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly intype item1;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly signpost item2;
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly intype item3;
                [DebuggerNonUserCode]
                internal ParallelSplit(intype item1, signpost item2, intype item3)
                {
                    this.item1 = item1;
                    this.item2 = item2;
                    this.item3 = item3;
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public intype Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public signpost Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item2;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
                [DebuggerNonUserCode]
                public intype Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item3;
                    }
                }
            }
            /// <summary>
            /// Leaf result of the splitter; BuildTree wraps the item as a leaf of the final tree.
            /// </summary>
            [Serializable]
            [SpecialName]
            [DebuggerTypeProxy(typeof(SignPostTrees.SplitOrLeafValue<,,>.LeafValueDebugView))]
            [DebuggerDisplay("{__DebugDisplay(),nq}")]
            public class LeafValue : SplitOrLeafValue<intype, signpost, leaf>
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal readonly leaf item;
                [DebuggerNonUserCode]
                internal LeafValue(leaf item)
                {
                    this.item = item;
                }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public leaf Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return item;
                    }
                }
            }
            /// <summary>
            /// Debugger proxy for SerialSplit exposing its two inputs and signpost.
            /// </summary>
            [SpecialName]
            internal class SerialSplitDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal SerialSplit _obj;
                [DebuggerNonUserCode]
                public SerialSplitDebugView(SerialSplit obj)
                {
                    _obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 0)]
                [DebuggerNonUserCode]
                public intype Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 1)]
                [DebuggerNonUserCode]
                public signpost Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item2;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 0, 2)]
                [DebuggerNonUserCode]
                public intype Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item3;
                    }
                }
            }
            /// <summary>
            /// Debugger proxy for ParallelSplit exposing its two inputs and signpost.
            /// </summary>
            [SpecialName]
            internal class ParallelSplitDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal ParallelSplit _obj;
                [DebuggerNonUserCode]
                public ParallelSplitDebugView(ParallelSplit obj)
                {
                    _obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 0)]
                [DebuggerNonUserCode]
                public intype Item1
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item1;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 1)]
                [DebuggerNonUserCode]
                public signpost Item2
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item2;
                    }
                }
                [CompilationMapping(SourceConstructFlags.Field, 1, 2)]
                [DebuggerNonUserCode]
                public intype Item3
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item3;
                    }
                }
            }
            /// <summary>
            /// Debugger proxy for LeafValue exposing the leaf item.
            /// </summary>
            [SpecialName]
            internal class LeafValueDebugView
            {
                [DebuggerBrowsable(DebuggerBrowsableState.Never)]
                internal LeafValue _obj;
                [DebuggerNonUserCode]
                public LeafValueDebugView(LeafValue obj)
                {
                    _obj = obj;
                }
                [CompilationMapping(SourceConstructFlags.Field, 2, 0)]
                [DebuggerNonUserCode]
                public leaf Item
                {
                    [DebuggerNonUserCode]
                    get
                    {
                        return _obj.item;
                    }
                }
            }
        }

        /// <summary>
        /// Two-value choice of child: Left (tag 0) and Right (tag 1). It is a single sealed class
        /// holding an integer tag, with one shared instance per case, so comparison, hashing and
        /// equality all reduce to comparing tags.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.SumType)]
        [Serializable]
        [DebuggerDisplay("{__DebugDisplay(),nq}")]
        public sealed class DirectionChoice : IEquatable<DirectionChoice>, IStructuralEquatable, IComparable<DirectionChoice>, IComparable, IStructuralComparable
        {
            /// <summary>
            /// 0 for Left and 1 for Right, set once by the constructor; IsLeft, IsRight, CompareTo,
            /// GetHashCode and Equals all read only this.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal readonly int _tag;
            /// <summary>
            /// Shared instances returned by the Left and Right properties.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly SignPostTrees.DirectionChoice _unique_Left = new SignPostTrees.DirectionChoice(0);
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            internal static readonly SignPostTrees.DirectionChoice _unique_Right = new SignPostTrees.DirectionChoice(1);

            [DebuggerNonUserCode]
            internal DirectionChoice(int _tag)
            {
                this._tag = _tag;
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static SignPostTrees.DirectionChoice Left
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
                get
                {
                    return _unique_Left;
                }
            }
            /// <summary>
            /// Reads Tag, so it is true only for a value built with tag 0.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsLeft
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 0;
                }
            }
            /// <summary>
            /// Returns the shared Right instance; child picks a node's right subtree when given
            /// this value.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public static SignPostTrees.DirectionChoice Right
            {
                [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
                get
                {
                    return _unique_Right;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public bool IsRight
            {
                [DebuggerNonUserCode]
                get
                {
                    return Tag == 1;
                }
            }
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            [DebuggerNonUserCode]
            public int Tag
            {
                [DebuggerNonUserCode]
                get
                {
                    return _tag;
                }
            }
            [SpecialName]
            [DebuggerNonUserCode]
            internal object __DebugDisplay()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SignPostTrees.DirectionChoice, string>>(new PrintfFormat<FSharpFunc<SignPostTrees.DirectionChoice, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
            }

            public override string ToString()
            {
                return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SignPostTrees.DirectionChoice, string>>(new PrintfFormat<FSharpFunc<SignPostTrees.DirectionChoice, string>, Unit, string, string, SignPostTrees.DirectionChoice>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Left sorts before Right: Left.CompareTo(Right) returns 0 - 1 = -1,
            /// Right.CompareTo(Left) returns 1, and equal tags return 0.
            /// </summary>
            public int CompareTo(SignPostTrees.DirectionChoice obj)
            {
                if (this != null) {
                    if (obj != null) {
                        int tag1 = _tag;
                        int tag2 = obj._tag;
                        if (tag1 == tag2) {
                            return 0;
                        }
                        else {
                            return tag1 - tag2;
                        }
                    }
                    else {
                        return 1;
                    }
                }
                else if (obj != null) {
                    return -1;
                }
                else {
                    return 0;
                }
            }

            public int CompareTo(object obj)
            {
                return CompareTo((SignPostTrees.DirectionChoice) obj);
            }

            /// <summary>
            /// The comparer is not needed because the only state is an integer tag; the argument is
            /// cast first, so a foreign object throws.
            /// </summary>
            public int CompareTo(object obj, IComparer comp)
            {
                var obj2 = (SignPostTrees.DirectionChoice) obj;
                if (this != null) {
                    if (obj2 != null) {
                        int tag1 = _tag;
                        int tag2 = obj2._tag;
                        if (tag1 == tag2) {
                            return 0;
                        }
                        else {
                            return tag1 - tag2;
                        }
                    }
                    else {
                        return 1;
                    }
                }
                else if (obj2 != null) {
                    return -1;
                }
                else {
                    return 0;
                }
            }

            /// <summary>
            /// The hash is the tag itself, 0 for Left and 1 for Right; the comparer plays no part
            /// since there are no fields to hash.
            /// </summary>
            public int GetHashCode(IEqualityComparer comp)
            {
                if (this == null) {
                    return 0;
                }
                else {
                    return _tag;
                }
            }
            public sealed override int GetHashCode()
            {
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Equal exactly when the argument is a DirectionChoice with the same tag; null and
            /// other types give false.
            /// </summary>
            public bool Equals(object obj, IEqualityComparer comp)
            {
                if (this == null) {
                    return obj == null;
                }
                else {
                    var obj2 = obj as SignPostTrees.DirectionChoice;
                    if (obj2 != null) {
                        return _tag == obj2._tag;
                    }
                    else {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Tag comparison only; a null argument gives false.
            /// </summary>
            public bool Equals(SignPostTrees.DirectionChoice obj)
            {
                if (this == null) {
                    return obj == null;
                }
                else {
                    if (obj != null) {
                        return _tag == obj._tag;
                    }
                    else {
                        return false;
                    }
                }
            }

            /// <summary>
            /// The as-cast yields null for both a null argument and a foreign type, so both reach
            /// the final false without a separate null check.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                var obj2 = obj as SignPostTrees.DirectionChoice;
                if (obj2 != null) {
                    return Equals(obj2);
                }

                return false;
            }
        }

        /// <summary>
        /// Orders two non-empty trees by case first (leaf 0, node 1) and then lexicographically by
        /// fields. Two nodes compare left subtrees, then signposts, then right subtrees, stopping
        /// at the first non-zero result; two leaves compare their items with F#'s GenericComparer.
        /// </summary>
        internal static int CompareNonEmptyTrees<signpost, leaf>(NonEmptySignPostTree<signpost, leaf> @this, NonEmptySignPostTree<signpost, leaf> obj, Unit unitVar) {
            var x = (@this is NonEmptySignPostTree<signpost, leaf>.NENode) ? 1 : 0;
            var yy = (obj is NonEmptySignPostTree<signpost, leaf>.NENode) ? 1 : 0;
            if (x == yy) {
                    // With this non-null the condition is true exactly when this is not a leaf,
                    // that is an NENode; the cases are already known to match, so obj is a node
                    // too and both casts succeed.
                    if ((@this == null) ? ((obj != null)) : !((object)((object)@this) is NonEmptySignPostTree<signpost, leaf>.NELeaf)) {
                        var x__1 = (NonEmptySignPostTree<signpost, leaf>.NENode)(object)@this;
                        var y__1 = (NonEmptySignPostTree<signpost, leaf>.NENode)(object)obj;
                        // Left subtrees are compared first with F#'s GenericComparer through the
                        // tree's comparer-taking CompareTo, and any non-zero result decides the
                        // order.
                        var res1 = x__1.item1.CompareTo(y__1.item1, LanguagePrimitives.GenericComparer);
                        if (res1 < 0) {
                            return res1;
                        }
                        else if (res1 > 0) {
                            return res1;
                        }

                        // The signposts are compared only when the left subtrees are equal.
                        var res2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, x__1.item2, y__1.item2);
                        if (res2 < 0) {
                            return res2;
                        }
                        else if (res2 > 0) {
                            return res2;
                        }

                        // The right subtrees decide only when both the left subtrees and the
                        // signposts are equal.
                        return x__1.item3.CompareTo(y__1.item3, LanguagePrimitives.GenericComparer);
                    }
                    else {
                        var x__2 = (NonEmptySignPostTree<signpost, leaf>.NELeaf)(object)@this;
                        var y__2 = (NonEmptySignPostTree<signpost, leaf>.NELeaf)(object)obj;
                        // Two leaves are ordered by their items alone.
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, x__2.item, y__2.item);
                    }
                }

                // Different cases: a leaf against a node gives 0 - 1 = -1, and a node against a
                // leaf gives 1.
                return x - yy;
        }

        /// <summary>
        /// Lexicographic field comparison for two values already known to share a case, since the
        /// callers check tags first. Splits compare item1, then item2, then item3 and return the
        /// first non-zero result, and a LeafValue compares its single item. Each non-zero field
        /// comparison is evaluated twice, once in the test and once for the returned value.
        /// </summary>
        internal static int CompareSplitOrLeaf<intype, signpost, leaf>(SplitOrLeafValue<intype, signpost, leaf> @this, SplitOrLeafValue<intype, signpost, leaf> obj, Unit unitVar) {
            // True when this is not a SerialSplit: the block below handles ParallelSplit and
            // LeafValue, and SerialSplit falls through to the final return.
            if ((@this == null) ? ((obj != null)) : !((object)((object)@this) is SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)) {
                if ((object)((object)@this) is SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit) {
                    // Example: left inputs 3 and 3, signposts 1 and 2, right inputs 9 and 0; item1
                    // compares as 0, item2 gives a negative value, which is returned, and item3 is
                    // never compared.
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)@this).item1, ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)obj).item1) !=
                              0 ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer,
                              ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)@this).item1, ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)obj).item1) : LanguagePrimitives.HashCompare
                              .GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)@this).item2,
                              ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)obj).item2) != 0 ? LanguagePrimitives.HashCompare
                              .GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)@this).item2,
                              ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)obj).item2) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer,
                              ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)@this).item3, ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)obj).item3);
                }
                else {
                    // A LeafValue compares only its item; obj is cast to LeafValue because the
                    // tags already match.
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, ((SplitOrLeafValue<intype, signpost, leaf>.LeafValue)(object)@this).item,
                          ((SplitOrLeafValue<intype, signpost, leaf>.LeafValue)(object)obj).item);
                }
            }

            // SerialSplit uses the same item1, item2, item3 order as ParallelSplit.
            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)@this).item1,
                   ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)obj).item1) != 0 ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
                   LanguagePrimitives.GenericComparer, ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)@this).item1,
                   ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)obj).item1) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
                   LanguagePrimitives.GenericComparer, ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)@this).item2,
                   ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)obj).item2) != 0 ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
                   LanguagePrimitives.GenericComparer, ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)@this).item2,
                   ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)obj).item2) : LanguagePrimitives.HashCompare
                   .GenericComparisonWithComparerIntrinsic(LanguagePrimitives.GenericComparer, ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)@this).item3,
                   ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)obj).item3);
        }
        /// <summary>
        /// Same ordering as CompareSplitOrLeaf, but each field comparison goes through the comparer
        /// passed to the comparer-taking CompareTo instead of GenericComparer.
        /// </summary>
        internal static int CompareSplitOrLeafWith<intype, signpost, leaf>(IComparer comp, SplitOrLeafValue<intype, signpost, leaf> @this, SplitOrLeafValue<intype, signpost, leaf> objTemp, Unit unitVar) {
            if ((@this == null) ? ((objTemp != null)) : !((object)((object)@this) is SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)) {
                if ((object)((object)@this) is SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit) {
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)@this).item1, ((SplitOrLeafValue<intype,
                          signpost, leaf>.ParallelSplit)(object)objTemp).item1) != 0 ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp,
                          ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)@this).item1, ((SplitOrLeafValue<intype,
                          signpost, leaf>.ParallelSplit)(object)objTemp).item1) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp,
                          ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)@this).item2, ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)objTemp).item2) != 0 ? LanguagePrimitives.HashCompare
                          .GenericComparisonWithComparerIntrinsic(comp, ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)@this).item2,
                          ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)objTemp).item2) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp,
                          ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)@this).item3, ((SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)(object)objTemp).item3);
                }
                else {
                    return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, ((SplitOrLeafValue<intype, signpost, leaf>.LeafValue)(object)@this).item,
                          ((SplitOrLeafValue<intype, signpost, leaf>.LeafValue)(object)objTemp).item);
                }
            }

            return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)@this).item1, ((SplitOrLeafValue<intype,
                   signpost, leaf>.SerialSplit)(object)objTemp).item1) != 0 ? LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp,
                   ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)@this).item1, ((SplitOrLeafValue<intype,
                   signpost, leaf>.SerialSplit)(object)objTemp).item1) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp,
                   ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)@this).item2, ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)objTemp).item2) != 0 ? LanguagePrimitives.HashCompare
                   .GenericComparisonWithComparerIntrinsic(comp, ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)@this).item2,
                   ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)objTemp).item2) : LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp,
                   ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)@this).item3, ((SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)(object)objTemp).item3);
        }
        /// <summary>
        /// Hashes by case: seed 0 for SerialSplit, 1 for ParallelSplit, 2 for LeafValue, then mixes
        /// the fields from item3 back to item1 with the same shift-and-add step as the tree hashes.
        /// Example: a LeafValue whose item hashes to h gives -1640531527 + h + 128, because 2
        /// &lt;&lt; 6 is 128 and 2 &gt;&gt; 2 is 0.
        /// </summary>
        internal static int HashSplitOrLeaf<intype, signpost, leaf>(IEqualityComparer comp, SplitOrLeafValue<intype, signpost, leaf> @this, Unit unitVar) {
            int tmp = 0;
                if (@this is SplitOrLeafValue<intype, signpost, leaf>.SerialSplit) {
                    var _this = (SplitOrLeafValue<intype, signpost, leaf>.SerialSplit)@this;
                    tmp = 0;
                    int acc = tmp;
                    acc = (-1640531527 + GenericHashWithComparerIntrinsic(comp, _this.item3) + (acc << 6) + (acc >> 2));
                    acc = (-1640531527 + GenericHashWithComparerIntrinsic(comp, _this.item2) + (acc << 6) + (acc >> 2));
                    acc = (-1640531527 + GenericHashWithComparerIntrinsic(comp, _this.item1) + (acc << 6) + (acc >> 2));
                    return acc;
                }
                else {
                    if (@this is SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit) {
                        var _this1 = (SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit)@this;
                        tmp = 1;
                        int acc = tmp;
                        acc = (-1640531527 + GenericHashWithComparerIntrinsic(comp, _this1.item3) + (acc << 6) + (acc >> 2));
                        acc = (-1640531527 + GenericHashWithComparerIntrinsic(comp, _this1.item2) + (acc << 6) + (acc >> 2));
                        acc = (-1640531527 + GenericHashWithComparerIntrinsic(comp, _this1.item1) + (acc << 6) + (acc >> 2));
                        return acc;
                    }
                    else {
                            var _this2 = (SplitOrLeafValue<intype, signpost, leaf>.LeafValue)@this;
                            tmp = 2;
                            int acc = tmp;
                            acc = (-1640531527 + GenericHashWithComparerIntrinsic(comp, _this2.item) + (acc << 6) + (acc >> 2));
                            return acc;
                        }
                    }
        }
        /// <summary>
        /// Field-by-field equality through the supplied comparer, stopping at the first mismatch.
        /// The case is decided from this value alone and that is cast with as, so callers must
        /// first confirm that both tags match, as Equals(object, IEqualityComparer) does.
        /// </summary>
        internal static bool EqualsSplitOrLeafWith<intype, signpost, leaf>(SplitOrLeafValue<intype, signpost, leaf> @this, SplitOrLeafValue<intype, signpost, leaf> that, IEqualityComparer comp, Unit unitVar) {
            if (@this is SplitOrLeafValue<intype, signpost, leaf>.SerialSplit) {
                var x = @this as SplitOrLeafValue<intype, signpost, leaf>.SerialSplit;
                var y = that as SplitOrLeafValue<intype, signpost, leaf>.SerialSplit;
                if (GenericEqualityWithComparerIntrinsic(comp, x.item1, y.item1)) {
                    if (GenericEqualityWithComparerIntrinsic(comp, x.item2, y.item2)) {
                        return GenericEqualityWithComparerIntrinsic(comp, x.item3, y.item3);
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }
            else {
                if (@this is SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit) {
                    var x = @this as SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit;
                    var y = that as SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit;
                    if (GenericEqualityWithComparerIntrinsic(comp, x.item1, y.item1)) {
                        if (GenericEqualityWithComparerIntrinsic(comp, x.item2, y.item2)) {
                            return GenericEqualityWithComparerIntrinsic(comp, x.item3, y.item3);
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                        var x = @this as SplitOrLeafValue<intype, signpost, leaf>.LeafValue;
                        var y = that as SplitOrLeafValue<intype, signpost, leaf>.LeafValue;
                        return GenericEqualityWithComparerIntrinsic(comp, x.item, y.item);
                    }
                }
        }
        /// <summary>
        /// Equality without an external comparer: computes both tags with the same 0/1/2 numbering
        /// as Tag, returns false on a mismatch, then compares the shared case's fields in order
        /// with GenericEqualityERIntrinsic, stopping at the first difference.
        /// </summary>
        internal static bool EqualsSplitOrLeaf<intype, signpost, leaf>(SplitOrLeafValue<intype, signpost, leaf> @this, SplitOrLeafValue<intype, signpost, leaf> obj, Unit unitVar) {
            var xx = (@this is SplitOrLeafValue<intype, signpost, leaf>.LeafValue) ? 2 : ((@this is SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit) ? 1 : 0);
            var yy = (obj is SplitOrLeafValue<intype, signpost, leaf>.LeafValue) ? 2 : ((obj is SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit) ? 1 : 0);
            if (xx == yy) {
                if (@this is SplitOrLeafValue<intype, signpost, leaf>.SerialSplit) {
                    var x = @this as SplitOrLeafValue<intype, signpost, leaf>.SerialSplit;
                    var y = obj as SplitOrLeafValue<intype, signpost, leaf>.SerialSplit;
                    if (GenericEqualityERIntrinsic(x.item1, y.item1)) {
                        if (GenericEqualityERIntrinsic(x.item2, y.item2)) {
                            return GenericEqualityERIntrinsic(x.item3, y.item3);
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
                else {
                    if (@this is SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit) {
                        var x = @this as SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit;
                        var y = obj as SplitOrLeafValue<intype, signpost, leaf>.ParallelSplit;
                        if (GenericEqualityERIntrinsic(x.item1, y.item1)) {
                            if (GenericEqualityERIntrinsic(x.item2, y.item2)) {
                                return GenericEqualityERIntrinsic(x.item3, y.item3);
                            }
                            else {
                                return false;
                            }
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                            var x = @this as SplitOrLeafValue<intype, signpost, leaf>.LeafValue;
                            var y = obj as SplitOrLeafValue<intype, signpost, leaf>.LeafValue;
                            return GenericEqualityERIntrinsic(x.item, y.item);
                        }
                    }
            }
            else {
                return false;
            }
        }
        /// <summary>
        /// Views a tree as a three-way choice: Choice1Of3 holds the leaf value, Choice2Of3 holds
        /// (left, signpost, right) with each subtree rewrapped as NonEmpty so callers can recurse
        /// on SignPostTree, and Choice3Of3 stands for an empty tree. Anything that is not NonEmpty,
        /// including a null reference, takes the empty case. Each node visited this way allocates
        /// two new NonEmpty wrappers and a tuple.
        /// </summary>
        [SpecialName]
        public static FSharpChoice<TLeaf, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TSignpost, SignPostTrees.SignPostTree<TSignpost, TLeaf>>, Unit> DecomposeTree<TSignpost, TLeaf>(SignPostTrees.SignPostTree<TSignpost, TLeaf> tree) {
            if (tree is SignPostTrees.SignPostTree<TSignpost, TLeaf>.NonEmpty) {
                var _this = (SignPostTrees.SignPostTree<TSignpost, TLeaf>.NonEmpty) tree;
                if (_this.item is SignPostTrees.NonEmptySignPostTree<TSignpost, TLeaf>.NENode) {
                    var _this1 = (SignPostTrees.NonEmptySignPostTree<TSignpost, TLeaf>.NENode) _this.item;
                    TSignpost signpost = _this1.item2;
                    SignPostTrees.NonEmptySignPostTree<TSignpost, TLeaf> right = _this1.item3;
                    SignPostTrees.NonEmptySignPostTree<TSignpost, TLeaf> left = _this1.item1;
                    return FSharpChoice<TLeaf, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TSignpost, SignPostTrees.SignPostTree<TSignpost, TLeaf>>, Unit>.NewChoice2Of3(new Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TSignpost, SignPostTrees.SignPostTree<TSignpost, TLeaf>>(SignPostTrees.SignPostTree<TSignpost, TLeaf>.NewNonEmpty(left), signpost, SignPostTrees.SignPostTree<TSignpost, TLeaf>.NewNonEmpty(right)));
                }

                // A non-empty tree that is not a node is cast to NELeaf and its item returned.
                TLeaf leaf = ((SignPostTrees.NonEmptySignPostTree<TSignpost, TLeaf>.NELeaf) _this.item).item;
                return FSharpChoice<TLeaf, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TSignpost, SignPostTrees.SignPostTree<TSignpost, TLeaf>>, Unit>.NewChoice1Of3(leaf);
            }

            {
                // The empty case carries a unit payload, passed as null.
                return FSharpChoice<TLeaf, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TSignpost, SignPostTrees.SignPostTree<TSignpost, TLeaf>>, Unit>.NewChoice3Of3(null);
            }
        }
        /// Construct a Tree Node from two SignPostTree branches (which may be either leaves or sub-trees) and a signpost. 
        public static SignPostTrees.SignPostTree<TSignpost, TLeaf> makenode<TSignpost, TLeaf>(SignPostTrees.SignPostTree<TSignpost, TLeaf> left, TSignpost signpost, SignPostTrees.SignPostTree<TSignpost, TLeaf> right) {
            // Both branches must be NonEmpty; their inner trees become the new node's children
            // unchanged. If either side is Empty or null, control falls through to the exception,
            // which is how empty subtrees are kept out of non-empty trees.
            if (left is SignPostTrees.SignPostTree<TSignpost, TLeaf>.NonEmpty) {
                var x = (SignPostTrees.SignPostTree<TSignpost, TLeaf>.NonEmpty) left;
                if (right is SignPostTrees.SignPostTree<TSignpost, TLeaf>.NonEmpty) {
                    var y = (SignPostTrees.SignPostTree<TSignpost, TLeaf>.NonEmpty) right;
                    SignPostTrees.NonEmptySignPostTree<TSignpost, TLeaf> item = y.item;
                    SignPostTrees.NonEmptySignPostTree<TSignpost, TLeaf> item1 = x.item;
                    return SignPostTrees.SignPostTree<TSignpost, TLeaf>.NewNonEmpty(SignPostTrees.NonEmptySignPostTree<TSignpost, TLeaf>.NewNENode(item1, signpost, item));
                }
            }

            {
                throw new System.ArgumentException("Cannot make a node of a  Binary Leaf Tree with empty children. Use Leaf or Empty");
            }
        }

        /// <summary>
        /// TreeValueFolding - the basic recursive fold over Signpost Trees
        /// </summary>
        ///
        ///
        /// <param name="zero">The default value for an empty Signpost Tree.
        /// </param>
        /// <param name="leafmap">The function to be applied to any leaf.
        /// </param>
        /// <param name="folder">The function to be used to fold together two
        /// recursively produced branch results.
        /// </param>
        /// <param name="parallelToDepth">Branches are folded in parallel up to this depth
        /// </param>
        /// <param name="tree">The whole Signpost Tree being folded
        /// </param>
        /// <param name="depth">Current depth
        /// </param>
        /// <param name="branch">A Signpost Tree to be folded over.
        /// Algorithm: When the branch is a node, RECURSIVELY ask for each child
        /// to be folded. Then invoke folder to combine the results together.
        /// </param>
        internal static TResult FoldTree<TSignpost, TLeaf, TResult>(TResult zero, FSharpFunc<TLeaf, TResult> leafmap, FSharpFunc<TResult, FSharpFunc<TResult, TResult>> folder, int parallelToDepth, SignPostTrees.SignPostTree<TSignpost, TLeaf> tree, int depth, SignPostTrees.SignPostTree<TSignpost, TLeaf> branch) {
            // The closure captures the fixed arguments so mapping.Invoke(d) yields a one-argument
            // function from branch to result that Array.Parallel.map can apply to both children.
            // An empty branch returns zero, a leaf returns leafmap of its value, and a node
            // combines its children's results with folder, left result first.
            FSharpFunc<int, FSharpFunc<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TResult>> mapping = new TreeFoldClosure<TSignpost, TLeaf, TResult>(zero, leafmap, folder, parallelToDepth, tree);
            var matchValue = SignPostTrees.DecomposeTree(branch);
            if (matchValue.IsChoice1Of3) {
                var leaf = ((FSharpChoice<TLeaf, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TSignpost, SignPostTrees.SignPostTree<TSignpost, TLeaf>>, Unit>.Choice1Of3) matchValue).Item;
                return leafmap.Invoke(leaf);
            }
            else {
                if (matchValue.IsChoice2Of3) {
                    var node = ((FSharpChoice<TLeaf, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TSignpost, SignPostTrees.SignPostTree<TSignpost, TLeaf>>, Unit>.Choice2Of3) matchValue).Item;
                    var right = node.Item3;
                    var left = node.Item1;
                    // Children of a node at depth d are folded at depth d + 1. With
                    // parallelToDepth 1 and a start depth of 0, nodes at depths 0 and 1 fold their
                    // children in parallel and deeper nodes fold sequentially; a negative
                    // parallelToDepth keeps the whole fold sequential. In the parallel case
                    // leafmap and folder may run on several threads at once.
                    if (depth <= parallelToDepth) {
                        // Array.Parallel.map keeps input order, so results[0] is the left child's
                        // value and results[1] the right's, matching the sequential path.
                        var results = ArrayModule.Parallel.Map(mapping.Invoke(depth + 1), new SignPostTrees.SignPostTree<TSignpost, TLeaf>[] {left, right});
                        return FSharpFunc<TResult, TResult>.InvokeFast(folder, results[0], results[1]);
                    }
                    else {
                        // Sequential path: C# evaluates arguments left to right, so the left
                        // subtree is folded before the right.
                        return FSharpFunc<TResult, TResult>.InvokeFast(folder, SignPostTrees.FoldTree(zero, leafmap, folder, parallelToDepth, tree, depth + 1, left), SignPostTrees.FoldTree(zero, leafmap, folder, parallelToDepth, tree, depth + 1, right));
                    }
                }
                else {
                    // The empty case is only reached when the branch passed in is itself empty,
                    // because children taken from a node are always rewrapped as NonEmpty.
                    return (zero);
                }
            }
        }

        /// <summary>
        /// Rebuilds a BinaryLeafTree as a SignPostTree and returns it together with the value
        /// computed for its root. A leaf keeps its item and gets leafmap of it; a node annotates
        /// both children, calls folder with the left and right values, uses the first part of the
        /// result as the new node's signpost and passes the second part upward. An empty branch
        /// throws.
        /// </summary>
        internal static Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue> AnnotateBinaryTree<TSignpost, TLeaf, TValue>(FSharpFunc<TLeaf, TValue> leafmap, FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TSignpost, TValue>>> folder, int parallelToDepth, int depth, BinaryLeafTrees.BinaryLeafTree<TLeaf> branch) {
            FSharpFunc<int, FSharpFunc<BinaryLeafTrees.BinaryLeafTree<TLeaf>, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>>> fld = new AnnotateBranchClosure<TSignpost, TLeaf, TValue>(leafmap, folder, parallelToDepth);
            // The matched choice has type Choice<(left, right), leaf, unit>: its first case
            // carries the pair of children and its second the leaf value, the reverse of
            // DecomposeTree's order.
            var matchValue = BinaryLeafTrees.ng(branch);
            if (matchValue.IsChoice2Of3) {
                var v = ((FSharpChoice<Tuple<BinaryLeafTrees.BinaryLeafTree<TLeaf>, BinaryLeafTrees.BinaryLeafTree<TLeaf>>, TLeaf, Unit>.Choice2Of3) matchValue).Item;
                return new Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>(SignPostTrees.SignPostTree<TSignpost, TLeaf>.NewNonEmpty(SignPostTrees.NonEmptySignPostTree<TSignpost, TLeaf>.NewNELeaf(v)), leafmap.Invoke(v));
            }
            else {
                if (matchValue.IsChoice1Of3) {
                    var node = ((FSharpChoice<Tuple<BinaryLeafTrees.BinaryLeafTree<TLeaf>, BinaryLeafTrees.BinaryLeafTree<TLeaf>>, TLeaf, Unit>.Choice1Of3) matchValue).Item;
                    var right = node.Item2;
                    var left = node.Item1;
                    Tuple<Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>> dualRec;
                    // The same depth rule as FoldTree: nodes at depth up to parallelToDepth
                    // annotate their two children concurrently, each at depth + 1.
                    if (depth <= parallelToDepth) {
                        var results = ArrayModule.Parallel.Map(fld.Invoke(depth + 1), new BinaryLeafTrees.BinaryLeafTree<TLeaf>[] {left, right});
                        dualRec = new Tuple<Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>>(results[0], results[1]);
                    }
                    else {
                        dualRec = new Tuple<Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>>(SignPostTrees.AnnotateBinaryTree(leafmap, folder, parallelToDepth, depth + 1, left), SignPostTrees.AnnotateBinaryTree(leafmap, folder, parallelToDepth, depth + 1, right));
                    }

                    // The numbering is crossed: snd2 and tree2 come from the left child (Item1),
                    // snd1 and tree1 from the right (Item2). folder therefore receives (leftValue,
                    // rightValue) and makenode gets (left, signpost, right), keeping the input
                    // tree's left-right order.
                    var snd1 = dualRec.Item2.Item2;
                    var snd2 = dualRec.Item1.Item2;
                    var tree1 = dualRec.Item2.Item1;
                    var tree2 = dualRec.Item1.Item1;
                    // Example with leafmap returning 1 and folder (a, b) -> (a + b, a + b): a node
                    // over two leaves gets signpost 2 and passes 2 up, and its parent over that
                    // node and one more leaf gets signpost 3, so each signpost counts the leaves
                    // beneath it.
                    var tupled_arg = FSharpFunc<TValue, TValue>.InvokeFast(folder, snd2, snd1);
                    var snd = tupled_arg.Item2;
                    var fst1 = tupled_arg.Item1;
                    return new Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>(SignPostTrees.makenode<TSignpost, TLeaf>(tree2, fst1, tree1), snd);
                }
                else {
                    // annotateLeafTree deals with an empty root itself, so this fires only if an
                    // empty branch turns up below the root.
                    throw new System.ArgumentException("branch should not be Empty");
                }
            }
        }

        // Annotation of a binary tree of type 't to produce a structure preserving tree of type ('signpost * 'u) tree.
        // 'signpost values are produced for each node in the tree by successively folding from the leaves up to the root.
        // 'u is a specified value for leaf traversals.
        /// <summary>
        /// Annotates a Binary Leaf tree with signposts (the fold is determined by the leafmap and folder functions)
        /// Each leaf of the tree is mapped to a tuple of a leaf and a value based on mapping in the leaf itself
        /// e.g. the length of the path from the root of the tree.
        /// Then moving up the tree two child branches are annotated with a value and this is combined to produce
        /// a new value that is passed into the annotation. Different behaviours is each leaf's annotation and
        /// in each node's fold produce interesting behaviours
        /// For example: 1) counting nodes
        ///              2) finding the minimum path to a leaf 0(only) or 1 (one or more) using second function
        ///              3) finding the maximum path to a leaf via a long path only applies to folding up to a leaf
        ///                 to produce the tuple not to produce the output chain of signposts.
        /// </summary>
        /// <param name="leafmap">mapping function from leaves to an annotated leaf value</param>
        /// <param name="folder">a fold function: 'a -> 'a -> ('signpost * 'a)</param>
        /// <param name="parallelToDepth">Goes parallel up to this depth in the tree</param>
        /// <param name="tree">Tree to be annotated</param>
        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        public static SignPostTrees.SignPostTree<TSignpost, TLeaf> annotateLeafTree<TLeaf, TValue, TSignpost>(FSharpFunc<TLeaf, TValue> leafmap, FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TSignpost, TValue>>> folder, int parallelToDepth, BinaryLeafTrees.BinaryLeafTree<TLeaf> tree) {
            // An empty input gives the shared Empty tree, detected by a type test on _Empty;
            // otherwise annotation starts at depth 0 through the closure, and only the rebuilt
            // tree is returned, dropping the root's folded value.
            FSharpFunc<int, FSharpFunc<BinaryLeafTrees.BinaryLeafTree<TLeaf>, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>>> mapping = new AnnotateLeafTreeClosure<TLeaf, TValue, TSignpost>(leafmap, folder, parallelToDepth);
            if (tree is BinaryLeafTrees.BinaryLeafTree<TLeaf>._Empty) {
                return SignPostTrees.SignPostTree<TSignpost, TLeaf>.Empty;
            }
            else {
                return mapping.Invoke(0).Invoke(tree).Item1;
            }
        }
        /// <summary>
        /// Like AnnotateBinaryTree but the input is already a SignPostTree: leaves are kept and
        /// mapped with leafmap, and at each node folder receives the old signpost and the left and
        /// right child values and returns the replacement signpost and the value passed upward.
        /// Tree shape and leaf values are unchanged; only the signposts are replaced, possibly by
        /// values of another type.
        /// </summary>
        internal static Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue> ReannotateSubtree<TOldSignpost, TNewSignpost, TLeaf, TValue>(FSharpFunc<TLeaf, TValue> leafmap, FSharpFunc<TOldSignpost, FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TNewSignpost, TValue>>>> folder, int parallelToDepth, int depth, SignPostTrees.SignPostTree<TOldSignpost, TLeaf> branch) {
            FSharpFunc<int, FSharpFunc<SignPostTrees.SignPostTree<TOldSignpost, TLeaf>, Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>>> fld = new ReannotateSubtreeClosure<TOldSignpost, TNewSignpost, TLeaf, TValue>(leafmap, folder, parallelToDepth);
            var matchValue = SignPostTrees.DecomposeTree(branch);
            if (matchValue.IsChoice1Of3) {
                var v = ((FSharpChoice<TLeaf, Tuple<SignPostTrees.SignPostTree<TOldSignpost, TLeaf>, TOldSignpost, SignPostTrees.SignPostTree<TOldSignpost, TLeaf>>, Unit>.Choice1Of3) matchValue).Item;
                return new Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>(SignPostTrees.SignPostTree<TNewSignpost, TLeaf>.NewNonEmpty(SignPostTrees.NonEmptySignPostTree<TNewSignpost, TLeaf>.NewNELeaf(v)), leafmap.Invoke(v));
            }
            else {
                if (matchValue.IsChoice2Of3) {
                    var node = ((FSharpChoice<TLeaf, Tuple<SignPostTrees.SignPostTree<TOldSignpost, TLeaf>, TOldSignpost, SignPostTrees.SignPostTree<TOldSignpost, TLeaf>>, Unit>.Choice2Of3) matchValue).Item;
                    var right = node.Item3;
                    var signpost = node.Item2;
                    var left = node.Item1;
                    Tuple<Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>, Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>> dualRec;
                    // Nodes at depth up to parallelToDepth process both children concurrently
                    // through the closure, each one level deeper.
                    if (depth <= parallelToDepth) {
                        var results = ArrayModule.Parallel.Map(fld.Invoke(depth + 1), new SignPostTrees.SignPostTree<TOldSignpost, TLeaf>[] {left, right});
                        dualRec = new Tuple<Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>, Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>>(results[0], results[1]);
                    }
                    else {
                        dualRec = new Tuple<Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>, Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>>(SignPostTrees.ReannotateSubtree(leafmap, folder, parallelToDepth, depth + 1, left), SignPostTrees.ReannotateSubtree(leafmap, folder, parallelToDepth, depth + 1, right));
                    }

                    // Here tree1 and snd2 hold the left results and tree2 and snd1 the right ones,
                    // the opposite numbering from AnnotateBinaryTree; folder and makenode still
                    // receive left before right.
                    var tree2 = dualRec.Item2.Item1;
                    var tree1 = dualRec.Item1.Item1;
                    var snd1 = dualRec.Item2.Item2;
                    var snd2 = dualRec.Item1.Item2;
                    // Example with leafmap always 1 and folder (s, a, b) -> ((s, max a b + 1), max
                    // a b + 1): a node over two leaves gets signpost (s, 2) and passes 2 up, so
                    // each new signpost pairs the old one with the height of its subtree.
                    var tupled_arg = FSharpFunc<TOldSignpost, TValue>.InvokeFast<TValue, Tuple<TNewSignpost, TValue>>(folder, signpost, snd2, snd1);
                    var snd = tupled_arg.Item2;
                    var newsignpost = tupled_arg.Item1;
                    return new Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>(SignPostTrees.makenode<TNewSignpost, TLeaf>(tree1, newsignpost, tree2), snd);
                }
                else {
                    // Only an empty branch passed in directly reaches this, because reannotate
                    // handles an empty root itself and children taken from nodes are always
                    // NonEmpty.
                    throw new System.ArgumentException("branch should not be Empty");
                }
            }
        }

        [CompilationArgumentCounts(new int[] { 1, 1, 1, 1 })]
        public static SignPostTrees.SignPostTree<TNewSignpost, TLeaf> reannotate<TLeaf, TValue, TOldSignpost, TNewSignpost>(FSharpFunc<TLeaf, TValue> leafmap, FSharpFunc<TOldSignpost, FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TNewSignpost, TValue>>>> folder, int parallelToDepth, SignPostTrees.SignPostTree<TOldSignpost, TLeaf> tree) {
            // An empty tree, detected through DecomposeTree's third case, maps to the Empty tree
            // of the new signpost type; otherwise reannotation starts at depth 0 and the root's
            // value is dropped.
            FSharpFunc<int, FSharpFunc<SignPostTrees.SignPostTree<TOldSignpost, TLeaf>, Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>>> mapping = new ReannotateClosure<TLeaf, TValue, TOldSignpost, TNewSignpost>(leafmap, folder, parallelToDepth);
            if (SignPostTrees.DecomposeTree(tree).IsChoice3Of3) {
                return SignPostTrees.SignPostTree<TNewSignpost, TLeaf>.Empty;
            }
            else {
                return mapping.Invoke(0).Invoke(tree).Item1;
            }
        }
        /// <summary>
        /// Grows a tree top-down from a seed input: splitOrLeaf decides for each input whether to
        /// stop with a leaf or split into two inputs and a signpost. The result is never Empty and
        /// never has empty children, so makenode cannot throw here. Termination depends on
        /// splitOrLeaf eventually returning LeafValue on every branch.
        /// </summary>
        internal static SignPostTrees.SignPostTree<TSignpost, TLeaf> BuildTree<TInput, TLeaf, TSignpost>(FSharpFunc<TInput, SignPostTrees.SplitOrLeafValue<TInput, TSignpost, TLeaf>> splitOrLeaf, TInput input) {
            // recLoop is BuildTree with the splitter fixed, in the one-argument form that
            // Array.Parallel.map needs for the ParallelSplit case.
            FSharpFunc<TInput, SignPostTrees.SignPostTree<TSignpost, TLeaf>> recLoop = new SplitOrLeafBuilder<TInput, TLeaf, TSignpost>(splitOrLeaf);
            var matchValue = splitOrLeaf.Invoke(input);
            if (matchValue.IsSerialSplit) {
                var serial = (SignPostTrees.SplitOrLeafValue<TInput, TSignpost, TLeaf>.SerialSplit) matchValue;
                var signpost = serial.item2;
                var left = serial.item1;
                var right = serial.item3;
                // The left half is built completely before the right, since C# evaluates arguments
                // left to right.
                return SignPostTrees.makenode<TSignpost, TLeaf>(SignPostTrees.BuildTree(splitOrLeaf, left), signpost, SignPostTrees.BuildTree(splitOrLeaf, right));
            }
            else {
                if (matchValue.IsParallelSplit) {
                    var parallel = (SignPostTrees.SplitOrLeafValue<TInput, TSignpost, TLeaf>.ParallelSplit) matchValue;
                    var signpost = parallel.item2;
                    var right = parallel.item3;
                    var left = parallel.item1;
                    // Only this level's two halves run concurrently; whether their own halves do
                    // so again depends on what splitOrLeaf returns for them. Results come back in
                    // input order, left then right.
                    var results = ArrayModule.Parallel.Map(recLoop, new TInput[] {left, right});
                    return SignPostTrees.makenode<TSignpost, TLeaf>(results[0], signpost, results[1]);
                }
                else {
                    // A LeafValue becomes a single-leaf tree wrapped as NonEmpty.
                    var value = ((SignPostTrees.SplitOrLeafValue<TInput, TSignpost, TLeaf>.LeafValue) matchValue).item;
                    return SignPostTrees.SignPostTree<TSignpost, TLeaf>.NewNonEmpty(SignPostTrees.NonEmptySignPostTree<TSignpost, TLeaf>.NewNELeaf(value));
                }
            }
        }
        /// Returns blank if not a node, or LEFT / RIGHT child of node if asked.
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        public static SignPostTrees.SignPostTree<TSignpost, TLeaf> child<TSignpost, TLeaf>(SignPostTrees.DirectionChoice direction, SignPostTrees.SignPostTree<TSignpost, TLeaf> tree) {
            // A leaf or an empty tree yields Empty. Any direction whose IsRight is false selects
            // the left child.
            var matchValue = SignPostTrees.DecomposeTree(tree);
            if (matchValue.IsChoice2Of3) {
                var node = ((FSharpChoice<TLeaf, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TSignpost, SignPostTrees.SignPostTree<TSignpost, TLeaf>>, Unit>.Choice2Of3) matchValue).Item;
                if (direction.IsRight) {
                    return node.Item3;
                }
                else {
                    return node.Item1;
                }
            }
            else {
                return SignPostTrees.SignPostTree<TSignpost, TLeaf>.Empty;
            }
        }
        /// <summary>
        /// Walks a tree while threading a state. At a node, downrule picks the child to visit first
        /// and that child is folded recursively from the current state; seeSecondRule then gets the
        /// signpost, the direction other(follow) and the new state, and decides whether the child
        /// in that direction is visited as well. A leaf is folded into the state with leaffolder,
        /// and an empty tree returns the state unchanged.
        /// </summary>
        internal static TState FoldWithDownRule<TState, TSignpost, TLeaf>(FSharpFunc<TSignpost, SignPostTrees.DirectionChoice> downrule, FSharpFunc<TState, FSharpFunc<TLeaf, TState>> leaffolder, FSharpFunc<TSignpost, FSharpFunc<SignPostTrees.DirectionChoice, FSharpFunc<TState, bool>>> seeSecondRule, SignPostTrees.SignPostTree<TSignpost, TLeaf> branch, TState current) {
            // The loop takes the place of the second recursive call: when the second child is to
            // be visited, branch and current are replaced and the loop repeats, so only the
            // first-visited children add stack depth.
            while (true)
                {
                var matchValue = SignPostTrees.DecomposeTree(branch);
                if (matchValue.IsChoice2Of3) {
                    var signpost = ((FSharpChoice<TLeaf, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TSignpost, SignPostTrees.SignPostTree<TSignpost, TLeaf>>, Unit>.Choice2Of3) matchValue).Item.Item2;
                    var follow = downrule.Invoke(signpost);
                    var proposed = SignPostTrees.FoldWithDownRule(downrule, leaffolder, seeSecondRule, SignPostTrees.child(follow, branch), current);
                    // If seeSecondRule returns false the second child is skipped and proposed is
                    // the final state, which lets a walk stop after one side, for example a lookup
                    // that has already found its answer.
                    if (FSharpFunc<TSignpost, SignPostTrees.DirectionChoice>.InvokeFast<TState, bool>(seeSecondRule, signpost, SignPostTrees.other(follow), proposed)) {
                        // Example: if downrule picks Left for a signpost and seeSecondRule returns
                        // true, the loop continues into the child given by other(Left), starting
                        // from the state produced by the left side.
                        var current1 = proposed;
                        var branch1 = SignPostTrees.child(SignPostTrees.other(follow), branch);
                        branch = branch1;
                        current = current1;
                    }
                    else {
                        return proposed;
                    }
                }
                else {
                    if (matchValue.IsChoice3Of3) {
                        return current;
                    }
                    else {
                        var leaf = ((FSharpChoice<TLeaf, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TSignpost, SignPostTrees.SignPostTree<TSignpost, TLeaf>>, Unit>.Choice1Of3) matchValue).Item;
                        return FSharpFunc<TState, TLeaf>.InvokeFast(leaffolder, current, leaf);
                    }
                }
                }
        }

        /// <summary>
        /// Two-argument closure over FoldTree's fixed arguments; Invoke(depth, branch) re-enters
        /// FoldTree. Deriving from OptimizedClosures.FSharpFunc lets FoldTree call Invoke(depth) to
        /// obtain the partially applied function it hands to Array.Parallel.map.
        /// </summary>
        [Serializable]
        internal sealed class TreeFoldClosure<TSignpost, TLeaf, TResult> : OptimizedClosures.FSharpFunc<int, SignPostTrees.SignPostTree<TSignpost, TLeaf>, TResult>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public TResult zero;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TLeaf, TResult> leafmap;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TResult, FSharpFunc<TResult, TResult>> folder;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int parallelToDepth;
            /// <summary>
            /// Carried along and passed back to FoldTree unchanged on each call.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public SignPostTrees.SignPostTree<TSignpost, TLeaf> tree;
            [DebuggerNonUserCode]
            internal TreeFoldClosure(TResult zero, FSharpFunc<TLeaf, TResult> leafmap, FSharpFunc<TResult, FSharpFunc<TResult, TResult>> folder, int parallelToDepth, SignPostTrees.SignPostTree<TSignpost, TLeaf> tree)
            {
                this.zero = zero;
                this.leafmap = leafmap;
                this.folder = folder;
                this.parallelToDepth = parallelToDepth;
                this.tree = tree;
            }
            /// <summary>
            /// Each invocation is a fresh FoldTree call at the given depth, so the parallel rule is
            /// re-applied below the branch.
            /// </summary>
            public override TResult Invoke(int depth, SignPostTrees.SignPostTree<TSignpost, TLeaf> branch)
            {
                return SignPostTrees.FoldTree(zero, leafmap, folder, parallelToDepth, tree, depth, branch);
            }
        }

        /// <summary>
        /// Captures annotateLeafTree's arguments so the root call can be made as
        /// mapping.Invoke(0).Invoke(tree); Invoke simply forwards to AnnotateBinaryTree with the
        /// stored arguments.
        /// </summary>
        [Serializable]
        internal sealed class AnnotateLeafTreeClosure<TLeaf, TValue, TSignpost> : OptimizedClosures.FSharpFunc<int, BinaryLeafTrees.BinaryLeafTree<TLeaf>, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TLeaf, TValue> leafmap;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TSignpost, TValue>>> folder;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int parallelToDepth;
            [DebuggerNonUserCode]
            internal AnnotateLeafTreeClosure(FSharpFunc<TLeaf, TValue> leafmap, FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TSignpost, TValue>>> folder, int parallelToDepth)
            {
                this.leafmap = leafmap;
                this.folder = folder;
                this.parallelToDepth = parallelToDepth;
            }
            public override Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue> Invoke(int depth, BinaryLeafTrees.BinaryLeafTree<TLeaf> branch)
            {
                return SignPostTrees.AnnotateBinaryTree<TSignpost, TLeaf, TValue>(leafmap, folder, parallelToDepth, depth, branch);
            }
        }

        /// <summary>
        /// Same forwarding to AnnotateBinaryTree, used inside AnnotateBinaryTree so
        /// Array.Parallel.map can annotate both children at depth + 1.
        /// </summary>
        [Serializable]
        internal sealed class AnnotateBranchClosure<TSignpost, TLeaf, TValue> : OptimizedClosures.FSharpFunc<int, BinaryLeafTrees.BinaryLeafTree<TLeaf>, Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TLeaf, TValue> leafmap;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TSignpost, TValue>>> folder;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int parallelToDepth;
            [DebuggerNonUserCode]
            internal AnnotateBranchClosure(FSharpFunc<TLeaf, TValue> leafmap, FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TSignpost, TValue>>> folder, int parallelToDepth)
            {
                this.leafmap = leafmap;
                this.folder = folder;
                this.parallelToDepth = parallelToDepth;
            }
            public override Tuple<SignPostTrees.SignPostTree<TSignpost, TLeaf>, TValue> Invoke(int depth, BinaryLeafTrees.BinaryLeafTree<TLeaf> branch)
            {
                return SignPostTrees.AnnotateBinaryTree<TSignpost, TLeaf, TValue>(leafmap, folder, parallelToDepth, depth, branch);
            }
        }

        /// <summary>
        /// Captures reannotate's arguments for the root call at depth 0, forwarding to
        /// ReannotateSubtree.
        /// </summary>
        [Serializable]
        internal sealed class ReannotateClosure<TLeaf, TValue, TOldSignpost, TNewSignpost> : OptimizedClosures.FSharpFunc<int, SignPostTrees.SignPostTree<TOldSignpost, TLeaf>, Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TLeaf, TValue> leafmap;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TOldSignpost, FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TNewSignpost, TValue>>>> folder;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int parallelToDepth;
            [DebuggerNonUserCode]
            internal ReannotateClosure(FSharpFunc<TLeaf, TValue> leafmap, FSharpFunc<TOldSignpost, FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TNewSignpost, TValue>>>> folder, int parallelToDepth)
            {
                this.leafmap = leafmap;
                this.folder = folder;
                this.parallelToDepth = parallelToDepth;
            }
            public override Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue> Invoke(int depth, SignPostTrees.SignPostTree<TOldSignpost, TLeaf> branch)
            {
                return SignPostTrees.ReannotateSubtree<TOldSignpost, TNewSignpost, TLeaf, TValue>(leafmap, folder, parallelToDepth, depth, branch);
            }
        }

        /// <summary>
        /// Same forwarding to ReannotateSubtree, used inside ReannotateSubtree for the concurrent
        /// processing of a node's two children.
        /// </summary>
        [Serializable]
        internal sealed class ReannotateSubtreeClosure<TOldSignpost, TNewSignpost, TLeaf, TValue> : OptimizedClosures.FSharpFunc<int, SignPostTrees.SignPostTree<TOldSignpost, TLeaf>, Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TLeaf, TValue> leafmap;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TOldSignpost, FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TNewSignpost, TValue>>>> folder;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public int parallelToDepth;
            [DebuggerNonUserCode]
            internal ReannotateSubtreeClosure(FSharpFunc<TLeaf, TValue> leafmap, FSharpFunc<TOldSignpost, FSharpFunc<TValue, FSharpFunc<TValue, Tuple<TNewSignpost, TValue>>>> folder, int parallelToDepth)
            {
                this.leafmap = leafmap;
                this.folder = folder;
                this.parallelToDepth = parallelToDepth;
            }
            public override Tuple<SignPostTrees.SignPostTree<TNewSignpost, TLeaf>, TValue> Invoke(int depth, SignPostTrees.SignPostTree<TOldSignpost, TLeaf> branch)
            {
                return SignPostTrees.ReannotateSubtree<TOldSignpost, TNewSignpost, TLeaf, TValue>(leafmap, folder, parallelToDepth, depth, branch);
            }
        }

        /// <summary>
        /// BuildTree with the splitter fixed, as a one-argument function; it has no depth argument
        /// because BuildTree's parallelism is chosen by the splitter's ParallelSplit results rather
        /// than by depth.
        /// </summary>
        [Serializable]
        internal sealed class SplitOrLeafBuilder<TInput, TLeaf, TSignpost> : FSharpFunc<TInput, SignPostTrees.SignPostTree<TSignpost, TLeaf>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<TInput, SignPostTrees.SplitOrLeafValue<TInput, TSignpost, TLeaf>> splitOrLeaf;
            [DebuggerNonUserCode]
            internal SplitOrLeafBuilder(FSharpFunc<TInput, SignPostTrees.SplitOrLeafValue<TInput, TSignpost, TLeaf>> splitOrLeaf)
            {
                this.splitOrLeaf = splitOrLeaf;
            }
            /// <summary>
            /// Runs a full BuildTree on one half of a ParallelSplit, so each half may itself split
            /// serially or in parallel.
            /// </summary>
            public override SignPostTrees.SignPostTree<TSignpost, TLeaf> Invoke(TInput input)
            {
                return SignPostTrees.BuildTree<TInput, TLeaf, TSignpost>(splitOrLeaf, input);
            }
        }
    }
}
