/*
 * Enumerates regex matches in a span as ValueMatch index and length pairs, by running
 * Regex.Matches on a string copy and stepping through the collection.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace System.Text.RegularExpressions
{
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    ref struct ValueMatchEnumerator
    {
        private ReadOnlySpan<char> _input;
        private ValueMatch _current;
        MatchCollection matchCollection;
        int index;

        internal ValueMatchEnumerator(Regex regex, ReadOnlySpan<char> input, int startAt)
        {
            index = default;
            // Matches needs a string, so the span is copied before scanning from startAt.
            matchCollection = regex.Matches(input.ToString(), startAt);
            _input = input;
            _current = default;
        }

        /// <summary>
        /// Returns a copy of itself so that foreach works directly on the enumerator.
        /// </summary>
        public readonly ValueMatchEnumerator GetEnumerator() => this;

        public bool MoveNext()
        {
            // After the last match, later calls return false and leave Current unchanged.
            if (index == matchCollection.Count)
                return false;

            var match = matchCollection[index];
            _current = new ValueMatch(match.Index, match.Length);

            index++;

            return true;
        }

        public readonly ValueMatch Current => _current;
    }
}
