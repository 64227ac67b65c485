/*
 * Represents a plane angle as a struct wrapping one AngleType value, theta, which is either a
 * stored radian value or a separate TwoPi case. Public construction other than TwoPi goes through
 * the double constructor, which wraps input into (-π, π]. Arithmetic unwraps theta to radians,
 * with TwoPi counting as 2π, computes a result and rebuilds it through that constructor, so those
 * results are radian values; only unary minus on TwoPi returns TwoPi. Read-outs treat TwoPi
 * differently: InRadians gives 0, while InPositiveRadians and AsDifference give 2π.
 */
using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Complex;

namespace MathsLib {
[global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
[global::System.Serializable]
[global::System.Runtime.Serialization.DataContractAttribute]
[global::System.Runtime.Serialization.KnownTypeAttribute("GetKnownTypes")]
public struct Angle : global::System.IEquatable<MathsLib.Angle>, global::System.Collections.IStructuralEquatable, global::System.IComparable<MathsLib.Angle>, global::System.IComparable, global::System.Collections.IStructuralComparable {
    [global::System.Runtime.Serialization.DataMemberAttribute(Name = "Angle")]
    internal MathsLib.AngleType theta;
    /// <summary>
    /// Orders by theta with F#'s generic comparer, so the order is AngleType's ordering and not a
    /// comparison of InRadians values.
    /// </summary>
    public int CompareTo(global::MathsLib.Angle obj) {
        global::System.Collections.IComparer comp = global::Microsoft.FSharp.Core.LanguagePrimitives.@GenericComparer;
        return this.theta.CompareTo(obj.theta, comp);
    }
    public int CompareTo(object obj) {
        // The unboxing cast throws for null or for a boxed value of another type, instead of
        // returning a sign.
        return this.CompareTo((global::MathsLib.Angle) obj);
    }
    public int CompareTo(object obj, global::System.Collections.IComparer comp) {
        global::MathsLib.Angle other = (global::MathsLib.Angle) obj;
        return this.theta.CompareTo(other.theta, comp);
    }
    public int GetHashCode(global::System.Collections.IEqualityComparer comp) {
        int hashValue = 0;
        // hashValue is still 0 here, so both shift terms are 0 and the result is the constant plus
        // theta's hash.
        hashValue =  -1640531527 + theta.GetHashCode(comp) + (hashValue << 6) + (hashValue >> 2);
        return hashValue;
    }
    public override int GetHashCode() {
        return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.@GenericEqualityComparer);
    }
    public bool Equals(object obj, global::System.Collections.IEqualityComparer comp) {
        // Returns false for anything that is not an Angle, before the cast below could throw.
        if ((global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.@TypeTestGeneric<global::MathsLib.Angle>(obj) == false)) {
            return false;
        }
        else {
            MathsLib.Angle obj2 = (MathsLib.Angle) obj;
            return this.theta.Equals(obj2.theta, comp);
        }
    }
    /// <summary>
    /// Wraps any real input into (-π, π], up to rounding. Subtracting whole turns gives [0, 2π),
    /// then anything above π drops by one turn. For example, 3π/2 has floor(0.75) = 0, stays 3π/2
    /// and becomes -π/2. Input -π/2 has floor(-0.25) = -1, becomes 3π/2 and then -π/2 again.
    /// </summary>
    public Angle(double value) {
            double newValue = value - Math.Floor(value/Math.PI / 2) * Math.PI * 2;
            double newValue2 = newValue > Math.PI ? - 2 * Math.PI + newValue : newValue;
            this.theta = AngleType.NewAngleValue(newValue2);
        }
    /// <summary>
    /// Stores an AngleType as given, without wrapping; TwoPi uses this to produce the TwoPi case.
    /// </summary>
    internal Angle(global::MathsLib.AngleType ang) {
        this.theta = ang;
    }
    public global::MathsLib.AngleDifference AsDifference {
        get {
            if (this.theta.IsTwoPi) {
                    return new AngleDifference(2 * Math.PI);
                }
            else {
                return new AngleDifference(((AngleType.AngleValue)this.theta).item);
            }
        }
    }
    /// <summary>
    /// Gives the wrapped value in (-π, π]. The TwoPi case reads as 0, so through this property and
    /// the implicit double conversion it looks the same as Zero.
    /// </summary>
    public double InRadians {
        get {
            if (this.theta.IsTwoPi) {
                return 0.0;
            }
            else {
                return ((AngleType.AngleValue)this.theta).item;
            }
        }
    }
    /// <summary>
    /// Shifts negative stored values up by one turn, giving [0, 2π] overall, with exactly 2π for
    /// the TwoPi case; for example, -π/2 gives 3π/2.
    /// </summary>
    public double InPositiveRadians {
        get {
            if (this.theta.IsAngleValue && ((global::MathsLib.AngleType.AngleValue) this.theta).item < 0) {
                    double tmp = ((global::MathsLib.AngleType.AngleValue) this.theta).item;
                    return 2 * Math.PI + tmp;
                }
            else if (this.theta.IsTwoPi) {
                return Math.PI * 2;
            }
            else {
                return ((global::MathsLib.AngleType.AngleValue) this.theta).item;
            }
        }
    }
    public double InDegrees {
        get {
            return InRadians * 180d / Math.PI;
        }
    }
    /// <summary>
    /// Built on InPositiveRadians, so -π/2 gives 270 and TwoPi gives 360, whereas InDegrees gives
    /// -90 and 0.
    /// </summary>
    public double InDegrees360 {
        get {
            return InPositiveRadians * 180d / Math.PI;
        }
    }
    /// <summary>
    /// Formats with F# %f to six decimals, so π prints as 3.141593 rad. TwoPi prints 0.000000 rad,
    /// matching InRadians.
    /// </summary>
    public override string ToString() {
            if (this.theta.IsTwoPi) {
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<double, string>>(
                    new PrintfFormat<
                    FSharpFunc<double, string>,
                    Unit, string, string, double>("%f rad")).Invoke(0d);

            }
            else
            {
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<double, string>>(
                    new PrintfFormat<
                    FSharpFunc<double, string>,
                    Unit, string, string, double>("%f rad"))
                    .Invoke(((AngleType.AngleValue)this.theta).item);
        }
    }
    /// <summary>
    /// Adds the difference to the raw radians and re-wraps. For example, π/2 plus a difference of π
    /// gives 3π/2, which is stored as -π/2.
    /// </summary>
    public static global::MathsLib.Angle operator +(MathsLib.Angle ang, MathsLib.AngleDifference angDiff) {
        if (ang.theta.IsTwoPi) {
            return new MathsLib.Angle(2 * global::System.Math.PI + angDiff.diff);
        }
        else {
            return new MathsLib.Angle(((global::MathsLib.AngleType.AngleValue) ang.theta).item + angDiff.diff);
        }
    }
    public static global::MathsLib.Angle operator +(MathsLib.AngleDifference angDiff, global::MathsLib.Angle ang) {
        return ang + angDiff;
    }
    /// <summary>
    /// Negation re-wraps, so π maps to -π and back to π, which makes -Pi equal to Pi. The TwoPi
    /// case is returned unchanged.
    /// </summary>
    public static MathsLib.Angle operator -(MathsLib.Angle ang) {
        if (ang.theta.IsTwoPi) {
            return ang;
        }
        else {
            return new MathsLib.Angle(0 - ((AngleType.AngleValue) ang.theta).item);
        }
    }
    public static MathsLib.Angle operator -(MathsLib.Angle ang, MathsLib.AngleDifference angDiff) {
        if (ang.theta.IsTwoPi) {
            return new MathsLib.Angle(2 * global::System.Math.PI - angDiff.diff);
        }
        else {
            return new MathsLib.Angle(((global::MathsLib.AngleType.AngleValue) ang.theta).item - angDiff.diff);
        }
    }
    /// <summary>
    /// Exposed to F# as the ^-^ operator. It passes the raw difference of the two radian values
    /// with no wrapping here, counting TwoPi as 2π. For example, Pi ^-^ MinusPiBy2 gives about
    /// 3π/2, and TwoPi ^-^ TwoPi gives 0.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public static MathsLib.AngleDifference op_HatMinusHat(MathsLib.Angle ang1, MathsLib.Angle ang2) {
        MathsLib.AngleType matchValue = ang1.theta;
        MathsLib.AngleType matchValue2 = ang2.theta;
        if (matchValue.IsTwoPi) {
            if (matchValue2.IsTwoPi) {
                    return new MathsLib.AngleDifference(0);
                }
            else {
                double ang2R = ((MathsLib.AngleType.AngleValue) matchValue2).item;
                return new MathsLib.AngleDifference(Math.PI * 2 - ang2R);
            }
        }
        else {
            MathsLib.AngleType.AngleValue ang1Val_ = (MathsLib.AngleType.AngleValue) matchValue;
            if (matchValue2.IsTwoPi) {
                    double ang1R = ang1Val_.item;
                    return new MathsLib.AngleDifference(ang1R - Math.PI * 2);
                }
            else {
                MathsLib.AngleType.AngleValue ang2Val_ = (MathsLib.AngleType.AngleValue) matchValue2;
                double ang2R = ang2Val_.item;
                double ang1R = ang1Val_.item;
                return new MathsLib.AngleDifference(ang1R - ang2R);
            }
        }
    }
    /// <summary>
    /// Scales and re-wraps, so Pi * 2 gives 2π, which the constructor turns into a radian value of
    /// 0 and not the TwoPi case.
    /// </summary>
    public static MathsLib.Angle operator *(MathsLib.Angle ang, double scalar) {
        if (ang.theta.IsTwoPi) {
            return new MathsLib.Angle(2 * Math.PI * scalar);
        }
        else {
            return new MathsLib.Angle(((global::MathsLib.AngleType.AngleValue) ang.theta).item * scalar);
        }
    }
    public static MathsLib.Angle operator *(double scalar, MathsLib.Angle ang) {
        return ang * scalar;
    }
    /// <summary>
    /// The only static member that yields the TwoPi case; it differs from Zero in InPositiveRadians
    /// and AsDifference although InRadians reads 0 for both.
    /// </summary>
    public static MathsLib.Angle TwoPi {
        get {
            return new Angle(AngleType.TwoPi);
        }
    }
    public static MathsLib.Angle Pi {
        get {
            return new MathsLib.Angle(global::System.Math.PI);
        }
    }
    public static MathsLib.Angle PiBy2 {
        get {
            return new MathsLib.Angle(Math.PI / 2);
        }
    }
    /// <summary>
    /// -π wraps to π, since floor(-0.5) = -1 gives -π + 2π, so MinusPi holds the same value as Pi.
    /// </summary>
    public static MathsLib.Angle MinusPi {
        get {
            return new MathsLib.Angle(0 -(Math.PI));
        }
    }
    public static MathsLib.Angle MinusPiBy2 {
        get {
            return new MathsLib.Angle(0 - (Math.PI) / 2);
        }
    }
    public static MathsLib.Angle Zero {
        get {
            return new MathsLib.Angle(0);
        }
    }
    /// <summary>
    /// For the TwoPi case the functions evaluate at 2π, where Math.Sin returns a tiny non-zero
    /// value rather than exactly 0.
    /// </summary>
    public static double Sin(MathsLib.Angle ang) {
        if (ang.theta.IsTwoPi) {
            return global::System.Math.Sin(Math.PI * 2);
        }
        else {
            return global::System.Math.Sin(((global::MathsLib.AngleType.AngleValue) ang.theta).item);
        }
    }
    public static double Cos(MathsLib.Angle ang) {
        if (ang.theta.IsTwoPi) {
            return global::System.Math.Cos(Math.PI * 2);
        }
        else {
            return global::System.Math.Cos(((global::MathsLib.AngleType.AngleValue) ang.theta).item);
        }
    }
    public static double Tan(MathsLib.Angle ang) {
        if (ang.theta.IsTwoPi) {
            return global::System.Math.Tan(Math.PI * 2);
        }
        else {
            return global::System.Math.Tan(((global::MathsLib.AngleType.AngleValue) ang.theta).item);
        }
    }
    public static MathsLib.Angle CreateFromDegrees(double deg) {
        return new MathsLib.Angle(deg * Math.PI / 180);
    }
    /// <summary>
    /// Uses 400 grad per turn, so 100 grad gives π/2.
    /// </summary>
    public static MathsLib.Angle CreateFromGrad(double grad) {
        return new MathsLib.Angle(grad * Math.PI / 200);
    }
    public static MathsLib.Angle CreateFromRadians(double rad) {
        return new MathsLib.Angle(rad);
    }
    /// <summary>
    /// Named by the KnownType attribute so the data contract serializer accepts the runtime types
    /// of both AngleType cases held in theta.
    /// </summary>
    public static global::System.Type[] GetKnownTypes() {
        return new[]{global::MathsLib.AngleType.NewAngleValue(1d).GetType(), global::MathsLib.AngleType.TwoPi.GetType()};
    }
    public static implicit operator MathsLib.Angle(double ang) {
        return new MathsLib.Angle(ang);
    }
    /// <summary>
    /// Goes through InRadians, so TwoPi converts to 0, and a round trip from 3π/2 yields -π/2.
    /// </summary>
    public static implicit operator double(MathsLib.Angle ang) {
        return ang.InRadians;
    }
    public bool Equals(global::MathsLib.Angle obj) {
        return this.theta.Equals(obj.theta);
    }
    public override bool Equals(object obj) {
        if ((global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.@TypeTestGeneric<global::MathsLib.Angle>(obj) == false)) {
            return false;
        }
        else {
            MathsLib.Angle obj2 = (MathsLib.Angle) obj;
            return this.theta.Equals(obj2.theta);
        }
    }
}

}
