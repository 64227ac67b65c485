/*
 * Provides the same median computations as the outer Seq methods, with the same counting, empty
 * check, truncation and skip arithmetic, but sorts with LINQ OrderBy instead of SeqModule.SortBy.
 * medianBy also routes its middle elements through SpecialisedMiddlePairFunc and
 * SpecialisedHeadMedianFunc, both built from the key function. median reuses MiddlePairSelector
 * for the even case and returns the middle element itself for the odd case.
 */
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Linq;
using LocalisationLib;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace MathsLib {
public static partial class Seq
{
    public static class Specialised
    {
        public static B medianBy<A, B>(FSharpFunc<A, B> medianFunc, IEnumerable<A> sequence)
        {
            FSharpFunc<IEnumerable<A>, B> f = new SpecialisedMiddlePairFunc<A, B>(medianFunc);
            // Both helpers are built from medianFunc; only one runs, receiving either the single
            // middle element or the two middle elements.
            FSharpFunc<IEnumerable<A>, B> getHead = new SpecialisedHeadMedianFunc<A, B>(medianFunc);
            // An empty input throws InvalidOperationException before any sorting; the input is
            // counted twice here and enumerated again by the sort, so it must yield the same
            // elements each time.
            if (sequence.Count() == 0)
            {
                throw new InvalidOperationException(Mathematics.MEDIAN_OF_EMPTY_SEQUENCE);
            }
            var seqLength = sequence.Count();
            FSharpChoice<Unit, Unit> oddOrEvenChosen;
            if (seqLength % 2 == 0)
            {
                oddOrEvenChosen = FSharpChoice<Unit, Unit>.NewChoice1Of2(null);
            }
            else
            {
                oddOrEvenChosen = FSharpChoice<Unit, Unit>.NewChoice2Of2(null);
            }

            IEnumerable<A> sorted;

            // OrderBy is deferred and stable, so sorting runs only when the truncated sequence is
            // read, and elements with equal keys keep their input order.
            if (Debugger.IsAttached)
			{
                sorted = Enumerable.OrderBy(sequence, medianFunc.Invoke);
            }
			else
			{
                sorted = Enumerable.OrderBy(sequence, medianFunc.Invoke);
            }
                

            // Same bound as in Seq: n = 6 keeps indices 0 to 3 and skipping 2 leaves 2 and 3; n =
            // 7 keeps 0 to 3 and skipping 3 leaves index 3.
            var truncated = SeqModule.Truncate<A>(seqLength / 2 + 1, sorted);

            if (oddOrEvenChosen is FSharpChoice<Unit, Unit>.Choice2Of2)
            {
                return
                    getHead.Invoke(
                        truncated.Skip(seqLength / 2)
                    );
            }
            else
            {
                return
                    f.Invoke(
                        truncated.Skip(seqLength / 2 - 1)
                    );
            }
        }

        public static A median<A>(IEnumerable<A> sequence)
        {

            // The even case uses the same middle-pair selector as Seq.median; only the sort
            // differs.
            FSharpFunc<IEnumerable<A>, A> f = MiddlePairSelector<A>.MiddlePairSelectorInstance;
            FSharpFunc<IEnumerable<A>, A> getHead = FSharpFunc<IEnumerable<A>, A>.FromConverter(a => a.First());
            if (sequence.Count() == 0)
            {
                throw new InvalidOperationException(Mathematics.MEDIAN_OF_EMPTY_SEQUENCE);
            }
            var seqLength = sequence.Count();
            FSharpChoice<Unit, Unit> oddOrEvenChosen;
            if (seqLength % 2 == 0)
            {
                oddOrEvenChosen = FSharpChoice<Unit, Unit>.NewChoice1Of2(null);
            }
            else
            {
                oddOrEvenChosen = FSharpChoice<Unit, Unit>.NewChoice2Of2(null);
            }

            IEnumerable<A> sorted;

            // With an identity key OrderBy compares elements through Comparer<A>.Default, so A
            // needs a default ordering or the sort fails once it is enumerated.
            if (Debugger.IsAttached)
            {
                sorted = Enumerable.OrderBy(sequence, x => x);
            }
            else
            {
                sorted = Enumerable.OrderBy(sequence, x => x);
            }


            var truncated = SeqModule.Truncate<A>(seqLength / 2 + 1, sorted);

            if (oddOrEvenChosen is FSharpChoice<Unit, Unit>.Choice2Of2)
            {
                // Odd count: returns the middle element itself, unlike medianBy, whose head
                // function is built from the key function.
                return
                    getHead.Invoke(
                        truncated.Skip(seqLength / 2)
                    );
            }
            else
            {
                return
                    f.Invoke(
                        truncated.Skip(seqLength / 2 - 1)
                    );
            }
        }
    }
}

}
