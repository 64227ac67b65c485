/*
 * Holds six settings as an immutable F#-style record: ParameterD, the initial and minimum points
 * in a sample, big and small iteration limits, and a derivative epsilon. Ordering and typed
 * equality go to NeighbourhoodAdapters.ZhangICParameterComparer. Hashing and comparer-based
 * equality are computed in this type from the fields themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace ScanToScan
{
  /// <summary>
  /// Marked only as Serializable, with no DataContract attributes, unlike SpinImageAlignmentParams.
  /// </summary>
  [Serializable]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
  public sealed class ZhangICParameters : IEquatable<ZhangICParameters>, IStructuralEquatable, IComparable<ZhangICParameters>, IComparable, IStructuralComparable
  {
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double ParameterDValue;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int InitialPointsValue;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int MinimumPointsValue;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int MaxBigIterationsValue;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int MaxSmallIterationsValue;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double EpsForDerivativeValue;

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public double ParameterD
    {
      get
      {
        return this.ParameterDValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public int InitialPointsInSample
    {
      get
      {
        return this.InitialPointsValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
    public int MinimumPointsInSample
    {
      get
      {
        return this.MinimumPointsValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
    public int MaxBigIterations
    {
      get
      {
        return this.MaxBigIterationsValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
    public int MaxSmallIterations
    {
      get
      {
        return this.MaxSmallIterationsValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
    public double EpsForDerivative
    {
      get
      {
        return this.EpsForDerivativeValue;
      }
    }

    /// <summary>
    /// MaxBigIterations comes before MaxSmallIterations here, the reverse of
    /// SpinImageAlignmentParams. Swapping two int arguments still compiles, so check the order at
    /// each call site.
    /// </summary>
    public ZhangICParameters(double parameterD, int initialPointsInSample, int minimumPointsInSample, int maxBigIterations, int maxSmallIterations, double epsForDerivative)
    {
      this.ParameterDValue = parameterD;
      this.InitialPointsValue = initialPointsInSample;
      this.MinimumPointsValue = minimumPointsInSample;
      this.MaxBigIterationsValue = maxBigIterations;
      this.MaxSmallIterationsValue = maxSmallIterations;
      this.EpsForDerivativeValue = epsForDerivative;
    }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<ZhangICParameters, string>>((global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<ZhangICParameters, string>, global::Microsoft.FSharp.Core.Unit, string, string>) new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<ZhangICParameters, string>, global::Microsoft.FSharp.Core.Unit, string, string, ZhangICParameters>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Null sorts before any instance; comparing two non-null values is left entirely to
    /// CompareParameters.
    /// </summary>
    public int CompareTo(ZhangICParameters obj)
    {
      if (this != null)
      {
        if (obj != null)
          return global::NeighbourhoodAdapters.ZhangICParameterComparer.CompareParameters(this, obj, null);

        return 1;
      }
      if (obj != null)
        return -1;

      return 0;
    }

    /// <summary>
    /// Throws InvalidCastException for an obj of another type; a null obj gives 1.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((ZhangICParameters) obj);
    }

    public int CompareTo(object obj, IComparer comp)
    {
      ZhangICParameters x = (ZhangICParameters) obj;
      if (this != null)
      {
        if ((ZhangICParameters) obj != null)
          return global::NeighbourhoodAdapters.ZhangICParameterComparer.CompareParametersWithComparer(comp, this, x, null);

        return 1;
      }

      if ((ZhangICParameters) obj != null)
        return -1;

      return 0;
    }

    /// <summary>
    /// Folds the fields from last to first, starting from 0. At each step h = fieldHash + (prev
    /// &lt;&lt; 6) + (prev &gt;&gt; 2) + (-1640531527). The doubles are hashed through comp and the
    /// ints are used as they are. For example, with prev 1 the shift part is 64 + 0 = 64. In the
    /// default unchecked context the sums wrap on overflow, and &gt;&gt; on an int keeps the sign
    /// bit.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
      {
        int num1 = 0;
        int num2 = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.EpsForDerivativeValue) + ((num1 << 6) + (num1 >> 2)) + -1640531527;
        int num3 = this.MaxSmallIterationsValue + ((num2 << 6) + (num2 >> 2)) + -1640531527;
        int num4 = this.MaxBigIterationsValue + ((num3 << 6) + (num3 >> 2)) + -1640531527;
        int num5 = this.MinimumPointsValue + ((num4 << 6) + (num4 >> 2)) + -1640531527;
        int num6 = this.InitialPointsValue + ((num5 << 6) + (num5 >> 2)) + -1640531527;
        int num7 = LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<double>(comp, this.ParameterDValue) + ((num6 << 6) + (num6 >> 2)) + -1640531527;
        return num7;
      }
      return 0;
    }

    /// <summary>
    /// Uses the F# generic equality comparer, which keeps this hash in line with F# structural
    /// equality.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Compares all six fields with ==. comp is not used, and a NaN in ParameterD or
    /// EpsForDerivative makes this return false even for the same instance.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      ZhangICParameters zhangIcParameters = obj as ZhangICParameters;
      if (this != null)
      {
        if (zhangIcParameters != null && this.ParameterDValue == zhangIcParameters.ParameterDValue && (this.InitialPointsValue == zhangIcParameters.InitialPointsValue && this.MinimumPointsValue == zhangIcParameters.MinimumPointsValue) && (this.MaxBigIterationsValue == zhangIcParameters.MaxBigIterationsValue && this.MaxSmallIterationsValue == zhangIcParameters.MaxSmallIterationsValue && this.EpsForDerivativeValue == zhangIcParameters.EpsForDerivativeValue))
          return true;

        return false;
      }

      return obj == null;
    }

    /// <summary>
    /// Passes obj straight to ParametersEqual, including a null obj, so that helper decides the
    /// result for null.
    /// </summary>
    public bool Equals(ZhangICParameters obj)
    {
      if (this != null)
        return global::NeighbourhoodAdapters.ZhangICParameterComparer.ParametersEqual(this, obj, null);

      return obj == null;
    }

    /// <summary>
    /// Gives false for null or any other type; otherwise the typed Equals decides.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      ZhangICParameters zhangIcParameters = obj as ZhangICParameters;
      if (zhangIcParameters != null)
        return this.Equals(zhangIcParameters);

      return false;
    }
  }
}
