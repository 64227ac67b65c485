/*
 * Holds helpers for belt profiling: a state step that turns successive 2D scans into a Valid
 * profile, plus small function objects for F# sequence operations. The function objects lift 2D
 * points to 3D at a fixed z, average or build 2D points, pair a 3D point with the triangle
 * containing its (Y, Z) projection, and filter those pairs. Each function object keeps only the
 * values passed to its constructor.
 */
using Microsoft.FSharp.Core;
using PointsLib;
using PointsLib.Triangulations;
using System;
using System.Collections;
using System.Collections.Generic;

namespace TechnicalMonitoringAreas
{
    static partial class BeltProfilerOps
    {
        /// <summary>
        /// For scans s1, s2, s3, s4 the state goes Empty, FirstScan(s1), SecondScan(s2, s1),
        /// Valid(DataLine(s3, s2), s1), then Valid(DataLine(s4, previous line's CurrentLineSource),
        /// s1), so the first scan remains the polyline held in the Valid state.
        /// </summary>
        internal static ProfileData advanceLine(ProfileData curData, IEnumerable<I2DCoordinate> newData)
        {
            ProfileData.Valid a;
            IEnumerable<I2DCoordinate> polyLine;
            DataLine EQ;
            DataLine newLine;
            // Tags 0, 1 and 2 select Valid, SecondScan and FirstScan; any other tag, including
            // Empty, starts over with a FirstScan.
            switch (curData.Tag)
            {
                case 0: //ProfileData.Valid:
                    a = (ProfileData.Valid)curData;
                    polyLine = a.Item2;
                    EQ = a.Item1;
                    // The polyline from the existing Valid state is carried over unchanged; only
                    // the DataLine is rebuilt from the new scan.
                    newLine = new DataLine(newData, EQ.CurrentLineSource);
                    return ProfileData.NewValid(newLine, polyLine);
                case 1: //ProfileData.SecondScan:
                    var item1 = (ProfileData.SecondScan)curData;
                    // The second scan becomes the DataLine source, and the first scan becomes the
                    // polyline.
                    return ProfileData.NewValid(new DataLine(newData, item1.Item1), item1.Item2);
                case 2: //ProfileData.FirstScan:
                    var item2 = (ProfileData.FirstScan)curData;
                    // Newest scan first, earlier scan second; advanceLine relies on this order
                    // when it builds the Valid state.
                    return ProfileData.NewSecondScan(newData, item2.Item);
                default: //ProfileData.Empty
                    return ProfileData.NewFirstScan(newData);
            }
        }

        internal static FSharpFunc<I2DCoordinate, I3DCoordinate> CreateLiftFunction(double z)
        {
            return new LiftTo3D(z);
        }

        internal static FSharpFunc<IEnumerable<TPoint>, IEnumerable<I3DCoordinate>> CreateSequenceLift<TPoint>(double z) where TPoint : I2DCoordinate
        {
            return new LiftSequenceTo3D<TPoint>(z);
        }

        /// <summary>
        /// Averages two points component-wise, so (0, 2) and (4, 6) give (2, 4).
        /// </summary>
        [Serializable]
        internal sealed class MidpointCombiner : OptimizedClosures.FSharpFunc<I2DCoordinate, I2DCoordinate, I2DCoordinate>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal MidpointCombiner()
            {
            }
            public override I2DCoordinate Invoke(I2DCoordinate pt1, I2DCoordinate pt2)
            {
                return (I2DCoordinate)CoordinateFactory.Create2DCartesian((pt1.X + pt2.X) / 2.0, (pt1.Y + pt2.Y) / 2.0);
            }
            internal static readonly MidpointCombiner Instance = new MidpointCombiner();
        }

        /// <summary>
        /// Two-argument builder that turns an x and y pair into a Cartesian 2D coordinate.
        /// </summary>
        [Serializable]
        internal sealed class Make2DCoordinate : OptimizedClosures.FSharpFunc<double, double, I2DCoordinate>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal Make2DCoordinate()
            {
            }
            public override I2DCoordinate Invoke(double x, double y)
            {
                return (I2DCoordinate)CoordinateFactory.Create2DCartesian(x, y);
            }
            internal static readonly Make2DCoordinate Instance = new Make2DCoordinate();
        }

        /// <summary>
        /// Keeps pairs whose triangle is not null, using F# generic equality for the comparison.
        /// </summary>
        [Serializable]
        internal sealed class HasTriangleFilter : FSharpFunc<Tuple<I3DCoordinate, ITriangle>, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal HasTriangleFilter()
            {
            }
            public override bool Invoke(Tuple<I3DCoordinate, ITriangle> vts)
            {
                return !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<ITriangle>(vts.Item2, null);
            }
            internal static readonly HasTriangleFilter Instance = new HasTriangleFilter();
        }

        [Serializable]
        internal sealed class TriangleLookup : FSharpFunc<I3DCoordinate, Tuple<I3DCoordinate, ITriangle>>
        {
            public ITriangulation<ITriangle> triangulation;
            [System.Diagnostics.DebuggerNonUserCode]
            internal TriangleLookup(ITriangulation<ITriangle> triangulation)
            {
                this.triangulation = triangulation;
            }
            public override Tuple<I3DCoordinate, ITriangle> Invoke(I3DCoordinate pt)
            {
                // Drops X and searches the (Y, Z) plane, so point (5, 1, 2) is looked up at (1,
                // 2); the pair is returned whatever the lookup gives.
                return new Tuple<I3DCoordinate, ITriangle>(pt, this.triangulation.FindTriangleContaining<ITriangle>(CoordinateFactory.Create2DCartesian(pt.Y, pt.Z)));
            }
        }

        [Serializable]
        internal sealed class FacingTriangleFilter : FSharpFunc<Tuple<I3DCoordinate, ITriangle>, bool>
        {
            [System.Diagnostics.DebuggerNonUserCode]
            internal FacingTriangleFilter()
            {
            }
            public override bool Invoke(Tuple<I3DCoordinate, ITriangle> tupledArg)
            {
                I3DCoordinate pt = tupledArg.Item1;
                ITriangle triangleValue = tupledArg.Item2;
                // Keeps a pair when the displacement between the point and its triangle's centre
                // has a strictly positive dot product with the point's own position vector; a zero
                // result is rejected. Reading CentrePoint requires the pair to have a triangle.
                return CoordinateExtensionsFSharp.DisplacementToPoint(pt, triangleValue.CentrePoint).Dot(pt.AsVector3d()) > 0;
            }
            internal static readonly FacingTriangleFilter Instance = new FacingTriangleFilter();
        }

        [Serializable]
        internal sealed class LiftTo3D : FSharpFunc<I2DCoordinate, I3DCoordinate>
        {
            public double z;
            [System.Diagnostics.DebuggerNonUserCode]
            internal LiftTo3D(double z)
            {
                this.z = z;
            }
            /// <summary>
            /// Keeps X and Y and sets Z to the stored z, so (3, 4) with z = 1.5 becomes (3, 4,
            /// 1.5).
            /// </summary>
            public override I3DCoordinate Invoke(I2DCoordinate pt)
            {
                double x = pt.X;
                double y = pt.Y;
                return new Point3D(new MathsLib.Vector3d(x, y, z));
            }
        }

        /// <summary>
        /// Adapts a lifter over I2DCoordinate to any point type that implements it, by casting each
        /// element before lifting.
        /// </summary>
        [Serializable]
        internal sealed class CastingLift<TPoint>:FSharpFunc<TPoint, I3DCoordinate> where TPoint:I2DCoordinate
        {
            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            public FSharpFunc<I2DCoordinate, I3DCoordinate> lifter;
            [System.Diagnostics.DebuggerNonUserCode]
            internal CastingLift(FSharpFunc<I2DCoordinate, I3DCoordinate> lifter)
            {
                this.lifter = lifter;
            }
            public override I3DCoordinate Invoke(TPoint arg10)
            {
                return this.lifter.Invoke((I2DCoordinate)arg10);
            }
        }

        [Serializable]
        internal sealed class LiftSequenceTo3D<TPoint>:FSharpFunc<IEnumerable<TPoint>, IEnumerable<I3DCoordinate>> where TPoint : I2DCoordinate
        {
            public double z;
            [System.Diagnostics.DebuggerNonUserCode]
            internal LiftSequenceTo3D(double z)
            {
                this.z = z;
            }
            public override IEnumerable<I3DCoordinate> Invoke(IEnumerable<TPoint> sequence)
            {
                // A new lift function is created on each call, and Seq.map is lazy, so points are
                // lifted only when the result is enumerated.
                FSharpFunc<I2DCoordinate, I3DCoordinate> fSharpFunc = BeltProfilerOps.CreateLiftFunction(this.z);
                IEnumerable<I3DCoordinate> enumerable = Microsoft.FSharp.Collections.SeqModule.Map<TPoint, I3DCoordinate>(new CastingLift<TPoint>(fSharpFunc), sequence);
                return enumerable;
            }
        }
    }

}
