/*
 * Models a vector of any length backed by a double array, with element-wise arithmetic, a dot
 * product and magnitude. Two-operand operations pair elements with F# Array.map2 through the
 * Curried helper. Unary minus and scalar multiplication loop over one array, and division and
 * DivideByInt reuse scalar multiplication with the reciprocal. The squared magnitude is read from
 * lazySqMagnitude rather than recomputed here, and SqMagnitude, Magnitude and Normalised all
 * depend on it.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Core;

namespace MathsLib {
/// <summary>An N-dimensional vector</summary>
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
[global::System.Serializable]
[global::System.Runtime.Serialization.DataContractAttribute]
[global::Microsoft.FSharp.Core.Sealed]
public sealed partial class VectorNd {
    internal double[] components;
    internal System.Lazy<double> lazySqMagnitude;
    /// <summary>
    /// Converts a two-argument delegate into the curried F# function shape that ArrayModule.Map2
    /// takes.
    /// </summary>
    private static FSharpFunc<double, FSharpFunc<double, double>> Curried(Func<double, double, double> op) {
        return FuncConvert.ToFSharpFunc<double, FSharpFunc<double, double>>(x => FuncConvert.ToFSharpFunc<double, double>(y => op(x, y)));
    }
    internal double[] Components {
        get {
            return this.components;
        }
    }
    public System.Collections.Generic.IEnumerable<double> Elements {
        get {
            return Microsoft.FSharp.Collections.SeqModule.OfArray(this.components);
        }
    }
    public int Count {
        get {
            return this.components.Length;
        }
    }
    public double Dot(VectorNd vec) {
        // Map2 throws if the two vectors differ in length. Otherwise the products are summed in
        // index order, and two empty vectors give 0.
        double[] products = Microsoft.FSharp.Collections.ArrayModule.Map2<double, double, double>(Curried((x, y) => x * y), this.components, vec.components);
        double sum = 0d;
        for (int i = 0; i < products.Length; i++) {
            sum += products[i];
        }
        return sum;
    }
    public double SqMagnitude {
        get {
            return this.lazySqMagnitude.Value;
        }
    }
    public double Magnitude {
        get {
            return System.Math.Sqrt(this.lazySqMagnitude.Value);
        }
    }
    /// <summary>
    /// Divides every component by the square root of the cached squared magnitude, so a zero vector
    /// gives NaN components; a null component array throws ArgumentNullException.
    /// </summary>
    public MathsLib.VectorNd Normalised {
        get {
            double[] source = this.components;
            if (source != null) {
                double[] mappedArray = System.Array.CreateInstance(typeof(double), source.Length) as double[];
                int count = -1;
                while (++count < mappedArray.Length) {
                    mappedArray[count] = source[count] / System.Math.Sqrt(this.lazySqMagnitude.Value);
                }
                return new MathsLib.VectorNd(mappedArray);
            }
            throw new System.ArgumentNullException("array");
        }
    }
    public double this[int i] {
        get {
            // Plain array indexing, so an index outside 0..Count-1 throws
            // IndexOutOfRangeException.
            return this.components[i];
        }
    }
    /// <summary>
    /// Element-wise product, for example (1, 2, 3) with (4, 5, 6) gives (4, 10, 18); the lengths
    /// must match or Map2 throws.
    /// </summary>
    public MathsLib.VectorNd ElementwiseMultiply(MathsLib.VectorNd vec) {
        return new MathsLib.VectorNd(Microsoft.FSharp.Collections.ArrayModule.Map2<double, double, double>(Curried((x, y) => x * y), this.components, vec.components));
    }
    public override bool Equals(object obj) {
        if (obj != null) {
            MathsLib.VectorNd _vec = obj as MathsLib.VectorNd;
            if (_vec != null) {
                // F# generic equality compares the arrays by length and element values, not by
                // reference.
                return global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<double[]>(this.components, _vec.components);
                }
            return false;
        }
        return false;
}
    /// <summary>
    /// Folds from seed 104723, computing hash * 104729 + element hash for each element in order,
    /// with int arithmetic wrapping on overflow. An empty vector hashes to 104723.
    /// </summary>
    public override int GetHashCode() {
        return Microsoft.FSharp.Collections.SeqModule.Fold<double, int>(
            FuncConvert.ToFSharpFunc<int, FSharpFunc<double, int>>(hash => FuncConvert.ToFSharpFunc<double, int>(x => hash * 104729 + x.GetHashCode())),
            104723, this.components);
    }
    public bool IsValidTransformationDefinition {
        get {
            // True only when there are at least three components and the squares of the first
            // three sum to at most 1. For example, (0, 0, 1) sums to 1 and passes, while (1, 1, 0)
            // sums to 2 and fails; shorter vectors return false without indexing.
            return (this.components.Length >= 3) && System.Math.Pow(this.components[0], 2f) + System.Math.Pow(this.components[1], 2f) + System.Math.Pow(this.components[2], 2f) <= 1;
        }
    }
    public static MathsLib.VectorNd operator +(MathsLib.VectorNd vec1, MathsLib.VectorNd vec2) {
        // Element-wise sum; unequal lengths make Map2 throw, and the same holds for subtraction
        // below.
        return new MathsLib.VectorNd(Microsoft.FSharp.Collections.ArrayModule.Map2<double, double, double>(Curried((x, y) => x + y), vec1.components, vec2.components));
    }
    public static MathsLib.VectorNd operator -(MathsLib.VectorNd vec1, MathsLib.VectorNd vec2) {
        return new MathsLib.VectorNd(Microsoft.FSharp.Collections.ArrayModule.Map2<double, double, double>(Curried((x, y) => x - y), vec1.components, vec2.components));
    }
    public static MathsLib.VectorNd operator -(MathsLib.VectorNd vec) {
        double[] source = vec.components;
        if (source != null) {
            double[] mappedArray = System.Array.CreateInstance(typeof(double), source.Length) as double[];
            int count = -1;
            while (++count < mappedArray.Length) {
                mappedArray[count] = -source[count];
            }
            return new MathsLib.VectorNd(mappedArray);
        }
        throw new System.ArgumentNullException("array");
    }
    public static MathsLib.VectorNd operator *(MathsLib.VectorNd vec, double scalar) {
        // Builds a new array of the same length; a null component array throws
        // ArgumentNullException named array.
        double[] source = vec.components;
        if (source != null) {
            double[] mappedArray = System.Array.CreateInstance(typeof(double), source.Length) as double[];
            int count = -1;
            while (++count < mappedArray.Length) {
                mappedArray[count] = source[count] * scalar;
            }
            return new MathsLib.VectorNd(mappedArray);
        }
        throw new System.ArgumentNullException("array");
}
    public static MathsLib.VectorNd operator *(double scalar, MathsLib.VectorNd vec) {
        return vec * scalar;
    }
    public static MathsLib.VectorNd operator /(MathsLib.VectorNd vec, double flt) {
        // Multiplies by the reciprocal, so dividing by 0 gives infinities, or NaN for zero
        // components.
        double num = 1d / flt;
        return vec * num;
    }
    public static MathsLib.VectorNd DivideByInt(MathsLib.VectorNd vec, int value) {
        double num = value;
        double num2 = 1d / num;
        return vec * num2;
    }
    public static double Dot(MathsLib.VectorNd vec1, MathsLib.VectorNd vec2) {
        return vec1.Dot(vec2);
    }
    /// <summary>
    /// Returns n zero components; n = 0 gives an empty vector.
    /// </summary>
    public static MathsLib.VectorNd CreateZeros(int n) {
        return new MathsLib.VectorNd(Microsoft.FSharp.Collections.ArrayModule.ZeroCreate<double>(n));
}
}
}
