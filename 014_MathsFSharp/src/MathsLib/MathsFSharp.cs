/*
 * Defines two generic result types for iterative numeric procedures, modelled as F# discriminated
 * unions inside the Iteration module. IterationResult has three cases: NotDone, and Converged and
 * TimedOut, which each carry an iterate plus case-specific feedback. ConvergenceStatus has four
 * cases: HasConverged, NotYetConverged, NotStarted and FailedConverge, each carrying at most one
 * payload. Both types number their cases with an integer tag and build equality, hashing, ordering
 * and printing on it: values of different cases are ordered by tag, and values of the same case
 * are ordered payload by payload through FSharp.Core generic comparison and hashing.
 * IterationResult works out its tag by testing the runtime subclass, whereas ConvergenceStatus
 * stores the tag in a field set by each case constructor. Payload-free cases are shared
 * singletons, and nested debug-view classes show payloads in the debugger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using MathsLib;
namespace MathsLib
{
  /// <summary>
  /// Module holding both union types plus two static helpers with the structural ordering for
  /// IterationResult. The typed CompareTo uses the helper with the default comparer, and
  /// CompareTo(object, IComparer) uses the helper that takes an explicit comparer, so the ordering
  /// itself lives in one place.
  /// </summary>
  [CompilationMapping(SourceConstructFlags.Module)]
  public static class Iteration
  {
    /// <summary>
    /// Orders two IterationResult values with FSharp.Core's default generic comparer. The case tag
    /// decides first (NotDone 0, Converged 1, TimedOut 2); only when both values share a case does
    /// item1 decide, and item2 only breaks a tie in item1. Example: Converged(1.0, f) against
    /// TimedOut(0.5, g) gives tags 1 and 2 and returns -1 without looking at either payload. Both
    /// arguments must be non-null, because the tag tests call members on them; CompareTo checks for
    /// null before calling in.
    /// </summary>
    internal static int CompareIterationResults<a, ConvergedFeedback, TimedOutFeedback>
      (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
      _this, Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
      obj, Unit unitVar)
    {
      // The tag is derived by type tests, checking TimedOut before Converged; anything that is
      // neither counts as NotDone with tag 0.
      int y;
      Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback> thatTagTrick
        = _this;
      if (thatTagTrick.IsTimedOut)
        y = 2;
      else
        if (thatTagTrick.IsConverged)
        y = 1;
      else
        y = 0;
      int i = y;
      int z;
      Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
        thatTagTrick1 = obj;
      if (thatTagTrick1.IsTimedOut)
        z = 2;
      else
        if (thatTagTrick1.IsConverged)
        z = 1;
      else
        z = 0;
      int num = z;
      // Equal tags lead to a payload comparison; otherwise the tag difference alone is the result.
      if (i == num)
      {
        Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
          thatTagTrick2 = _this;
        // Neither Converged nor TimedOut means both values are NotDone, which carries no data, so
        // they compare equal.
        if (!thatTagTrick2.IsConverged)
        {
          if (!thatTagTrick2.IsTimedOut)
            return 0;
          // The casts cannot fail, because equal tags mean obj is also a TimedOut value.
          Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut
            IterationResultTimedOutthatObj3 =
            (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut)_this;
          Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut
            IterationResultTimedOutobj2 =
            (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut)obj;
          IComparer genericComparer2 = LanguagePrimitives.GenericComparer;
          a a2 = IterationResultTimedOutthatObj3.item1;
          a item1_5 = IterationResultTimedOutobj2.item1;
          // The iterate is compared first; any non-zero result is final, so the feedback is only
          // consulted when the iterates tie exactly.
          int num3 =
            LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(genericComparer2,
            a2, item1_5);
          if (num3 < 0)
            return num3;
          if (num3 > 0)
            return num3;
          // The same default comparer is fetched again for the feedback comparison; no state
          // carries over from the previous call.
          genericComparer2 = LanguagePrimitives.GenericComparer;
          TimedOutFeedback TimedOutFeedback1 = IterationResultTimedOutthatObj3.item2;
          TimedOutFeedback item2_5 = IterationResultTimedOutobj2.item2;
          return
            LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<TimedOutFeedback>(genericComparer2,
            TimedOutFeedback1, item2_5);
        }
        // Reaching this point means both values are Converged, so both casts follow from the equal
        // tags.
        Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged
          IterationResultConvergedthatObj3 =
          (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged)_this;
        Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged
          IterationResultConvergedobj2 =
          (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged)obj;
        int num2;
        IComparer genericComparer1 = LanguagePrimitives.GenericComparer;
        a a1 = IterationResultConvergedthatObj3.item1;
        a item1_4 = IterationResultConvergedobj2.item1;
        // Converged values are ordered by iterate first and by convergence feedback only on a tie,
        // the same pattern as the TimedOut branch.
        num2 =
          LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(genericComparer1,
          a1, item1_4);
        if (num2 < 0)
          return num2;
        if (num2 > 0)
          return num2;
        genericComparer1 = LanguagePrimitives.GenericComparer;
        ConvergedFeedback ConvergedFeedback1 = IterationResultConvergedthatObj3.
          item2;
        ConvergedFeedback item2_4 = IterationResultConvergedobj2.item2;
        return
          LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ConvergedFeedback>(genericComparer1,
          ConvergedFeedback1, item2_4);
      }
      else
      {
        // Tag difference in the range -2 to 2; for example TimedOut (2) against NotDone (0)
        // returns 2. Callers should rely only on the sign, not on the magnitude.
        return i - num;
      }
    }

    /// <summary>
    /// Same ordering as CompareIterationResults, but every payload comparison goes through the
    /// supplied comparer, which is how CompareTo(object, IComparer) honours a caller's comparer.
    /// The tag order does not depend on comp, so a custom comparer can only change the order of
    /// values that share a case.
    /// </summary>
    internal static int CompareIterationResultsWith<a, ConvergedFeedback, TimedOutFeedback>
      (IComparer comp, Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
      _this, Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
      objTemp, Unit unitVar)
    {
      int y;
      Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback> thatTagTrick
        = _this;
      if (thatTagTrick.IsTimedOut)
        y = 2;
      else
        if (thatTagTrick.IsConverged)
        y = 1;
      else
        y = 0;
      int i = y;
      int x;
      Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
        thatTagTrick1 = objTemp;
      if (thatTagTrick1.IsTimedOut)
        x = 2;
      else
        if (thatTagTrick1.IsConverged)
        x = 1;
      else
        x = 0;
      int num = x;
      // Same-case values go on to a payload comparison under comp; values of different cases
      // return the tag difference at the end.
      if (i == num)
      {
        Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
          thatTagTrick2 = _this;
        if (!thatTagTrick2.IsConverged)
        {
          // Two NotDone values have no payload to pass to comp and are equal.
          if (!thatTagTrick2.IsTimedOut)
            return 0;
          Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut
            IterationResultTimedOutthatObj5 =
            (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut)_this;
          Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut
            IterationResultTimedOutobjTemp2 =
            (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut)objTemp;
          a a4 = IterationResultTimedOutthatObj5.item1;
          a item1_7 = IterationResultTimedOutobjTemp2.item1;
          // The iterate is compared under comp; a non-zero result is returned at once and the
          // feedback is never examined.
          int num3 =
            LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp,
            a4, item1_7);
          if (num3 < 0)
            return num3;
          if (num3 > 0)
            return num3;
          TimedOutFeedback TimedOutFeedback2 = IterationResultTimedOutthatObj5.item2;
          TimedOutFeedback item2_7 = IterationResultTimedOutobjTemp2.item2;
          // Tie on the iterate: the TimedOut feedback decides the result under the same comparer.
          return
            LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<TimedOutFeedback>(comp,
            TimedOutFeedback2, item2_7);
        }
        Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged
          IterationResultConvergedthatObj5 =
          (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged)_this;
        Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged
          IterationResultConvergedobjTemp2 =
          (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged)objTemp;
        int num2;
        a a3 = IterationResultConvergedthatObj5.item1;
        a item1_6 = IterationResultConvergedobjTemp2.item1;
        // Converged branch: iterate first under comp, then convergence feedback only if the
        // iterates compare equal.
        num2 =
          LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<a>(comp,
          a3, item1_6);
        if (num2 < 0)
          return num2;
        if (num2 > 0)
          return num2;
        ConvergedFeedback ConvergedFeedback2 = IterationResultConvergedthatObj5.item2;
        ConvergedFeedback item2_6 = IterationResultConvergedobjTemp2.item2;
        return
          LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ConvergedFeedback>(comp,
          ConvergedFeedback2, item2_6);
      }
      else
      {
        // Cases differ, so the result is the tag difference, for example NotDone (0) against
        // Converged (1) gives -1.
        return i - num;
      }
    }

    /// <summary>
    /// Three-case outcome of an iteration: NotDone with no data, Converged and TimedOut each with
    /// an iterate of type a and feedback of the matching feedback type. The abstract base has an
    /// internal constructor, so values are built through the NotDone property, NewConverged and
    /// NewTimedOut. Equality, hashing and ordering are structural over case and payloads, and the
    /// Is* properties and Tag discover the case by type tests.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public abstract class IterationResult<a, ConvergedFeedback, TimedOutFeedback>
         : IEquatable<Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>>,
      IStructuralEquatable, IComparable<Iteration.IterationResult<a, ConvergedFeedback,
      TimedOutFeedback>>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Shared NotDone value; the NotDone property always returns this one object, so each closed
      /// generic type has a single NotDone instance.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly
        Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback> _unique_NotDone
        = new Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>._NotDone();

      /// <summary>
      /// Internal so that code outside the assembly cannot derive further cases beyond the three
      /// nested subclasses that the type tests recognise.
      /// </summary>
      [DebuggerNonUserCode]
      internal IterationResult()
      {
      }

      /// <summary>
      /// Returns the shared NotDone singleton rather than allocating, so NotDone values of the same
      /// type arguments are reference-equal.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static
        Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback> NotDone
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
        get {
          return Iteration.IterationResult<a, ConvergedFeedback,
            TimedOutFeedback>._unique_NotDone;
}}

      /// <summary>
      /// Type test on the runtime class; true only for the payload-free NotDone case.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNotDone
      {
        [DebuggerNonUserCode]
        get {
          return this is Iteration.IterationResult<a, ConvergedFeedback,
            TimedOutFeedback>._NotDone;
}}


      /// <summary>
      /// Wraps the final iterate and its convergence feedback without any validation of either
      /// value.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
        NewConverged(a item1, ConvergedFeedback item2)
      {
        return new Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged(item1,
          item2);
      }

      /// <summary>
      /// True exactly when the runtime class is the Converged subclass; comparison, hashing and
      /// equality branch on this test.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsConverged
      {
        [DebuggerNonUserCode]
        get {
          return this is Iteration.IterationResult<a, ConvergedFeedback,
            TimedOutFeedback>.Converged;
}}


      /// <summary>
      /// Wraps the iterate reached when the iteration stopped, together with its timeout feedback;
      /// no validation is done.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
        NewTimedOut(a item1, TimedOutFeedback item2)
      {
        return new Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut(item1,
          item2);
      }

      /// <summary>
      /// True exactly when the runtime class is the TimedOut subclass.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsTimedOut
      {
        [DebuggerNonUserCode]
        get {
          return this is Iteration.IterationResult<a, ConvergedFeedback,
            TimedOutFeedback>.TimedOut;
}}

      /// <summary>
      /// Case number: 0 NotDone, 1 Converged, 2 TimedOut. The same numbering is repeated inline in
      /// comparison, equality and hashing, so changing the order of the cases means updating every
      /// one of those places as well.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get {
          int y;
          if (this is Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut)
            y = 2;
          else
            if (this is Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged)
            y = 1;
          else
            y = 0;
          return y;
}}

      /// <summary>
      /// Text shown by the DebuggerDisplay attributes on the base and each case class, produced by
      /// F# structured printing of the whole value.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return
          ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Iteration.IterationResult<a,
          ConvergedFeedback, TimedOutFeedback>, string>>((PrintfFormat<FSharpFunc<Iteration.IterationResult<a,
          ConvergedFeedback, TimedOutFeedback>, string>, Unit, string, string, string>) new PrintfFormat<FSharpFunc<Iteration.IterationResult<a,
          ConvergedFeedback, TimedOutFeedback>, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// Renders the value with F# %A structured formatting, so the text shows the case name
      /// together with its payloads.
      /// </summary>
      public override string ToString()
      {
        return
          ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Iteration.IterationResult<a,
          ConvergedFeedback, TimedOutFeedback>, string>>((PrintfFormat<FSharpFunc<Iteration.IterationResult<a,
          ConvergedFeedback, TimedOutFeedback>, string>, Unit, string, string, Iteration.IterationResult<a,
          ConvergedFeedback, TimedOutFeedback>>) new PrintfFormat<FSharpFunc<Iteration.IterationResult<a,
          ConvergedFeedback, TimedOutFeedback>, string>, Unit, string, string, Iteration.IterationResult<a,
          ConvergedFeedback, TimedOutFeedback>>("%+A")).Invoke(this);
      }


      /// <summary>
      /// Null sorts before any value: a non-null this against a null obj returns 1, and two nulls
      /// return 0. Otherwise the shared helper does the work with the default generic comparer.
      /// </summary>
      public int CompareTo
        (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback> obj)
      {
        if (this != null)
        {
          if (obj != null)
            return Iteration.CompareIterationResults<a, ConvergedFeedback, TimedOutFeedback>(this, obj,
              (Unit) null);
          else
            return 1;
        }
        else if (obj != null)
        {
          return -1;
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// The cast throws InvalidCastException when obj is some other type; a null obj casts to null
      /// and sorts lowest.
      /// </summary>
      public int CompareTo(object obj)
      {
        return
          CompareTo((Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>)
            obj);
      }

      /// <summary>
      /// Comparison for IStructuralComparable: the same null rules as the typed CompareTo, but
      /// payloads are compared under comp. The cast happens before the null check, so a null obj
      /// stays null while an object of the wrong type throws.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback> a1 =
          (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>)obj;
        if (this != null)
        {
          if ((Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>)obj != null)
            return
              Iteration.CompareIterationResultsWith<a, ConvergedFeedback, TimedOutFeedback>(comp,
              this, a1, (Unit) null);
          else
            return 1;
        }
        else if ((Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>)
          obj != null)
        {
          return -1;
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// Structural hash under comp: the running value starts at the tag, then item2 and after that
      /// item1 are folded in, each step computing num = C + (h + (num &lt;&lt; 6) + (num &gt;&gt;
      /// 2)) with the fixed constant C. A null this, which only arises from a direct call on a null
      /// reference through reflection or interop, hashes to 0.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback> thatTagTrick2
            = this;
          if (thatTagTrick2.IsConverged)
          {
            Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged
              IterationResultConvergedobj1 =
              ((Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged)
              this);
            // Converged seeds the hash with its tag, 1, so the first step adds 64 (1 << 6) and 0
            // (1 >> 2): num becomes C + h(item2) + 64.
            num = 1;
            int num2 = -1640531527;
            ConvergedFeedback ConvergedFeedback2 = IterationResultConvergedobj1.item2;
            num =
              num2 +
              (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ConvergedFeedback>(comp,
              ConvergedFeedback2) + (num << 6) + (num >> 2));
            int num3 = -1640531527;
            a a2 = IterationResultConvergedobj1.item1;
            // The iterate hash is folded in last, on top of the feedback hash; sums beyond the int
            // range wrap under C#'s default unchecked arithmetic.
            num =
              num3 +
              (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp,
              a2) + (num << 6) + (num >> 2));
            return num;
          }
          else if (thatTagTrick2.IsTimedOut)
          {
            Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut
              IterationResultTimedOutobj1 =
              ((Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut)
              this);
            // TimedOut seeds with tag 2, so the first step adds 128 (2 << 6) and 0 (2 >> 2): num
            // becomes C + h(item2) + 128. Equal payloads in the two cases therefore still hash
            // differently.
            num = 2;
            int num1 = -1640531527;
            TimedOutFeedback TimedOutFeedback1 =
              IterationResultTimedOutobj1.item2;
            num =
              num1 +
              (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<TimedOutFeedback>(comp,
              TimedOutFeedback1) + (num << 6) + (num >> 2));
            int num3 = -1640531527;
            a a1 = IterationResultTimedOutobj1.item1;
            num =
              num3 +
              (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<a>(comp,
              a1) + (num << 6) + (num >> 2));
            return num;
          }
          else
          {
            // NotDone has no payload, so its hash is just its tag, 0; the tag is recomputed here
            // with the same type tests as elsewhere.
            Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
              thatTagTrick1 = this;
            int y;
            if (thatTagTrick1.IsTimedOut)
              y = 2;
            else
              if (thatTagTrick1.IsConverged)
              y = 1;
            else
              y = 0;
            return y;
          }
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// Routes to the structural hash with FSharp.Core's default equality comparer, so equal
      /// payloads give equal hashes for use in dictionaries and sets.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Structural equality under comp. The result is false when obj is null or not an
      /// IterationResult of the same type arguments, and false when the cases differ. Two NotDone
      /// values are equal; otherwise item1 and then item2 must both match under comp.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback> thatObj =
            obj as Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>;
          if (thatObj != null)
          {
            int x;
            Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
              thatTagTrick = this;
            if (thatTagTrick.IsTimedOut)
              x = 2;
            else
              if (thatTagTrick.IsConverged)
              x = 1;
            else
              x = 0;
            int b = x;
            int y;
            Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
              thatTagTrick1 = thatObj;
            if (thatTagTrick1.IsTimedOut)
              y = 2;
            else
              if (thatTagTrick1.IsConverged)
              y = 1;
            else
              y = 0;
            int num = y;
            // Different cases are never equal, whatever their payloads hold.
            if (b == num)
            {
              Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
                thatTagTrick2 = this;
              if (!thatTagTrick2.IsConverged)
              {
                // Both values are NotDone, which has no payload, so they are equal.
                if (!thatTagTrick2.IsTimedOut)
                  return true;
                Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut
                  IterationResultTimedOutobj2 =
                  ((Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut)
                  this);
                Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut
                  IterationResultTimedOutthatObj1 =
                  (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut)
                  thatObj;
                a a1 = IterationResultTimedOutobj2.item1;
                a item1_2 = IterationResultTimedOutthatObj1.item1;
                // The iterates must match before the feedback is checked; a mismatch
                // short-circuits to false.
                if
                  (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<a>(comp,
                  a1, item1_2))
                {
                  TimedOutFeedback TimedOutFeedback1 =
                    IterationResultTimedOutobj2.item2;
                  TimedOutFeedback TimedOutFeedback2 =
                    IterationResultTimedOutthatObj1.item2;
                  return
                    LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<TimedOutFeedback>(comp,
                    TimedOutFeedback1, TimedOutFeedback2);
                }
                else
                {
                  return false;
                }
              }
              else
              {
                // Converged pair: the same two-step test, iterate then convergence feedback, both
                // under comp.
                Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged
                  IterationResultConvergedobj2 =
                  ((Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged)
                  this);
                Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged
                  IterationResultConvergedthatObj1 =
                  (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged)
                  thatObj;
                a a2 = IterationResultConvergedobj2.item1;
                a item1_1 = IterationResultConvergedthatObj1.item1;
                if
                  (LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<a>(comp,
                  a2, item1_1))
                {
                  ConvergedFeedback ConvergedFeedback1 =
                    IterationResultConvergedobj2.item2;
                  ConvergedFeedback ConvergedFeedback2 =
                    IterationResultConvergedthatObj1.item2;
                  return
                    LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ConvergedFeedback>(comp,
                    ConvergedFeedback1, ConvergedFeedback2);
                }
                else
                {
                  return false;
                }
              }
            }
            else
            {
              // Tags differ, for example Converged against TimedOut, so the values are unequal.
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          // Only reachable when the method is invoked on a null receiver; it then treats null as
          // equal only to null.
          return obj == null;
        }
      }

      /// <summary>
      /// Static helper with its own type parameters, independent of the class's a and feedback
      /// types. True only for Converged; NotDone, TimedOut and a null result all give false, since
      /// a type test on null fails.
      /// </summary>
      public static bool DidConverge<T, TConverged, TTimedOut>
        (Iteration.IterationResult<T, TConverged, TTimedOut>
        result)
      {
        return
          result is Iteration.IterationResult<T, TConverged, TTimedOut>.Converged;
      }

      /// <summary>
      /// Typed equality used by IEquatable and by Equals(object). Payloads are compared with
      /// FSharp.Core's equivalence-relation equality, in which a floating-point NaN equals itself,
      /// so a value stays equal to itself for dictionary use.
      /// </summary>
      public bool Equals
        (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback> obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int w;
            Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
              thatTagTrick = this;
            if (thatTagTrick.IsTimedOut)
              w = 2;
            else
              if (thatTagTrick.IsConverged)
              w = 1;
            else
              w = 0;
            int b = w;
            int x;
            Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
              thatTagTrick1 = obj;
            if (thatTagTrick1.IsTimedOut)
              x = 2;
            else
              if (thatTagTrick1.IsConverged)
              x = 1;
            else
              x = 0;
            int num = x;
            // Same tag, computed for both sides with the same type tests, is required before any
            // payload is examined.
            if (b == num)
            {
              Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
                thatTagTrick2 = this;
              if (!thatTagTrick2.IsConverged)
              {
                // Two NotDone values are equal without further checks.
                if (!thatTagTrick2.IsTimedOut)
                  return true;
                Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut
                  IterationResultTimedOutobj1 =
                  ((Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut)
                  this);
                Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut
                  IterationResultTimedOutobj2 =
                  (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut)
                  obj;
                a a1 = IterationResultTimedOutobj1.item1;
                a item1 = IterationResultTimedOutobj2.item1;
                // The iterate must match before the timeout feedback is compared.
                if
                  (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<a>(a1,
                  item1))
                {
                  TimedOutFeedback TimedOutFeedback1 =
                    IterationResultTimedOutobj1.item2;
                  TimedOutFeedback TimedOutFeedback2 =
                    IterationResultTimedOutobj2.item2;
                  return
                    LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<TimedOutFeedback>(TimedOutFeedback1,
                    TimedOutFeedback2);
                }
                else
                {
                  return false;
                }
              }
              else
              {
                Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged
                  IterationResultConvergedobj1 =
                  ((Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged)
                  this);
                Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged
                  IterationResultConvergedobj2 =
                  (Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged)
                  obj;
                a a2 = IterationResultConvergedobj1.item1;
                a item1_1 = IterationResultConvergedobj2.item1;
                // Converged pair: the iterate first, then the convergence feedback, both under
                // equivalence-relation equality.
                if
                  (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<a>(a2,
                  item1_1))
                {
                  ConvergedFeedback ConvergedFeedback1 =
                    IterationResultConvergedobj1.item2;
                  ConvergedFeedback ConvergedFeedback2 =
                    IterationResultConvergedobj2.item2;
                  return
                    LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ConvergedFeedback>(ConvergedFeedback1,
                    ConvergedFeedback2);
                }
                else
                {
                  return false;
                }
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return obj == null;
        }
      }

      /// <summary>
      /// A null obj, or an object of another type, fails the as-cast and gives false; otherwise the
      /// typed Equals decides.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback> thatObj =
          obj as Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>;
        if (thatObj != null)
          return Equals(thatObj);
        else
          return false;
      }


      /// <summary>
      /// Payload-free case class; outside code obtains NotDone only through the NotDone property,
      /// which hands out the shared instance.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(Iteration.IterationResult<,,>.NotDoneDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      internal class _NotDone : Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
      {
        [DebuggerNonUserCode]
        internal _NotDone()
        {
        }
      }

      /// <summary>
      /// Case with tag 1 holding the final iterate and its convergence feedback, both fixed at
      /// construction.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(Iteration.IterationResult<,,>.ConvergedDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class Converged : Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
      {
        /// <summary>
        /// Iterate value; comparison, equality, hashing and the debug view read this field directly
        /// rather than through Item1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly a item1;

        /// <summary>
        /// Convergence feedback; it is compared after item1 in ordering and equality but hashed
        /// before item1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ConvergedFeedback item2;

        /// <summary>
        /// Internal, so callers build this case through NewConverged.
        /// </summary>
        [DebuggerNonUserCode]
        internal Converged(a item1, ConvergedFeedback item2)
        {
          this.item1 = item1;
          this.item2 = item2;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1,0)]
        [DebuggerNonUserCode]
        public a Item1
        {
          [DebuggerNonUserCode]
          get
          {
            return  this.item1;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1,1)]
        [DebuggerNonUserCode]
        public ConvergedFeedback Item2
        {
          [DebuggerNonUserCode]
          get
          {
            return item2;
          }
        }
      }

      /// <summary>
      /// Case with tag 2 holding the iterate reached when iteration stopped and its timeout
      /// feedback, both fixed at construction.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(Iteration.IterationResult<,,>.TimedOutDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class TimedOut : Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>
      {
        /// <summary>
        /// Iterate at the time of stopping; it is the primary key when two TimedOut values are
        /// ordered.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly a item1;

        /// <summary>
        /// Timeout feedback; it is only compared when the iterates tie.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly TimedOutFeedback item2;

        /// <summary>
        /// Internal, so callers build this case through NewTimedOut.
        /// </summary>
        [DebuggerNonUserCode]
        internal TimedOut(a item1, TimedOutFeedback item2)
        {
          this.item1 = item1;
          this.item2 = item2;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2,0)]
        [DebuggerNonUserCode]
        public a Item1
        {
          [DebuggerNonUserCode]
          get
          {
            return  this.item1;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2,1)]
        [DebuggerNonUserCode]
        public TimedOutFeedback Item2
        {
          [DebuggerNonUserCode]
          get
          {
            return item2;
          }
        }
      }


      /// <summary>
      /// Debugger proxy for NotDone; it holds the case object but exposes no members, because the
      /// case has no payload.
      /// </summary>
      [SpecialName]
      internal class NotDoneDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>._NotDone
          _NotDoneobj;

        [DebuggerNonUserCode]
        public NotDoneDebugView(Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>._NotDone
          _NotDoneobj)
        {
          this._NotDoneobj = _NotDoneobj;
        }
      }

      /// <summary>
      /// Debugger proxy for Converged that shows Item1 and Item2 in place of the hidden backing
      /// fields.
      /// </summary>
      [SpecialName]
      internal class ConvergedDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged
          Convergedobj;

        /// <summary>
        /// Keeps the inspected case object so that the proxy properties can read its payload
        /// fields.
        /// </summary>
        [DebuggerNonUserCode]
        public ConvergedDebugView(Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.Converged
          Convergedobj)
        {
          this.Convergedobj = Convergedobj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1,0)]
        [DebuggerNonUserCode]
        public a Item1
        {
          [DebuggerNonUserCode]
          get
          {
            return  Convergedobj.item1;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 1,1)]
        [DebuggerNonUserCode]
        public ConvergedFeedback Item2
        {
          [DebuggerNonUserCode]
          get
          {
            return Convergedobj.item2;
          }
        }
      }

      /// <summary>
      /// Debugger proxy for TimedOut that shows the iterate and the timeout feedback.
      /// </summary>
      [SpecialName]
      internal class TimedOutDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut
          TimedOutobj;

        /// <summary>
        /// Keeps the inspected case object so that the proxy properties can read its payload
        /// fields.
        /// </summary>
        [DebuggerNonUserCode]
        public TimedOutDebugView(Iteration.IterationResult<a, ConvergedFeedback, TimedOutFeedback>.TimedOut
          TimedOutobj)
        {
          this.TimedOutobj = TimedOutobj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2,0)]
        [DebuggerNonUserCode]
        public a Item1
        {
          [DebuggerNonUserCode]
          get
          {
            return  TimedOutobj.item1;
          }
        }

        [CompilationMapping(SourceConstructFlags.Field, 2,1)]
        [DebuggerNonUserCode]
        public TimedOutFeedback Item2
        {
          [DebuggerNonUserCode]
          get
          {
            return TimedOutobj.item2;
          }
        }
      }
    }

    /// <summary>
    /// Four-case convergence status. Unlike IterationResult, the base class is concrete and stores
    /// its case in _tag, so case checks are integer comparisons rather than type tests.
    /// FailedConverge has no payload and is an instance of the base class itself with tag 3, while
    /// HasConverged, NotYetConverged and NotStarted are subclasses that pass tags 0, 1 and 2 to the
    /// base constructor.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Auto,CharSet=CharSet.Auto)]
    [CompilationMapping(SourceConstructFlags.SumType)]
    [DebuggerDisplay("{__DebugDisplay(),nq}")]
    public class ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>
      : IEquatable<Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
      InitialisationData>>, IStructuralEquatable, IComparable<Iteration.ConvergenceStatus<ConvergedFeedback,
      UnconvergedFeedback, InitialisationData>>, IComparable, IStructuralComparable
    {
      /// <summary>
      /// Case number fixed at construction: 0 HasConverged, 1 NotYetConverged, 2 NotStarted, 3
      /// FailedConverge. The casts in comparison and equality assume that this number matches the
      /// runtime subclass.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal readonly int _tag;

      /// <summary>
      /// Shared FailedConverge value, built directly from the base class with tag 3; the
      /// FailedConverge property always returns this object.
      /// </summary>
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      internal static readonly Iteration.ConvergenceStatus<ConvergedFeedback,
        UnconvergedFeedback, InitialisationData> _unique_FailedConverge =
        new Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
        InitialisationData>(3);

      /// <summary>
      /// Internal, so outside code cannot pick an arbitrary tag; the case subclasses and the
      /// singleton are the callers shown here.
      /// </summary>
      [DebuggerNonUserCode]
      internal ConvergenceStatus(int _tag)
      {
        this._tag = _tag;
      }

      /// <summary>
      /// Wraps convergence feedback in the tag-0 case; no validation is done.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 0)]
      public static Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
        InitialisationData> NewHasConverged(ConvergedFeedback item)
      {
        return new Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
          InitialisationData>.HasConverged(item);
      }

      /// <summary>
      /// Integer test on the stored tag; it gives the same result as the Converged property further
      /// down.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsHasConverged
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 0;
        }
      }

      /// <summary>
      /// Wraps feedback from an unfinished iteration in the tag-1 case.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 1)]
      public static Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
        InitialisationData> NewNotYetConverged(UnconvergedFeedback item)
      {
        return new Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
          InitialisationData>.NotYetConverged(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNotYetConverged
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 1;
        }
      }

      /// <summary>
      /// Wraps initialisation data for an iteration that has not run yet, in the tag-2 case.
      /// </summary>
      [CompilationMapping(SourceConstructFlags.UnionCase, 2)]
      public static Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
        InitialisationData> NewNotStarted(InitialisationData item)
      {
        return new Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
          InitialisationData>.NotStarted(item);
      }

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsNotStarted
      {
        [DebuggerNonUserCode]
        get
        {
          return Tag == 2;
        }
      }

      /// <summary>
      /// Returns the shared tag-3 instance, so every FailedConverge read gives the same reference.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public static Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
        InitialisationData> FailedConverge
      {
        [CompilationMapping(SourceConstructFlags.UnionCase, 3)]
        get {
          return Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
            InitialisationData>._unique_FailedConverge;
}}

      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public bool IsFailedConverge
      {
        [DebuggerNonUserCode]
        get {
          return Tag == 3;
}}

      /// <summary>
      /// Reads the stored case number; the Is* properties and every switch in this class go through
      /// it.
      /// </summary>
      [DebuggerNonUserCode]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      public int Tag
      {
        [DebuggerNonUserCode]
        get {
          return _tag;
}}

      /// <summary>
      /// Text for the DebuggerDisplay attributes, produced by F# structured printing.
      /// </summary>
      [SpecialName]
      [DebuggerNonUserCode]
      internal object __DebugDisplay()
      {
        return
          ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Iteration.ConvergenceStatus<ConvergedFeedback,
          UnconvergedFeedback, InitialisationData>, string>>((PrintfFormat<FSharpFunc<Iteration.ConvergenceStatus<ConvergedFeedback,
          UnconvergedFeedback, InitialisationData>, string>, Unit, string, string, string>)
          new PrintfFormat<FSharpFunc<Iteration.ConvergenceStatus<ConvergedFeedback,
          UnconvergedFeedback, InitialisationData>, string>, Unit, string, string,
          string>("%+0.8A")).Invoke(this);
      }

      /// <summary>
      /// Renders the case name and payload with F# %A structured formatting.
      /// </summary>
      public override string ToString()
      {
        return
          ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Iteration.ConvergenceStatus<ConvergedFeedback,
          UnconvergedFeedback, InitialisationData>, string>>((PrintfFormat<FSharpFunc<Iteration.ConvergenceStatus<ConvergedFeedback,
          UnconvergedFeedback, InitialisationData>, string>, Unit, string, string,
          Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>>)
          new PrintfFormat<FSharpFunc<Iteration.ConvergenceStatus<ConvergedFeedback,
          UnconvergedFeedback, InitialisationData>, string>, Unit, string, string,
          Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
          InitialisationData>>("%+A")).Invoke(this);
      }


      /// <summary>
      /// Orders by tag first, returning the difference; for example HasConverged (0) against
      /// NotStarted (2) returns -2. Same-case values compare their single payload with the default
      /// generic comparer, and two FailedConverge values return 0. Null sorts before any non-null
      /// value.
      /// </summary>
      public int CompareTo(Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
        InitialisationData> obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int tag = _tag;
            int num = obj._tag;
            if (tag == num)
            {
              // Switching on this value's tag is enough, because both tags are equal at this
              // point.
              switch (Tag)
              {
              case 0:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged HasConvergedthisAsHasConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged HasConvergedobjAsHasConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged) obj;
                  // Each payload branch gets FSharp.Core's default comparer; CompareTo(object,
                  // IComparer) is the overload that lets a caller supply its own.
                  IComparer comp =
                    LanguagePrimitives.GenericComparer;
                  ConvergedFeedback item1 = HasConvergedthisAsHasConverged.item;
                  ConvergedFeedback item2 = HasConvergedobjAsHasConverged.item;
                  return
                    LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ConvergedFeedback>(comp,
                    item1, item2);
                }
              case 1:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged NotYetConvergedthisAsNotYetConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged NotYetConvergedobjAsNotYetConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged) obj;
                  IComparer comp =
                    LanguagePrimitives.GenericComparer;
                  UnconvergedFeedback item1 = NotYetConvergedthisAsNotYetConverged.item;
                  UnconvergedFeedback item2 = NotYetConvergedobjAsNotYetConverged.item;
                  return
                    LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<UnconvergedFeedback>(comp,
                    item1, item2);
                }
              case 2:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted NotStartedthisAsNotStarted =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted NotStartedobjAsNotStarted =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted) obj;
                  IComparer comp =
                    LanguagePrimitives.GenericComparer;
                  InitialisationData item1 = NotStartedthisAsNotStarted.item;
                  InitialisationData item2 = NotStartedobjAsNotStarted.item;
                  return
                    LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<InitialisationData>(comp,
                    item1, item2);
                }
              // FailedConverge carries nothing, so two such values are equal.
              case 3:
                return 0;
              // Any tag outside 0 to 3 is treated like FailedConverge and compares equal.
              default:
                return 0;
              }
            }
            else
            {
              // Tag difference in the range -3 to 3; only its sign is meaningful.
              return tag - num;
            }
          }
          else
          {
            return 1;
          }
        }
        else if (obj != null)
        {
          return -1;
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// Cast throws InvalidCastException for an object of another type; null casts to null and
      /// sorts lowest.
      /// </summary>
      public int CompareTo(object obj)
      {
        return
          CompareTo((Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
            InitialisationData>) obj);
      }

      /// <summary>
      /// Comparison for IStructuralComparable: same structure as the typed CompareTo, but payloads
      /// go through the supplied comp.
      /// </summary>
      public int CompareTo(object obj, IComparer comp)
      {
        // The cast is done once up front; null stays null, while an object of another type throws
        // before any null check runs.
        Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>
          objTemp18 =
          (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>)
          obj;
        if (this != null)
        {
          if ((Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>)
            obj != null)
          {
            int tag = _tag;
            int num = objTemp18._tag;
            if (tag == num)
            {
              // Both tags are equal here, so the cast of objTemp18 in each branch matches its
              // runtime subclass.
              switch (Tag)
              {
              case 0:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged HasConvergedthisAsHasConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged HasConvergedobjTemp20AsHasConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged) objTemp18;
                  ConvergedFeedback item1 = HasConvergedthisAsHasConverged.item;
                  ConvergedFeedback item2 =
                    HasConvergedobjTemp20AsHasConverged.item;
                  // The caller's comparer decides the order of the two HasConverged payloads.
                  return
                    LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<ConvergedFeedback>(comp,
                    item1, item2);
                }
              case 1:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged NotYetConvergedthisAsNotYetConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged NotYetConvergedobjTemp20AsNotYetConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged) objTemp18;
                  UnconvergedFeedback item1 = NotYetConvergedthisAsNotYetConverged.item;
                  UnconvergedFeedback item2 =
                    NotYetConvergedobjTemp20AsNotYetConverged.item;
                  return
                    LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<UnconvergedFeedback>(comp,
                    item1, item2);
                }
              case 2:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted NotStartedthisAsNotStarted =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted NotStartedobjTemp20AsNotStarted =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted) objTemp18;
                  InitialisationData item1 = NotStartedthisAsNotStarted.item;
                  InitialisationData item2 =
                    NotStartedobjTemp20AsNotStarted.item;
                  return
                    LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<InitialisationData>(comp,
                    item1, item2);
                }
              // No payload to compare, so FailedConverge values are equal; unknown tags fall
              // through the default branch the same way.
              case 3:
                return 0;
              default:
                return 0;
              }
            }
            else
            {
              // Different cases: the result is the tag difference, for example NotYetConverged (1)
              // against FailedConverge (3) gives -2.
              return tag - num;
            }
          }
          else
          {
            return 1;
          }
        }
        else if ((Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
          InitialisationData>) obj != null)
        {
          return -1;
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// Structural hash under comp: payload cases seed num with their tag and apply one mixing
      /// step, C + (h + (num &lt;&lt; 6) + (num &gt;&gt; 2)) with the fixed constant C.
      /// FailedConverge and unknown tags hash to the tag itself.
      /// </summary>
      public int GetHashCode(IEqualityComparer comp)
      {
        if (this != null)
        {
          int num = 0;
          switch (Tag)
          {
          case 0:
            {
              Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                InitialisationData>.HasConverged HasConvergedthisAsHasConverged =
                (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                InitialisationData>.HasConverged) this;
              // Seed 0 adds nothing in the mixing step: a payload hash of 5 gives C + 5.
              num = 0;
              int num1 = -1640531527;
              ConvergedFeedback item =
                HasConvergedthisAsHasConverged.item;
              num =
                num1 +
                (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<ConvergedFeedback>(comp,
                item) + (num << 6) + (num >> 2));
              return num;
            }
          case 1:
            {
              Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                InitialisationData>.NotYetConverged NotYetConvergedthisAsNotYetConverged =
                (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                InitialisationData>.NotYetConverged) this;
              // Seed 1 adds 64 (1 << 6) and 0 (1 >> 2): a payload hash of 5 gives C + 69, so
              // identical payloads in different cases still hash apart.
              num = 1;
              int num1 = -1640531527;
              UnconvergedFeedback item =
                NotYetConvergedthisAsNotYetConverged.item;
              num =
                num1 +
                (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<UnconvergedFeedback>(comp,
                item) + (num << 6) + (num >> 2));
              return num;
            }
          case 2:
            {
              Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                InitialisationData>.NotStarted NotStartedthisAsNotStarted =
                (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                InitialisationData>.NotStarted) this;
              // Seed 2 adds 128 (2 << 6) and 0 (2 >> 2): a payload hash of 5 gives C + 133.
              num = 2;
              int num1 = -1640531527;
              InitialisationData item =
                NotStartedthisAsNotStarted.item;
              num =
                num1 +
                (LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<InitialisationData>(comp,
                item) + (num << 6) + (num >> 2));
              return num;
            }
          // FailedConverge hashes to its tag, 3.
          case 3:
            return _tag;
          default:
            return _tag;
          }
        }
        else
        {
          return 0;
        }
      }

      /// <summary>
      /// Structural hash with FSharp.Core's default equality comparer, used by dictionaries and
      /// sets.
      /// </summary>
      public sealed override int GetHashCode()
      {
        return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
      }

      /// <summary>
      /// Equality under comp: false for null, for another type or for a different case; otherwise
      /// the single payloads are compared under comp, and FailedConverge pairs are equal.
      /// </summary>
      public bool Equals(object obj, IEqualityComparer comp)
      {
        if (this != null)
        {
          Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>
            thatObj =
            obj as Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>;
          if (thatObj != null)
          {
            int tag = _tag;
            int num = thatObj._tag;
            // Tags are compared before any cast, so a mismatch returns false without touching
            // payloads.
            if (tag == num)
            {
              switch (Tag)
              {
              case 0:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged HasConvergedthisAsHasConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged HasConvergedthatObjAsHasConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged) thatObj;
                  return
                    LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<ConvergedFeedback>(comp,
                    HasConvergedthisAsHasConverged.item, HasConvergedthatObjAsHasConverged.
                    item);
                }
              case 1:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged NotYetConvergedthisAsNotYetConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged NotYetConvergedthatObjAsNotYetConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged) thatObj;
                  return
                    LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<UnconvergedFeedback>(comp,
                    NotYetConvergedthisAsNotYetConverged.item, NotYetConvergedthatObjAsNotYetConverged.
                    item);
                }
              case 2:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted NotStartedthisAsNotStarted =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted NotStartedthatObjAsNotStarted =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted) thatObj;
                  return
                    LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<InitialisationData>(comp,
                    NotStartedthisAsNotStarted.item, NotStartedthatObjAsNotStarted.item);
                }
              // FailedConverge, or an unknown tag, has no payload, so equal tags are enough.
              case 3:
                return true;
              default:
                return true;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          // Only reachable when the method is invoked on a null receiver; null then equals only
          // null.
          return obj == null;
        }
      }

      /// <summary>
      /// True only for tag 0, the same test as IsHasConverged; FailedConverge, NotYetConverged and
      /// NotStarted all give false.
      /// </summary>
      public bool Converged
      {
        get {
          return Tag == 0;
}}

      /// <summary>
      /// Typed equality for IEquatable and Equals(object), comparing payloads with the
      /// equivalence-relation form, in which a floating-point NaN equals itself.
      /// </summary>
      public bool Equals(Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
        InitialisationData> obj)
      {
        if (this != null)
        {
          if (obj != null)
          {
            int tag = _tag;
            int num = obj._tag;
            // Different tags mean different cases, and the result is false whatever the payloads
            // hold.
            if (tag == num)
            {
              switch (Tag)
              {
              case 0:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged HasConvergedthisAsHasConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged HasConvergedobjAsHasConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.HasConverged) obj;
                  ConvergedFeedback item1 = HasConvergedthisAsHasConverged.item;
                  ConvergedFeedback item2 = HasConvergedobjAsHasConverged.item;
                  // HasConverged pair: equal exactly when the feedback payloads are equal.
                  return
                    LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<ConvergedFeedback>(item1,
                    item2);
                }
              case 1:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged NotYetConvergedthisAsNotYetConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged NotYetConvergedobjAsNotYetConverged =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotYetConverged) obj;
                  UnconvergedFeedback item1 = NotYetConvergedthisAsNotYetConverged.item;
                  UnconvergedFeedback item2 = NotYetConvergedobjAsNotYetConverged.item;
                  return
                    LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<UnconvergedFeedback>(item1,
                    item2);
                }
              case 2:
                {
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted NotStartedthisAsNotStarted =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted) this;
                  Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted NotStartedobjAsNotStarted =
                    (Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
                    InitialisationData>.NotStarted) obj;
                  InitialisationData item1 = NotStartedthisAsNotStarted.item;
                  InitialisationData item2 = NotStartedobjAsNotStarted.item;
                  return
                    LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<InitialisationData>(item1,
                    item2);
                }
              // FailedConverge, or an unknown tag, is equal to any value with the same tag.
              case 3:
                return true;
              default:
                return true;
              }
            }
            else
            {
              return false;
            }
          }
          else
          {
            return false;
          }
        }
        else
        {
          return obj == null;
        }
      }

      /// <summary>
      /// Non-ConvergenceStatus objects and null give false; otherwise the typed Equals decides.
      /// </summary>
      public sealed override bool Equals(object obj)
      {
        Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>
          thatObj =
          obj as Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>;
        if (thatObj != null)
          return Equals(thatObj);
        else
          return false;
      }


      /// <summary>
      /// Tag-0 case holding convergence feedback, which is set once and never changed.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(Iteration.ConvergenceStatus<,,>.HasConvergedDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class HasConverged : Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
        InitialisationData>
      {
        /// <summary>
        /// Feedback payload; comparison, equality, hashing and the debug view read it directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly ConvergedFeedback item;

        /// <summary>
        /// Passes tag 0 to the base so that Tag, the Is* properties and the switches recognise this
        /// case.
        /// </summary>
        [DebuggerNonUserCode]
        internal HasConverged(ConvergedFeedback item)
          : base(0)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0,0)]
        [DebuggerNonUserCode]
        public ConvergedFeedback Item
        {
          [DebuggerNonUserCode]
          get
          {
            return item;
          }
        }
      }

      /// <summary>
      /// Tag-1 case holding feedback from an iteration that has not yet converged.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(Iteration.ConvergenceStatus<,,>.NotYetConvergedDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class NotYetConverged : Iteration.ConvergenceStatus<ConvergedFeedback,
        UnconvergedFeedback, InitialisationData>
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly UnconvergedFeedback item;

        /// <summary>
        /// Passes tag 1 to the base constructor, which stores it in _tag.
        /// </summary>
        [DebuggerNonUserCode]
        internal NotYetConverged(UnconvergedFeedback item)
          : base(1)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1,0)]
        [DebuggerNonUserCode]
        public UnconvergedFeedback Item
        {
          [DebuggerNonUserCode]
          get
          {
            return item;
          }
        }
      }

      /// <summary>
      /// Tag-2 case holding the data needed to start an iteration.
      /// </summary>
      [Serializable]
      [SpecialName]
      [DebuggerTypeProxy(typeof(Iteration.ConvergenceStatus<,,>.NotStartedDebugView))]
      [DebuggerDisplay("{__DebugDisplay(),nq}")]
      public class NotStarted : Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
        InitialisationData>
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly InitialisationData item;

        /// <summary>
        /// Passes tag 2 to the base constructor, which stores it in _tag.
        /// </summary>
        [DebuggerNonUserCode]
        internal NotStarted(InitialisationData item)
          : base(2)
        {
          this.item = item;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2,0)]
        [DebuggerNonUserCode]
        public InitialisationData Item
        {
          [DebuggerNonUserCode]
          get
          {
            return item;
          }
        }
      }


      /// <summary>
      /// Debugger proxy that shows the HasConverged payload as Item.
      /// </summary>
      [SpecialName]
      internal class HasConvergedDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>.HasConverged
          HasConvergedobj;

        [DebuggerNonUserCode]
        public HasConvergedDebugView(Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
          InitialisationData>.HasConverged HasConvergedobj)
        {
          this.HasConvergedobj = HasConvergedobj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 0,0)]
        [DebuggerNonUserCode]
        public ConvergedFeedback Item
        {
          [DebuggerNonUserCode]
          get
          {
            return HasConvergedobj.item;
          }
        }
      }

      /// <summary>
      /// Debugger proxy that shows the NotYetConverged payload as Item.
      /// </summary>
      [SpecialName]
      internal class NotYetConvergedDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>.NotYetConverged
          NotYetConvergedobj;

        [DebuggerNonUserCode]
        public NotYetConvergedDebugView(Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
          InitialisationData>.NotYetConverged NotYetConvergedobj)
        {
          this.NotYetConvergedobj = NotYetConvergedobj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 1,0)]
        [DebuggerNonUserCode]
        public UnconvergedFeedback Item
        {
          [DebuggerNonUserCode]
          get
          {
            return NotYetConvergedobj.item;
          }
        }
      }

      /// <summary>
      /// Debugger proxy that shows the NotStarted payload as Item.
      /// </summary>
      [SpecialName]
      internal class NotStartedDebugView
      {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback, InitialisationData>.NotStarted
          NotStartedobj;

        [DebuggerNonUserCode]
        public NotStartedDebugView(Iteration.ConvergenceStatus<ConvergedFeedback, UnconvergedFeedback,
          InitialisationData>.NotStarted NotStartedobj)
        {
          this.NotStartedobj = NotStartedobj;
        }

        [CompilationMapping(SourceConstructFlags.Field, 2,0)]
        [DebuggerNonUserCode]
        public InitialisationData Item
        {
          [DebuggerNonUserCode]
          get
          {
            return NotStartedobj.item;
          }
        }
      }
    }
  }
}
