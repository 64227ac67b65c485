/*
 * Runs recursive map, fold, upward accumulation, unfold and rule-driven traversal over BinaryTree
 * values, and can spread the work on a node's two children over threads. Map, fold and accumulate
 * take a parallelToDepth and a current depth. While the depth is within that limit, they send both
 * children through Array.Parallel.Map using a small closure that carries the fixed arguments and
 * receives depth + 1; past the limit, they recurse on the calling thread. unfold instead lets its
 * generator choose, state by state, through the HowToSplit union whether to split Serial, Parallel
 * or End. DirectionChoice picks a child for child and FoldTreeWithRules, and the remaining closure
 * classes adapt two-argument and tuple functions into the three-argument combine shape used by the
 * folds and accumulation.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;

namespace MathsLib.DataStructures {
  //////////////////////
  //Introduces the ability for binary trees to be processed in parallel at nodes
  //////////////////////
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class BinaryTrees {
    
    /// <summary>
    /// Applies f to every node value and returns a tree of the same shape; null and any non-Node
    /// input give Empty. Nodes with depth &lt; parallelToDepth map their two children concurrently,
    /// so f may run on several threads at once and must tolerate that. Example: with depth 0 and
    /// parallelToDepth 2, the root and its two children split in parallel, and each subtree rooted
    /// at depth 2 is mapped serially.
    /// </summary>
    internal static BinaryTree<b> MapTreeParallel<a, b>(FSharpFunc<a, b> f, int parallelToDepth, int depth, BinaryTree<a> branch) {
      // Fixes f and parallelToDepth so that only the depth and the branch vary per call; a new
      // closure is built on every call, including calls for Empty and for serial branches.
      var recurse = new MapTreeClosure<a, b>(f, parallelToDepth);
      if (object.ReferenceEquals(branch, null))
        return BinaryTree<b>.Empty;
      else if (branch.GetType() == typeof(BinaryTree<a>.Node)) {
        // item1 is the left subtree, item2 the stored value and item3 the right subtree, which is
        // the order r0, r1, r2 follows.
        var branch2 = (BinaryTree<a>.Node)branch;
        var r2 = branch2.item3;
        var r1 = branch2.item2;
        var r0 = branch2.item1;
        Tuple<BinaryTree<b>, BinaryTree<b>> _tcopy;
        // The test is strict, so with parallelToDepth 0 no node is mapped in parallel.
        if (depth < parallelToDepth) {
          var tmp = new BinaryTree<a>[] { r0, r2 };
          // Invoke(depth + 1) partially applies the two-argument closure, giving a function of the
          // branch alone. Array.Parallel.Map keeps the input order, so arr[0] is the mapped left
          // child and arr[1] the mapped right child.
          var arr = ArrayModule.Parallel.Map(recurse.Invoke(depth + 1), tmp);
          _tcopy = new Tuple<BinaryTree<b>, BinaryTree<b>>(arr[0], arr[1]);
        }
        else
          _tcopy = new Tuple<BinaryTree<b>, BinaryTree<b>>(
            MapTreeParallel(f, parallelToDepth
            , depth + 1, r0)
            , MapTreeParallel(f, parallelToDepth
            , depth + 1, r2));
        var _tuplecopy0 = _tcopy;
        var q = _tuplecopy0.Item2;
        var q_ = q;
        // f is applied to this node's own value only after both children have finished, and the
        // mapped children keep their left and right positions.
        return BinaryTree<b>.NewNode(
          _tuplecopy0.Item1, f.Invoke(r1), q_);
      }
      else
        return BinaryTree<b>.Empty;
    }
    /// <summary>
    /// Folds a tree bottom-up, letting baseCaseFunction cut the recursion short. It is asked first
    /// for every branch, Nodes included, and a Some result is returned as is without visiting that
    /// branch's children. Only a Node that gets None has both children folded and joined as
    /// combine(leftResult)(value)(rightResult). Any other branch that gets None raises
    /// ArgumentException, so baseCaseFunction must return Some for Empty.
    /// </summary>
    internal static a FoldWithBaseCase<b, a>(FSharpFunc<a, FSharpFunc<b, FSharpFunc<a, a>>> combine, FSharpFunc<BinaryTree<b>, FSharpOption<a>> baseCaseFunction, int parallelToDepth, int depth, BinaryTree<b> branch) {
      var recurse = new FoldBaseClosure<b, a>(combine, baseCaseFunction, parallelToDepth);
      var option = baseCaseFunction.Invoke(branch);
      if (option != null)
        return option.Value;
      else if (branch is BinaryTree<b>.Node) {
        var branch2 = (BinaryTree<b>.Node)branch;
        var right = branch2.item3;
        var mid = branch2.item2;
        var left = branch2.item1;
        Tuple<a, a> _tcopy;
        // Unlike the map and accumulate recursions, this test is inclusive. With parallelToDepth 0
        // and a start depth of 0, the root's two children are still folded in parallel, and every
        // depth up to and including parallelToDepth splits.
        if (depth <= parallelToDepth) {
          var tmp = new BinaryTree<b>[] { left, right };
          // The output order matches the input, so arr[0] is the left result and arr[1] the right;
          // combine and baseCaseFunction can be called from several threads here.
          var arr = ArrayModule.Parallel.Map(recurse.Invoke(depth + 1), tmp);
          _tcopy = new Tuple<a, a>(arr[0], arr[1]);
        }
        else
          _tcopy = new Tuple<a, a>(
            FoldWithBaseCase(combine, baseCaseFunction, parallelToDepth, depth + 1, left)
            , FoldWithBaseCase(combine, baseCaseFunction, parallelToDepth, depth + 1, right));
        var _tuplecopy0 = _tcopy;
        // The curried argument order matters when combine is not symmetric: left result first,
        // then the node value, then the right result.
        return combine.Invoke(_tuplecopy0.Item1).Invoke(mid).Invoke(_tuplecopy0.Item2);
      }
      else
        throw new ArgumentException(
          "baseCaseFunction Empty must return Some_ ");
    }
    /// <summary>
    /// Ternary fold in which Empty subtrees yield emptyValue. EmptyCaseFunction answers
    /// Some(emptyValue) for the Empty case and None for anything else, and it is handed to foldBase
    /// together with combine, parallelToDepth and the tree.
    /// </summary>
    public static a foldTernary<a, b>(FSharpFunc<a, FSharpFunc<b, FSharpFunc<a, a>>> combine, a emptyValue, int parallelToDepth, BinaryTree<b> tree) {
      return BinaryTrees.foldBase<a, b>(
        combine, new EmptyCaseFunction<a, b>(emptyValue), parallelToDepth, tree);
    }
    /// <summary>
    /// Builds a reusable folder from a binary operation. TernaryAddFunction turns add into combine
    /// x y z = add x (add y z). For example, with integer addition, a node holding 4 with subtree
    /// results 3 and 5 gives 3 + (4 + 5) = 12. The returned TreeFolder passes each tree it receives
    /// to foldTernary with emptyValue and parallelToDepth.
    /// </summary>
    public static FSharpFunc<BinaryTree<a>, a> foldBinary<a>(FSharpFunc<a, FSharpFunc<a, a>> add, a emptyValue, int parallelToDepth) {
      FSharpFunc<a, FSharpFunc<a, FSharpFunc<a, a>>> f1 = new TernaryAddFunction<a>(add);
      return new TreeFolder<a>(emptyValue, parallelToDepth, f1);
    }
    /// <summary>
    /// Returns a tree of the same shape in which each node holds add3 of three values: the left
    /// child's accumulated value, f of the node's own value, and the right child's accumulated
    /// value. An Empty child contributes zero. Example with f as identity, add3 summing and zero 0:
    /// leaves 2 and 3 under a root holding 5 stay 2 and 3, and the root becomes 2 + 5 + 3 = 10.
    /// Null and non-Node input give Empty.
    /// </summary>
    internal static BinaryTree<b> AccumulateSubtrees<a, b>(b zero, FSharpFunc<a, b> f, FSharpFunc<b, FSharpFunc<b, FSharpFunc<b, b>>> add3, int parallelToDepth, int depth, BinaryTree<a> _arg1) {
      // Carries zero, f, add3 and parallelToDepth so that the parallel map only has to supply the
      // depth and the branch.
      var recurse = new AccumulateClosure<a, b>(zero, f, add3, parallelToDepth);
      if (object.ReferenceEquals(_arg1, null))
        return BinaryTree<b>.Empty;
      else if (_arg1.GetType() == typeof(BinaryTree<a>.Node)) {
        var branch = (BinaryTree<a>.Node)_arg1;
        var right = branch.item3;
        var mid = branch.item2;
        var left = branch.item1;
        Tuple<BinaryTree<b>, BinaryTree<b>> _tcopy;
        // Strict test as in MapTreeParallel: with parallelToDepth 0 the whole tree is accumulated
        // serially.
        if (depth < parallelToDepth) {
          var tmp = new BinaryTree<a>[] { left, right };
          var arr = ArrayModule.Parallel.Map(recurse.Invoke(depth + 1), tmp);
          _tcopy = new Tuple<BinaryTree<b>, BinaryTree<b>>(arr[0], arr[1]);
        }
        else
          _tcopy = new Tuple<BinaryTree<b>, BinaryTree<b>>(
            AccumulateSubtrees(zero, f, add3, parallelToDepth, depth + 1, left)
            , AccumulateSubtrees(zero, f, add3, parallelToDepth, depth + 1, right));
        // Both accumulated subtrees exist before their roots are read, so each child's root value
        // already covers everything below it.
        var _tuplecopy0 = _tcopy;
        var answerright = _tuplecopy0.Item2;
        var answerleft = _tuplecopy0.Item1;
        var q = answerleft;
        var v = add3;
        b w;
        // A Node child contributes the value stored at its root (item2), and an Empty child
        // contributes zero; with addition and zero 0, for instance, a missing child adds nothing.
        if (q.GetType() == typeof(BinaryTree<b>.Node)) {
          var Node1 = (BinaryTree<b>.Node)q;
          w = Node1.item2;
        }
        else
          w = zero;
        // f is applied to the raw node value, and its result becomes the middle argument of add3.
        var x = f.Invoke(mid);
        b y;
        if (answerright.GetType() == typeof(BinaryTree<b>.Node)) {
          var Node2 = (BinaryTree<b>.Node)answerright;
          y = Node2.item2;
        }
        else
          y = zero;
        // The accumulated children become the new node's subtrees, so the output mirrors the
        // input's shape while each node's value summarises its whole subtree.
        return BinaryTree<b>.NewNode(q,
          v.Invoke(w).Invoke(x).Invoke(y), answerright);
      }
      else
        return BinaryTree<b>.Empty;
    }
    /// <summary>
    /// Upward accumulation with a two-argument add. add is wrapped in AccumulateAddWrapper to fit
    /// the three-argument combine type that accumulateUpwards3 takes, and zero, f, parallelToDepth
    /// and the tree are passed through unchanged.
    /// </summary>
    public static BinaryTree<b> accumulateUpwards<b, a>(b zero, FSharpFunc<a, b> f, FSharpFunc<b, FSharpFunc<b, b>> add, int parallelToDepth, BinaryTree<a> tree) {
      var f2 = BinaryTrees.accumulateUpwards3<b, a>(
        zero, f, new AccumulateAddWrapper<b>(add), parallelToDepth, tree);
      return f2;
    }
    /// <summary>
    /// Pairs each node value with an accumulated b. ValueTupleWrapper lifts values to (Some value,
    /// f value), and accumulation starts from (None, zero). TupleCombiner joins three pairs by
    /// keeping the middle pair's option and applying add3 to the three b parts. The result is
    /// mapped with ValueExtractor, which unwraps the option back to the value and throws if any
    /// node carries None.
    /// </summary>
    public static BinaryTree<Tuple<a, b>> annotate3<a, b>(FSharpFunc<a, b> f, b zero, FSharpFunc<b, FSharpFunc<b, FSharpFunc<b, b>>> add3, int parallelToDepth, BinaryTree<a> tree) {
      var f2 = BinaryTrees.map<Tuple<FSharpOption<a>, b>, Tuple<a, b>>(ValueExtractor<a, b>.Instance,
        parallelToDepth,
        BinaryTrees.accumulateUpwards3<Tuple<FSharpOption<a>, b>, a>(new Tuple<FSharpOption<a>, b>(null, zero),
        new ValueTupleWrapper<a, b>(f), new TupleCombiner<a, b>(add3), parallelToDepth, tree));
      return f2;
    }
    /// <summary>
    /// True when the tree equals Empty under F# generic equality.
    /// </summary>
    public static bool isEmpty<a>(BinaryTree<a> tree) {
      return tree.Equals(BinaryTree<a>.Empty, LanguagePrimitives.GenericEqualityComparer);
    }
    /// <summary>
    /// True only for a Node whose left and right subtrees both equal Empty; null, Empty and any
    /// Node with a child give false.
    /// </summary>
    public static bool isLeaf<a>(BinaryTree<a> tree) {
      int num;
      // num is 0 only for the leaf case; every other path sets 1.
      if (object.ReferenceEquals(tree, null))
        num = 1;
      else if (tree.GetType() == typeof(BinaryTree<a>.Node)) {
        var Node = (BinaryTree<a>.Node)tree;
        if (Node.item1.Equals(BinaryTree<a>.Empty, LanguagePrimitives.GenericEqualityComparer))
          if (Node.item3.Equals(BinaryTree<a>.Empty, LanguagePrimitives.GenericEqualityComparer))
            num = 0;
          else
            num = 1;
        else
          num = 1;
      }
      else
        num = 1;
      return num == 0;
    }
    /// <summary>
    /// Folds with DepthCombiner, which ignores node values and returns one more than the larger of
    /// its two child results. It uses 0 as the Empty value and passes 0 as parallelToDepth.
    /// </summary>
    public static int depth<a>(BinaryTree<a> tree) {
      return BinaryTrees.foldTernary(
        DepthCombiner<a>.Instance,
        0,
        0,
        tree);
    }
    internal static int CompareSplits<intype, nodetype>(HowToSplit<intype, nodetype> @this, HowToSplit<intype, nodetype> obj, Unit unitVar) {
      if (@this is HowToSplit<intype, nodetype>.Serial) {
        var thisSerial = (HowToSplit<intype, nodetype>.Serial)@this;
        var thatSerial = (HowToSplit<intype, nodetype>.Serial)obj;
        var num6 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          LanguagePrimitives.GenericComparer, thisSerial.item1, thatSerial.item1);
        if (num6 != 0)
          return num6;
        var num7 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          LanguagePrimitives.GenericComparer, thisSerial.item2, thatSerial.item2);
        if (num7 != 0)
          return num7;
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          LanguagePrimitives.GenericComparer, thisSerial.item3, thatSerial.item3);
      }
      else if (@this is HowToSplit<intype, nodetype>.Parallel) {
        var thisParallel = (HowToSplit<intype, nodetype>.Parallel)@this;
        var thatParallel = (HowToSplit<intype, nodetype>.Parallel)obj;
        var num6 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          LanguagePrimitives.GenericComparer, thisParallel.item1, thatParallel.item1);
        if (num6 != 0)
          return num6;
        var num7 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          LanguagePrimitives.GenericComparer, thisParallel.item2, thatParallel.item2);
        if (num7 != 0)
          return num7;
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          LanguagePrimitives.GenericComparer, thisParallel.item3, thatParallel.item3);
      }
      else
        return 0;
    }
    /// <summary>
    /// Same lexicographic field comparison as CompareSplits, but each field uses the caller's
    /// comparer; used by the structural CompareTo overload.
    /// </summary>
    internal static int CompareSplitsWith<intype, nodetype>(IComparer comp, HowToSplit<intype, nodetype> @this, HowToSplit<intype, nodetype> objTemp, Unit unitVar) {
      if (@this is HowToSplit<intype, nodetype>.Serial) {
        var thisSerial = (HowToSplit<intype, nodetype>.Serial)@this;
        var thatSerial = (HowToSplit<intype, nodetype>.Serial)objTemp;
        var num6 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          comp, thisSerial.item1, thatSerial.item1);
        if (num6 != 0)
          return num6;
        var num7 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          comp, thisSerial.item2, thatSerial.item2);
        if (num7 != 0)
          return num7;
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          comp, thisSerial.item3, thatSerial.item3);
      }
      else if (@this is HowToSplit<intype, nodetype>.Parallel) {
        var thisParallel = (HowToSplit<intype, nodetype>.Parallel)@this;
        var thatParallel = (HowToSplit<intype, nodetype>.Parallel)objTemp;
        var num6 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          comp, thisParallel.item1, thatParallel.item1);
        if (num6 != 0)
          return num6;
        var num7 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          comp, thisParallel.item2, thatParallel.item2);
        if (num7 != 0)
          return num7;
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(
          comp, thisParallel.item3, thatParallel.item3);
      }
      else
        return 0;
    }
    /// <summary>
    /// Structural equality with a caller-supplied comparer. Values of different cases are unequal.
    /// Serial and Parallel compare item1, item2 and item3 in order and stop at the first mismatch,
    /// and two End values are equal.
    /// </summary>
    internal static bool EqualSplitsWith<intype, nodetype>(HowToSplit<intype, nodetype> @this, HowToSplit<intype, nodetype> that, IEqualityComparer comp, Unit unitVar) {
      // These case codes match Tag: End 2, Parallel 1, Serial 0.
      int num = @this is HowToSplit<intype, nodetype>._End ? 2 : @this is HowToSplit<intype, nodetype>.Parallel ? 1 : 0;
      int num2 = that is HowToSplit<intype, nodetype>._End ? 2 : that is HowToSplit<intype, nodetype>.Parallel ? 1 : 0;
      if (num == num2) {
        if (@this is HowToSplit<intype, nodetype>.Serial) {
          var thisSerial = (HowToSplit<intype, nodetype>.Serial)@this;
          var thatSerial = (HowToSplit<intype, nodetype>.Serial)that;
          if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, thisSerial.item1, thatSerial.item1)) {
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, thisSerial.item2, thatSerial.item2))
              return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, thisSerial.item3, thatSerial.item3);
            else
              return false;
          }
          else
            return false;
        }
        else if (@this is HowToSplit<intype, nodetype>.Parallel) {
          var thisParallel = (HowToSplit<intype, nodetype>.Parallel)@this;
          var thatParallel = (HowToSplit<intype, nodetype>.Parallel)that;
          if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, thisParallel.item1, thatParallel.item1)) {
            if (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, thisParallel.item2, thatParallel.item2))
              return LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic(comp, thisParallel.item3, thatParallel.item3);
            else
              return false;
          }
          else
            return false;
        }
        else
          return true;
      }
      else
        return false;
    }
    /// <summary>
    /// Equality behind IEquatable.Equals: a null obj is unequal. Otherwise the checks are those of
    /// EqualSplitsWith, but the fields use F# ER generic equality instead of a passed comparer.
    /// </summary>
    internal static bool EqualSplits<intype, nodetype>(HowToSplit<intype, nodetype> @this, HowToSplit<intype, nodetype> obj, Unit unitVar) {
      if (object.ReferenceEquals(obj, null))
        return false;
      int num = @this is HowToSplit<intype, nodetype>._End ? 2 : @this is HowToSplit<intype, nodetype>.Parallel ? 1 : 0;
      int num2 = obj is HowToSplit<intype, nodetype>._End ? 2 : obj is HowToSplit<intype, nodetype>.Parallel ? 1 : 0;
      if (num == num2) {
        if (@this is HowToSplit<intype, nodetype>.Serial) {
          var thisSerial = (HowToSplit<intype, nodetype>.Serial)@this;
          var thatSerial = (HowToSplit<intype, nodetype>.Serial)obj;
          if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(thisSerial.item1, thatSerial.item1)) {
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(thisSerial.item2, thatSerial.item2))
              return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(thisSerial.item3, thatSerial.item3);
            else
              return false;
          }
          else
            return false;
        }
        else if (@this is HowToSplit<intype, nodetype>.Parallel) {
          var thisParallel = (HowToSplit<intype, nodetype>.Parallel)@this;
          var thatParallel = (HowToSplit<intype, nodetype>.Parallel)obj;
          if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(thisParallel.item1, thatParallel.item1)) {
            if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(thisParallel.item2, thatParallel.item2))
              return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic(thisParallel.item3, thatParallel.item3);
            else
              return false;
          }
          else
            return false;
        }
        else
          return true;
      }
      else
        return false;
    }
    /// <summary>
    /// Builds a tree from a seed by asking generator how to split each state. Parallel makes a node
    /// whose two child states are unfolded concurrently. Serial makes the same node with two
    /// sequential recursive calls, left first. End gives Empty. The generator decides per state, so
    /// parallel splits can occur at any depth, and once any split is Parallel it may be called from
    /// several threads. Every path must reach End for the recursion to stop.
    /// </summary>
    public static BinaryTree<a> unfold<State, a>(FSharpFunc<State, HowToSplit<State, a>> generator, State seed) {
      var split = generator.Invoke(seed);
      if (split is HowToSplit<State, a>.Parallel)
      {
        var parallelSplit = (HowToSplit<State, a>.Parallel)split;
        var handleBranch = new UnfoldClosure<State, a>(generator);
        var fields = parallelSplit.item1;
        var value = parallelSplit.item2;
        var fields6 = parallelSplit.item3;
        var tmp = new State[] { fields, fields6 };
        // Array.Parallel.Map keeps order, so arr[0] is the tree grown from item1 (left) and arr[1]
        // the one from item3 (right).
        var arr = ArrayModule.Parallel.Map(handleBranch, tmp);
        return BinaryTree<a>.NewNode(arr[0], value, arr[1]);
      }
      else if (split is HowToSplit<State, a>.Serial)
      {
        var serialSplit = (HowToSplit<State, a>.Serial)split;
        var fields = serialSplit.item1;
        var value = serialSplit.item2;
        var fields5 = serialSplit.item3;
        // The left subtree is unfolded completely before the right one is started.
        return BinaryTree<a>.NewNode(unfold<State, a>(generator, fields), value, unfold<State, a>(generator, fields5));
      }
      else
        //End
        return BinaryTree<a>.Empty;
    }
    /// <summary>
    /// Returns item3, the right subtree, when direction's Tag is 1 and item1, the left subtree, for
    /// any other tag; a non-Node tree gives Empty.
    /// </summary>
    public static BinaryTree<a> child<a>(DirectionChoice direction, BinaryTree<a> tree) {
      if (tree is BinaryTree<a>.Node)
      {
        var r0 = (BinaryTree<a>.Node)tree;
        if (direction.Tag == 1)
          return r0.item3;
        else
          return r0.item1;
      }
      else
        return BinaryTree<a>.Empty;
    }
    /// <summary>
    /// Traverses the tree under caller rules. At each node, downrule picks which child to fold
    /// first, and that child is folded recursively from the running state. Next, folder adds the
    /// node's value. Then seeSecondRule, given the value, the other branch and the folded state,
    /// decides whether to continue into that branch. With a rule that always answers true, every
    /// value is folded after everything in the child that downrule chose for it.
    /// </summary>
    internal static b FoldTreeWithRules<b, a>(FSharpFunc<a, DirectionChoice> downrule, FSharpFunc<b, FSharpFunc<a, b>> folder, FSharpFunc<a, FSharpFunc<BinaryTree<a>, FSharpFunc<b, bool>>> seeSecondRule, BinaryTree<a> branch, b current) {
      // The second branch is handled by this loop rather than a recursive call, so only
      // first-branch descents add stack depth.
      while (branch is BinaryTree<a>.Node) {
        var node = (BinaryTree<a>.Node)branch;
        var value = node.item2;
        var direction = downrule.Invoke(value);
        var firstResult = FoldTreeWithRules(downrule, folder, seeSecondRule, child(direction, branch), current);
        var folded = folder.Invoke(firstResult).Invoke(value);
        // The second branch is the child chosen by other(direction), taken from the same node.
        var secondBranch = child(other(direction), branch);
        // A false answer returns folded from this call without visiting the second branch; an
        // enclosing call still applies its own folder and rule afterwards.
        if (!seeSecondRule.Invoke(value).Invoke(secondBranch).Invoke(folded))
          return folded;
        current = folded;
        branch = secondBranch;
      }
      // Reached when the branch is not a Node, such as Empty; the state comes back unchanged.
      return current;
    }
    /// <summary>
    /// Tells unfold how to expand a state. Serial and Parallel both carry a left state item1, a
    /// node value item2 and a right state item3; End stops growth. Equality, hashing and ordering
    /// look at the case first and then the fields.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.SumType)]
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class HowToSplit<intype, nodetype> : IEquatable<HowToSplit<intype, nodetype>>, IStructuralEquatable, IComparable<HowToSplit<intype, nodetype>>, IComparable, IStructuralComparable {
      /// <summary>
      /// Every End value is this one shared instance, handed out by the End property.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly HowToSplit<intype, nodetype> _unique_End
        = new _End();
      /// <summary>
      /// The constructor is internal, so the only subclasses are the nested case classes.
      /// </summary>
      [DebuggerNonUserCode()]
      internal HowToSplit()
      {
      }
      /// <summary>
      /// Creates a case whose two child states unfold will expand one after the other.
      /// </summary>
      [CompilationMapping(
        SourceConstructFlags.UnionCase, 0
      )]
      public static HowToSplit<intype, nodetype> NewSerial(
        intype item1, nodetype item2, intype item3)
      {
        return new Serial(
          item1, item2, item3);
      }
      [DebuggerNonUserCode()]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsSerial {
        [DebuggerNonUserCode()]
        get {
          return this is HowToSplit<intype, nodetype>.Serial;
        }
      }
      /// <summary>
      /// Creates a case whose two child states unfold will expand concurrently.
      /// </summary>
      [CompilationMapping(
        SourceConstructFlags.UnionCase, 1
      )]
      public static HowToSplit<intype, nodetype> NewParallel(
        intype item1, nodetype item2, intype item3)
      {
        return new Parallel(
          item1, item2, item3);
      }
      [DebuggerNonUserCode()]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsParallel {
        [DebuggerNonUserCode()]
        get {
          return this is HowToSplit<intype, nodetype>.Parallel;
        }
      }
      [DebuggerNonUserCode()]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static HowToSplit<intype, nodetype> End {
        [CompilationMapping(
          SourceConstructFlags.UnionCase, 2
        )]
        get {
          return _unique_End;
        }
      }
      [DebuggerNonUserCode()]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsEnd {
        [DebuggerNonUserCode()]
        get {
          return this is HowToSplit<intype, nodetype>._End;
        }
      }
      /// <summary>
      /// The tag is derived by type tests: Serial 0, Parallel 1, End 2; CompareTo orders cases by
      /// these numbers.
      /// </summary>
      [DebuggerNonUserCode()]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode()]
        get {
          int num;
          if (this is HowToSplit<intype, nodetype>._End)
            num = 2;
          else if (this is HowToSplit<intype, nodetype>.Parallel)
            num = 1;
          else
            num = 0;
          return num;
        }
      }
      /// <summary>
      /// Debugger text comes from F# %A structured formatting of this value.
      /// </summary>
      [SpecialName()]
      [DebuggerNonUserCode()]
      internal object __DebugDisplay() {
        return ExtraTopLevelOperators.PrintFormatToString(
          new PrintfFormat<
            FSharpFunc<
              HowToSplit<intype, nodetype>, string>, Unit, string, string
          >("%+0.8A")).Invoke(this);
      }
      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString(
          new PrintfFormat<
            FSharpFunc<
              HowToSplit<intype, nodetype>, string>, Unit, string, string, HowToSplit<intype, nodetype>>(
              "%+A")).Invoke(this);
      }
      /// <summary>
      /// A null obj sorts before this value (returns 1). Different cases order by tag difference,
      /// so Serial &lt; Parallel &lt; End; equal tags defer to CompareSplits for the fields.
      /// </summary>
      public int CompareTo(HowToSplit<intype, nodetype> obj) {
        if (object.ReferenceEquals(obj, null))
          return 1;
        int num = Tag;
        int num2 = obj.Tag;
        if (num == num2)
          return BinaryTrees.CompareSplits(this, obj, null);
        return num - num2;
      }
      /// <summary>
      /// The cast throws InvalidCastException when obj is not a HowToSplit of the same type
      /// arguments.
      /// </summary>
      public int CompareTo(object obj) {
        return CompareTo((HowToSplit<intype, nodetype>)obj);
      }
      /// <summary>
      /// Null is checked after the cast, so a null obj returns 1 while a wrong type throws.
      /// </summary>
      public int CompareTo(object obj, IComparer comp) {
        var objTemp = (HowToSplit<intype, nodetype>)obj;
        if (object.ReferenceEquals(objTemp, null))
          return 1;
        int num = Tag;
        int num2 = objTemp.Tag;
        if (num == num2)
          return BinaryTrees.CompareSplitsWith(comp, this, objTemp, null);
        return num - num2;
      }
      /// <summary>
      /// Serial starts from 0 and Parallel from 1. Each then folds in the hashes of item3, item2
      /// and item1, in that order, with every step adding a constant, the field hash and a shifted
      /// mix of the previous value. End has no fields and hashes to its Tag, 2.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        int num;
        if (this is HowToSplit<intype, nodetype>.Serial) {
          var Serial = (HowToSplit<intype, nodetype>.Serial)this;
          num = 0;
          var item = Serial.item3;
          num = -1640531527
            + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(
            comp, item)
            + ((num << 6) + (num >> 2)))
            ;
          var item2 = Serial.item2;
          num = -1640531527
            + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(
            comp, item2)
            + ((num << 6) + (num >> 2)))
            ;
          var item3 = Serial.item1;
          num = -1640531527
            + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(
            comp, item3)
            + ((num << 6) + (num >> 2)))
            ;
        }
        else if (this is HowToSplit<intype, nodetype>.Parallel) {
          var Parallel = (HowToSplit<intype, nodetype>.Parallel)this;
          num = 1;
          var item4 = Parallel.item3;
          num = -1640531527
            + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(
            comp, item4)
            + ((num << 6) + (num >> 2)))
            ;
          var item5 = Parallel.item2;
          num = -1640531527
            + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(
            comp, item5)
            + ((num << 6) + (num >> 2)))
            ;
          var item6 = Parallel.item1;
          num = -1640531527
            + (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(
            comp, item6)
            + ((num << 6) + (num >> 2)))
            ;
        }
        else {
          num = Tag;
        }
        return num;
      }
      /// <summary>
      /// Uses the generic equality comparer so the hash agrees with Equals.
      /// </summary>
      public sealed override int GetHashCode() {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// A null obj or one of another type gives false before any field is compared.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        var objTemp = obj as HowToSplit<intype, nodetype>;
        if (objTemp != null)
          return BinaryTrees.EqualSplitsWith(this, objTemp, comp, null);
        else
          return false;
      }
      public bool Equals(HowToSplit<intype, nodetype> obj) {
        return BinaryTrees.EqualSplits(this, obj, null);
      }
      /// <summary>
      /// Typed objects go through Equals(HowToSplit) and therefore EqualSplits.
      /// </summary>
      public sealed override bool Equals(object obj) {
        var that = obj as HowToSplit<intype, nodetype>;
        if (that != null)
          return Equals(that);
        return false;
      }
      /// <summary>
      /// Serial case: unfold builds its two children one after the other.
      /// </summary>
      [Serializable]
      [SpecialName()]
      [DebuggerTypeProxy(typeof(BinaryTrees.HowToSplit<,>.SerialDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Serial : HowToSplit<intype, nodetype> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly intype item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly nodetype item2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly intype item3;
        [DebuggerNonUserCode()]
        internal Serial(
          intype item1, nodetype item2, intype item3)
          : base()
        {
          // Fields are readonly, so a split cannot change after construction.
          this.item1 = item1;
          this.item2 = item2;
          this.item3 = item3;
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 0, 0
        )]
        [DebuggerNonUserCode()]
        public intype Item1 {
          [DebuggerNonUserCode()]
          get {
            return this.item1;
          }
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 0, 1
        )]
        [DebuggerNonUserCode()]
        public nodetype Item2 {
          [DebuggerNonUserCode()]
          get {
            return this.item2;
          }
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 0, 2
          )]
        [DebuggerNonUserCode()]
        public intype Item3 {
          [DebuggerNonUserCode()]
          get {
            return this.item3;
          }
        }
      }
      /// <summary>
      /// Parallel case: unfold builds its two children through Array.Parallel.Map.
      /// </summary>
      [Serializable]
      [SpecialName()]
      [DebuggerTypeProxy(typeof(BinaryTrees.HowToSplit<,>.ParallelDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Parallel : HowToSplit<intype, nodetype> {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly intype item1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly nodetype item2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly intype item3;
        [DebuggerNonUserCode()]
        internal Parallel(
          intype item1, nodetype item2, intype item3)
          : base()
        {
          this.item1 = item1;
          this.item2 = item2;
          this.item3 = item3;
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 1, 0
        )]
        [DebuggerNonUserCode()]
        public intype Item1 {
          [DebuggerNonUserCode()]
          get {
            return this.item1;
          }
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 1, 1
        )]
        [DebuggerNonUserCode()]
        public nodetype Item2 {
          [DebuggerNonUserCode()]
          get {
            return this.item2;
          }
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 1, 2
          )]
        [DebuggerNonUserCode()]
        public intype Item3 {
          [DebuggerNonUserCode()]
          get {
            return this.item3;
          }
        }
      }
      /// <summary>
      /// End case: no fields; its only instance is _unique_End.
      /// </summary>
      [Serializable]
      [SpecialName()]
      [DebuggerTypeProxy(typeof(BinaryTrees.HowToSplit<,>.EndDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      internal class _End : HowToSplit<intype, nodetype> {
        [DebuggerNonUserCode()]
        internal _End()
          : base()
        {
        }
      }
      /// <summary>
      /// Debugger proxy that shows a Serial value's three fields.
      /// </summary>
      [SpecialName()]
      internal class SerialDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal HowToSplit<intype, nodetype>.Serial _obj;
        [DebuggerNonUserCode()]
        public SerialDebugView(HowToSplit<intype, nodetype>.Serial obj)
          : base()
        {
          _obj = obj;
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 0, 0
        )]
        [DebuggerNonUserCode()]
        public intype Item1 {
          [DebuggerNonUserCode()]
          get {
            return _obj.item1;
          }
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 0, 1
        )]
        [DebuggerNonUserCode()]
        public nodetype Item2 {
          [DebuggerNonUserCode()]
          get {
            return _obj.item2;
          }
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 0, 2
          )]
        [DebuggerNonUserCode()]
        public intype Item3 {
          [DebuggerNonUserCode()]
          get {
            return _obj.item3;
          }
        }
      }
      /// <summary>
      /// Debugger proxy that shows a Parallel value's three fields.
      /// </summary>
      [SpecialName()]
      internal class ParallelDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal HowToSplit<intype, nodetype>.Parallel _obj;
        [DebuggerNonUserCode()]
        public ParallelDebugView(HowToSplit<intype, nodetype>.Parallel obj)
          : base()
        {
          _obj = obj;
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 1, 0
        )]
        [DebuggerNonUserCode()]
        public intype Item1 {
          [DebuggerNonUserCode()]
          get {
            return _obj.item1;
          }
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 1, 1
        )]
        [DebuggerNonUserCode()]
        public nodetype Item2 {
          [DebuggerNonUserCode()]
          get {
            return _obj.item2;
          }
        }
        [CompilationMapping(
          SourceConstructFlags.Field, 1, 2
          )]
        [DebuggerNonUserCode()]
        public intype Item3 {
          [DebuggerNonUserCode()]
          get {
            return _obj.item3;
          }
        }
      }
      /// <summary>
      /// Debugger proxy for End, which has no fields to show.
      /// </summary>
      [SpecialName()]
      internal class EndDebugView {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal HowToSplit<intype, nodetype>._End _obj;
        [DebuggerNonUserCode()]
        public EndDebugView(HowToSplit<intype, nodetype>._End obj)
          : base()
        {
          _obj = obj;
        }
      }
    }
    /// <summary>
    /// Two-valued choice: Left has tag 0 and Right has tag 1, each a single shared instance.
    /// Equality, comparison and hashing use only the tag, and child treats tag 1 as the right
    /// subtree.
    /// </summary>
    [CompilationMapping(
      SourceConstructFlags.SumType)]
    [Serializable]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public sealed class DirectionChoice : IEquatable<DirectionChoice>
      , IStructuralEquatable, IComparable<DirectionChoice>, IComparable,
      IStructuralComparable {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly DirectionChoice _unique_Left
        = new DirectionChoice(0);
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly DirectionChoice _unique_Right
        = new DirectionChoice(1);
      /// <summary>
      /// The constructor is internal; the two static instances are the only values built in this
      /// file.
      /// </summary>
      [DebuggerNonUserCode()]
      internal DirectionChoice(int _tag)
        : base()
      {
        this._tag = _tag;
      }
      [DebuggerNonUserCode()]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static DirectionChoice Left {
        [CompilationMapping(
          SourceConstructFlags.UnionCase, 0
        )]
        get {
          return _unique_Left;
        }
      }
      [DebuggerNonUserCode()]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsLeft {
        [DebuggerNonUserCode()]
        get {
          return Tag == 0;
        }
      }
      [DebuggerNonUserCode()]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static DirectionChoice Right {
        [CompilationMapping(
          SourceConstructFlags.UnionCase, 1
        )]
        get {
          return _unique_Right;
        }
      }
      [DebuggerNonUserCode()]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsRight {
        [DebuggerNonUserCode()]
        get {
          return Tag == 1;
        }
      }
      [DebuggerNonUserCode()]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag {
        [DebuggerNonUserCode()]
        get {
          return _tag;
        }
      }
      [DebuggerNonUserCode()]
      [SpecialName()]
      internal object __DebugDisplay() {
        return ExtraTopLevelOperators.PrintFormatToString(
          new PrintfFormat<
            FSharpFunc<
              DirectionChoice, string>, Unit, string, string
          >("%+0.8A")).Invoke(this);
      }
      public override string ToString() {
        return ExtraTopLevelOperators.PrintFormatToString(
          new PrintfFormat<
            FSharpFunc<
              DirectionChoice, string>, Unit, string, string, DirectionChoice>(
              "%+A")).Invoke(this);
      }
      /// <summary>
      /// The hash is the tag itself, 0 or 1; the comparer argument is not consulted.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp) {
        return _tag;
      }
      public sealed override int GetHashCode() {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }
      /// <summary>
      /// A null obj sorts first (returns 1); otherwise the result is the tag difference, so Left
      /// against Right gives -1.
      /// </summary>
      public int CompareTo(DirectionChoice obj) {
        if (!(obj == null)) {
          int num = _tag;
          int num2 = obj._tag;
          if (num == num2)
            return 0;
          else
            return num - num2;
        }
        else
          return 1;
      }
      /// <summary>
      /// The cast throws InvalidCastException for objects of other types.
      /// </summary>
      public int CompareTo(object obj) {
        return this.CompareTo((DirectionChoice)obj);
      }
      public int CompareTo(object obj, IComparer comp) {
        var objTemp = (DirectionChoice)obj;
        if (!(objTemp == null)) {
          var num = _tag;
          var num2 = objTemp._tag;
          if (num == num2)
            return 0;
          else
            return num - num2;
        }
        else
          return 1;
      }
      /// <summary>
      /// Objects of other types, and null, are unequal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp) {
        var that = obj as DirectionChoice;
        if (that != null) {
          var x = _tag;
          var y = that._tag;
          return x == y;
        }
        else
          return false;
      }
      public bool Equals(DirectionChoice obj) {
        if (!(obj == null))
        {
          var x = _tag;
          var y = obj._tag;
          return x == y;
        }
        return false;
      }
      public sealed override bool Equals(object obj) {
        var that = obj as DirectionChoice;
        if (that != null)
          return Equals(that);
        return false;
      }
    }
    /// <summary>
    /// Closure holding f and parallelToDepth, so that Array.Parallel.Map can call back with only
    /// the depth and the branch.
    /// </summary>
    [Serializable]
    internal sealed class MapTreeClosure<a, b> : OptimizedClosures.FSharpFunc<int, BinaryTree<a>, BinaryTree<b>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<a, b> MapFunction;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int parallelToDepth;
      [DebuggerNonUserCode()]
      internal MapTreeClosure(FSharpFunc<a, b> f, int parallelToDepth)
        : base() {
        this.MapFunction = f;
        this.parallelToDepth = parallelToDepth;
      }
      /// <summary>
      /// Forwards to MapTreeParallel with the stored function and limit.
      /// </summary>
      public override BinaryTree<b> Invoke(int depth, BinaryTree<a> branch) {
        return BinaryTrees.MapTreeParallel(MapFunction, parallelToDepth, depth, branch);
      }
    }
    /// <summary>
    /// Closure holding the fold's combine, base case and parallel limit for the parallel branch of
    /// FoldWithBaseCase.
    /// </summary>
    [Serializable]
    internal sealed class FoldBaseClosure<b, a> : OptimizedClosures.FSharpFunc<int, BinaryTree<b>, a> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<a, FSharpFunc<b, FSharpFunc<a, a>>> combine;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<BinaryTree<b>, FSharpOption<a>> baseCaseFunction;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int parallelToDepth;
      [DebuggerNonUserCode()]
      internal FoldBaseClosure(FSharpFunc<a, FSharpFunc<b, FSharpFunc<a, a>>> combine, FSharpFunc<BinaryTree<b>, FSharpOption<a>> baseCaseFunction, int parallelToDepth)
        : base() {
        this.combine = combine;
        this.baseCaseFunction = baseCaseFunction;
        this.parallelToDepth = parallelToDepth;
      }
      /// <summary>
      /// Forwards to FoldWithBaseCase with the stored arguments.
      /// </summary>
      public override a Invoke(int depth, BinaryTree<b> branch) {
        return BinaryTrees.FoldWithBaseCase(combine, baseCaseFunction, parallelToDepth, depth, branch);
      }
    }
    /// <summary>
    /// Base case for foldTernary: Some(emptyValue) only for an Empty tree, and None, as null, for
    /// anything else, so the fold recurses into Nodes.
    /// </summary>
    [Serializable]
    internal sealed class EmptyCaseFunction<a, b> : FSharpFunc<BinaryTree<b>, FSharpOption<a>> {
      public a emptyValue;
      [DebuggerNonUserCode()]
      internal EmptyCaseFunction(a emptyValue)
        : base() {
        this.emptyValue = emptyValue;
      }
      public override FSharpOption<a> Invoke(BinaryTree<b> _arg1) {
        if (_arg1 is BinaryTree<b>._Empty)
          return FSharpOption<a>.Some(emptyValue);
        else
          return null;
      }
    }
    /// <summary>
    /// Adapts a binary add into the ternary combine as add x (add y z), nesting to the right. With
    /// subtraction, for example, 10, 4 and 1 give 10 - (4 - 1) = 7.
    /// </summary>
    [Serializable]
    internal sealed class TernaryAddFunction<a> : OptimizedClosures.FSharpFunc<a, a, a, a> {
      public FSharpFunc<a, FSharpFunc<a, a>> add;
      [DebuggerNonUserCode()]
      internal TernaryAddFunction(FSharpFunc<a, FSharpFunc<a, a>> add)
        : base() {
        this.add = add;
      }
      public override a Invoke(a x, a y, a z) {
        var a4 = add.Invoke(y).Invoke(z);
        return add.Invoke(x).Invoke(a4);
      }
    }
    /// <summary>
    /// Function value returned by foldBinary; it stores the empty value, parallel limit and ternary
    /// combine, and calls foldTernary for each tree.
    /// </summary>
    [Serializable]
    internal sealed class TreeFolder<a> : FSharpFunc<BinaryTree<a>, a> {
      public a emptyValue;
      public int parallelToDepth;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<a, FSharpFunc<a, FSharpFunc<a, a>>> combine;
      [DebuggerNonUserCode()]
      internal TreeFolder(a emptyValue, int parallelToDepth, FSharpFunc<a, FSharpFunc<a, FSharpFunc<a, a>>> combine)
        : base() {
        this.emptyValue = emptyValue;
        this.parallelToDepth = parallelToDepth;
        this.combine = combine;
      }
      public override a Invoke(BinaryTree<a> tree) {
        return BinaryTrees.foldTernary(
          combine, emptyValue, parallelToDepth, tree);
      }
    }
    /// <summary>
    /// Closure holding zero, f, add3 and parallelToDepth for the parallel branch of
    /// AccumulateSubtrees.
    /// </summary>
    [Serializable]
    internal sealed class AccumulateClosure<a, b> : OptimizedClosures.FSharpFunc<int, BinaryTree<a>, BinaryTree<b>> {
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public b zero;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<a, b> MapFunction;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<b, FSharpFunc<b, FSharpFunc<b, b>>> add3;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int parallelToDepth;
      [DebuggerNonUserCode()]
      internal AccumulateClosure(b zero, FSharpFunc<a, b> f, FSharpFunc<b, FSharpFunc<b, FSharpFunc<b, b>>> add3, int parallelToDepth)
        : base() {
        this.zero = zero;
        this.MapFunction = f;
        this.add3 = add3;
        this.parallelToDepth = parallelToDepth;
      }
      /// <summary>
      /// Forwards to AccumulateSubtrees with the stored arguments.
      /// </summary>
      public override BinaryTree<b> Invoke(int depth, BinaryTree<a> _arg1) {
        return BinaryTrees.AccumulateSubtrees(zero, MapFunction, add3, parallelToDepth, depth, _arg1);
      }
    }
    [Serializable]
    internal sealed partial class AccumulateAddWrapper<b> : OptimizedClosures.FSharpFunc<b, b, b, b> {
      /// <summary>
      /// The two-argument operation this three-argument wrapper carries for accumulateUpwards.
      /// </summary>
      public FSharpFunc<b, FSharpFunc<b, b>> add;
      [DebuggerNonUserCode()]
      internal AccumulateAddWrapper(FSharpFunc<b, FSharpFunc<b, b>> add)
        : base() {
        this.add = add;
      }
    }
    /// <summary>
    /// Turns (Some value, b) back into (value, b) for annotate3, and throws Exception when the
    /// option is None.
    /// </summary>
    [Serializable]
    internal sealed class ValueExtractor<a, b> : FSharpFunc<Tuple<FSharpOption<a>, b>, Tuple<a, b>> {
      [DebuggerNonUserCode()]
      internal ValueExtractor()
        : base() {
      }
      public override Tuple<a, b> Invoke(Tuple<FSharpOption<a>, b> op) {
        if (op.Item1 != null) {
          var v = op.Item1;
          return new Tuple<a, b>(v.Value, op.Item2);
        }
        else
          throw new Exception("this should be imposiible");
      }
      /// <summary>
      /// The extractor holds no state, so one shared instance serves every call.
      /// </summary>
      internal static readonly ValueExtractor<a, b> Instance = new ValueExtractor<a, b>();
    }
    /// <summary>
    /// Pairs each value with f of it, wrapping the value in Some so that it survives the
    /// accumulation step of annotate3.
    /// </summary>
    [Serializable]
    internal sealed class ValueTupleWrapper<a, b> : FSharpFunc<a, Tuple<FSharpOption<a>, b>> {
      public FSharpFunc<a, b> MapFunction;
      [DebuggerNonUserCode()]
      internal ValueTupleWrapper(FSharpFunc<a, b> f)
        : base() {
        this.MapFunction = f;
      }
      public override Tuple<FSharpOption<a>, b> Invoke(a c) {
        return new Tuple<FSharpOption<a>, b>(
          FSharpOption<a>.Some(c), MapFunction.Invoke(c));
      }
    }
    /// <summary>
    /// Joins three (option, b) pairs for annotate3. It keeps only the middle pair's option and
    /// applies add3 to the three b parts in left, middle, right order. With summing, (Some x, 2),
    /// (Some y, 5), (Some z, 3) become (Some y, 10).
    /// </summary>
    [Serializable]
    internal sealed class TupleCombiner<a, b> : OptimizedClosures.FSharpFunc<Tuple<FSharpOption<a>, b>, Tuple<FSharpOption<a>, b>, Tuple<FSharpOption<a>, b>, Tuple<FSharpOption<a>, b>> {
      public FSharpFunc<b, FSharpFunc<b, FSharpFunc<b, b>>> add3;
      [DebuggerNonUserCode()]
      internal TupleCombiner(FSharpFunc<b, FSharpFunc<b, FSharpFunc<b, b>>> add3)
        : base() {
        this.add3 = add3;
      }
      public override Tuple<FSharpOption<a>, b> Invoke(Tuple<FSharpOption<a>, b> f, Tuple<FSharpOption<a>, b> s, Tuple<FSharpOption<a>, b> t) {
        var t2 = t.Item2;
        var o = s.Item1;
        var s2 = s.Item2;
        var f2 = f.Item2;
        return new Tuple<FSharpOption<a>, b>(o, add3.Invoke(f2).Invoke(s2).Invoke(t2));
      }
    }
    [Serializable]
    internal sealed partial class AddOperatorWrapper<b> : OptimizedClosures.FSharpFunc<b, b, b, b> {
      /// <summary>
      /// The binary operation this three-argument wrapper carries.
      /// </summary>
      public FSharpFunc<b, FSharpFunc<b, b>> add;
      [DebuggerNonUserCode()]
      internal AddOperatorWrapper(FSharpFunc<b, FSharpFunc<b, b>> add)
        : base() {
        this.add = add;
      }
    }
    [Serializable]
    internal sealed partial class AnnotateClosure<a, b> : OptimizedClosures.FSharpFunc<int, BinaryTree<a>, BinaryTree<Tuple<a, b>>> {
      /// <summary>
      /// Function, zero and add3 stored by this closure, in the order its constructor receives
      /// them.
      /// </summary>
      public FSharpFunc<a, b> MapFunction;
      public b zero;
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public FSharpFunc<b, FSharpFunc<b, FSharpFunc<b, b>>> add3;
      [DebuggerNonUserCode()]
      internal AnnotateClosure(FSharpFunc<a, b> f, b zero, FSharpFunc<b, FSharpFunc<b, FSharpFunc<b, b>>> add3)
        : base() {
        this.MapFunction = f;
        this.zero = zero;
        this.add3 = add3;
      }
    }
    /// <summary>
    /// Combine for depth: ignores the node value and returns one more than the larger child result,
    /// so Invoke(2, v, 3) gives 4.
    /// </summary>
    [Serializable]
    internal sealed class DepthCombiner<a> : OptimizedClosures.FSharpFunc<int, a, int, int> {
      [DebuggerNonUserCode()]
      internal DepthCombiner()
        : base() {
      }
      public override int Invoke(int leftdepth, a middlevalue, int rightdepth) {
        var num = leftdepth < rightdepth ? rightdepth : leftdepth;
        return num + 1;
      }
      /// <summary>
      /// The combiner holds no state, so one shared instance serves every call.
      /// </summary>
      internal static readonly DepthCombiner<a> Instance = new DepthCombiner<a>();
    }
    /// <summary>
    /// Wraps generator so that Array.Parallel.Map can unfold each child state of a Parallel split.
    /// </summary>
    [Serializable]
    internal sealed class UnfoldClosure<State, a> : FSharpFunc<State, BinaryTree<a>> {
      public FSharpFunc<State, HowToSplit<State, a>> generator;
      [DebuggerNonUserCode()]
      internal UnfoldClosure(FSharpFunc<State, HowToSplit<State, a>> generator)
        : base() {
        this.generator = generator;
      }
      public override BinaryTree<a> Invoke(State seed) {
        return BinaryTrees.unfold<State, a>(generator, seed);
      }
    }
  }
}
