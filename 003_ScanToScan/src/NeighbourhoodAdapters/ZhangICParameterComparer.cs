/*
 * Supplies equality and ordering for ZhangICParameters by comparing six fields in a fixed order:
 * ParameterDValue, InitialPointsValue, MinimumPointsValue, MaxBigIterationsValue,
 * MaxSmallIterationsValue, then EpsForDerivativeValue. Each comparison method checks the first
 * three keys itself. It then hands the MinimumPointsValue result to a FromSecondKey helper, which
 * handles the last three. One pair of methods uses the F# generic comparer and the other a
 * caller-supplied IComparer; the choice only matters when a double key is NaN.
 */
using System.Collections;
using MathsLib;
using static MathsLib.Iteration;
using Microsoft.FSharp.Core;
using PointsLib.Expressions;
using ScanToScan;

namespace NeighbourhoodAdapters
{
internal static class ZhangICParameterComparer
{
internal static readonly MaybeBuilder Maybe = new MaybeBuilder();

/// <summary>
/// Shared stop rule taken from ZhangICP; its shape matches the convergenceCriterion parameter of
/// transformFromCorrespondences, with both status type arguments set to double.
/// </summary>
internal static readonly FSharpFunc<FSharpFunc<VectorNd, double>[], FSharpFunc<VectorNd, FSharpFunc<VectorNd, ConvergenceStatus<double, double, Unit>>>> ConvergenceCriterion = ZhangICP.RelativeChangeStopCriterion.Instance;

/// <summary>
/// Returns false when obj is null, otherwise true only if all six fields match. Doubles match when
/// x == y or both are NaN, so ParameterD NaN on both sides passes, while NaN against 1.0 fails.
/// </summary>
internal static bool ParametersEqual(ZhangICParameters @this, ZhangICParameters obj, Unit unitVar)
{
if (obj != null)
{
double num = @this.ParameterDValue;
double num2 = obj.ParameterDValue;
if ((num == num2 || (num != num && num2 != num2)) && @this.InitialPointsValue == obj.InitialPointsValue && @this.MinimumPointsValue == obj.MinimumPointsValue && @this.MaxBigIterationsValue == obj.MaxBigIterationsValue && @this.MaxSmallIterationsValue == obj.MaxSmallIterationsValue)
{
num = @this.EpsForDerivativeValue;
num2 = obj.EpsForDerivativeValue;
return num == num2 || (num != num && num2 != num2);
}
}
return false;
}

internal static int CompareParameters(ZhangICParameters @this, ZhangICParameters obj, Unit unitVar)
{
IComparer comparer = LanguagePrimitives.GenericComparer;
double first = @this.ParameterDValue;
double second = obj.ParameterDValue;
int order;
if (first < second)
{
order = -1;
}
else if (first > second)
{
order = 1;
}
else if (first == second)
{
order = 0;
}
else
{
// The three tests above all fail only when at least one value is NaN; that case is settled by F#
// generic comparison with the generic comparer.
order = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comparer, first, second);
}
if (order != 0)
{
return order;
}
int left = @this.InitialPointsValue;
int right = obj.InitialPointsValue;
order = left < right ? -1 : (left > right ? 1 : 0);
if (order != 0)
{
return order;
}
left = @this.MinimumPointsValue;
right = obj.MinimumPointsValue;
order = left < right ? -1 : (left > right ? 1 : 0);
// Only a negative result returns here. Zero or positive goes to the helper, which returns a
// positive n at once and moves on to the iteration keys only on zero.
if (order < 0)
{
return order;
}
return CompareParametersFromSecondKey(@this, obj, order, null);
}

/// <summary>
/// Continues the ordering after MinimumPointsValue, with n as that key's result. Example:
/// MinimumPointsValue 5 against 3 gives n = 1, which is returned unchanged; 3 against 3 gives 0, so
/// MaxBigIterationsValue is compared next.
/// </summary>
internal static int CompareParametersFromSecondKey(ZhangICParameters @this, ZhangICParameters obj, int n, Unit unitVar)
{
if (n > 0)
{
return n;
}
int num;
IComparer obj2 = LanguagePrimitives.GenericComparer;
int num2 = @this.MaxBigIterationsValue;
int num3 = obj.MaxBigIterationsValue;
int result;
if (num2 < num3)
{
result = -1;
}
else if (num2 > num3)
{
result = 1;
}
else
{
result = 0;
}
num = result;
if (num < 0)
{
return num;
}
if (num > 0)
{
return num;
}
obj2 = LanguagePrimitives.GenericComparer;
num3 = @this.MaxSmallIterationsValue;
int num4 = obj.MaxSmallIterationsValue;
int result2;
if (num3 < num4)
{
result2 = -1;
}
else if (num3 > num4)
{
result2 = 1;
}
else
{
result2 = 0;
}
num2 = result2;
if (num2 < 0)
{
return num2;
}
if (num2 > 0)
{
return num2;
}
obj2 = LanguagePrimitives.GenericComparer;
double num5 = @this.EpsForDerivativeValue;
double num6 = obj.EpsForDerivativeValue;
if (num5 < num6)
{
return -1;
}
if (num5 > num6)
{
return 1;
}
if (num5 == num6)
{
return 0;
}
// Reached only if an EpsForDerivativeValue is NaN.
return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(obj2, num5, num6);
}

/// <summary>
/// Uses the same key order as CompareParameters, but NaN cases on ParameterDValue and
/// EpsForDerivativeValue are decided by comp instead of the generic comparer.
/// </summary>
internal static int CompareParametersWithComparer(IComparer comp, ZhangICParameters @this, ZhangICParameters objTemp, Unit unitVar)
{
double num = @this.ParameterDValue;
double num2 = objTemp.ParameterDValue;
int result;
if (num < num2)
{
result = -1;
}
else if (num > num2)
{
result = 1;
}
else if (num == num2)
{
result = 0;
}
else
{
result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, num, num2);
}
int num3 = result;
if (num3 < 0)
{
return num3;
}
if (num3 > 0)
{
return num3;
}
int num4;
int num5 = @this.InitialPointsValue;
int num6 = objTemp.InitialPointsValue;
int result2;
if (num5 < num6)
{
result2 = -1;
}
else if (num5 > num6)
{
result2 = 1;
}
else
{
result2 = 0;
}
num4 = result2;
if (num4 < 0)
{
return num4;
}
if (num4 > 0)
{
return num4;
}
num6 = @this.MinimumPointsValue;
int num7 = objTemp.MinimumPointsValue;
int result3;
if (num6 < num7)
{
result3 = -1;
}
else if (num6 > num7)
{
result3 = 1;
}
else
{
result3 = 0;
}
num5 = result3;
if (num5 < 0)
{
return num5;
}
// Passes the zero or positive MinimumPointsValue result into the helper, as CompareParameters
// does.
return CompareParametersFromSecondKeyWithComparer(comp, @this, objTemp, num5, null);
}

internal static int CompareParametersFromSecondKeyWithComparer(IComparer comp, ZhangICParameters @this, ZhangICParameters objTemp, int n, Unit unitVar)
{
if (n > 0)
{
return n;
}
int num;
int num2 = @this.MaxBigIterationsValue;
int num3 = objTemp.MaxBigIterationsValue;
int result;
if (num2 < num3)
{
result = -1;
}
else if (num2 > num3)
{
result = 1;
}
else
{
result = 0;
}
num = result;
if (num < 0)
{
return num;
}
if (num > 0)
{
return num;
}
num3 = @this.MaxSmallIterationsValue;
int num4 = objTemp.MaxSmallIterationsValue;
int result2;
if (num3 < num4)
{
result2 = -1;
}
else if (num3 > num4)
{
result2 = 1;
}
else
{
result2 = 0;
}
num2 = result2;
if (num2 < 0)
{
return num2;
}
if (num2 > 0)
{
return num2;
}
double num5 = @this.EpsForDerivativeValue;
double num6 = objTemp.EpsForDerivativeValue;
if (num5 < num6)
{
return -1;
}
if (num5 > num6)
{
return 1;
}
if (num5 == num6)
{
return 0;
}
// NaN case for the last key, decided by the supplied comparer.
return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<double>(comp, num5, num6);
}
}
}
