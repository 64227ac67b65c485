/*
 * Models a 2D vector of doubles with arithmetic operators, a dot product, magnitude, a
 * perpendicular and a signed angle to another vector. Each operation builds a new Vector2d from
 * component arithmetic. Equality requires exact component matches, and the coordinates serialise
 * as X and Y.
 */
using System;
using System.Collections.Generic;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace MathsLib {
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
[global::System.Serializable]
[global::System.Runtime.Serialization.DataContractAttribute]
[global::Microsoft.FSharp.Core.Sealed]
public sealed partial class Vector2d {
    [global::System.Runtime.Serialization.DataMemberAttribute(Name = "X")]
    internal double xCoord;
    [global::System.Runtime.Serialization.DataMemberAttribute(Name = "Y")]
    internal double yCoord;
    public global::System.Collections.Generic.IEnumerable<double> Elements {
        get {
            return global::Microsoft.FSharp.Collections.SeqModule.OfArray(new double[]{this.xCoord, this.yCoord});
        }
    }
    public double X {
        get {
            return this.xCoord;
        }
    }
    public double Y {
        get {
            return this.yCoord;
        }
    }
    /// <summary>
    /// Rotates a quarter turn anticlockwise, turning (x, y) into (-y, x); for example, (1, 0) gives
    /// (0, 1).
    /// </summary>
    public MathsLib.Vector2d Perp {
        get {
            return new MathsLib.Vector2d(-this.yCoord, this.xCoord);
        }
    }
    public double SqMagnitude {
        get {
            return this.xCoord * this.xCoord + this.yCoord * this.yCoord;
        }
    }
    public double Magnitude {
        get {
            return global::System.Math.Sqrt(this.SqMagnitude);
        }
    }
    public double Dot(MathsLib.Vector2d b) {
        return this.xCoord * b.xCoord + this.yCoord * b.yCoord;
    }
    /// <summary>
    /// Divides each component by the magnitude, so a zero vector gives NaN components from 0/0.
    /// </summary>
    public MathsLib.Vector2d Normalised {
        get {
            return new MathsLib.Vector2d(this.xCoord / global::System.Math.Sqrt(this.SqMagnitude), this.yCoord / global::System.Math.Sqrt(this.SqMagnitude));
        }
    }
    /// <summary>
    /// Signed angle from this vector to other, taken as the difference of their Atan2 headings.
    /// That difference can span (-2π, 2π) before Angle wraps it. For example, from (1, 0) to (0, 1)
    /// gives π/2, and the reverse gives -π/2.
    /// </summary>
    public MathsLib.Angle AngleBetween(MathsLib.Vector2d other) {
        return new MathsLib.Angle(global::System.Math.Atan2(other.yCoord, other.xCoord) - global::System.Math.Atan2(this.yCoord, this.xCoord));
    }
    /// <summary>
    /// Both components must match exactly, so any rounding difference makes two vectors unequal.
    /// </summary>
    public override bool Equals(object obj) {
        if (obj != null) {
            MathsLib.Vector2d _vec = obj as MathsLib.Vector2d;
            if (_vec != null) {
                if (this.xCoord == _vec.xCoord) {
                    return  this.yCoord == _vec.yCoord;
                }
                return false;
            }
            return false;
        }
        return false;
}
    public override int GetHashCode() {
        // Mixes the component hashes in order, so swapping X and Y generally changes the hash.
        return ((-1917366821 + xCoord.GetHashCode()) * 104729 + yCoord.GetHashCode());
}
    /// <summary>
    /// Prints each component with %f; for example, (1, 2) becomes {1.000000, 2.000000}.
    /// </summary>
    public override string ToString() {
        FSharpFunc<double, FSharpFunc<double, string>> printer = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<double, FSharpFunc<double, string>>>(
            new PrintfFormat<FSharpFunc<double, FSharpFunc<double, string>>, Unit, string, string, Tuple<double, double>>("{%f, %f}"));
        return FSharpFunc<double, double>.InvokeFast(printer, this.xCoord, this.yCoord);
    }
    public static MathsLib.Vector2d operator +(MathsLib.Vector2d vec1, MathsLib.Vector2d vec2) {
        return new MathsLib.Vector2d(vec1.xCoord + vec2.xCoord, vec1.yCoord + vec2.yCoord);
    }
    public static MathsLib.Vector2d operator -(MathsLib.Vector2d vec1, MathsLib.Vector2d vec2) {
        return new MathsLib.Vector2d(vec1.xCoord - vec2.xCoord, vec1.yCoord - vec2.yCoord);
    }
    public static MathsLib.Vector2d operator -(MathsLib.Vector2d vec1) {
        return new MathsLib.Vector2d(-vec1.xCoord, -vec1.yCoord);
    }
    public static MathsLib.Vector2d operator *(MathsLib.Vector2d vec, double flt) {
        return new MathsLib.Vector2d(vec.xCoord * flt, vec.yCoord * flt);
    }
    public static MathsLib.Vector2d operator *(double flt, MathsLib.Vector2d vec) {

        return vec * flt;
    }
    public static MathsLib.Vector2d operator /(MathsLib.Vector2d vec, double flt) {
        // Multiplies by the reciprocal, so dividing by 0 gives infinite components, or NaN where a
        // component is 0.
        double num = 1d / flt;
        return vec * num;
    }
    /// <summary>
    /// F# generic averaging functions such as List.average look up this static member. It
    /// multiplies by 1/value, so 0 behaves like the division above.
    /// </summary>
    public static MathsLib.Vector2d DivideByInt(MathsLib.Vector2d vec, int value) {
        double num = value;
        double num2 = 1d / num;
        return vec * num2;
    }
    public static double Dot(MathsLib.Vector2d vec1, MathsLib.Vector2d vec2) {

        return vec1.Dot(vec2);
    }
    /// <summary>
    /// Xhat, Yhat and Zero each build a new instance on every read.
    /// </summary>
    public static MathsLib.Vector2d Xhat {
        get {
            return new MathsLib.Vector2d(1, 0);
        }
    }
    public static MathsLib.Vector2d Yhat {
        get {
            return new MathsLib.Vector2d(0, 1);
        }
    }
    public static MathsLib.Vector2d Zero {
        get {
            return new MathsLib.Vector2d(0, 0);
        }
    }
}
}
