/*
 * Discrete probability tables keyed by outcome. Distribution returns an outcome's stored
 * probability, or 0 if it is not listed. Conditional stores one Distribution per conditioning
 * event and can combine with a marginal distribution to give a joint distribution over pairs.
 */
using System;
using System.Collections.Generic;

namespace MathsLib
{
    [Serializable]
    public partial class Distribution<T>
    {
        internal Dictionary<T, double> probabilities;

        public double Probability(T k)
        {
            double v;
            if (probabilities.TryGetValue(k, out v))
            {
                return v;
            }
            return 0.0;
        }
    }

    [Serializable]
    public partial class Conditional<TA, TB>
    {
        internal Dictionary<TA, Distribution<TB>> distributions;

        public double ProbabilityGiven(TB k, TA e)
        {
            Distribution<TB> d;
            if (distributions.TryGetValue(e, out d))
            {
                return d.Probability(k);
            }
            // A missing outcome gives 0, but a missing condition throws, because there is no
            // distribution to read from.
            throw new Exception("Cannot condition on unlisted event");
        }

        public Distribution<Tuple<TA, TB>> Joint(Distribution<TA> dist)
        {
            var ret = new Dictionary<Tuple<TA, TB>, double>();
            var dists = distributions;
            foreach (var condition in dists)
            {
                foreach (var possibility in condition.Value.probabilities)
                {
                    // Each pair's probability is P(possibility | condition) × P(condition). For
                    // example, 0.4 × 0.5 = 0.2. A condition absent from dist contributes 0.
                    ret.Add(new Tuple<TA, TB>(condition.Key, possibility.Key), possibility.Value * dist.Probability(condition.Key));
                }
            }
            return new Distribution<Tuple<TA, TB>>(ret);
        }
    }
}
