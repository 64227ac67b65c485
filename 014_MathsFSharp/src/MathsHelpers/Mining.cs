/*
 * Provides function objects for fitting curves to time-stamped data, plus helpers for a union-find
 * structure built from MutableParentPointingTree nodes. FitSupport holds a two-entry list of fit
 * functions and a polynomial fit that is rebuilt from its data on every call. It also holds
 * selectors that turn DateTime keys into seconds elapsed since a fixed first instant.
 * TimedFunctionInvoker applies the same conversion before evaluating a function of seconds at a
 * DateTime. UnionFindHelpers looks up a node's parent, links two nodes by rank, creates
 * single-node trees, and groups elements into components keyed by the head of their root. The
 * callbacks read and write the dictionary owned by the UnionFind instance passed to them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using MathsLib;

namespace MathsHelpers
{
    internal static class FitSupport
    {
        /// <summary>
        /// Holds two fit functions in a fixed order, Exp first and Log second, built once when the
        /// class is initialised; anything walking the list sees them in that order.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<FSharpFunc<double, double>> FitFunctions = FSharpList<FSharpFunc<double, double>>.Cons(LinearLeastSquaresFunctions.Exp.Function, FSharpList<FSharpFunc<double, double>>.Cons(LinearLeastSquaresFunctions.Log.Function, FSharpList<FSharpFunc<double, double>>.Empty));

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int InitState;

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class PolynomialFit
        {
            public IDictionary<double, double> data;

            public int polyOrder;

            public PolynomialFit(IDictionary<double, double> data, int polyOrder)
            {
                this.data = data;
                this.polyOrder = polyOrder;
            }

            /// <summary>
            /// Builds a polynomial fit of order polyOrder over data through fitBy, then evaluates
            /// it at the argument. Both public fields are read again on every call, so a change to
            /// data or polyOrder between calls affects the next result.
            /// </summary>
            internal double Invoke(double delegateArg0)
            {
                double result = LinearLeastSquaresFunctions.fitBy(LinearLeastSquaresFunctions.FitType.NewPolynomial(polyOrder), data).Invoke(delegateArg0);
                return result;
            }
        }

        [Serializable]
        internal sealed class TimeKeySelector : FSharpFunc<KeyValuePair<DateTime, double>, DateTime>
        {
            internal static readonly TimeKeySelector Instance = new TimeKeySelector();

            [DebuggerNonUserCode]
            internal TimeKeySelector()
            {
            }

            /// <summary>
            /// Projects a time-stamped point onto its timestamp; the value is ignored.
            /// </summary>
            public override DateTime Invoke(KeyValuePair<DateTime, double> kvp)
            {
                DateTime key = kvp.Key;
                return key;
            }
        }

        [Serializable]
        internal sealed class ElapsedSecondsSelector : FSharpFunc<KeyValuePair<DateTime, double>, Tuple<double, double>>
        {
            public DateTime first;

            [DebuggerNonUserCode]
            internal ElapsedSecondsSelector(DateTime first)
            {
                this.first = first;
            }

            /// <summary>
            /// Example: with first at 10:00:00 and a key at 10:01:30.5, the pair is (90.5, value).
            /// A key earlier than first gives negative seconds, and TotalSeconds keeps the fraction
            /// of a second.
            /// </summary>
            public override Tuple<double, double> Invoke(KeyValuePair<DateTime, double> dt)
            {
                TimeSpan timeSpan = dt.Key - first;
                double totalSeconds = timeSpan.TotalSeconds;
                double value = dt.Value;
                return new Tuple<double, double>(totalSeconds, value);
            }
        }

        [Serializable]
        internal sealed class FunctionWrapper : FSharpFunc<double, double>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<double, double> innerFunc;

            [DebuggerNonUserCode]
            internal FunctionWrapper(FSharpFunc<double, double> innerFunc)
            {
                this.innerFunc = innerFunc;
            }

            public override double Invoke(double arg20)
            {
                double result = innerFunc.Invoke(arg20);
                return result;
            }
        }

        [Serializable]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class TimedFunctionInvoker
        {
            public DateTime first;

            public FSharpFunc<double, double> floatFunc;

            public TimedFunctionInvoker(DateTime first, FSharpFunc<double, double> floatFunc)
            {
                this.first = first;
                this.floatFunc = floatFunc;
            }

            /// <summary>
            /// Example: with first at noon, a dateTime of 12:00:10 returns floatFunc(10.0).
            /// </summary>
            internal double Invoke(DateTime dateTime)
            {
                FSharpFunc<double, double> fSharpFunc = floatFunc;
                TimeSpan timeSpan = dateTime - first;
                double result = fSharpFunc.Invoke(timeSpan.TotalSeconds);
                return result;
            }
        }
    }

    internal static class UnionFindHelpers
    {
        /// <summary>
        /// Returns the node's direct parent if one is set, otherwise the node itself. It looks
        /// exactly one level up and changes no parent pointers.
        /// </summary>
        internal static MutableParentPointingTree<T> FindRoot<T>(MutableParentPointingTree<T> atree)
        {
            FSharpOption<MutableParentPointingTree<T>> parent = atree.parent;
            if (parent != null)
            {
                MutableParentPointingTree<T> value = parent.Value;
                return value;
            }
            return atree;
        }
        /// <summary>
        /// Links two optional nodes by rank, and both must be Some or the final throw raises
        /// MatchFailureException. When one node outranks the other, the higher-ranked node becomes
        /// the parent and no rank changes. On a tie, the second node goes under the first and the
        /// first node's rank grows by one.
        /// </summary>
        internal static void Link<T>(FSharpOption<MutableParentPointingTree<T>> matchValue_0, FSharpOption<MutableParentPointingTree<T>> matchValue_1, Unit unitVar)
        {
            FSharpOption<MutableParentPointingTree<T>> fSharpOption = matchValue_0;
            FSharpOption<MutableParentPointingTree<T>> fSharpOption2 = matchValue_1;
            if (fSharpOption != null)
            {
                FSharpOption<MutableParentPointingTree<T>> fSharpOption3 = fSharpOption;
                if (fSharpOption2 != null)
                {
                    FSharpOption<MutableParentPointingTree<T>> fSharpOption4 = fSharpOption2;
                    MutableParentPointingTree<T> value = fSharpOption4.Value;
                    MutableParentPointingTree<T> value2 = fSharpOption3.Value;
                    // First case, where the first node outranks the second. Example: ranks 3 and 1
                    // make the first node the parent of the second.
                    if (value2.rank > value.rank)
                    {
                        MutableParentPointingTree<T> value3 = fSharpOption4.Value;
                        MutableParentPointingTree<T> value4 = fSharpOption3.Value;
                        value3.parent = FSharpOption<MutableParentPointingTree<T>>.Some(value4);
                        return;
                    }
                }
            }
            if (fSharpOption != null)
            {
                FSharpOption<MutableParentPointingTree<T>> fSharpOption5 = fSharpOption;
                if (fSharpOption2 != null)
                {
                    FSharpOption<MutableParentPointingTree<T>> fSharpOption6 = fSharpOption2;
                    MutableParentPointingTree<T> value5 = fSharpOption6.Value;
                    MutableParentPointingTree<T> value6 = fSharpOption5.Value;
                    // Second case, where the second node outranks the first, so the first node is
                    // placed under the second.
                    if (value5.rank > value6.rank)
                    {
                        MutableParentPointingTree<T> value7 = fSharpOption6.Value;
                        MutableParentPointingTree<T> value8 = fSharpOption5.Value;
                        value8.parent = FSharpOption<MutableParentPointingTree<T>>.Some(value7);
                        return;
                    }
                }
            }
            if (fSharpOption != null)
            {
                FSharpOption<MutableParentPointingTree<T>> fSharpOption7 = fSharpOption;
                if (fSharpOption2 != null)
                {
                    FSharpOption<MutableParentPointingTree<T>> fSharpOption8 = fSharpOption2;
                    MutableParentPointingTree<T> value9 = fSharpOption8.Value;
                    MutableParentPointingTree<T> value10 = fSharpOption7.Value;
                    // Only equal ranks reach here when both nodes are present. Example: ranks 2
                    // and 2 put the second node under the first and raise the first node's rank to
                    // 3.
                    value9.parent = FSharpOption<MutableParentPointingTree<T>>.Some(value10);
                    value10.rank = value10.rank + 1;
                    return;
                }
            }
            // Reached only when either option is None, because the three cases above cover every
            // pairing of two present nodes.
            throw new MatchFailureException("D:\\Analysis\\Source\\FSharpLibraries\\MathsLib\\UnionFind.fs", 39, 14);
        }

        [Serializable]
        internal sealed class TreeFactory<T> : FSharpFunc<T, MutableParentPointingTree<T>>
        {
            internal static readonly TreeFactory<T> Instance = new TreeFactory<T>();

            [DebuggerNonUserCode]
            internal TreeFactory()
            {
            }

            public override MutableParentPointingTree<T> Invoke(T item)
            {
                MutableParentPointingTree<T> result = new MutableParentPointingTree<T>(item);
                return result;
            }
        }

        [Serializable]
        internal sealed class UnionCallback<T> : OptimizedClosures.FSharpFunc<T, MutableParentPointingTree<T>, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public UnionFind<T> @this;

            public override Unit Invoke(T key, MutableParentPointingTree<T> value)
            {
                @this.dictionary.Add(key, value);
                return null;
            }
        }

        [Serializable]
        internal sealed class ComponentCollector<T> : FSharpFunc<T, Unit>
        {
            public UnionFind<T> @this;

            public Dictionary<T, FSharpList<T>> componentDic;

            internal ComponentCollector(UnionFind<T> @this, Dictionary<T, FSharpList<T>> componentDic)
            {
                this.@this = @this;
                this.componentDic = componentDic;
            }

            /// <summary>
            /// Resolves the element's tree to a root through InternalFind and prepends the element
            /// to the list for that root's head, creating the list on first sight. Prepending
            /// reverses visit order: visiting a and then b in one component yields [b; a].
            /// </summary>
            public override Unit Invoke(T element)
            {
                MutableParentPointingTree<T> final = @this.InternalFind(@this.dictionary[element]);
                T head = final.head;
                if (componentDic.ContainsKey(head))
                {
                    componentDic[head] = FSharpList<T>.Cons(element, componentDic[head]);
                    return null;
                }
                componentDic.Add(head, FSharpList<T>.Cons(element, FSharpList<T>.Empty));
                return null;
            }
        }

        [Serializable]
        internal sealed class ListToEnumerable<T> : FSharpFunc<FSharpList<T>, IEnumerable<T>>
        {
            internal static readonly ListToEnumerable<T> Instance = new ListToEnumerable<T>();

            [DebuggerNonUserCode]
            internal ListToEnumerable()
            {
            }

            /// <summary>
            /// Returns the list itself as an IEnumerable; since FSharpList implements IEnumerable,
            /// this is a reference conversion that copies nothing.
            /// </summary>
            public override IEnumerable<T> Invoke(FSharpList<T> list)
            {
                IEnumerable<T> enumerable = list;
                return enumerable;
            }
        }
    }
}
