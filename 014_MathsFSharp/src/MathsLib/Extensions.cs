using System;
using System.Collections.Generic;
using System.Linq;
using LocalisationLib;

namespace MathsLib
{
    [Serializable]
    public class EnumerableExtensionsMathsFSharp
    {
        /// <summary>
        /// Any, Count and OrderBy each enumerate the sequence in turn, so it must yield the same
        /// elements every time. A null sequence makes Any throw ArgumentNullException, and an empty
        /// one throws InvalidOperationException.
        /// </summary>
        public static double Median<T>(IEnumerable<T> sequence, Func<T, double> medianFunc)
        {
            if (!sequence.Any())
            {
                throw new InvalidOperationException(Mathematics.MEDIAN_OF_EMPTY_SEQUENCE);
            }
            else
            {
                // With an odd count of 5, Take(3).Skip(2) leaves sorted index 2. With an even
                // count of 4, Take(3).Skip(1).Take(2) leaves sorted indices 1 and 2.
                int numEles = sequence.Count();
                if (numEles % 2 != 0) // If number of elements odd, just take the middle one
                {
                    // The result is medianFunc applied to the middle element, so medianFunc runs
                    // once more on that element after the sort.
                    return medianFunc(sequence
                        .OrderBy(medianFunc) // Sort according to median function
                        .Take((numEles / 2) + 1) // Truncate sequence to first half of the sequence + the middle element. I.e. drop the second half
                        .Skip(numEles / 2) // skip the first half of the sequence
                        .First());
                }
                else // If number of elements even, take the mean of the two middle ones
                {
                    // Sorting and averaging both use medianFunc values, so values 1, 3, 8 and 10
                    // give (3 + 8) / 2 = 5.5.
                    return sequence
                        .OrderBy(medianFunc) // Sort according to median function
                        .Take((numEles / 2) + 1) // Truncate sequence to the first half of the sequence plus the lower middle element, i.e. drop the second half
                        .Skip((numEles / 2) - 1) // skip first half of sequence
                        .Take(2) // take the next two elements, i.e. the two middle elements
                        .Average(medianFunc); // Calculate their average
                }
            }
        }

        /// <summary>
        /// This follows the same steps as the selector overload but orders the values themselves.
        /// For example, 4, 1 and 9 give 4, and 4, 1, 9 and 2 give (2 + 4) / 2 = 3.
        /// </summary>
        public static double Median(IEnumerable<double> sequence)
        {
            if (!sequence.Any())
            {
                throw new InvalidOperationException(Mathematics.MEDIAN_OF_EMPTY_SEQUENCE);
            }
            else
            {
                int numEles = sequence.Count();
                if (numEles % 2 != 0) // If number of elements odd, just take the middle one
                {
                    return sequence
                        .OrderBy(x => x)
                        .Take((numEles / 2) + 1) // Truncate sequence to first half of the sequence + the middle element. I.e. drop the second half
                        .Skip(numEles / 2) // skip the first half of the sequence
                        .First();
                }
                else // If number of elements even, take the mean of the two middle ones
                {
                    return sequence
                        .OrderBy(x => x)
                        .Take((numEles / 2) + 1) // Truncate sequence to the first half of the sequence plus the lower middle element, i.e. drop the second half
                        .Skip((numEles / 2) - 1) // skip first half of sequence
                        .Take(2) // take the next two elements, i.e. the two middle elements
                        .Average(); // Calculate their average
                }
            }
        }

        /// <summary>
        /// This is the float form of the selector overload, and the even case returns a float
        /// average, so middle values 2 and 3 give 2.5. The sequence is still enumerated three times
        /// and an empty one throws.
        /// </summary>
        public static float Median<T>(IEnumerable<T> sequence, Func<T, float> medianFunc)
        {
            if (!sequence.Any())
            {
                throw new InvalidOperationException(Mathematics.MEDIAN_OF_EMPTY_SEQUENCE);
            }
            else
            {
                int numEles = sequence.Count();
                if (numEles % 2 != 0) // If number of elements odd, just take the middle one
                {
                    return medianFunc(sequence
                        .OrderBy(medianFunc) // Sort according to median function
                        .Take((numEles / 2) + 1) // Truncate sequence to first half of the sequence + the middle element. I.e. drop the second half
                        .Skip(numEles / 2) // skip the first half of the sequence
                        .First());
                }
                else // If number of elements even, take the mean of the two middle ones
                {
                    return sequence
                        .OrderBy(medianFunc) // Sort according to median function
                        .Take((numEles / 2) + 1) // Truncate sequence to the first half of the sequence plus the lower middle element, i.e. drop the second half
                        .Skip((numEles / 2) - 1) // skip first half of sequence
                        .Take(2) // take the next two elements, i.e. the two middle elements
                        .Average(medianFunc); // Calculate their average
                }
            }
        }

        /// <summary>
        /// This is the float form of the plain overload, ordering the values themselves. An empty
        /// sequence throws InvalidOperationException with the same localised message.
        /// </summary>
        public static float Median(IEnumerable<float> sequence)
        {
            if (!sequence.Any())
            {
                throw new InvalidOperationException(Mathematics.MEDIAN_OF_EMPTY_SEQUENCE);
            }
            else
            {
                int numEles = sequence.Count();
                if (numEles % 2 != 0) // If number of elements odd, just take the middle one
                {
                    return sequence
                        .OrderBy(x => x)
                        .Take((numEles / 2) + 1) // Truncate sequence to first half of the sequence + the middle element. I.e. drop the second half
                        .Skip(numEles / 2) // skip the first half of the sequence
                        .First();
                }
                else // If number of elements even, take the mean of the two middle ones
                {
                    return sequence
                        .OrderBy(x => x)
                        .Take((numEles / 2) + 1) // Truncate sequence to the first half of the sequence plus the lower middle element, i.e. drop the second half
                        .Skip((numEles / 2) - 1) // skip first half of sequence
                        .Take(2) // take the next two elements, i.e. the two middle elements
                        .Average(); // Calculate their average
                }
            }
        }
    }
}
