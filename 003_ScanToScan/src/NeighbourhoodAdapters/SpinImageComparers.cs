/*
 * Orders, hashes and tests equality of ScanToScan.SpinImageAlignmentParams values field by field,
 * and adapts curried F# functions and a nested tuple to that type. The comparison helpers form a
 * chain: each compares its own fields in a fixed sequence, returns the first nonzero result, and
 * on a full tie passes control to the next helper, ending with four integers whose result is
 * final. One chain uses F#'s default GenericComparer for the angle and NaN cases; the other
 * threads a caller-supplied comparer through the same sequence. The hash folds fields in reverse
 * sequence, and the two equality helpers treat NaN differently.
 */
namespace NeighbourhoodAdapters {
  /// <summary>
  /// Holds only static helpers and nested function types and keeps no fields of its own, so its
  /// methods depend only on their arguments and can be called in any order. The unit parameters on
  /// its methods are never read, and the calls made inside this class pass null for them.
  /// </summary>
  internal static class SpinImageComparers {
    internal static int ComparePrimaryIntegers(ScanToScan.SpinImageAlignmentParams @this, ScanToScan.SpinImageAlignmentParams obj, Microsoft.FSharp.Core.Unit unitVar) {
  int num;
  System.Collections.IComparer genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  int value1 = @this.NeighboursForNormalValue;
  int value2 = obj.NeighboursForNormalValue;
  int num2;

  // Explicit branches give exactly -1, 0 or 1 and cannot overflow, unlike subtraction:
  // int.MinValue minus 1 would wrap to int.MaxValue and report the wrong sign.
  if (value1 < value2) {
    num2 = -1;
  } else if (value1 > value2) {
    num2 = 1;
  } else {
    num2 = 0;
  }

  num = num2;

  // A nonzero result is final, and only a tie on this field lets the next field be read, which is
  // what makes the sequence lexicographic.
  if (num < 0) {
    return num;
  }

  if (num > 0) {
    return num;
  }

  genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  // Second key, reached only when NeighboursForNormalValue ties. The locals are reused from here
  // on, so value2 now holds a field of @this and not of obj.
  value2 = @this.SceneRandomSampleSizeValue;
  int value3 = obj.SceneRandomSampleSizeValue;
  int num3;

  if (value2 < value3) {
    num3 = -1;
  } else if (value2 > value3) {
    num3 = 1;
  } else {
    num3 = 0;
  }

  // value1 is recycled to hold the second key's comparison result rather than a field value.
  value1 = num3;

  if (value1 < 0) {
    return value1;
  }

  if (value1 > 0) {
    return value1;
  }

  genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  // Third key. value3 is likewise reused, here to hold @this's ImageWidthValue.
  value3 = @this.ImageWidthValue;
  int value4 = obj.ImageWidthValue;
  int num4;

  if (value3 < value4) {
    num4 = -1;
  } else if (value3 > value4) {
    num4 = 1;
  } else {
    num4 = 0;
  }

  // value2 now carries the third key's result, and within this method a tie here is the only way
  // into the angle and double comparisons.
  value2 = num4;

  if (value2 < 0) {
    return value2;
  }

  if (value2 > 0) {
    return value2;
  }

  // All three integer keys tied, so the outcome now rests on the angle and the fields after it.
  // null fills the unread unit parameter.
  return SpinImageComparers.CompareAngleAndFirstDoubles(@this, obj, null);
}
    /// <summary>
    /// Continues the default ordering with AngleSupportValue, CorrespondenceThresholdValue and
    /// RelativeResidualsThresholdValue, fetching F#'s GenericComparer for the angle and for any
    /// double pair that holds NaN. A negative result returns at once. A zero or positive result
    /// from the relative-residuals step is not returned here; it is passed to
    /// CompareSecondDoublePair as n.
    /// </summary>
    internal static int CompareAngleAndFirstDoubles(ScanToScan.SpinImageAlignmentParams @this, ScanToScan.SpinImageAlignmentParams obj, Microsoft.FSharp.Core.Unit unitVar) {
  int num;
  System.Collections.IComparer genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  MathsLib.Angle angle = @this.AngleSupportValue;
  MathsLib.Angle angle2 = obj.AngleSupportValue;
  // The angle's own CompareTo decides this key, given the generic comparer. Its return value is
  // passed on unchanged and is not normalised to -1 or 1 here.
  num = angle.CompareTo(angle2, genericComparer);

  if (num < 0) {
    return num;
  }

  if (num > 0) {
    return num;
  }

  genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  int num2;
  // First double key. The three-test ladder settles ordinary values directly: 0.25 against 0.5
  // gives -1 at the first test.
  double left = @this.CorrespondenceThresholdValue;
  double right = obj.CorrespondenceThresholdValue;
  int num3;

  if (left < right) {
    num3 = -1;
  } else if (left > right) {
    num3 = 1;
  } else if (left == right) {
    num3 = 0;
  } else {
    // Reached only when <, > and == all fail, which for doubles means at least one side is NaN,
    // for example NaN against 0.5. Ordering of that case is left to F#'s generic comparison with
    // the comparer fetched above.
    num3 = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, left, right);
  }

  num2 = num3;

  if (num2 < 0) {
    return num2;
  }

  if (num2 > 0) {
    return num2;
  }

  genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  // Second double key, read only when CorrespondenceThresholdValue compared as zero. left and
  // right are reused for it.
  left = @this.RelativeResidualsThresholdValue;
  right = obj.RelativeResidualsThresholdValue;
  int num4;

  if (left < right) {
    num4 = -1;
  } else if (left > right) {
    num4 = 1;
  } else if (left == right) {
    num4 = 0;
  } else {
    num4 = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, left, right);
  }

  int num5 = num4;

  // Only a negative result returns here. Zero and positive results both flow into the next helper,
  // which hands a positive n straight back.
  if (num5 < 0) {
    return num5;
  }

  // Worked case: RelativeResidualsThresholdValue 0.2 against 0.1 gives num5 = 1, so
  // CompareSecondDoublePair returns 1 at its first check. With 0.1 against 0.1, num5 = 0 and the
  // absolute-residuals key is compared next.
  return SpinImageComparers.CompareSecondDoublePair(@this, obj, num5, null);
}
    /// <summary>
    /// Finishes the double keys. It returns a positive carried result n unchanged; otherwise it
    /// compares AbsResidualsThresholdValue and then DerivativeEpsValue with the same NaN fallback
    /// and, on a tie, hands over to CompareTrailingIntegers. When called from
    /// CompareAngleAndFirstDoubles, n arrives as zero or positive, never negative.
    /// </summary>
    internal static int CompareSecondDoublePair(ScanToScan.SpinImageAlignmentParams @this, ScanToScan.SpinImageAlignmentParams obj, int n, Microsoft.FSharp.Core.Unit unitVar) {
  // A positive n is the already-decided result of the previous key. Returning it first keeps that
  // key ranked ahead of the keys below.
  if (n > 0) {
    return n;
  }

  int num;
  System.Collections.IComparer genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  // Third double key, compared only when n was zero.
  double left = @this.AbsResidualsThresholdValue;
  double right = obj.AbsResidualsThresholdValue;
  int num2;

  if (left < right) {
    num2 = -1;
  } else if (left > right) {
    num2 = 1;
  } else if (left == right) {
    num2 = 0;
  } else {
    // Same NaN fallback as in the earlier double keys, using the default generic comparer fetched
    // just above.
    num2 = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, left, right);
  }

  num = num2;

  if (num < 0) {
    return num;
  }

  if (num > 0) {
    return num;
  }

  genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  // Last double key. A tie here leaves only the four trailing integer fields to decide.
  left = @this.DerivativeEpsValue;
  right = obj.DerivativeEpsValue;
  int num3;

  if (left < right) {
    num3 = -1;
  } else if (left > right) {
    num3 = 1;
  } else if (left == right) {
    num3 = 0;
  } else {
    num3 = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(genericComparer, left, right);
  }

  int num4 = num3;

  if (num4 < 0) {
    return num4;
  }

  if (num4 > 0) {
    return num4;
  }

  // Every angle and double key tied, so the trailing integers settle the order.
  return SpinImageComparers.CompareTrailingIntegers(@this, obj, null);
}
    /// <summary>
    /// Ends the default ordering by comparing InitialPointsInSampleValue,
    /// MinimumPointsInSampleValue, MaxSmallIterationsValue and MaxBigIterationsValue, in that
    /// sequence. Unlike the helpers above, it calls no further helper: its fourth comparison
    /// returns -1, 0 or 1 directly, so a zero here means the whole chain tied.
    /// </summary>
    internal static int CompareTrailingIntegers(ScanToScan.SpinImageAlignmentParams @this, ScanToScan.SpinImageAlignmentParams obj, Microsoft.FSharp.Core.Unit unitVar) {
  int num;
  System.Collections.IComparer genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  // First trailing key, read only after the integer, angle and double keys above all compared as
  // zero.
  int value1 = @this.InitialPointsInSampleValue;
  int value2 = obj.InitialPointsInSampleValue;
  int num2;

  if (value1 < value2) {
    num2 = -1;
  } else if (value1 > value2) {
    num2 = 1;
  } else {
    num2 = 0;
  }

  num = num2;

  if (num < 0) {
    return num;
  }

  if (num > 0) {
    return num;
  }

  genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  value2 = @this.MinimumPointsInSampleValue;
  int value3 = obj.MinimumPointsInSampleValue;
  int num3;

  if (value2 < value3) {
    num3 = -1;
  } else if (value2 > value3) {
    num3 = 1;
  } else {
    num3 = 0;
  }

  value1 = num3;

  if (value1 < 0) {
    return value1;
  }

  if (value1 > 0) {
    return value1;
  }

  genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  value3 = @this.MaxSmallIterationsValue;
  int value4 = obj.MaxSmallIterationsValue;
  int num4;

  if (value3 < value4) {
    num4 = -1;
  } else if (value3 > value4) {
    num4 = 1;
  } else {
    num4 = 0;
  }

  value2 = num4;

  if (value2 < 0) {
    return value2;
  }

  if (value2 > 0) {
    return value2;
  }

  genericComparer = Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
  // Final key. No later field can break a tie, so the result is returned without the nonzero
  // checks used above: 50 against 50 gives 0, and 40 against 50 gives -1.
  value4 = @this.MaxBigIterationsValue;
  int value5 = obj.MaxBigIterationsValue;

  if (value4 < value5) {
    return -1;
  }

  return value4 > value5 ? 1 : 0;
}
    /// <summary>
    /// Comparer-aware counterpart of ComparePrimaryIntegers that reads the same three integer keys
    /// in the same sequence. comp plays no part for integers and is only forwarded to the angle and
    /// double steps. n lets a caller carry in an earlier result: a positive n is returned at once,
    /// while a zero or negative n lets the comparison run and is then discarded.
    /// </summary>
    internal static int ComparePrimaryIntegersWithComparer(System.Collections.IComparer comp, ScanToScan.SpinImageAlignmentParams @this, ScanToScan.SpinImageAlignmentParams objTemp, int n, Microsoft.FSharp.Core.Unit unitVar) {
  if (n > 0) {
    return n;
  }

  int num;
  int value1 = @this.NeighboursForNormalValue;
  int value2 = objTemp.NeighboursForNormalValue;
  int num2;

  if (value1 < value2) {
    num2 = -1;
  } else if (value1 > value2) {
    num2 = 1;
  } else {
    num2 = 0;
  }

  num = num2;

  if (num < 0) {
    return num;
  }

  if (num > 0) {
    return num;
  }

  // Same key sequence as ComparePrimaryIntegers. Changing the sequence in one method but not the
  // other would make the default and comparer-driven orderings disagree on the same pair of
  // values.
  value2 = @this.SceneRandomSampleSizeValue;
  int value3 = objTemp.SceneRandomSampleSizeValue;
  int num3;

  if (value2 < value3) {
    num3 = -1;
  } else if (value2 > value3) {
    num3 = 1;
  } else {
    num3 = 0;
  }

  value1 = num3;

  if (value1 < 0) {
    return value1;
  }

  if (value1 > 0) {
    return value1;
  }

  value3 = @this.ImageWidthValue;
  int value4 = objTemp.ImageWidthValue;
  int num4;

  if (value3 < value4) {
    num4 = -1;
  } else if (value3 > value4) {
    num4 = 1;
  } else {
    num4 = 0;
  }

  value2 = num4;

  if (value2 < 0) {
    return value2;
  }

  if (value2 > 0) {
    return value2;
  }

  // The integer keys tied, so the caller's comparer travels on to the angle and the double keys.
  return SpinImageComparers.CompareAngleAndFirstDoublesWithComparer(comp, @this, objTemp, null);
}
    /// <summary>
    /// Comparer-aware counterpart of CompareAngleAndFirstDoubles. It compares the same three keys,
    /// but the caller's comp orders the angle and decides any double pair containing NaN. As in the
    /// default chain, a zero or positive relative-residuals result is forwarded as n.
    /// </summary>
    internal static int CompareAngleAndFirstDoublesWithComparer(System.Collections.IComparer comp, ScanToScan.SpinImageAlignmentParams @this, ScanToScan.SpinImageAlignmentParams objTemp, Microsoft.FSharp.Core.Unit unitVar) {
  int num;
  MathsLib.Angle angle = @this.AngleSupportValue;
  MathsLib.Angle angle2 = objTemp.AngleSupportValue;
  // Passing comp here, rather than the default generic comparer, lets the caller's comparison
  // semantics reach inside the angle's ordering.
  num = angle.CompareTo(angle2, comp);

  if (num < 0) {
    return num;
  }

  if (num > 0) {
    return num;
  }

  int num2;
  double left = @this.CorrespondenceThresholdValue;
  double right = objTemp.CorrespondenceThresholdValue;
  int num3;

  if (left < right) {
    num3 = -1;
  } else if (left > right) {
    num3 = 1;
  } else if (left == right) {
    num3 = 0;
  } else {
    // The NaN case is resolved by the caller's comp instead of the default generic comparer.
    num3 = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
  }

  num2 = num3;

  if (num2 < 0) {
    return num2;
  }

  if (num2 > 0) {
    return num2;
  }

  left = @this.RelativeResidualsThresholdValue;
  right = objTemp.RelativeResidualsThresholdValue;
  int num4;

  if (left < right) {
    num4 = -1;
  } else if (left > right) {
    num4 = 1;
  } else if (left == right) {
    num4 = 0;
  } else {
    num4 = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
  }

  int num5 = num4;

  if (num5 < 0) {
    return num5;
  }

  // A relative-residuals result of zero or above is carried forward, and a positive value comes
  // straight back from the next helper.
  return SpinImageComparers.CompareSecondDoublePairWithComparer(comp, @this, objTemp, num5, null);
}
    /// <summary>
    /// Comparer-aware counterpart of CompareSecondDoublePair. It returns a positive n unchanged;
    /// otherwise it compares AbsResidualsThresholdValue and DerivativeEpsValue, using comp only
    /// when a pair contains NaN, and then moves on to the trailing integers.
    /// </summary>
    internal static int CompareSecondDoublePairWithComparer(System.Collections.IComparer comp, ScanToScan.SpinImageAlignmentParams @this, ScanToScan.SpinImageAlignmentParams objTemp, int n, Microsoft.FSharp.Core.Unit unitVar) {
  if (n > 0) {
    return n;
  }

  int num;
  double left = @this.AbsResidualsThresholdValue;
  double right = objTemp.AbsResidualsThresholdValue;
  int num2;

  if (left < right) {
    num2 = -1;
  } else if (left > right) {
    num2 = 1;
  } else if (left == right) {
    num2 = 0;
  } else {
    num2 = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
  }

  num = num2;

  if (num < 0) {
    return num;
  }

  if (num > 0) {
    return num;
  }

  left = @this.DerivativeEpsValue;
  right = objTemp.DerivativeEpsValue;
  int num3;

  if (left < right) {
    num3 = -1;
  } else if (left > right) {
    num3 = 1;
  } else if (left == right) {
    num3 = 0;
  } else {
    num3 = Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, left, right);
  }

  int num4 = num3;

  if (num4 < 0) {
    return num4;
  }

  if (num4 > 0) {
    return num4;
  }

  // The remaining keys are integers, so comp is not passed on.
  return SpinImageComparers.CompareTrailingIntegersOrdered(@this, objTemp, null);
}
    /// <summary>
    /// Compares the same four trailing integer keys, in the same sequence and with the same -1, 0
    /// or 1 result, as CompareTrailingIntegers. It takes no comparer because none of its fields are
    /// doubles or angles.
    /// </summary>
    internal static int CompareTrailingIntegersOrdered(ScanToScan.SpinImageAlignmentParams @this, ScanToScan.SpinImageAlignmentParams objTemp, Microsoft.FSharp.Core.Unit unitVar) {
  int num;
  int value1 = @this.InitialPointsInSampleValue;
  int value2 = objTemp.InitialPointsInSampleValue;
  int num2;

  if (value1 < value2) {
    num2 = -1;
  } else if (value1 > value2) {
    num2 = 1;
  } else {
    num2 = 0;
  }

  num = num2;

  if (num < 0) {
    return num;
  }

  if (num > 0) {
    return num;
  }

  value2 = @this.MinimumPointsInSampleValue;
  int value3 = objTemp.MinimumPointsInSampleValue;
  int num3;

  if (value2 < value3) {
    num3 = -1;
  } else if (value2 > value3) {
    num3 = 1;
  } else {
    num3 = 0;
  }

  value1 = num3;

  if (value1 < 0) {
    return value1;
  }

  if (value1 > 0) {
    return value1;
  }

  value3 = @this.MaxSmallIterationsValue;
  int value4 = objTemp.MaxSmallIterationsValue;
  int num4;

  if (value3 < value4) {
    num4 = -1;
  } else if (value3 > value4) {
    num4 = 1;
  } else {
    num4 = 0;
  }

  value2 = num4;

  if (value2 < 0) {
    return value2;
  }

  if (value2 > 0) {
    return value2;
  }

  value4 = @this.MaxBigIterationsValue;
  int value5 = objTemp.MaxBigIterationsValue;

  if (value4 < value5) {
    return -1;
  }

  return value4 > value5 ? 1 : 0;
}
    /// <summary>
    /// Produces a hash combining thirteen fields in sequence, from MaxBigIterationsValue through
    /// DownSampleSizeValue, which is the reverse of the comparison sequence. Each step adds the
    /// fixed constant to the field's hash plus the running hash shifted left by 6 and right by 2.
    /// Because of this, earlier fields keep influencing later steps and swapping two fields changes
    /// the result. Integer fields enter as their raw values; doubles and the angle are hashed
    /// through comp.
    /// </summary>
    internal static int ComputeHashCode(System.Collections.IEqualityComparer comp, ScanToScan.SpinImageAlignmentParams @this, Microsoft.FSharp.Core.Unit unitVar) {
  int hash = 0;
  // Worked first step: hash starts at 0, so both shifts give 0, and with MaxBigIterationsValue =
  // 100 the result is -1640531527 + 100 = -1640531427. Later steps feed that value through the
  // shifts. In an unchecked context the left shift and the additions wrap on overflow, and >> on
  // int is an arithmetic shift that keeps the sign.
  hash = -1640531527 + (@this.MaxBigIterationsValue + ((hash <<6) + (hash >> 2)));
  hash = -1640531527 + (@this.MaxSmallIterationsValue + ((hash <<6) + (hash >> 2)));
  hash = -1640531527 + (@this.MinimumPointsInSampleValue + ((hash <<6) + (hash >> 2)));
  hash = -1640531527 + (@this.InitialPointsInSampleValue + ((hash <<6) + (hash >> 2)));
  // Doubles are hashed through F#'s generic hash with the caller's comp rather than being added as
  // raw values.
  hash = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.DerivativeEpsValue) + ((hash <<6) + (hash >> 2)));
  hash = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.AbsResidualsThresholdValue) + ((hash <<6) + (hash >> 2)));
  hash = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.RelativeResidualsThresholdValue) + ((hash <<6) + (hash >> 2)));
  hash = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, @this.CorrespondenceThresholdValue) + ((hash <<6) + (hash >> 2)));
  // Same step as the others, split so that the angle can be read into a local first. Its hash also
  // comes from comp, through the angle's own GetHashCode.
  int hash2 = -1640531527;
  MathsLib.Angle angle = @this.AngleSupportValue;
  hash = hash2 + (angle.GetHashCode(comp) + ((hash <<6) + (hash >> 2)));
  hash = -1640531527 + (@this.ImageWidthValue + ((hash <<6) + (hash >> 2)));
  hash = -1640531527 + (@this.SceneRandomSampleSizeValue + ((hash <<6) + (hash >> 2)));
  hash = -1640531527 + (@this.NeighboursForNormalValue + ((hash <<6) + (hash >> 2)));
  // DownSampleSizeValue is mixed in last, so it is added without passing through any shift before
  // the value is returned.
  hash = -1640531527 + (@this.DownSampleSizeValue + ((hash <<6) + (hash >> 2)));

  return hash;
}
    /// <summary>
    /// Checks equality through comp: the angle via its own Equals with comp, then the four doubles
    /// and the four trailing integers, with &amp;&amp; stopping at the first mismatch. The doubles
    /// use ==, so a NaN on either side makes the result false even when both sides hold NaN.
    /// </summary>
    internal static bool EqualsWithComparer(ScanToScan.SpinImageAlignmentParams @this, ScanToScan.SpinImageAlignmentParams that, System.Collections.IEqualityComparer comp, Microsoft.FSharp.Core.Unit unitVar) {
  MathsLib.Angle angle = @this.AngleSupportValue;
  MathsLib.Angle angle2 = that.AngleSupportValue;

  return angle.Equals(angle2, comp) && @this.CorrespondenceThresholdValue == that.CorrespondenceThresholdValue && @this.RelativeResidualsThresholdValue == that.RelativeResidualsThresholdValue && @this.AbsResidualsThresholdValue == that.AbsResidualsThresholdValue && @this.DerivativeEpsValue == that.DerivativeEpsValue && @this.InitialPointsInSampleValue == that.InitialPointsInSampleValue && @this.MinimumPointsInSampleValue == that.MinimumPointsInSampleValue && @this.MaxSmallIterationsValue == that.MaxSmallIterationsValue && @this.MaxBigIterationsValue == that.MaxBigIterationsValue;
}
    /// <summary>
    /// Tests equality of the relative-residuals, absolute-residuals and derivative-eps doubles and
    /// the four trailing integers, counting two NaN values as equal. Each double pair returns false
    /// as soon as it mismatches, before the integers are checked.
    /// </summary>
    internal static bool EqualsWithNaNSemantics(ScanToScan.SpinImageAlignmentParams @this, ScanToScan.SpinImageAlignmentParams obj, Microsoft.FSharp.Core.Unit unitVar) {
  double left = @this.RelativeResidualsThresholdValue;
  double right = obj.RelativeResidualsThresholdValue;

  // x != x holds only for NaN, so the test passes when the values are equal or both are NaN. For
  // example, NaN against NaN passes; NaN against 0.5 fails and returns false; 0.0 against -0.0
  // passes because == treats them as equal.
  if (!(left == right || (left != left && right != right))) {
    return false;
  }

  left = @this.AbsResidualsThresholdValue;
  right = obj.AbsResidualsThresholdValue;

  if (!(left == right || (left != left && right != right))) {
    return false;
  }

  left = @this.DerivativeEpsValue;
  right = obj.DerivativeEpsValue;

  if (!(left == right || (left != left && right != right))) {
    return false;
  }

  // Integer fields have no NaN case, so plain == is enough, and && stops at the first differing
  // field.
  return @this.InitialPointsInSampleValue == obj.InitialPointsInSampleValue && @this.MinimumPointsInSampleValue == obj.MinimumPointsInSampleValue && @this.MaxSmallIterationsValue == obj.MaxSmallIterationsValue && @this.MaxBigIterationsValue == obj.MaxBigIterationsValue;
}
    /// <summary>
    /// Last link of a curried chain: takes one int and returns the string produced by the wrapped
    /// function.
    /// </summary>
    [System.Serializable]
    internal sealed class IntToStringFunc : Microsoft.FSharp.Core.FSharpFunc<int, string> {
      /// <summary>
      /// The wrapped function. Every Invoke delegates to it, and the attribute hides it from
      /// debugger variable windows.
      /// </summary>
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<int, string> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IntToStringFunc(Microsoft.FSharp.Core.FSharpFunc<int, string> inner) {
        this.Inner = inner;
      }
      /// <summary>
      /// Returns the inner function's string unchanged; no further wrapping happens at this level.
      /// </summary>
      public override string Invoke(int arg140) {
        return Inner.Invoke(arg140);
      }
    }

    /// <summary>
    /// Takes an int and returns the rest of the function wrapped as an IntToStringFunc, so two ints
    /// in a row yield the string.
    /// </summary>
    [System.Serializable]
    internal sealed class IntIntToStringFunc : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IntIntToStringFunc(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<int, string> Invoke(int arg130) {
        // Inner receives the argument first, and its returned function, not the argument, is what
        // gets wrapped.
        Microsoft.FSharp.Core.FSharpFunc<int, string> res = Inner.Invoke(arg130);

        // Re-wrapping keeps the partially applied result inside this family of types, one layer
        // thinner per argument.
        return new SpinImageComparers.IntToStringFunc(res);
      }
    }

    /// <summary>
    /// Consumes three ints, one per Invoke, on the way to the string. Each call strips one argument
    /// and re-wraps the remainder as IntIntToStringFunc.
    /// </summary>
    [System.Serializable]
    internal sealed class IntIntIntToStringFunc : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IntIntIntToStringFunc(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>> Invoke(int arg120) {
        Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>> res = Inner.Invoke(arg120);

        return new SpinImageComparers.IntIntToStringFunc(res);
      }
    }

    /// <summary>
    /// Entry point for the trailing four-int segment; its Invoke hands back an
    /// IntIntIntToStringFunc.
    /// </summary>
    [System.Serializable]
    internal sealed class IntFourToStringFunc : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IntFourToStringFunc(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>> Invoke(int arg110) {
        Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>> res = Inner.Invoke(arg110);

        return new SpinImageComparers.IntIntIntToStringFunc(res);
      }
    }

    /// <summary>
    /// Takes the last double of the five-double run and returns the four-int remainder wrapped as
    /// an IntFourToStringFunc.
    /// </summary>
    [System.Serializable]
    internal sealed class DoubleIntFourToStringFunc : Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal DoubleIntFourToStringFunc(Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>> Invoke(double arg100) {
        Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>> res = Inner.Invoke(arg100);

        return new SpinImageComparers.IntFourToStringFunc(res);
      }
    }

    /// <summary>
    /// Expects two doubles, then four ints. Invoke consumes the first double and wraps the
    /// remainder in a DoubleIntFourToStringFunc.
    /// </summary>
    [System.Serializable]
    internal sealed class DoubleDoubleIntFourToStringFunc : Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal DoubleDoubleIntFourToStringFunc(Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>> Invoke(double arg90) {
        Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>> res = Inner.Invoke(arg90);

        return new SpinImageComparers.DoubleIntFourToStringFunc(res);
      }
    }

    /// <summary>
    /// Expects three doubles, then four ints. Invoke wraps the remainder in a
    /// DoubleDoubleIntFourToStringFunc.
    /// </summary>
    [System.Serializable]
    internal sealed class TripleDoubleIntFourToStringFunc : Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal TripleDoubleIntFourToStringFunc(Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>> Invoke(double arg80) {
        Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>> res = Inner.Invoke(arg80);

        return new SpinImageComparers.DoubleDoubleIntFourToStringFunc(res);
      }
    }

    /// <summary>
    /// Expects four doubles, then four ints. Invoke returns the remainder as a
    /// TripleDoubleIntFourToStringFunc.
    /// </summary>
    [System.Serializable]
    internal sealed class QuadrupleDoubleIntFourToStringFunc : Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal QuadrupleDoubleIntFourToStringFunc(Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>> Invoke(double arg70) {
        Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>> res = Inner.Invoke(arg70);

        return new SpinImageComparers.TripleDoubleIntFourToStringFunc(res);
      }
    }

    /// <summary>
    /// Start of the five-double run, which is followed by four ints. Invoke returns a
    /// QuadrupleDoubleIntFourToStringFunc.
    /// </summary>
    [System.Serializable]
    internal sealed class QuintupleDoubleIntFourToStringFunc : Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal QuintupleDoubleIntFourToStringFunc(Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>> Invoke(double arg60) {
        Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>> res = Inner.Invoke(arg60);

        return new SpinImageComparers.QuadrupleDoubleIntFourToStringFunc(res);
      }
    }

    /// <summary>
    /// Takes the last of the four leading ints before the doubles. Invoke returns a
    /// QuintupleDoubleIntFourToStringFunc.
    /// </summary>
    [System.Serializable]
    internal sealed class IntQuintupleDoubleIntFourToStringFunc : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal IntQuintupleDoubleIntFourToStringFunc(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>> Invoke(int arg50) {
        Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>> res = Inner.Invoke(arg50);

        return new SpinImageComparers.QuintupleDoubleIntFourToStringFunc(res);
      }
    }

    /// <summary>
    /// Two leading ints remain. Invoke wraps the result in an
    /// IntQuintupleDoubleIntFourToStringFunc.
    /// </summary>
    [System.Serializable]
    internal sealed class TwoIntQuintupleDoubleIntFourToStringFunc : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal TwoIntQuintupleDoubleIntFourToStringFunc(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>> Invoke(int arg40) {
        Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>> res = Inner.Invoke(arg40);

        return new SpinImageComparers.IntQuintupleDoubleIntFourToStringFunc(res);
      }
    }

    /// <summary>
    /// Three leading ints remain. Invoke returns a TwoIntQuintupleDoubleIntFourToStringFunc.
    /// </summary>
    [System.Serializable]
    internal sealed class ThreeIntQuintupleDoubleIntFourToStringFunc : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal ThreeIntQuintupleDoubleIntFourToStringFunc(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>> Invoke(int arg30) {
        Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>> res = Inner.Invoke(arg30);

        return new SpinImageComparers.TwoIntQuintupleDoubleIntFourToStringFunc(res);
      }
    }

    /// <summary>
    /// Four leading ints, five doubles and four trailing ints remain. Invoke returns a
    /// ThreeIntQuintupleDoubleIntFourToStringFunc.
    /// </summary>
    [System.Serializable]
    internal sealed class FourIntQuintupleDoubleIntFourToStringFunc : Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal FourIntQuintupleDoubleIntFourToStringFunc(Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>> inner) {
        this.Inner = inner;
      }
      public override Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>> Invoke(int arg20) {
        Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>> res = Inner.Invoke(arg20);

        return new SpinImageComparers.ThreeIntQuintupleDoubleIntFourToStringFunc(res);
      }
    }

    /// <summary>
    /// Outermost wrapper: takes a string, then four ints, five doubles and four ints, and yields a
    /// string. Applying all fourteen arguments takes fourteen Invoke calls through the chain, and
    /// each of the first thirteen allocates one new wrapper. After the leading string, the argument
    /// types follow the same four-int, five-double, four-int shape that the tuple converter below
    /// unpacks.
    /// </summary>
    [System.Serializable]
    internal sealed class StringFourIntQuintupleDoubleIntFourToStringFunc : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>> {
      [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
      public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>> Inner;
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal StringFourIntQuintupleDoubleIntFourToStringFunc(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>>> inner) {
        this.Inner = inner;
      }
      /// <summary>
      /// The string argument reaches Inner before any number is supplied, and the result is wrapped
      /// in a FourIntQuintupleDoubleIntFourToStringFunc.
      /// </summary>
      public override Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>> Invoke(string arg10) {
        Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<double, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, Microsoft.FSharp.Core.FSharpFunc<int, string>>>>>>>>>>>>> res = Inner.Invoke(arg10);

        return new SpinImageComparers.FourIntQuintupleDoubleIntFourToStringFunc(res);
      }
    }

    /// <summary>
    /// Stateless function object that builds a SpinImageAlignmentParams from a tuple of three
    /// groups: four ints, five doubles and four ints.
    /// </summary>
    [System.Serializable]
    internal sealed class TupleToSpinImageAlignmentParamsConverter : Microsoft.FSharp.Core.FSharpFunc<System.Tuple<System.Tuple<int, int, int, int>, System.Tuple<double, double, double, double, double>, System.Tuple<int, int, int, int>>, ScanToScan.SpinImageAlignmentParams> {
      [System.Diagnostics.DebuggerNonUserCodeAttribute]
      internal TupleToSpinImageAlignmentParamsConverter() {
      }
      /// <summary>
      /// Worked case: ((1, 2, 3, 4), (0.5, 0.1, 0.2, 0.3, 0.4), (5, 6, 7, 8)) becomes new
      /// SpinImageAlignmentParams(1, 2, 3, 4, new Angle(0.5), 0.1, 0.2, 0.3, 0.4, 5, 6, 7, 8). A
      /// null tupledArg, or a null inner tuple, throws NullReferenceException when its items are
      /// read.
      /// </summary>
      public override ScanToScan.SpinImageAlignmentParams Invoke(System.Tuple<System.Tuple<int, int, int, int>, System.Tuple<double, double, double, double, double>, System.Tuple<int, int, int, int>> tupledArg) {
        System.Tuple<int, int, int, int> item = tupledArg.Item1;
        System.Tuple<double, double, double, double, double> item2 = tupledArg.Item2;
        System.Tuple<int, int, int, int> item3 = tupledArg.Item3;
        // Items are read last-to-first into locals, but the constructor call below restores each
        // group's Item1-to-ItemN order, so the local names do not follow argument positions.
        int item4 = item.Item4;
        int item5 = item.Item3;
        int item6 = item.Item2;
        int item7 = item.Item1;
        double item8 = item2.Item5;
        double item9 = item2.Item4;
        double item10 = item2.Item3;
        double item11 = item2.Item2;
        // Only this first double is wrapped in MathsLib.Angle; the other four go to the
        // constructor as plain doubles.
        double item12 = item2.Item1;
        int item13 = item3.Item4;
        int item14 = item3.Item3;
        int item15 = item3.Item2;
        int item16 = item3.Item1;

        // Arguments are passed in this order: the first group's ints, the angle, the remaining
        // four doubles, then the third group's ints.
        return new ScanToScan.SpinImageAlignmentParams(item7, item6, item5, item4, new MathsLib.Angle(item12), item11, item10, item9, item8, item16, item15, item14, item13);
      }
      /// <summary>
      /// Shared single instance. The type has no fields, so one object can serve all callers.
      /// </summary>
      internal static readonly SpinImageComparers.TupleToSpinImageAlignmentParamsConverter Instance = new SpinImageComparers.TupleToSpinImageAlignmentParamsConverter();
    }
  }
}
