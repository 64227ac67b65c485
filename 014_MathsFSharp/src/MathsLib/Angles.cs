using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace MathsLib
{
    /// <summary>The value held by an Angle: radians in (-pi, pi], or exactly two pi.</summary>
    [Serializable]
    public abstract class AngleType : IEquatable<AngleType>, IStructuralEquatable, IComparable<AngleType>, IComparable, IStructuralComparable
    {
        internal static readonly AngleType _unique_TwoPi = new _TwoPi();

        internal AngleType()
        {
        }

        public static AngleType NewAngleValue(double item)
        {
            return new AngleValue(item);
        }

        public static AngleType TwoPi
        {
            get { return _unique_TwoPi; }
        }

        public bool IsAngleValue
        {
            get { return this is AngleValue; }
        }

        public bool IsTwoPi
        {
            get { return this is _TwoPi; }
        }

        public int Tag
        {
            get { return IsTwoPi ? 1 : 0; }
        }

        public int CompareTo(AngleType obj)
        {
            return CompareTo(obj, LanguagePrimitives.GenericComparer);
        }

        public int CompareTo(object obj)
        {
            return CompareTo((AngleType)obj);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            AngleType other = (AngleType)obj;
            if (other == null)
            {
                return 1;
            }
            if (Tag != other.Tag)
            {
                return Tag - other.Tag;
            }
            if (IsAngleValue)
            {
                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, ((AngleValue)this).item, ((AngleValue)other).item);
            }
            return 0;
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            if (IsAngleValue)
            {
                return -1640531527 + ((AngleValue)this).item.GetHashCode();
            }
            return Tag;
        }

        public sealed override int GetHashCode()
        {
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            return Equals(obj as AngleType);
        }

        public bool Equals(AngleType obj)
        {
            if (obj == null || Tag != obj.Tag)
            {
                return false;
            }
            return IsTwoPi || ((AngleValue)this).item == ((AngleValue)obj).item;
        }

        public sealed override bool Equals(object obj)
        {
            return Equals(obj as AngleType);
        }

        [Serializable]
        public sealed class AngleValue : AngleType
        {
            internal readonly double item;

            internal AngleValue(double item)
            {
                this.item = item;
            }
        }

        [Serializable]
        internal sealed class _TwoPi : AngleType
        {
            internal _TwoPi()
            {
            }
        }
    }

    /// <summary>A signed difference between two angles, in radians; not normalised.</summary>
    [Serializable]
    public struct AngleDifference
    {
        internal double diff;

        public AngleDifference(double rad)
        {
            this.diff = rad;
        }

        public double InRadians
        {
            get { return diff; }
        }

        public double InDegrees
        {
            get { return diff * 180d / Math.PI; }
        }

        public static AngleDifference CreateFromRadians(double rad)
        {
            return new AngleDifference(rad);
        }

        public static AngleDifference CreateFromDegrees(double deg)
        {
            return new AngleDifference(deg * Math.PI / 180);
        }

        public static AngleDifference Zero
        {
            get { return new AngleDifference(0); }
        }

        public static AngleDifference operator *(AngleDifference angDiff, double scalar)
        {
            return new AngleDifference(angDiff.diff * scalar);
        }
    }
}
