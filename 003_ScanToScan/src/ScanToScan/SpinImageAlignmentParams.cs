/*
 * Holds the thirteen tuning values for a spin-image alignment as an immutable F#-style record that
 * supports data-contract serialisation, structural equality, ordering and hashing, and a
 * '#'-separated text form. The constructor stores each argument unchanged, and read-only
 * properties expose the values. SerailiseAsString writes '#', the assembly-qualified type name and
 * then each value in field order. CreateFromString reads exactly that layout back: four ints, five
 * floats and four ints, turned into an instance by a converter in
 * NeighbourhoodAdapters.SpinImageComparers. Comparison, hashing and equality test a few leading
 * fields here and hand the rest to SpinImageComparers helpers.
 */
using FParsec;
using MathsLib;
using Microsoft.FSharp.Core;
using ParsecLib;
using PointsLib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ScanToScan
{
  /// <summary>
  /// The KnownType attribute names GetKnownTypes as a string, so renaming that method breaks
  /// data-contract serialisation of the Angle member.
  /// </summary>
  [Serializable]
  [global::System.Runtime.Serialization.DataContract]
  [global::System.Runtime.Serialization.KnownType("GetKnownTypes")]
  [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType)]
  public sealed class SpinImageAlignmentParams : global::System.IEquatable<SpinImageAlignmentParams>, global::System.Collections.IStructuralEquatable, global::System.IComparable<SpinImageAlignmentParams>, global::System.IComparable, global::System.Collections.IStructuralComparable
  {
    /// <summary>
    /// The contract name is spelled DownSmapleSize, not after the field; changing it alters the
    /// serialised form, and existing serialised data would then no longer bind to this field.
    /// </summary>
    [global::System.Runtime.Serialization.DataMember(Name = "DownSmapleSize")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int DownSampleSizeValue;
    [global::System.Runtime.Serialization.DataMember(Name = "NeighboursForNormal")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int NeighboursForNormalValue;
    [global::System.Runtime.Serialization.DataMember(Name = "SceneRandomSampleSize")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int SceneRandomSampleSizeValue;
    [global::System.Runtime.Serialization.DataMember(Name = "ImageWidth")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int ImageWidthValue;
    /// <summary>
    /// Serialised through the data contract as an Angle, but SerailiseAsString writes it as a plain
    /// number from its InPositiveRadians value.
    /// </summary>
    [global::System.Runtime.Serialization.DataMember(Name = "AngleSupport")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal Angle AngleSupportValue;
    [global::System.Runtime.Serialization.DataMember(Name = "CorrespondenceThreshold")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double CorrespondenceThresholdValue;
    [global::System.Runtime.Serialization.DataMember(Name = "RelativeResidualsThreshold")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double RelativeResidualsThresholdValue;
    [global::System.Runtime.Serialization.DataMember(Name = "AbsResidualsThreshold")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double AbsResidualsThresholdValue;
    [global::System.Runtime.Serialization.DataMember(Name = "DerivativeEps")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal double DerivativeEpsValue;
    [global::System.Runtime.Serialization.DataMember(Name = "InitialPointsInSample")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int InitialPointsInSampleValue;
    [global::System.Runtime.Serialization.DataMember(Name = "MinimumPointsInSample")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int MinimumPointsInSampleValue;
    [global::System.Runtime.Serialization.DataMember(Name = "MaxSmallIterations")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int MaxSmallIterationsValue;
    [global::System.Runtime.Serialization.DataMember(Name = "MaxBigIterations")]
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    internal int MaxBigIterationsValue;

    /// <summary>
    /// The Field indexes 0 to 12 fix the record's field order, which matches the constructor's
    /// parameter order and the order used by SerailiseAsString.
    /// </summary>
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
    public int DownSampleSize
    {
      get
      {
        return this.DownSampleSizeValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
    public int NeighboursForNormal
    {
      get
      {
        return this.NeighboursForNormalValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
    public int SceneRandomSampleSize
    {
      get
      {
        return this.SceneRandomSampleSizeValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
    public int ImageWidth
    {
      get
      {
        return this.ImageWidthValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
    public Angle AngleSupport
    {
      get
      {
        return this.AngleSupportValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
    public double CorrespondenceThreshold
    {
      get
      {
        return this.CorrespondenceThresholdValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
    public double RelativeResidualsThreshold
    {
      get
      {
        return this.RelativeResidualsThresholdValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
    public double AbsResidualsThreshold
    {
      get
      {
        return this.AbsResidualsThresholdValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
    public double DerivativeEps
    {
      get
      {
        return this.DerivativeEpsValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 9)]
    public int InitialPointsInSample
    {
      get
      {
        return this.InitialPointsInSampleValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 10)]
    public int MinimumPointsInSample
    {
      get
      {
        return this.MinimumPointsInSampleValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 11)]
    public int MaxSmallIterations
    {
      get
      {
        return this.MaxSmallIterationsValue;
      }
    }

    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 12)]
    public int MaxBigIterations
    {
      get
      {
        return this.MaxBigIterationsValue;
      }
    }

    /// <summary>
    /// No validation is done; negative sizes, zero iteration counts or NaN thresholds are stored
    /// exactly as given.
    /// </summary>
    public SpinImageAlignmentParams(int downSampleSize, int neighboursForNormal, int sceneRandomSampleSize, int imageWidth, Angle angleSupport, double correspondenceThreshold, double relativeResidualsThreshold, double absResidualsThreshold, double derivativeEps, int initialPointsInSample, int minimumPointsInSample, int maxSmallIterations, int maxBigIterations)
    {
      this.DownSampleSizeValue = downSampleSize;
      this.NeighboursForNormalValue = neighboursForNormal;
      this.SceneRandomSampleSizeValue = sceneRandomSampleSize;
      this.ImageWidthValue = imageWidth;
      this.AngleSupportValue = angleSupport;
      this.CorrespondenceThresholdValue = correspondenceThreshold;
      this.RelativeResidualsThresholdValue = relativeResidualsThreshold;
      this.AbsResidualsThresholdValue = absResidualsThreshold;
      this.DerivativeEpsValue = derivativeEps;
      this.InitialPointsInSampleValue = initialPointsInSample;
      this.MinimumPointsInSampleValue = minimumPointsInSample;
      this.MaxSmallIterationsValue = maxSmallIterations;
      this.MaxBigIterationsValue = maxBigIterations;
    }

    /// <summary>
    /// "%+A" uses F# structured formatting, so the text lists each field by name with its value;
    /// use SerailiseAsString for a form that CreateFromString can parse.
    /// </summary>
    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<SpinImageAlignmentParams, string>>((global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<SpinImageAlignmentParams, string>, global::Microsoft.FSharp.Core.Unit, string, string>) new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<SpinImageAlignmentParams, string>, global::Microsoft.FSharp.Core.Unit, string, string, SpinImageAlignmentParams>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Null sorts before any instance: non-null against null gives 1, and two nulls give 0.
    /// DownSampleSize is the primary key, so 100 against 200 returns -1 without looking at any
    /// other field; only a tie reaches ComparePrimaryIntegers.
    /// </summary>
    public int CompareTo(SpinImageAlignmentParams obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int thisDownSampleSize = this.DownSampleSizeValue;
          int otherDownSampleSize = obj.DownSampleSizeValue;
          int num = thisDownSampleSize < otherDownSampleSize ? -1 : (thisDownSampleSize > otherDownSampleSize ? 1 : 0);
          if (num != 0)
            return num;

          return global::NeighbourhoodAdapters.SpinImageComparers.ComparePrimaryIntegers(this, obj, null);
        }

        return 1;
      }

      if (obj != null)
        return -1;

      return 0;
    }

    /// <summary>
    /// The cast throws InvalidCastException when obj is of another type; a null obj casts to null
    /// and gives 1.
    /// </summary>
    public int CompareTo(object obj)
    {
      return this.CompareTo((SpinImageAlignmentParams) obj);
    }

    /// <summary>
    /// A negative DownSampleSize result is returned at once; a result of 0 or 1 is passed to the
    /// helper along with comp, and the helper produces the final value.
    /// </summary>
    public int CompareTo(object obj, IComparer comp)
    {
      SpinImageAlignmentParams x = (SpinImageAlignmentParams) obj;
      if (this != null)
      {
        if ((SpinImageAlignmentParams) obj != null)
        {
          int thisDownSampleSize = this.DownSampleSizeValue;
          int otherDownSampleSize = x.DownSampleSizeValue;
          int num = thisDownSampleSize < otherDownSampleSize ? -1 : (thisDownSampleSize > otherDownSampleSize ? 1 : 0);
          if (num < 0)
            return num;

          return global::NeighbourhoodAdapters.SpinImageComparers.ComparePrimaryIntegersWithComparer(comp, this, x, num, null);
        }

        return 1;
      }

      if ((SpinImageAlignmentParams) obj != null)
        return -1;

      return 0;
    }

    /// <summary>
    /// The whole hash comes from ComputeHashCode, so any field added to the record must be handled
    /// there to take part in hashing.
    /// </summary>
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
        return global::NeighbourhoodAdapters.SpinImageComparers.ComputeHashCode(comp, this, null);

      return 0;
    }

    /// <summary>
    /// Uses the F# generic equality comparer, which keeps the hash in line with structural equality
    /// as F# code sees it.
    /// </summary>
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Cheap rejection first: the four leading ints must match before EqualsWithComparer checks the
    /// rest with comp. An obj that is null or of another type gives false.
    /// </summary>
    public bool Equals(object obj, IEqualityComparer comp)
    {
      SpinImageAlignmentParams spinImageAlignmentParams = obj as SpinImageAlignmentParams;
      if (this != null)
      {
        if (spinImageAlignmentParams != null && this.DownSampleSizeValue == spinImageAlignmentParams.DownSampleSizeValue && (this.NeighboursForNormalValue == spinImageAlignmentParams.NeighboursForNormalValue && this.SceneRandomSampleSizeValue == spinImageAlignmentParams.SceneRandomSampleSizeValue) && this.ImageWidthValue == spinImageAlignmentParams.ImageWidthValue)
          return global::NeighbourhoodAdapters.SpinImageComparers.EqualsWithComparer(this, spinImageAlignmentParams, comp, null);

        return false;
      }

      return obj == null;
    }

    /// <summary>
    /// The format writes each int with %i and each double with %.17g; 17 significant digits are
    /// enough for the text to parse back to the same double. For example, DownSampleSize 4 followed
    /// by NeighboursForNormal 10 writes "#4#10".
    /// </summary>
    public string SerailiseAsString()
    {
      FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>>>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>>>>>, Unit, string, string, Tuple<string, int, int, int, int, double, double, Tuple<double, double, double, int, int, int, int>>>("#%s#%i#%i#%i#%i#%.17g#%.17g#%.17g#%.17g#%.17g#%i#%i#%i#%i"));
      Type type = this.GetType();
      string assemblyQualifiedName = type.AssemblyQualifiedName;
      int downSampleSize = this.DownSampleSizeValue;
      int neighboursForNormal = this.NeighboursForNormalValue;
      int sceneRandomSampleSize = this.SceneRandomSampleSizeValue;
      int imageWidth = this.ImageWidthValue;
      Angle angleSupport = this.AngleSupportValue;
      // Only this radian value of the angle is written, so CreateFromString rebuilds the angle
      // from radians alone.
      double inPositiveRadians = angleSupport.InPositiveRadians;
      double correspondenceThreshold = this.CorrespondenceThresholdValue;
      double relativeResidualsThreshold = this.RelativeResidualsThresholdValue;
      double absResidualsThreshold = this.AbsResidualsThresholdValue;
      double derivativeEps = this.DerivativeEpsValue;
      int initialPointsInSample = this.InitialPointsInSampleValue;
      int minimumPointsInSample = this.MinimumPointsInSampleValue;
      int maxSmallIterations = this.MaxSmallIterationsValue;
      int maxBigIterations = this.MaxBigIterationsValue;
      // The curried format is applied in three groups: the type name plus four ints, then five
      // doubles, then four ints. This grouping and order must match the format string above and
      // the tuple layout in CreateFromString.
      return FSharpFunc<int, int>.InvokeFast<int, int, string>(
        FSharpFunc<double, double>.InvokeFast<double, double, double, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>(
          FSharpFunc<string, int>.InvokeFast<int, int, int, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, FSharpFunc<int, string>>>>>>>>>>(
            format, assemblyQualifiedName, downSampleSize, neighboursForNormal, sceneRandomSampleSize, imageWidth),
          inPositiveRadians, correspondenceThreshold, relativeResidualsThreshold, absResidualsThreshold, derivativeEps),
        initialPointsInSample, minimumPointsInSample, maxSmallIterations, maxBigIterations);
    }

    /// <summary>
    /// The parser first skips "#" and then this type's exact assembly-qualified name, so text
    /// carrying any other type name fails at that point. It then reads three groups, four ints,
    /// five floats and four ints, and the converter maps the nested tuple onto the constructor's
    /// thirteen parameters.
    /// </summary>
    public static SpinImageAlignmentParams CreateFromString(string str)
    {
      string typeName = typeof (SpinImageAlignmentParams).AssemblyQualifiedName;
      return Parsing.parseParameters<Tuple<Tuple<int, int, int, int>, Tuple<double, double, double, double, double>, Tuple<int, int, int, int>>, SpinImageAlignmentParams>(
        Primitives.op_GreaterGreaterDot<Unit, Unit, Tuple<Tuple<int, int, int, int>, Tuple<double, double, double, double, double>, Tuple<int, int, int, int>>>(
          Primitives.op_GreaterGreaterDot<Unit, Unit, Unit>(CharParsers.skipString<Unit>("#"), CharParsers.skipString<Unit>(typeName)),
          Primitives.tuple3<Tuple<int, int, int, int>, Unit, Tuple<double, double, double, double, double>, Tuple<int, int, int, int>>(
            Primitives.tuple4<int, Unit, int, int, int>(Parsers.phashInt32, Parsers.phashInt32, Parsers.phashInt32, Parsers.phashInt32),
            Primitives.tuple5<double, Unit, double, double, double, double>(Parsers.phashFloat, Parsers.phashFloat, Parsers.phashFloat, Parsers.phashFloat, Parsers.phashFloat),
            Primitives.tuple4<int, Unit, int, int, int>(Parsers.phashInt32, Parsers.phashInt32, Parsers.phashInt32, Parsers.phashInt32))),
        str,
        global::NeighbourhoodAdapters.SpinImageComparers.TupleToSpinImageAlignmentParamsConverter.Instance);
    }

    /// <summary>
    /// Forwards Angle's known types so the data-contract serialiser can handle the AngleSupport
    /// member.
    /// </summary>
    public static Type[] GetKnownTypes()
    {
      return Angle.GetKnownTypes();
    }

    /// <summary>
    /// The test runs from cheapest to costliest: the four ints, then the Angle's own Equals, then
    /// CorrespondenceThreshold, and last EqualsWithNaNSemantics for the remaining fields. It stops
    /// at the first mismatch.
    /// </summary>
    public bool Equals(SpinImageAlignmentParams obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          if (this.DownSampleSizeValue == obj.DownSampleSizeValue && this.NeighboursForNormalValue == obj.NeighboursForNormalValue && (this.SceneRandomSampleSizeValue == obj.SceneRandomSampleSizeValue && this.ImageWidthValue == obj.ImageWidthValue))
          {
            Angle angle = this.AngleSupportValue;
            if ((angle.Equals(obj.AngleSupportValue)))
            {
              double num1 = this.CorrespondenceThresholdValue;
              double num2 = obj.CorrespondenceThresholdValue;
              bool flag;
              // A NaN is unequal to itself, so num1 == num1 is false only for NaN. Two NaN
              // thresholds therefore count as equal, while NaN against 0.5 gives false.
              if (num1 == num2)
                flag = true;
              else if (!(num1 == num1))
                flag = num2 != num2;
              else
                flag = false;
              if (flag && global::NeighbourhoodAdapters.SpinImageComparers.EqualsWithNaNSemantics(this, obj, null))
                return true;

              return false;
            }

            return false;
          }

          return false;
        }

        return false;
      }

      return obj == null;
    }

    /// <summary>
    /// Gives false for null or any other type; otherwise the typed Equals decides.
    /// </summary>
    public sealed override bool Equals(object obj)
    {
      SpinImageAlignmentParams spinImageAlignmentParams = obj as SpinImageAlignmentParams;
      if (spinImageAlignmentParams != null)
        return this.Equals(spinImageAlignmentParams);

      return false;
    }
  }
}
