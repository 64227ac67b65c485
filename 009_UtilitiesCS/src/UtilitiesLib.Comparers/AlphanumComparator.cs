using System;
using System.Collections;
using System.Collections.Generic;

namespace UtilitiesLib.Comparers
{
    /// <summary>
    /// Implement the Alphanum Algorithm to provide for human sorting
    /// </summary>
    public class AlphanumComparator : IComparer<string>
    {
        ///<param name="x">item x to compare</param>
        ///<param name="y">item y to compare</param>
        ///<returns>positive if item x greater than item y and neg if item x less than item y</returns>
        public int Compare(string x, string y)
        {
			//a null first string compares as equal
			var test1 = x as string;
			if (test1 == null)
			{
				return 0;
			}

			//a null second string compares as equal
			var test2 = y as string;
			if (test2 == null)
			{
				return 0;
			}

            int length1 = test1.Length;
            int length2 = test2.Length;
            int index1 = 0, index2 = 0;

            while (index1 < length1 && index2 < length2)
            {
                var char1 = test1[index1];
                var char2 = test2[index2];

                var section1 = new char[length1];
                var section2 = new char[length2];
                int start1 = 0, start2 = 0;

                do
                {
                    section1[start1++] = char1;
                    index1++;
                    if (index1 >= length1)
                    {
                        break;
                    }
                    char1 = test1[index1];
					//continue while the character is of the same kind (digit or non-digit) as the start of the section.
                } while (char.IsDigit(char1) == char.IsDigit(section1[0]));

                do
                {
                    section2[start2++] = char2;
                    index2++;
                    if (index2 >= length2)
                    {
                        break;
                    }
                    char2 = test2[index2];
					//continue while the character is of the same kind (digit or non-digit) as the start of the section.
                } while (char.IsDigit(char2) == char.IsDigit(section2[0]));

				var str1 = new string(section1, 0, start1);
				var str2 = new string(section2, 0, start2);

				int result;

				//we have the value as integer if they are both numeric (by definition cannot handle floats/decimals)
				if (char.IsDigit(section1[0]) && char.IsDigit(section2[0]))
				{
					var numberParsed1 = System.Numerics.BigInteger.Parse(str1);
					var numberParsed2 = System.Numerics.BigInteger.Parse(str2);
					result = numberParsed1.CompareTo(numberParsed2);
				}
				else
				{
					result = str1.CompareTo(str2);
				}

				if (result != 0)
				{
					return result;
				}
            }
            return length1 - length2;
        }
    }
}
