/*
 * Stack-only read-only struct that records where a regex match starts and how many characters it
 * covers, without holding the matched text.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace System.Text.RegularExpressions
{
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    readonly ref struct ValueMatch
    {
        internal ValueMatch(int index, int length)
        {
            Index = index;
            Length = length;
        }

        public int Index { get; }

        public int Length { get; }
    }
}
