/*
 * Immutable record pairing a 3D coordinate with a normal vector, with F#-style structural equality
 * and hashing. Both equality paths compare the coordinate first and then the normal. The hash
 * mixes the normal first and then the coordinate, so equal records get equal hashes under the same
 * comparer.
 */
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ScanToScan
{
  [Serializable, CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class SemiOrientedPoint : IEquatable<SemiOrientedPoint>, IStructuralEquatable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal PointsLib.I3DCoordinate coordinate;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal MathsLib.Vector3d normalVector;

        /// <summary>
        /// The CompilationMapping indexes give F# the field order: Point is field 0 and Normal is
        /// field 1.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Field, 0)]
        public PointsLib.I3DCoordinate Point { get { return this.coordinate; } }
        [CompilationMapping(SourceConstructFlags.Field, 1)]
        public MathsLib.Vector3d Normal { get { return this.normalVector; } }

        public SemiOrientedPoint(PointsLib.I3DCoordinate point, MathsLib.Vector3d normal)
        {
            coordinate = point; normalVector = normal;
        }

        public override string ToString()
        {
            // Formats with F# "%+A" structured printing, so the text depends on how both fields
            // print under that format.
            return Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<Microsoft.FSharp.Core.FSharpFunc<SemiOrientedPoint, System.String>>((Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ScanToScan.SemiOrientedPoint, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, ScanToScan.SemiOrientedPoint>)(new Microsoft.FSharp.Core.PrintfFormat<Microsoft.FSharp.Core.FSharpFunc<ScanToScan.SemiOrientedPoint, System.String>, Microsoft.FSharp.Core.Unit, System.String, System.String, ScanToScan.SemiOrientedPoint>("%+A"))).Invoke(this);
        }

        /// <summary>
        /// Starts from 0 and folds each field hash as num = C + (h + (num &lt;&lt; 6) + (num
        /// &gt;&gt; 2)), with C the fixed constant shown. The normal is folded first and the
        /// coordinate second. For example, a normal hash of 5 gives num = C + 5 after the first
        /// step. Swapping the two steps changes every hash value.
        /// </summary>
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                var this_1 = this;
                int num = 0;
                num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<MathsLib.Vector3d>(comp, this_1.normalVector) + ((num << 6) + (num >> 2)));
                num = -1640531527 + (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic<PointsLib.I3DCoordinate>(comp, this_1.coordinate) + ((num << 6) + (num >> 2)));
                return num;
            }
            else
            { return 0; }
        }

        public sealed override int GetHashCode()
        {
            // Uses F#'s generic equality comparer, so the plain hash agrees with comparer-based
            // hashing under that comparer.
            return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }

        /// <summary>
        /// Returns false when obj is null or not a SemiOrientedPoint. Otherwise it compares the
        /// coordinates with the supplied comparer and compares the normals only if the coordinates
        /// match.
        /// </summary>
        public bool Equals(System.Object obj, System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                var x = this;
                SemiOrientedPoint y = obj as SemiOrientedPoint;
                if (y != null)
                {
                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<PointsLib.I3DCoordinate>(comp, x.coordinate, y.coordinate))
                    {
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityWithComparerIntrinsic<MathsLib.Vector3d>(comp, x.normalVector, y.normalVector);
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
                return !((object)obj != null);
            }
        }

        /// <summary>
        /// Uses F#'s equivalence-relation generic equality instead of a supplied comparer. Its
        /// result for the same pair can therefore differ from Equals(object, comparer), depending
        /// on the comparer given there. A null argument returns false.
        /// </summary>
        public bool Equals(SemiOrientedPoint obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<PointsLib.I3DCoordinate>(this.coordinate, obj.coordinate))
                    {
                        return Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<MathsLib.Vector3d>(this.normalVector, obj.normalVector);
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
                return !(obj != null);
            }
        }

        /// <summary>
        /// Any object that is not a SemiOrientedPoint, including null, is unequal. Otherwise the
        /// call goes to the typed overload.
        /// </summary>
        public sealed override bool Equals(object obj)
        {
            var objy = obj as SemiOrientedPoint;
            if (objy != null)
            {
                return Equals(objy);
            }
            else
            {
                return false;
            }
}
    }
}
