/*
 * Two scan-to-scan alignment strategies that share one flow and differ only in the transform
 * family they fit: a rigid transform times scaling, or a scale-and-rotate transform. Each turns
 * the model and data coordinates into I3DCoordinate lists and runs SpinImageAlignment.align with
 * its parametrisation and held parameters. It then takes the transform from a Converged or
 * TimedOut result and attaches it as a matrix to a calibrated point set built from the data. This
 * code does not move the data points; it only sets TransformationMatrix. Neither strategy can be
 * serialised.
 */
namespace ScanToScan
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using MathsLib;
    using static MathsLib.Iteration;
    using Microsoft.FSharp.Collections;
    using Microsoft.FSharp.Core;
    using NeighbourhoodAdapters;
    using PointsLib;
    using PointsLib.Maths;
    using PointsLib.PointCloudManipulation;

    /// <summary>
    /// Fits a RigidTimesScaling transform and turns it into a matrix with ToMatrix.
    /// </summary>
    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class NonRigidSpinImageScan2ScanMethodology<T> : IScanToScanAlignmentMethodology<T> where T : IDeepCloneable3DCoordinate<T>
    {
        public string DescriptionString
        {
            get
            {
                return LocalisationLib.Scan2ScanAligment.NONE_RIGID_SPIN_IMAGE_ALIGNMENT;
            }
        }

        /// <summary>
        /// data is enumerated twice, once here for alignment and again by PointSet3D.ofSeq for the
        /// returned set, so it must yield the same points both times.
        /// </summary>
        public I3DCalibratedPointSet<b> AlignPointsWithReference<a, b>(IEnumerable<a> model, IEnumerable<b> data) where a: I3DCoordinate where b: IDeepCloneable3DCoordinate<b>
        {
            NonRigidSpinImageScan2ScanMethodology<T> j;
            j = this;
            FSharpList<I3DCoordinate> align2 = SeqModule.ToList<I3DCoordinate>(SeqModule.Map<a, I3DCoordinate>(NonRigidClosures.NonRigidCoordinateCast<a>.Instance, model));
            FSharpList<I3DCoordinate> align3 = SeqModule.ToList<I3DCoordinate>(SeqModule.Map<b, I3DCoordinate>(NonRigidClosures.NonRigidDeepCloneCast<b>.Instance, data));
            FSharpList<I3DCoordinate> align1 = align3;
            FSharpList<I3DCoordinate> align = align2;
            // The model list is the fixed reference and the data list is the scene that the
            // transform is fitted for.
            IterationResult<RigidTimesScaling, Tuple<double, int>, double> result = this.align(align, align1);
            // A timed-out run still gives its last transform; FinalTransform throws for any other
            // result case.
            RealMatrix matrix = j.FinalTransform<RigidTimesScaling, Tuple<double, int>, double>(result).ToMatrix();
            I3DCalibratedPointSet<b> calibratedPointSet = PointsLib.CalibratedPointSet.CreateCalibratedPointSet<b>(PointsLib.PointSet3D.ofSeq<b>(data));
            calibratedPointSet.TransformationMatrix = matrix;
            return calibratedPointSet;
        }

        /// <summary>
        /// Interface entry point: both type arguments are T, so model and data share one coordinate
        /// type.
        /// </summary>
        I3DCalibratedPointSet<T> IScanToScanAlignmentMethodology<T>.AlignPointsWithReference(I3DPointSet<T> model, I3DPointSet<T> data)
        {
            NonRigidSpinImageScan2ScanMethodology<T> j = this;
            return j.AlignPointsWithReference<T, T>(model, data);
        }

        /// <summary>
        /// Always throws NotSupportedException, so this methodology cannot be saved as a string.
        /// </summary>
        string IScanToScanAlignmentMethodology<T>.SerialiseToString()
        {
            NotSupportedException exception = new NotSupportedException();
            throw exception;
        }

        string IScanToScanAlignmentMethodology<T>.DescriptionString
        {
            get
            {
                return LocalisationLib.Scan2ScanAligment.NONE_RIGID_SPIN_IMAGE_ALIGNMENT;
            }
        }

        /// <summary>
        /// Starts as SpinImageAlignment.DefaultParameters; align reads it on every call, so a
        /// change takes effect on the next alignment.
        /// </summary>
        internal SpinImageAlignmentParams parameters = SpinImageAlignment.DefaultParameters;
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal IterationResult<RigidTimesScaling, Tuple<double, int>, double> align(IEnumerable<I3DCoordinate> model, IEnumerable<I3DCoordinate> scene)
        {
            // Builds the aligner for the RigidTimesScaling parametrisation, then applies it to the
            // model first and the scene second.
            return SpinImageAlignment.align<RigidTimesScaling>(RigidTimesScaling.Parametrisation, this.parameters).Invoke(model).Invoke(scene);
        }

        /// <summary>
        /// Takes the transform from a Converged or TimedOut result; any other result case throws a
        /// plain Exception.
        /// </summary>
        internal Type1 FinalTransform<Type1, Type2, Type3>(IterationResult<Type1, Type2, Type3> result)
        {
            if (result.IsConverged)
            {
                return ((IterationResult<Type1, Type2, Type3>.Converged)result).Item1;
            }
            if (result.IsTimedOut)
            {
                return ((IterationResult<Type1, Type2, Type3>.TimedOut)result).Item1;
            }
            throw new Exception("This should not be possible. Something is wrong in the logic");
        }
    }

    /// <summary>
    /// Same flow as the class above, but fits ScaleAndRotate and converts it with To4x4Matrix.
    /// </summary>
    [Serializable, CompilationMapping(SourceConstructFlags.ObjectType)]
    public class ScaleAndRotateSpinImageScan2ScanMethodology<T> : IScanToScanAlignmentMethodology<T> where T : IDeepCloneable3DCoordinate<T>
    {
        /// <summary>
        /// data is enumerated twice, for alignment and for the returned point set, so it must yield
        /// the same points each time.
        /// </summary>
        public I3DCalibratedPointSet<b> AlignPointsWithReference<a, b>(IEnumerable<a> model, IEnumerable<b> data) where a: I3DCoordinate where b: IDeepCloneable3DCoordinate<b>
        {
            ScaleAndRotateSpinImageScan2ScanMethodology<T> j;
            j = this;
            FSharpList<I3DCoordinate> align2 = SeqModule.ToList<I3DCoordinate>(SeqModule.Map<a, I3DCoordinate>(SpinImageClosures.CoordinateCast<a>.Instance, model));
            FSharpList<I3DCoordinate> align3 = SeqModule.ToList<I3DCoordinate>(SeqModule.Map<b, I3DCoordinate>(SpinImageClosures.DeepCloneCoordinateCast<b>.Instance, data));
            FSharpList<I3DCoordinate> align1 = align3;
            FSharpList<I3DCoordinate> align = align2;
            IterationResult<ScaleAndRotate, Tuple<double, int>, double> result = this.align(align, align1);
            RealMatrix matrix = j.FinalTransform<ScaleAndRotate, Tuple<double, int>, double>(result).To4x4Matrix();
            I3DCalibratedPointSet<b> calibratedPointSet = PointsLib.CalibratedPointSet.CreateCalibratedPointSet<b>(PointsLib.PointSet3D.ofSeq<b>(data));
            calibratedPointSet.TransformationMatrix = matrix;
            return calibratedPointSet;
        }

        public string DescriptionString
        {
            get
            {
                return LocalisationLib.Scan2ScanAligment.SCALE_AND_ROTATE_SPIN_IMAGE_ALIGNMENT;
            }
        }

        I3DCalibratedPointSet<T> IScanToScanAlignmentMethodology<T>.AlignPointsWithReference(I3DPointSet<T> model, I3DPointSet<T> data)
        {
            ScaleAndRotateSpinImageScan2ScanMethodology<T> j = this;
            return j.AlignPointsWithReference<T, T>(model, data);
        }

        /// <summary>
        /// Throws NotSupportedException on every call.
        /// </summary>
        string IScanToScanAlignmentMethodology<T>.SerialiseToString()
        {
            NotSupportedException exception = new NotSupportedException();
            throw exception;
        }

        string IScanToScanAlignmentMethodology<T>.DescriptionString
        {
            get
            {
                return LocalisationLib.Scan2ScanAligment.SCALE_AND_ROTATE_SPIN_IMAGE_ALIGNMENT;
            }
        }

        /// <summary>
        /// Default spin-image settings, read by align on each call.
        /// </summary>
        internal SpinImageAlignmentParams parameters = SpinImageAlignment.DefaultParameters;
        [CompilationArgumentCounts(new int[] { 1, 1 })]
        internal IterationResult<ScaleAndRotate, Tuple<double, int>, double> align(IEnumerable<I3DCoordinate> model, IEnumerable<I3DCoordinate> scene)
        {
            // Curried aligner for the ScaleAndRotate parametrisation, applied to the model and
            // then to the scene.
            return SpinImageAlignment.align<ScaleAndRotate>(ScaleAndRotate.Parametrisation, this.parameters).Invoke(model).Invoke(scene);
        }

        /// <summary>
        /// Converged and TimedOut both give a transform; any other case throws.
        /// </summary>
        internal Type1 FinalTransform<Type1, Type2, Type3>(IterationResult<Type1, Type2, Type3> result)
        {
            if (result.IsConverged)
            {
                return ((IterationResult<Type1, Type2, Type3>.Converged)result).Item1;
            }
            if (result.IsTimedOut)
            {
                return ((IterationResult<Type1, Type2, Type3>.TimedOut)result).Item1;
            }
            throw new Exception("This should not be possible. Something is wrong in the logic");
        }
    }
}
