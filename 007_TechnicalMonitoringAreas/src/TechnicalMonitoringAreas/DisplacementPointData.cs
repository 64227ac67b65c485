/*
 * Stores one displacement per reference point as three doubles, in the order of the full reference
 * set, with NaN triples for points that have no displacement. Writing walks fullReference and
 * looks each point up in the change map. Reading loads all the bytes at once, converts them to
 * doubles and turns each non-NaN triple back into a displaced point for the reference at the same
 * position. An optional subset limits which references are rebuilt, and ValidateCoordinates is the
 * shared test that decides whether a triple is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PointsLib;
using PointsLib.Monitoring;
using PointsLib.Monitoring.Technical;
using PointsLib.Utility;

namespace TechnicalMonitoringAreas {
    internal static class DisplacementPointData {
        internal static IDisplacedPointSet<IDisplacedPoint> readDisplacementPointDataV1(
            I3DIndexedCalibratedPointSet<IMonitorable> fullReference,
            FSharpOption<ISet<IMonitorable>> possibleReferenceHashSet, 
            System.IO.BinaryReader reader) {
            // read the file
            var count = fullReference.Count;
            // Reads 24 bytes, three 8-byte doubles, per reference. For example, 1000 references
            // take 24000 bytes, and point i's values sit at doubles 3i to 3i+2.
            var readBytes = reader.ReadBytes(sizeof(double) * 3 * count);

            // convert it to doubles
            var pointsetDoubleArr = FastConverter.FromByteArrayToDoubleArray(ref readBytes);

            // A null option is F# None. Every index from 0 to count-1 then goes through
            // DisplacedPointFactory, and Choose keeps only the indices that returned Some, which
            // drops the NaN triples.
            if (possibleReferenceHashSet == null) {
                IDisplacedPoint[] displacedPoints =
                    Microsoft.FSharp.Collections.ArrayModule.Choose<int, IDisplacedPoint>(
                        new DisplacedPointFactory(fullReference, pointsetDoubleArr),
                        ArrayModule.Initialize(count, FSharpFunc<int, int>.FromConverter(i => i)));
                return DisplacedPointSet3D.ofSeq(displacedPoints);
            }
            ISet<IMonitorable> refenceSubHashSet = possibleReferenceHashSet.Value;
            // safe version is to filter the set first
            IEnumerable<int> indexFullReference = SeqModule.MapIndexed<IMonitorable, int>(IndexProjector.Instance, fullReference);

            // A point appears in the result only if its reference is in the subset and its triple
            // contains no NaN.
            return DisplacedPointSet3D.
                ofSeq(SeqModule.Choose<Tuple<IMonitorable, int>, IDisplacedPoint>(new TupleDisplacedPointMapper(pointsetDoubleArr),
                SeqModule.Filter<Tuple<IMonitorable, int>>(new ReferenceSubsetFilter(refenceSubHashSet),
                SeqModule.Zip<IMonitorable, int>(fullReference, indexFullReference))));
        }

        /// <summary>
        /// Returns Choice1Of2 only when none of x, y and z is NaN; infinite values pass. For
        /// example, (1.0, NaN, 0.0) gives Choice2Of2, and the point is skipped.
        /// </summary>
        internal static FSharpChoice<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> ValidateCoordinates(double x, double y, double z) {
            if (!double.IsNaN(x) && !double.IsNaN(y) && !double.IsNaN(z)) {
                return FSharpChoice<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>.NewChoice1Of2((Microsoft.FSharp.Core.Unit)null);
            }
            return FSharpChoice<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>.NewChoice2Of2((Microsoft.FSharp.Core.Unit)null);
        }

        internal static void writeDisplacementPointData(
            I3DIndexedCalibratedPointSet<IMonitorable> fullReference, 
            IDictionary<IMonitorable, IDisplacedPoint> changeMap,
            System.IO.BinaryWriter writer) {

            // Writes three doubles for every reference in enumeration order, so the output is 24
            // bytes per reference. The reader relies on fullReference giving the same order again.
            SeqModule.Iterate<IMonitorable>(new DisplacementPointWriter(changeMap, writer), fullReference);
        }

        /// <summary>
        /// Maps an index to a displaced point built from the reference at that index and its
        /// triple, or to None when the triple holds a NaN.
        /// </summary>
        [Serializable]
        internal sealed class DisplacedPointFactory : FSharpFunc<int, FSharpOption<IDisplacedPoint>> {
            public I3DIndexedCalibratedPointSet<IMonitorable> fullReference;
            public double[] pointsetDoubleArr;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DisplacedPointFactory(I3DIndexedCalibratedPointSet<IMonitorable> fullReference, double[] pointsetDoubleArr) {
                this.fullReference = fullReference;
                this.pointsetDoubleArr = pointsetDoubleArr;
            }

            public override FSharpOption<IDisplacedPoint> Invoke(int i) {
                // Index i reads doubles 3i, 3i+1 and 3i+2; for i = 2 these are entries 6, 7 and 8.
                var x = pointsetDoubleArr[i * 3];
                var y = pointsetDoubleArr[i * 3 + 1];
                var z = pointsetDoubleArr[i * 3 + 2];
                var xyzParameters = DisplacementPointData.ValidateCoordinates(x, y, z);
                if (xyzParameters is FSharpChoice<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>.Choice2Of2) {
                    return null;
                }
                // This path gets the reference through the indexer, while the subset path uses
                // enumeration order. Both must match the order the writer enumerated, or the
                // triples will not line up.
                var reference = fullReference[i];
                // create a non-NAN displacement based on input
                var monitoringDirection = new MathsLib.Vector3d(x, y, z);

                return FSharpOption<IDisplacedPoint>.Some(
                    (IDisplacedPoint)MonitoringPointFactory.CreateDisplacedPoint(
                        reference,
                        monitoringDirection));
            }
        }

        /// <summary>
        /// Ignores the element and returns its position, so MapIndexed yields 0, 1, 2 and so on. It
        /// holds no state, so one shared Instance is used.
        /// </summary>
        [Serializable]
        internal sealed class IndexProjector : Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<int, IMonitorable, int> {
            internal static readonly IndexProjector Instance = new IndexProjector();

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal IndexProjector() {
            }

            public override int Invoke(int i, IMonitorable _arg1) {
                return i;
            }
        }

        /// <summary>
        /// Does the same conversion as DisplacedPointFactory, but takes the reference and its
        /// original index from the zipped pair.
        /// </summary>
        [Serializable]
        internal sealed class TupleDisplacedPointMapper : FSharpFunc<Tuple<IMonitorable, int>, FSharpOption<IDisplacedPoint>> {
            public double[] pointsetDoubleArr;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal TupleDisplacedPointMapper(double[] pointsetDoubleArr) {
                this.pointsetDoubleArr = pointsetDoubleArr;
            }

            public override FSharpOption<IDisplacedPoint> Invoke(Tuple<IMonitorable, int> tupledArg) {
                var reference = tupledArg.Item1;
                var index = tupledArg.Item2;
                var x = pointsetDoubleArr[index * 3];
                var y = pointsetDoubleArr[index * 3 + 1];
                var z = pointsetDoubleArr[index * 3 + 2];
                var xyzParameters = DisplacementPointData.ValidateCoordinates(x, y, z);
                if (xyzParameters is FSharpChoice<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit>.Choice2Of2) {
                    return null;
                }
                return FSharpOption<IDisplacedPoint>.Some(MonitoringPointFactory.
                    CreateDisplacedPoint(reference, 
                    new MathsLib.Vector3d(x, y, z)));
            }
        }

        /// <summary>
        /// Keeps a pair only when its reference is in the subset, as judged by that set's own
        /// equality.
        /// </summary>
        [Serializable]
        internal sealed class ReferenceSubsetFilter : FSharpFunc<Tuple<IMonitorable, int>, bool> {
            public ISet<IMonitorable> refenceSubHashSet;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal ReferenceSubsetFilter(ISet<IMonitorable> refenceSubHashSet) {
                this.refenceSubHashSet = refenceSubHashSet;
            }

            public override bool Invoke(Tuple<IMonitorable, int> tupledArg) {
                return refenceSubHashSet.Contains(tupledArg.Item1);
            }
        }

        [Serializable]
        internal sealed class DisplacementPointWriter : FSharpFunc<IMonitorable, Microsoft.FSharp.Core.Unit> {
            public IDictionary<IMonitorable, IDisplacedPoint> changeMap;
            public System.IO.BinaryWriter writer;

            [System.Diagnostics.DebuggerNonUserCodeAttribute()]
            internal DisplacementPointWriter(IDictionary<IMonitorable, IDisplacedPoint> changeMap, System.IO.BinaryWriter writer) {
                this.changeMap = changeMap;
                this.writer = writer;
            }

            public override Microsoft.FSharp.Core.Unit Invoke(IMonitorable @ref) {
                // A reference absent from changeMap gets a NaN triple, which keeps its slot in the
                // block and makes the reader skip it.
                if (changeMap.ContainsKey(@ref)) {
                    var point = (IDisplacedPoint)changeMap[@ref];
                    // Pseudo points contribute their stored offsets; every other displaced point
                    // contributes the vector from GetThinknessVector.
                    if (point is MonitoringPsuedoPoint) {
                        MonitoringPsuedoPoint mPoint = (MonitoringPsuedoPoint)point;
                        writer.Write(mPoint.OffsetX);
                        writer.Write(mPoint.OffsetY);
                        writer.Write(mPoint.OffsetZ);
                    } else {
                        var displacement = point.GetThinknessVector();
                        writer.Write(displacement.X);
                        writer.Write(displacement.Y);
                        writer.Write(displacement.Z);
                    }
                } else {
                    writer.Write(double.NaN);
                    writer.Write(double.NaN);
                    writer.Write(double.NaN);
                }
                return null;
            }
        }
    }
}
