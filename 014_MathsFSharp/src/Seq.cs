/*
 * Computes medians of sequences and the Cartesian product of two sequences. Both median methods
 * count the input, reject an empty one, sort it, keep only the sorted prefix up to the middle and
 * then skip to the middle element or elements. An odd count hands a single element to a head
 * function, and an even count hands the two middle elements to a middle-pair function. medianBy
 * sorts by a key function and returns a key, while median sorts the elements themselves and
 * returns an element.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using LocalisationLib;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
namespace MathsLib
{
[RequireQualifiedAccess]
public static partial class Seq
{

    public static B medianBy<A, B>(FSharpFunc<A, B> medianFunc, IEnumerable<A> sequence)
    {
        // Receives the two middle elements when the count is even.
        FSharpFunc<IEnumerable<A>, B> f = new MiddlePairFunc<A, B>(medianFunc);
        // For an odd count the result is the key of the single remaining element, not the element
        // itself.
        FSharpFunc<IEnumerable<A>, B> getHead = FSharpFunc<IEnumerable<A>, B>.FromConverter(a => medianFunc.Invoke(a.First()));
        // Count enumerates the input, as do the second Count and the sort, so the sequence must
        // yield the same elements on every pass.
        if (sequence.Count() == 0)
        {
            throw new InvalidOperationException(Mathematics.MEDIAN_OF_EMPTY_SEQUENCE);
        }
        var seqLength = sequence.Count();
        FSharpChoice<Unit, Unit> oddOrEvenChosen;
        // Choice1Of2 marks an even count and Choice2Of2 an odd one.
        if (seqLength % 2 == 0)
        {
            oddOrEvenChosen = FSharpChoice<Unit, Unit>.NewChoice1Of2(null);
        }
        else
        {
            oddOrEvenChosen = FSharpChoice<Unit, Unit>.NewChoice2Of2(null);
        }

        var first = SeqModule.SortBy<A, B>(medianFunc, sequence);
        // Keeps sorted indices 0 to n/2, enough for either case: with n = 5 three remain and
        // skipping 2 leaves index 2; with n = 4 three remain and skipping 1 leaves indices 1 and
        // 2.
        var second = SeqModule.Truncate<A>(seqLength / 2 + 1, first);

        if (oddOrEvenChosen is FSharpChoice<Unit, Unit>.Choice2Of2)
        {
            return
                getHead.Invoke(
                    Enumerable.Skip<A>(second, seqLength / 2)
                );
        }
        else
        {
            return
                f.Invoke(
                    Enumerable.Skip<A>(second, seqLength / 2 - 1)
                );
        }
    }

    public static A median<A>(IEnumerable<A> sequence)
    {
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

        // The identity key makes the sort compare the elements directly.
        var first = SeqModule.SortBy<A, A>(FSharpFunc<A, A>.FromConverter(x => x), sequence);
        var second = SeqModule.Truncate<A>(seqLength / 2 + 1, first);

        if (oddOrEvenChosen is FSharpChoice<Unit, Unit>.Choice2Of2)
        {
            return
                getHead.Invoke(
                    Enumerable.Skip<A>(second, seqLength / 2)
                );
        }
        else
        {
            return
                f.Invoke(
                    Enumerable.Skip<A>(second, seqLength / 2 - 1)
                );
        }
    }

    public static IEnumerable<Tuple<A, B>> cartesianProduct<A, B>(
        IEnumerable<A> sequence1, IEnumerable<B> sequence2)
    {
        // Pairs in row order, with sequence2 enumerated again for each x: [1,2] with [a,b] gives
        // (1,a), (1,b), (2,a), (2,b).
        return sequence1.SelectMany(x => sequence2.Select(y => Tuple.Create(x, y)));
    }
}

}
