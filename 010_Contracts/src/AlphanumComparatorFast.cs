using System;
using System.Collections;
using System.Collections.Generic;

namespace Contracts
{
    /// <summary>
    /// Natural sort order in which digit runs compare by number, so "item2" comes before "item10";
    /// if either argument is not a string, the pair counts as equal.
    /// </summary>
    public class AlphanumComparatorFast : IComparer<object>
    {
        public int Compare(object x, object y)
        {
            string s1 = x as string;
            if (s1 == null)
            {
                return 0;
            }
            string s2 = y as string;
            if (s2 == null)
            {
                return 0;
            }

            int len1 = s1.Length;
            int len2 = s2.Length;
            var marker1 = 0;
            var marker2 = 0;

            // Walk through two the strings with two markers.
            while (marker1 < len1 && marker2 < len2)
            {
                char ch1 = s1[marker1];
                char ch2 = s2[marker2];

                // Some buffers we can build up characters in for each chunk.
                char[] space1 = new char[len1];
                int loc1 = 0;
                char[] space2 = new char[len2];
                int loc2 = 0;

                // Walk through all following characters that are digits or
                // characters in BOTH strings starting at the appropriate marker.
                // Collect char arrays.
                do
                {
                    space1[loc1++] = ch1;
                    marker1++;
                    
                    if (marker1 >= len1)
                    {
                        break;
                    }
                    ch1 = s1[marker1];
                }
                while (System.Char.IsDigit(ch1) == System.Char.IsDigit(space1[0]));

                do
                {
                    space2[loc2++] = ch2;
                    marker2++;

                    if (marker2 >= len2)
                    {
                        break;
                    }
                    ch2 = s2[marker2];
                }
                while (System.Char.IsDigit(ch2) == System.Char.IsDigit(space2[0]));

                // If we have collected numbers, compare them numerically.
                // Otherwise, if we have strings, compare them alphabetically.
                var str1 = new string(space1);
                var str2 = new string(space2);

                int result;

                if (System.Char.IsDigit(space1[0]) && System.Char.IsDigit(space2[0]))
                {
                    // Digit runs longer than 18 or 19 digits overflow Int64 and throw.
                    var thisNumericChunk = Int64.Parse(str1);
                    var thatNumericChunk = Int64.Parse(str2);
                    result = thisNumericChunk.CompareTo(thatNumericChunk);
                }
                else
                {
                    // This is a culture-sensitive comparison of text chunks.
                    result = str1.CompareTo(str2);
                }

                if (result != 0)
                {
                    return result;
                }
            }
            // When every compared chunk is equal, the shorter string sorts first, so "a1" comes
            // before "a1b".
            return len1 - len2;
        }
    }
}
