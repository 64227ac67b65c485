/*
 * Wraps spin-image alignment in curried F# function objects and converts the result into a
 * calibration matrix. A methodology turns model and data into coordinate lists and applies a
 * two-step function: the first call captures the model and yields a function over the scene, which
 * runs the alignment with the methodology's stored parameters. The methodology then takes the
 * transform from the iteration result, whether converged or timed out, and attaches it as a matrix
 * to a point set built from the data. It also saves itself as "#"-separated text and rebuilds its
 * parameters from such text. Angle-interval helpers and a parser for runs of non-'#' characters
 * sit alongside.
 */
namespace NeighbourhoodAdapters
{
    using System;

    /// <summary>
    /// Arithmetic on angles treated as positions on a circle, measured in radians.
    /// </summary>
    internal static class AngleIntervalHelpers
    {
        /// <summary>
        /// Returns how far you must turn from first to reach second in the increasing direction, so
        /// the result is in [0, 2π) when both inputs lie in [0, 2π); equal angles give 0.
        /// </summary>
        internal static double AngularDistance(MathsLib.Angle first, MathsLib.Angle second)
        {
            double num = first.InRadians;
            double num2 = second.InRadians;
            if (num2 >= num)
            {
                return num2 - num;
            }
            // Wraps once around the circle: first = 3π/2 (4.712), second = π/2 (1.571) gives 1.571
            // − 4.712 + 6.283 = 3.142, i.e. π rather than −π.
            return ((num2 - num) + (2.0 * Math.PI));
        }

        /// <summary>
        /// Chooses the intersection of two angle intervals by comparing the three doubles fF, sS
        /// and sF; the returned interval is built from the supplied start and finish angles, or is
        /// other itself. unitVar takes no part.
        /// </summary>
        internal static ScanToScan.AngleInterval IntersectIntervals(ScanToScan.AngleInterval other, MathsLib.Angle secondStart, MathsLib.Angle secondFinish, MathsLib.Angle firstStart, MathsLib.Angle firstFinish, double fF, double sS, double sF, Microsoft.FSharp.Core.Unit unitVar)
        {
            // When fF lies between sS and sF inclusive, the result runs from secondStart to
            // firstFinish; e.g. sS = 0.2, fF = 0.5, sF = 0.8 takes this branch.
            if ((sS <= fF) && (fF <= sF))
            {
                return ScanToScan.AngleInterval.NewNonEmpty(secondStart, firstFinish);
            }
            // When sS ≤ sF and fF is strictly larger than sF, other is returned unchanged.
            if ((sS <= sF) && (sF < fF))
            {
                return other;
            }
            // Mirror of the first branch with sS and sF swapped: fF between sF and sS gives
            // firstStart to secondFinish.
            if ((sF <= fF) && (fF <= sS))
            {
                return ScanToScan.AngleInterval.NewNonEmpty(firstStart, secondFinish);
            }
            // sF ≤ fF with sS < fF means the intervals overlap at both ends, and the message
            // states that this has no single-interval result.
            if ((sF <= fF) && (sS < fF))
            {
                throw new System.ArgumentException("Intervals cannot overlap at both ends as intersection would not be interval. It is best to only use this method on intervrals of length < PI ");
            }
            // Every other combination ends here; a NaN makes all the comparisons above false, so
            // it always reaches this line.
            throw new System.ArgumentException("You have put a NaN (or something similar) as an angle: they need filtering");
        }
    }
}

namespace ScanToScan
{
    using FParsec;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using NeighbourhoodAdapters;
    using PointsLib;
    using PointsLib.PointCloudManipulation;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using Maths = PointsLib.Maths;

    [CompilationMapping(SourceConstructFlags.Module)]
    public static partial class S2SMethodologies
    {
        /// <summary>
        /// Returns a RigidAlignClosure that holds this methodology and the model; RigidPartialAlign
        /// uses it as the function it applies to the data.
        /// </summary>
        internal static FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double>> CreateRigidAlignment<T>(RigidSpinImageScan2ScanMethodology<T> @this, IEnumerable<I3DCoordinate> model) where T: IDeepCloneable3DCoordinate<T> => 
            new RigidAlignClosure<T>(@this, model);

        /// <summary>
        /// Rigid spin-image scan-to-scan alignment whose only stored state is the parameters field,
        /// the one member serialised under the data contract.
        /// </summary>
        [Serializable, CompilationMapping(SourceConstructFlags.ObjectType), DataContract]
        public class RigidSpinImageScan2ScanMethodology<T> : IScanToScanAlignmentMethodology<T> where T: IDeepCloneable3DCoordinate<T>
        {
            /// <summary>
            /// Starts as SpinImageAlignment.DefaultParameters; MethodologyFactory replaces it with
            /// parameters read from text.
            /// </summary>
            [DataMember(Name="Parameters")]
            internal SpinImageAlignmentParams parameters = SpinImageAlignment.DefaultParameters;

            /// <summary>
            /// Aligns data to model and returns the data as a calibrated point set carrying the
            /// rigid transform as a matrix; the points themselves are not moved here.
            /// </summary>
            public I3DCalibratedPointSet<b> AlignPointsWithReference<a, b>(IEnumerable<a> model, IEnumerable<b> data) where a: I3DCoordinate where b: IDeepCloneable3DCoordinate<b>
            {
                RigidSpinImageScan2ScanMethodology<T> methodology = this;
                // Model and data are each read once into an F# list typed as I3DCoordinate, which
                // is the element type the alignment functions take.
                FSharpList<I3DCoordinate> modelPoints = SeqModule.ToList<I3DCoordinate>(SeqModule.Map<a, I3DCoordinate>(CoordinateCast<a>.Instance, model));
                FSharpList<I3DCoordinate> dataPoints = SeqModule.ToList<I3DCoordinate>(SeqModule.Map<b, I3DCoordinate>(DeepCloneCoordinateCast<b>.Instance, data));
                // Curried call: RigidPartialAlign first receives the model list and returns a
                // RigidListAdapter, which is then invoked with the data list.
                MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double> result = FSharpFunc<FSharpList<I3DCoordinate>, FSharpList<I3DCoordinate>>.InvokeFast<MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double>>(new RigidPartialAlign<T>(this), modelPoints, dataPoints);
                // Accepts a timed-out result as well as a converged one; any other result throws
                // from FinalTransform.
                MathsLib.RealMatrix transform = methodology.FinalTransform<Maths.RigidTransform, Tuple<double, int>, double>(result).ToMatrix();
                // data is enumerated a second time here, so it must be a sequence that can be read
                // more than once.
                I3DCalibratedPointSet<b> calibrated = CalibratedPointSet.CreateCalibratedPointSet<b>(PointSet3D.ofSeq<b>(data));
                // Stores the alignment as the set's transformation matrix rather than applying it
                // to the points.
                calibrated.TransformationMatrix = transform;
                return calibrated;
            }

            /// <summary>
            /// Text comes from the localisation resource, so it can vary with culture.
            /// </summary>
            public string DescriptionString =>
                LocalisationLib.Scan2ScanAligment.RAPID_SPIN_IMAGE_ALIGNMENT;

            /// <summary>
            /// Produces "#" + assembly-qualified type name + "#" + the parameters' own text; for
            /// type name X and parameter text p the output is "#X#p".
            /// </summary>
            public string SerialiseToString()
            {
                // The format yields a curried function: type name first, then parameter text.
                FSharpFunc<string, FSharpFunc<string, string>> format = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("#%s#%s"));
                // SerialiseClosure applies the type name and returns a StringPipeline, and
                // InvokeFast then passes the parameter text to finish the string.
                return FSharpFunc<string, string>.InvokeFast<string>(new SerialiseClosure(format), GetType().AssemblyQualifiedName, this.parameters.SerailiseAsString());
            }

            /// <summary>
            /// Skips one '#' and takes the rest of the line, newline consumed, as parameter text;
            /// parseMethodology hands it to MethodologyFactory, which builds a methodology with
            /// parameters parsed from it.
            /// </summary>
            internal static S2SMethodologies.RigidSpinImageScan2ScanMethodology<T> CreateFromString(string str) => 
                LocalParsing.parseMethodology<string, RigidSpinImageScan2ScanMethodology<T>>(FParsec.Primitives.op_GreaterGreaterDot<Unit, Unit, string>(FParsec.CharParsers.skipString<Unit>("#"), FParsec.CharParsers.restOfLine<Unit>(true)), str, MethodologyFactory<T>.Instance);

            /// <summary>
            /// Interface form with both point types equal to T; the point sets are passed straight
            /// through as sequences to the generic method.
            /// </summary>
            I3DCalibratedPointSet<T> IScanToScanAlignmentMethodology<T>.AlignPointsWithReference(I3DPointSet<T> model, I3DPointSet<T> data)
            {
                RigidSpinImageScan2ScanMethodology<T> methodology = this;
                return methodology.AlignPointsWithReference<T, T>(model, data);
            }

            string IScanToScanAlignmentMethodology<T>.SerialiseToString() => 
                this.SerialiseToString();

            string IScanToScanAlignmentMethodology<T>.DescriptionString =>
                LocalisationLib.Scan2ScanAligment.RAPID_SPIN_IMAGE_ALIGNMENT;

            /// <summary>
            /// The attribute lets F# callers treat align as taking model and data as two separate
            /// arguments.
            /// </summary>
            [CompilationArgumentCounts(new int[] { 1, 1 })]
            internal MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double> align(IEnumerable<I3DCoordinate> model, IEnumerable<I3DCoordinate> data) => 
                FSharpFunc<IEnumerable<I3DCoordinate>, IEnumerable<I3DCoordinate>>.InvokeFast<MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double>>(SpinImageAlignment.align<Maths.RigidTransform>(Maths.RigidTransform.Parametrisation, parameters), model, data);

            /// <summary>
            /// Extracts the transform from an iteration result, treating Converged and TimedOut the
            /// same; any other case throws.
            /// </summary>
            internal TTransform FinalTransform<TTransform, TInfo, TMeasure>(MathsLib.Iteration.IterationResult<TTransform, TInfo, TMeasure> result)
            {
                MathsLib.Iteration.IterationResult<TTransform, TInfo, TMeasure>.Converged converged = result as MathsLib.Iteration.IterationResult<TTransform, TInfo, TMeasure>.Converged;
                if (converged != null)
                {
                    return converged.Item1;
                }
                MathsLib.Iteration.IterationResult<TTransform, TInfo, TMeasure>.TimedOut timedOut = result as MathsLib.Iteration.IterationResult<TTransform, TInfo, TMeasure>.TimedOut;
                if (timedOut != null)
                {
                    return timedOut.Item1;
                }
                throw new Exception("This should not be possible. Something is wrong in the logic");
            }
        }

        /// <summary>
        /// Upcasts a coordinate to I3DCoordinate so a typed sequence can be mapped into a list of
        /// the interface type.
        /// </summary>
        [Serializable]
        internal sealed class CoordinateCast<TCoordinate> : FSharpFunc<TCoordinate, I3DCoordinate> where TCoordinate: I3DCoordinate
        {
            [DebuggerNonUserCode]
            internal CoordinateCast()
            {
            }

            /// <summary>
            /// Returns the point itself; nothing is converted.
            /// </summary>
            public override I3DCoordinate Invoke(TCoordinate point) => 
                point;

            /// <summary>
            /// Single shared instance, as the cast holds no state.
            /// </summary>
            internal static readonly S2SMethodologies.CoordinateCast<TCoordinate> Instance = new S2SMethodologies.CoordinateCast<TCoordinate>();
        }

        /// <summary>
        /// Same upcast as CoordinateCast but constrained to cloneable points; Invoke returns the
        /// point without calling any clone method.
        /// </summary>
        [Serializable]
        internal sealed class DeepCloneCoordinateCast<TPoint> : FSharpFunc<TPoint, I3DCoordinate> where TPoint: IDeepCloneable3DCoordinate<TPoint>
        {
            [DebuggerNonUserCode]
            internal DeepCloneCoordinateCast()
            {
            }

            public override I3DCoordinate Invoke(TPoint point) => 
                point;

            internal static readonly S2SMethodologies.DeepCloneCoordinateCast<TPoint> Instance = new S2SMethodologies.DeepCloneCoordinateCast<TPoint>();
        }

        /// <summary>
        /// Lets a function over IEnumerable accept an F# list, which it passes on as a sequence.
        /// </summary>
        [Serializable]
        internal sealed class RigidListAdapter : FSharpFunc<FSharpList<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double>>
        {
            /// <summary>
            /// The alignment function for one fixed model, produced by CreateRigidAlignment.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double>> Alignment;

            [DebuggerNonUserCode]
            internal RigidListAdapter(FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double>> alignment)
            {
                this.Alignment = alignment;
            }

            public override MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double> Invoke(FSharpList<I3DCoordinate> points) => 
                this.Alignment.Invoke(points);
        }

        [Serializable]
        internal sealed partial class RigidPartialAlign<T> : FSharpFunc<FSharpList<I3DCoordinate>, FSharpFunc<FSharpList<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double>>> where T: IDeepCloneable3DCoordinate<T>
        {
            /// <summary>
            /// Methodology whose parameters the alignment built for each model uses.
            /// </summary>
            public S2SMethodologies.RigidSpinImageScan2ScanMethodology<T> @this;

            /// <summary>
            /// First step of the curried alignment: fixes the model and returns a function still
            /// waiting for the data.
            /// </summary>
            public override FSharpFunc<FSharpList<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double>> Invoke(FSharpList<I3DCoordinate> model)
            {
                FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double>> alignment = S2SMethodologies.CreateRigidAlignment<T>(this.@this, model);
                return new RigidListAdapter(alignment);
            }
        }

        /// <summary>
        /// Forwards a string-to-string function unchanged; SerialiseToString receives it as the
        /// function still waiting for the parameter text.
        /// </summary>
        [Serializable]
        internal sealed class StringPipeline : FSharpFunc<string, string>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, string> Wrapped;

            [DebuggerNonUserCode]
            internal StringPipeline(FSharpFunc<string, string> wrapped)
            {
                this.Wrapped = wrapped;
            }

            public override string Invoke(string text) => 
                this.Wrapped.Invoke(text);
        }

        /// <summary>
        /// Applies the first argument (the type name) of the curried format and wraps the remaining
        /// function in a StringPipeline.
        /// </summary>
        [Serializable]
        internal sealed class SerialiseClosure : FSharpFunc<string, FSharpFunc<string, string>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<string, FSharpFunc<string, string>> Curried;

            [DebuggerNonUserCode]
            internal SerialiseClosure(FSharpFunc<string, FSharpFunc<string, string>> curried)
            {
                this.Curried = curried;
            }

            public override FSharpFunc<string, string> Invoke(string typeName)
            {
                FSharpFunc<string, string> partial = this.Curried.Invoke(typeName);
                return new StringPipeline(partial);
            }
        }

        /// <summary>
        /// Turns parameter text into a new methodology; CreateFromString passes it to the parser.
        /// </summary>
        [Serializable]
        internal sealed class MethodologyFactory<T> : FSharpFunc<string, S2SMethodologies.RigidSpinImageScan2ScanMethodology<T>> where T: IDeepCloneable3DCoordinate<T>
        {
            [DebuggerNonUserCode]
            internal MethodologyFactory()
            {
            }

            /// <summary>
            /// Nothing but the parameters is set; parse failures come from
            /// SpinImageAlignmentParams.CreateFromString.
            /// </summary>
            public override S2SMethodologies.RigidSpinImageScan2ScanMethodology<T> Invoke(string paraStr) => 
                new S2SMethodologies.RigidSpinImageScan2ScanMethodology<T> { parameters = SpinImageAlignmentParams.CreateFromString(paraStr) };

            internal static readonly S2SMethodologies.MethodologyFactory<T> Instance = new S2SMethodologies.MethodologyFactory<T>();
        }

        [Serializable]
        internal sealed partial class RigidAlignClosure<T> : FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTransform, Tuple<double, int>, double>> where T: IDeepCloneable3DCoordinate<T>
        {
            /// <summary>
            /// The methodology and model captured for later alignment against data.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public S2SMethodologies.RigidSpinImageScan2ScanMethodology<T> @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<I3DCoordinate> model;
        }
    }

    [CompilationMapping(SourceConstructFlags.Module)]
    internal static partial class LocalParsing
    {
        /// <summary>
        /// Parses one or more characters that are not '#'; for "abc#def" it returns "abc" and stops
        /// before the '#', and it fails on empty input or a leading '#'.
        /// </summary>
        [CompilationMapping(SourceConstructFlags.Value)]
        internal static FSharpFunc<CharStream<Unit>, Reply<string>> charSnippet =>
            SnippetParsers.CharSnippetParser;

        /// <summary>
        /// Character test behind the snippet parser: true for anything except '#'.
        /// </summary>
        [Serializable]
        internal sealed class IsNotHashPredicate : FSharpFunc<char, bool>
        {
            [DebuggerNonUserCode]
            internal IsNotHashPredicate()
            {
            }

            public override bool Invoke(char c) => 
                c != '#';

            internal static readonly LocalParsing.IsNotHashPredicate Instance = new LocalParsing.IsNotHashPredicate();
        }
    }
}

namespace NeighbourhoodAdapters
{
    using FParsec;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using PointsLib;
    using ScanToScan;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Maths = PointsLib.Maths;

    internal static partial class SpinImageClosures
    {
        /// <summary>
        /// Builds a ScanAlignClosure holding the scale-and-rotate methodology and the model, the
        /// same pattern as the rigid case.
        /// </summary>
        internal static FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.ScaleAndRotate, Tuple<double, int>, double>> CreateScanAlignment<T>(ScanToScan.ScaleAndRotateSpinImageScan2ScanMethodology<T> @this, IEnumerable<I3DCoordinate> model) where T: IDeepCloneable3DCoordinate<T> => 
            new ScanAlignClosure<T>(@this, model);

        /// <summary>
        /// Upcast to I3DCoordinate for the scale-and-rotate path; returns the point itself.
        /// </summary>
        [Serializable]
        internal sealed class CoordinateCast<TCoordinate> : FSharpFunc<TCoordinate, I3DCoordinate> where TCoordinate: I3DCoordinate
        {
            [DebuggerNonUserCode]
            internal CoordinateCast()
            {
            }

            public override I3DCoordinate Invoke(TCoordinate point) => 
                point;

            internal static readonly SpinImageClosures.CoordinateCast<TCoordinate> Instance = new SpinImageClosures.CoordinateCast<TCoordinate>();
        }

        /// <summary>
        /// Upcast for cloneable points; no clone method is called.
        /// </summary>
        [Serializable]
        internal sealed class DeepCloneCoordinateCast<TPoint> : FSharpFunc<TPoint, I3DCoordinate> where TPoint: IDeepCloneable3DCoordinate<TPoint>
        {
            [DebuggerNonUserCode]
            internal DeepCloneCoordinateCast()
            {
            }

            public override I3DCoordinate Invoke(TPoint point) => 
                point;

            internal static readonly SpinImageClosures.DeepCloneCoordinateCast<TPoint> Instance = new SpinImageClosures.DeepCloneCoordinateCast<TPoint>();
        }

        /// <summary>
        /// Lets the scale-and-rotate alignment function accept an F# list as its data.
        /// </summary>
        [Serializable]
        internal sealed class ListAlignmentAdapter : FSharpFunc<FSharpList<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.ScaleAndRotate, Tuple<double, int>, double>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.ScaleAndRotate, Tuple<double, int>, double>> Alignment;

            [DebuggerNonUserCode]
            internal ListAlignmentAdapter(FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.ScaleAndRotate, Tuple<double, int>, double>> alignment)
            {
                this.Alignment = alignment;
            }

            public override MathsLib.Iteration.IterationResult<Maths.ScaleAndRotate, Tuple<double, int>, double> Invoke(FSharpList<I3DCoordinate> points) => 
                this.Alignment.Invoke(points);
        }

        /// <summary>
        /// First step of the curried scale-and-rotate alignment: fixes the model and returns a
        /// function waiting for the data.
        /// </summary>
        [Serializable]
        internal sealed class PartialAlignClosure<T> : FSharpFunc<FSharpList<I3DCoordinate>, FSharpFunc<FSharpList<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.ScaleAndRotate, Tuple<double, int>, double>>> where T: IDeepCloneable3DCoordinate<T>
        {
            public ScanToScan.ScaleAndRotateSpinImageScan2ScanMethodology<T> @this;

            public override FSharpFunc<FSharpList<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.ScaleAndRotate, Tuple<double, int>, double>> Invoke(FSharpList<I3DCoordinate> model)
            {
                FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.ScaleAndRotate, Tuple<double, int>, double>> alignment = SpinImageClosures.CreateScanAlignment<T>(this.@this, model);
                return new SpinImageClosures.ListAlignmentAdapter(alignment);
            }
        }

        [Serializable]
        internal sealed partial class ScanAlignClosure<T> : FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.ScaleAndRotate, Tuple<double, int>, double>> where T: IDeepCloneable3DCoordinate<T>
        {
            /// <summary>
            /// Methodology whose align method is called, and the model it was fixed with.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ScanToScan.ScaleAndRotateSpinImageScan2ScanMethodology<T> @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<I3DCoordinate> model;

            /// <summary>
            /// The captured model goes first and the scene second, the same order as align(model,
            /// data).
            /// </summary>
            public override MathsLib.Iteration.IterationResult<Maths.ScaleAndRotate, Tuple<double, int>, double> Invoke(IEnumerable<I3DCoordinate> scene) => 
                this.@this.align(this.model, scene);
        }
    }

    internal static partial class NonRigidClosures
    {
        /// <summary>
        /// Builds a NonRigidAlignClosure holding the rigid-times-scaling methodology and the model.
        /// </summary>
        internal static FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTimesScaling, Tuple<double, int>, double>> CreateNonRigidAlignment<T>(ScanToScan.NonRigidSpinImageScan2ScanMethodology<T> @this, IEnumerable<I3DCoordinate> model) where T: IDeepCloneable3DCoordinate<T> => 
            new NonRigidAlignClosure<T>(@this, model);

        /// <summary>
        /// Upcast to I3DCoordinate for the rigid-times-scaling path.
        /// </summary>
        [Serializable]
        internal sealed class NonRigidCoordinateCast<TCoordinate> : FSharpFunc<TCoordinate, I3DCoordinate> where TCoordinate: I3DCoordinate
        {
            [DebuggerNonUserCode]
            internal NonRigidCoordinateCast()
            {
            }

            public override I3DCoordinate Invoke(TCoordinate point) => 
                point;

            internal static readonly NonRigidClosures.NonRigidCoordinateCast<TCoordinate> Instance = new NonRigidClosures.NonRigidCoordinateCast<TCoordinate>();
        }

        /// <summary>
        /// Upcast for cloneable points on the rigid-times-scaling path; no clone method is called.
        /// </summary>
        [Serializable]
        internal sealed class NonRigidDeepCloneCast<TPoint> : FSharpFunc<TPoint, I3DCoordinate> where TPoint: IDeepCloneable3DCoordinate<TPoint>
        {
            [DebuggerNonUserCode]
            internal NonRigidDeepCloneCast()
            {
            }

            public override I3DCoordinate Invoke(TPoint point) => 
                point;

            internal static readonly NonRigidClosures.NonRigidDeepCloneCast<TPoint> Instance = new NonRigidClosures.NonRigidDeepCloneCast<TPoint>();
        }

        /// <summary>
        /// Lets the rigid-times-scaling alignment function accept an F# list as its data.
        /// </summary>
        [Serializable]
        internal sealed class NonRigidListAdapter : FSharpFunc<FSharpList<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTimesScaling, Tuple<double, int>, double>>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTimesScaling, Tuple<double, int>, double>> Alignment;

            [DebuggerNonUserCode]
            internal NonRigidListAdapter(FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTimesScaling, Tuple<double, int>, double>> alignment)
            {
                this.Alignment = alignment;
            }

            public override MathsLib.Iteration.IterationResult<Maths.RigidTimesScaling, Tuple<double, int>, double> Invoke(FSharpList<I3DCoordinate> points) => 
                this.Alignment.Invoke(points);
        }

        /// <summary>
        /// First step of the curried rigid-times-scaling alignment: fixes the model and returns a
        /// function waiting for the data.
        /// </summary>
        [Serializable]
        internal sealed class NonRigidPartialAlign<T> : FSharpFunc<FSharpList<I3DCoordinate>, FSharpFunc<FSharpList<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTimesScaling, Tuple<double, int>, double>>> where T: IDeepCloneable3DCoordinate<T>
        {
            public ScanToScan.NonRigidSpinImageScan2ScanMethodology<T> @this;

            public override FSharpFunc<FSharpList<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTimesScaling, Tuple<double, int>, double>> Invoke(FSharpList<I3DCoordinate> model)
            {
                FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTimesScaling, Tuple<double, int>, double>> alignment = NonRigidClosures.CreateNonRigidAlignment<T>(this.@this, model);
                return new NonRigidListAdapter(alignment);
            }
        }

        [Serializable]
        internal sealed partial class NonRigidAlignClosure<T> : FSharpFunc<IEnumerable<I3DCoordinate>, MathsLib.Iteration.IterationResult<Maths.RigidTimesScaling, Tuple<double, int>, double>> where T: IDeepCloneable3DCoordinate<T>
        {
            /// <summary>
            /// Methodology and model captured for the rigid-times-scaling call.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public ScanToScan.NonRigidSpinImageScan2ScanMethodology<T> @this;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public IEnumerable<I3DCoordinate> model;

            /// <summary>
            /// Calls the methodology's align with the captured model first and the scene second.
            /// </summary>
            public override MathsLib.Iteration.IterationResult<Maths.RigidTimesScaling, Tuple<double, int>, double> Invoke(IEnumerable<I3DCoordinate> scene) => 
                this.@this.align(this.model, scene);
        }
    }

    /// <summary>
    /// Holds the shared parser for runs of non-'#' characters, built once when the type is first
    /// used.
    /// </summary>
    internal static class SnippetParsers
    {
        /// <summary>
        /// Returned by LocalParsing.charSnippet; it is read-only after the static constructor runs.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<CharStream<Unit>, Reply<string>> CharSnippetParser;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int ParseCount;

        static SnippetParsers()
        {
            FSharpFunc<char, bool> predicate = ScanToScan.LocalParsing.IsNotHashPredicate.Instance;
            // many1Satisfy needs at least one matching character, so an empty snippet or one
            // starting with '#' fails to parse.
            CharSnippetParser = FParsec.CharParsers.many1Satisfy<Unit>(predicate);
        }
    }
}
