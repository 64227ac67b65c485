/*
 * Estimates a transform from point correspondences by Gauss-Newton minimisation over a parameter
 * vector. transformFromCorrespondences turns each correspondence into scalar residual functions
 * through CorrespondenceToResiduals. It seeds the parameters from the transform type's own
 * estimate, made from the same correspondences, and then runs GaussNewton.solve. The solver's
 * parameter vector is mapped back to a transform through FromParameters. Each residual class
 * captures the transform type, both points and an apply function, and yields one coordinate of the
 * residual at a given parameter vector.
 */
using System;
using System.Collections.Generic;
using MathsLib;
using static MathsLib.Iteration;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using PointsLib;
using Maths = PointsLib.Maths;

namespace ScanToScan
{
public static partial class TransformGeneration
{
/// <summary>Performs a general point-to-point pose estimation. This merely calls the Gauss-Newton minimization scheme and restructures its result.</summary>
/// <param name="transformtype">The kind of transformation to compute.</param>
/// <param name="convergenceCriterion">A function that determines whether the Gauss-Newton minimization has terminated given the residuals etc.</param>
public static IterationResult<T2, Tuple<T1, int>, T3> transformFromCorrespondences<T2, T1, T3>(Maths.ParametrizedPointTransformType<T2> transformtype, FSharpFunc<FSharpFunc<VectorNd, double>[], FSharpFunc<VectorNd, FSharpFunc<VectorNd, ConvergenceStatus<T1, T3, Unit>>>> convergenceCriterion, double epsilon, int maxiterations, IEnumerable<Tuple<I3DCoordinate, I3DCoordinate>> correspondences)
{
// Collect concatenates the per-correspondence arrays in sequence order. For example, two
// correspondences that each yield three functions give an array of six, which the solver treats as
// separate residuals.
FSharpFunc<VectorNd, double>[] fsharpFunc = SeqModule.ToArray(SeqModule.Collect<Tuple<I3DCoordinate, I3DCoordinate>, FSharpFunc<VectorNd, double>[], FSharpFunc<VectorNd, double>>(new CorrespondenceToResiduals<T2>(transformtype), correspondences));
// The starting guess is the transform type's direct estimate from the correspondences, converted
// to a parameter vector so the solver starts from it rather than from zero.
VectorNd initParams = transformtype.ToParameters.Invoke(transformtype.FromCorrespondences.Invoke(correspondences));
IterationResult<VectorNd, Tuple<T1, int>, T3> iterationResult = GaussNewton.solve<T1, T3>(convergenceCriterion, transformtype.ParametrisationDimension, epsilon, maxiterations, fsharpFunc, initParams);
IterationResult<VectorNd, Tuple<T1, int>, T3> iterationResult2 = iterationResult;
// Converged carries the parameters and a (T1, int) pair; the pair is passed through unchanged, and
// only the vector is converted back to a transform.
IterationResult<VectorNd, Tuple<T1, int>, T3>.Converged converged = iterationResult2 as IterationResult<VectorNd, Tuple<T1, int>, T3>.Converged;
Tuple<T1, int> item;
VectorNd item2;
if (converged != null)
{
item = converged.Item2;
item2 = converged.Item1;
return IterationResult<T2, Tuple<T1, int>, T3>.NewConverged(transformtype.FromParameters.Invoke(item2), item);
}
// TimedOut keeps its T3 payload with the converted transform; any other result becomes NotDone.
IterationResult<VectorNd, Tuple<T1, int>, T3>.TimedOut timedOut = iterationResult2 as IterationResult<VectorNd, Tuple<T1, int>, T3>.TimedOut;
if (timedOut != null)
{
item2 = timedOut.Item1;
T3 item3 = timedOut.Item2;
return IterationResult<T2, Tuple<T1, int>, T3>.NewTimedOut(transformtype.FromParameters.Invoke(item2), item3);
}
return IterationResult<T2, Tuple<T1, int>, T3>.NotDone;
}

/// <summary>
/// One scalar residual: the X component of residualFromCorrespondence for the captured point pair
/// at parameter vector x, with the captured apply function handed to that helper on every call.
/// </summary>
[Serializable]
internal sealed class CorrespondenceResidualX<TTransform> : FSharpFunc<VectorNd, double>
{
public Maths.ParametrizedPointTransformType<TTransform> transformtype;

public I3DCoordinate correspondence_0;

public I3DCoordinate correspondence_1;

public FSharpFunc<TTransform, FSharpFunc<I3DCoordinate, I3DCoordinate>> apply;

internal CorrespondenceResidualX(Maths.ParametrizedPointTransformType<TTransform> transformtype, I3DCoordinate correspondence_0, I3DCoordinate correspondence_1, FSharpFunc<TTransform, FSharpFunc<I3DCoordinate, I3DCoordinate>> apply)
{
this.transformtype = transformtype;
this.correspondence_0 = correspondence_0;
this.correspondence_1 = correspondence_1;
this.apply = apply;
}

public override double Invoke(VectorNd x)
{
return residualFromCorrespondence<TTransform>(transformtype, apply, correspondence_0, correspondence_1, x).X;
}
}

/// <summary>
/// Same as CorrespondenceResidualX but returns the Y component, so the X and Y parts of one pair
/// act as separate residuals.
/// </summary>
[Serializable]
internal sealed class CorrespondenceResidualY<TTransform> : FSharpFunc<VectorNd, double>
{
public Maths.ParametrizedPointTransformType<TTransform> transformtype;

public I3DCoordinate correspondence_0;

public I3DCoordinate correspondence_1;

public FSharpFunc<TTransform, FSharpFunc<I3DCoordinate, I3DCoordinate>> apply;

internal CorrespondenceResidualY(Maths.ParametrizedPointTransformType<TTransform> transformtype, I3DCoordinate correspondence_0, I3DCoordinate correspondence_1, FSharpFunc<TTransform, FSharpFunc<I3DCoordinate, I3DCoordinate>> apply)
{
this.transformtype = transformtype;
this.correspondence_0 = correspondence_0;
this.correspondence_1 = correspondence_1;
this.apply = apply;
}

public override double Invoke(VectorNd x)
{
return residualFromCorrespondence<TTransform>(transformtype, apply, correspondence_0, correspondence_1, x).Y;
}
}

[Serializable]
internal sealed partial class CorrespondenceResidualBase<TTransform> : FSharpFunc<VectorNd, double>
{
/// <summary>
/// Holds the same captured state as the X and Y residual classes: transform type, both points of
/// the pair and the apply function.
/// </summary>
public Maths.ParametrizedPointTransformType<TTransform> transformtype;

public I3DCoordinate correspondence_0;

public I3DCoordinate correspondence_1;

public FSharpFunc<TTransform, FSharpFunc<I3DCoordinate, I3DCoordinate>> apply;

internal CorrespondenceResidualBase(Maths.ParametrizedPointTransformType<TTransform> transformtype, I3DCoordinate correspondence_0, I3DCoordinate correspondence_1, FSharpFunc<TTransform, FSharpFunc<I3DCoordinate, I3DCoordinate>> apply)
{
this.transformtype = transformtype;
this.correspondence_0 = correspondence_0;
this.correspondence_1 = correspondence_1;
this.apply = apply;
}
}

/// <summary>
/// Mapping passed to SeqModule.Collect: it splits a (first, second) point pair and returns the
/// residual functions that functionsToMinimizeFromCorrespondence builds for it.
/// </summary>
[Serializable]
internal sealed class CorrespondenceToResiduals<TTransform> : FSharpFunc<Tuple<I3DCoordinate, I3DCoordinate>, FSharpFunc<VectorNd, double>[]>
{
public Maths.ParametrizedPointTransformType<TTransform> transformtype;

internal CorrespondenceToResiduals(Maths.ParametrizedPointTransformType<TTransform> transformtype)
{
this.transformtype = transformtype;
}

public override FSharpFunc<VectorNd, double>[] Invoke(Tuple<I3DCoordinate, I3DCoordinate> tupledArg)
{
I3DCoordinate point = tupledArg.Item1;
I3DCoordinate point2 = tupledArg.Item2;
return functionsToMinimizeFromCorrespondence<TTransform>(this.transformtype, point, point2);
}
}
}
}
