/*
 * Models a 3D vector of doubles with component-wise operators, dot and cross products, magnitude,
 * an unsigned angle and projections. Projection and PerpendicularProjection are built from
 * Normalised, Dot and the operators, and AngleBetween is built from Cross and Dot. The unit
 * vectors and zero vector are shared static instances whose getters check initStage and call
 * FailStaticInit if static initialisation has not reached the stage each one needs. Equality
 * requires exact component matches, and the coordinates serialise as X, Y and Z.
 */
using System;
using System.Collections.Generic;
using System.Threading;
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
public sealed partial class Vector3d {
    /// <summary>
    /// Shared instances returned by Xhat, Yhat, Zhat and Zero, so every reader receives the same
    /// object.
    /// </summary>
    internal static MathsLib.Vector3d xhat;
    internal static MathsLib.Vector3d yhat;
    internal static MathsLib.Vector3d zhat;
    internal static MathsLib.Vector3d zero;
    [global::System.Runtime.Serialization.DataMemberAttribute(Name = "X")]
    internal double xCoord;
    [global::System.Runtime.Serialization.DataMemberAttribute(Name = "Y")]
    internal double yCoord;
    [global::System.Runtime.Serialization.DataMemberAttribute(Name = "Z")]
    internal double zCoord;
    /// <summary>
    /// Progress of static initialisation, read with Volatile.Read; Xhat, Yhat, Zhat and Zero
    /// require at least 3, 4, 5 and 6 respectively.
    /// </summary>
    internal static int initStage;
    public global::System.Collections.Generic.IEnumerable<double> Elements {
        get {
            return global::Microsoft.FSharp.Collections.SeqModule.OfArray(new double[]{this.xCoord, this.yCoord, this.zCoord});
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
    public double Z {
        get {
            return this.zCoord;
        }
    }
    public double SqMagnitude {
        get {
            // The float literal widens to 2.0, giving x² + y² + z²; for example, (1, 2, 2) gives 9
            // and Magnitude gives 3.
            return global::System.Math.Pow(this.xCoord, 2f) + global::System.Math.Pow(this.yCoord, 2f) + global::System.Math.Pow(this.zCoord, 2f);
        }
    }
    public double Magnitude {
        get {
            return global::System.Math.Sqrt(this.SqMagnitude);
        }
    }
    public double Dot(MathsLib.Vector3d b) {
        return this.xCoord * b.xCoord + this.yCoord * b.yCoord + this.zCoord * b.zCoord;
}
    public MathsLib.Vector3d Cross(MathsLib.Vector3d b) {
        // Right-handed cross product: Xhat × Yhat gives (0, 0, 1), and swapping the operands
        // negates the result.
        return new MathsLib.Vector3d(this.yCoord * b.zCoord - this.zCoord * b.yCoord, this.zCoord * b.xCoord - this.xCoord * b.zCoord, this.xCoord * b.yCoord - this.yCoord * b.xCoord);
    }
    public MathsLib.Vector3d Normalised {
        get {
            // Recomputes the magnitude for each component; a zero vector yields NaN components.
            return new MathsLib.Vector3d(this.xCoord / global::System.Math.Sqrt(this.SqMagnitude), this.yCoord / global::System.Math.Sqrt(this.SqMagnitude), this.zCoord / global::System.Math.Sqrt(this.SqMagnitude));
        }
    }
    public MathsLib.Angle AngleBetween(MathsLib.Vector3d b) {
        // Gives an unsigned angle in [0, π] from Atan2(|a×b|, a·b), because the first argument is
        // never negative. For example, (1,0,0) and (0,1,0) give Atan2(1, 0) = π/2, and a zero
        // vector gives Atan2(0, 0) = 0.
        return new MathsLib.Angle(global::System.Math.Atan2(global::System.Math.Sqrt(this.Cross(b).SqMagnitude), this.Dot(b)));
    }
    /// <summary>
    /// Component of this along b: b is normalised, then scaled by this·unit. For example, (1, 1, 0)
    /// onto (2, 0, 0) gives (1, 0, 0); a zero b makes every component NaN.
    /// </summary>
    public MathsLib.Vector3d Projection(MathsLib.Vector3d b) {
        MathsLib.Vector3d unit = b.Normalised;
        return this.Dot(unit) * unit;
    }
    /// <summary>
    /// Subtracts the part along b, leaving the component orthogonal to it; the example above gives
    /// (0, 1, 0).
    /// </summary>
    public MathsLib.Vector3d PerpendicularProjection(MathsLib.Vector3d b) {
        return this - this.Projection(b);
    }
    public override bool Equals(object obj) {
        if (obj != null) {
            MathsLib.Vector3d _vec = obj as MathsLib.Vector3d;
            if (_vec != null) {
                if (this.xCoord == _vec.xCoord) {
                    if (this.yCoord == _vec.yCoord) {
                        return this.zCoord == _vec.zCoord;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }
        return false;
}
    public override int GetHashCode() {
        // Same mixing as Vector2d with an extra round for Z, so component order affects the hash.
        return ((-1917366821 + this.xCoord.GetHashCode()) * 104729 + this.yCoord.GetHashCode()) * 104729 + this.zCoord.GetHashCode();
}
    public override string ToString() {
        FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, string>>> printer = global::Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, string>>>>(
            new PrintfFormat<FSharpFunc<double, FSharpFunc<double, FSharpFunc<double, string>>>, Unit, string, string, Tuple<double, double, double>>("{%f, %f, %f}"));
        return FSharpFunc<double, double>.InvokeFast(printer, this.xCoord, this.yCoord, this.zCoord);
    }
    public static MathsLib.Vector3d operator +(MathsLib.Vector3d vec1, MathsLib.Vector3d vec2) {
        return new MathsLib.Vector3d(vec1.xCoord + vec2.xCoord, vec1.yCoord + vec2.yCoord, vec1.zCoord + vec2.zCoord);
    }
    public static MathsLib.Vector3d operator -(MathsLib.Vector3d vec1, MathsLib.Vector3d vec2) {
        return new MathsLib.Vector3d(vec1.xCoord - vec2.xCoord, vec1.yCoord - vec2.yCoord, vec1.zCoord - vec2.zCoord);
    }
    public static MathsLib.Vector3d operator -(MathsLib.Vector3d vec1) {
        return new MathsLib.Vector3d(-vec1.xCoord, -vec1.yCoord, -vec1.zCoord);
    }
    public static MathsLib.Vector3d operator *(MathsLib.Vector3d vec, double flt) {
        return new MathsLib.Vector3d(vec.xCoord * flt, vec.yCoord * flt, vec.zCoord * flt);
    }
    public static MathsLib.Vector3d operator *(double flt, MathsLib.Vector3d vec) {
        return vec * flt;
    }
    public static MathsLib.Vector3d operator /(MathsLib.Vector3d vec, double flt) {
        double num = 1d / flt;
        return vec * num;
    }
    /// <summary>
    /// Static member looked up by F# generic averaging; it multiplies by 1/value, so 0 gives
    /// infinities or NaN like the / operator.
    /// </summary>
    public static MathsLib.Vector3d DivideByInt(MathsLib.Vector3d vec, int value) {
        return vec * (1d / value);
    }
    public static double Dot(MathsLib.Vector3d vec1, MathsLib.Vector3d vec2) {
        return vec1.Dot(vec2);
    }
    public static MathsLib.Vector3d Cross(MathsLib.Vector3d vec1, MathsLib.Vector3d vec2) {
        return vec1.Cross(vec2);
}
    public static MathsLib.Vector3d Xhat {
        get {
            // Reading before static initialisation reaches this stage fails through FailStaticInit
            // instead of returning an unset field.
            if (global::System.Threading.Volatile.Read(ref MathsLib.Vector3d.initStage) < 3) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            }
            return MathsLib.Vector3d.xhat;
        }
    }
    public static MathsLib.Vector3d Yhat {
        get {
            if (global::System.Threading.Volatile.Read(ref MathsLib.Vector3d.initStage) < 4) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            }
            return MathsLib.Vector3d.yhat;
        }
    }
    public static MathsLib.Vector3d Zhat {
        get {
            if (global::System.Threading.Volatile.Read(ref MathsLib.Vector3d.initStage) < 5) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            }
            return MathsLib.Vector3d.zhat;
        }
    }
    public static MathsLib.Vector3d Zero {
        get {
            if (global::System.Threading.Volatile.Read(ref MathsLib.Vector3d.initStage) < 6) {
                global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.FailStaticInit();
            }
            return MathsLib.Vector3d.zero;
        }
    }
}
}
