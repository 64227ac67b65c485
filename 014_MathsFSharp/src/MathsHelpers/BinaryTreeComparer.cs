/*
 * Orders two binary trees for F# structural comparison. A null right-hand tree ranks below any
 * tree, a Node ranks above any non-Node case, and two non-Node values tie. Two Nodes are compared
 * field by field (item1, then item2, then item3), returning the first non-zero result.
 */
namespace MathsHelpers
{
    using Microsoft.FSharp.Core;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    internal static class BinaryTreeComparer
    {
        internal static int CompareTrees<a>(MathsLib.DataStructures.BinaryTree<a> @this, MathsLib.DataStructures.BinaryTree<a> obj, Unit unitVar)
        {
            if (obj != null)
            {
                // Each side is tagged 1 for a Node and 0 otherwise; when the tags differ their
                // difference is the result, e.g. a Node against a non-Node gives 1 - 0 = 1.
                int num = (@this is MathsLib.DataStructures.BinaryTree<a>.Node) ? 1 : 0;
                int num2 = (obj is MathsLib.DataStructures.BinaryTree<a>.Node) ? 1 : 0;
                if (num == num2)
                {
                    if (@this is MathsLib.DataStructures.BinaryTree<a>.Node)
                    {
                        MathsLib.DataStructures.BinaryTree<a>.Node node = (MathsLib.DataStructures.BinaryTree<a>.Node) @this;
                        MathsLib.DataStructures.BinaryTree<a>.Node node2 = (MathsLib.DataStructures.BinaryTree<a>.Node) obj;
                        IComparer comparer = LanguagePrimitives.GenericComparer;
                        int num3 = node.item1.CompareTo(node2.item1, comparer);
                        // The nested sign checks return num3 as soon as it is non-zero and move on
                        // to the next field only on a tie.
                        if (num3 >= 0)
                        {
                            if (num3 <= 0)
                            {
                                num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(LanguagePrimitives.GenericComparer, node.item2, node2.item2);
                                if (num3 >= 0)
                                {
                                    if (num3 <= 0)
                                    {
                                        return node.item3.CompareTo(node2.item3, LanguagePrimitives.GenericComparer);
                                    }
                                    return num3;
                                }
                                return num3;
                            }
                            return num3;
                        }
                        return num3;
                    }
                    return 0;
                }
                return (num - num2);
            }
            return 1;
        }
    }
}
