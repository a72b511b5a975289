/*
 * Adds case-insensitive ordinal comparisons, substring counting, splitting on a string separator
 * and removal of control characters. Every counting helper routes through one private loop that
 * counts non-overlapping matches under the chosen comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Contracts
{
    public static class StringExtensions
    {
        public static bool EqualsIgnoreCase(this string s, string str)
        {
            // Ordinal ignore-case compares characters without culture rules; s must be non-null
            // because it is called as an instance method.
            return s.Equals(str, StringComparison.OrdinalIgnoreCase);
        }

        public static bool StartsWithIgnoreCase(this string s, string str)
        {
            return s.StartsWith(str, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EndsWithIgnoreCase(this string s, string str)
        {
            return s.EndsWith(str, StringComparison.OrdinalIgnoreCase);
        }

        public static bool ContainsIgnoreCase(this string s, string str)
        {
            return s.IndexOf(str, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// True when any element equals str, ignoring case.
        /// </summary>
        public static bool ContainsIgnoreCase(this IEnumerable<string> collection, string str)
        {
#pragma warning disable CA1310 // Specify StringComparison for correctness
            return collection.Contains(str, StringComparer.OrdinalIgnoreCase);
#pragma warning restore CA1310 // Specify StringComparison for correctness
        }

        public static int ContainsTimesIgnoreCase(this string s, string substring)
        {
            return ContainsTimes(s, substring, StringComparison.OrdinalIgnoreCase);
        }

        public static int ContainsTimes(this string s, string substring)
        {
            return ContainsTimes(s, substring, StringComparison.Ordinal);
        }

        public static bool ContainsOnce(this string s, string substring)
        {
            return ContainsTimes(s, substring, StringComparison.Ordinal) == 1;
        }

        public static bool ContainsOnceIgnoreCase(this string s, string substring)
        {
            return ContainsTimes(s, substring, StringComparison.OrdinalIgnoreCase) == 1;
        }

        /// <summary>
        /// Counts non-overlapping matches because the search resumes after each match: "aaaa" with
        /// "aa" gives 2. A null or empty substring gives 0.
        /// </summary>
        static int ContainsTimes(string s, string substring, StringComparison comparer)
        {
            if (string.IsNullOrEmpty(substring))
            {
                return 0;
            }
            int count = 0;
            int current_index = 0;
            while ((current_index = s.IndexOf(substring, current_index, comparer)) != -1)
            {
                current_index += substring.Length;
                count++;
            }
            return count;
        }

        /// <summary>
        /// Lets a whole string act as one separator, so "a::b" split on "::" gives "a" and "b".
        /// </summary>
        public static string[] Split(this string s, string separator, StringSplitOptions options = StringSplitOptions.None)
        {
            return s.Split(new[] { separator }, options);
        }

        /// <summary>
        /// Strips runs of Unicode "Other" category characters: control, format, private-use,
        /// surrogate and unassigned code units.
        /// </summary>
        public static string RemoveControlCharacters(this string input)
        {
            return Regex.Replace(input, @"\p{C}+", string.Empty);
        }
    }
}
