/*
 * Classifies code points and walks a UTF-16 string range one code point at a time. Each MoveNext
 * decodes one code point with the inherited DecodeCodePoint. After a surrogate-pair code point, it
 * decodes the next one ahead of time. A following surrogate-pair variation selector is kept as
 * pending and skipped on the next step. Any other code point is buffered so it is not decoded
 * twice. Callers read the current value, its index, its width and any pending selector between
 * MoveNext calls.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

internal abstract class CodePointClasses : Utf16Converter
{
    protected CodePointClasses()
    {
    }

    public static readonly Regex CharacterPattern = RegexFactory.Create(ResourceStrings.ResolveString(1898173383), RegexOptions.None);

    public static bool IsReservedFirst(int codePoint) => false;

    public static bool IsReservedSecond(int codePoint) => false;

    /// <summary>
    /// True when the low 16 bits, with the last hex digit masked off, equal 0xFE00, as for U+FE00
    /// to U+FE0F (0xFE0F &amp; 0xFFF0 = 0xFE00). Also true for U+E0100 to U+E01EF.
    /// </summary>
    public static bool IsVariationSelector(int codePoint) => (codePoint & 65520) == 65024 || codePoint >= 917760 && codePoint <= 917999;

    /// <summary>
    /// Only BMP values can be cast to a char, so code points above it return false.
    /// </summary>
    public static bool IsWhiteSpaceCodePoint(int codePoint) => IsBmpCodePoint(codePoint) && char.IsWhiteSpace((char)codePoint);

    public static bool IsWhiteSpaceCodePointCopy(int codePoint) => IsBmpCodePoint(codePoint) && char.IsWhiteSpace((char)codePoint);

    public struct CodePointEnumerator : IEnumerator<int>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly string text;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly int start;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly int end;

        /// <summary>
        /// index is where the current code point starts, and width is its length in UTF-16 units.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int current, index, width;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool isSurrogatePair;

        /// <summary>
        /// A variation selector that follows the current code point, reported separately and
        /// skipped by the next MoveNext.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int pendingCodePoint, pendingWidth;

        /// <summary>
        /// A look-ahead code point that turned out not to be a selector, reused by the next
        /// MoveNext.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int bufferedCodePoint, bufferedWidth;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool bufferedIsSurrogatePair, hasBuffered;

        public CodePointEnumerator(string source) : this(source, 0, source.Length)
        {
        }

        public CodePointEnumerator(string source, int offset, int count)
        {
            text = source;
            start = offset;
            end = offset + count;

            current = 0;
            index = offset;
            width = 0;
            isSurrogatePair = false;

            pendingCodePoint = 0;
            pendingWidth = 0;

            bufferedCodePoint = 0;
            bufferedWidth = 0;
            bufferedIsSurrogatePair = false;
            hasBuffered = false;
        }

        public int Current => current;
        object IEnumerator.Current => current;

        public bool IsSurrogatePair() => isSurrogatePair;
        public int GetNextIndex() => index;
        public int GetCurrentWidth() => width;

        public bool HasPendingCodePoint() => pendingWidth > 0;

        public int GetPendingCodePoint() => pendingCodePoint;
        /// <summary>
        /// This index excludes any pending selector.
        /// </summary>
        public int GetConsumedIndex() => index + width;
        public int GetPendingWidth() => pendingWidth;

        public bool MoveNext()
        {
            // The next start skips the current code point and any pending selector. For example, a
            // pair at index 0 (width 2) with a pending selector of width 2 gives 4.
            int a = index + width + pendingWidth;

            pendingCodePoint = 0;
            pendingWidth = 0;

            // Past the end, the state settles at end with zero width, and any buffered look-ahead
            // is dropped.
            if (a >= end)
            {
                current = 0;
                index = end;

                width = 0;
                isSurrogatePair = false;

                hasBuffered = false;

                return false;
            }

            index = a;

            if (!hasBuffered)
                current = DecodeCodePoint(text, a, out width, out isSurrogatePair);
            else
            {
                current = bufferedCodePoint;
                width = bufferedWidth;
                isSurrogatePair = bufferedIsSurrogatePair;
                hasBuffered = false;
            }

            a += width;

            // The look-ahead happens only after a surrogate pair that is not itself a selector.
            // After a BMP character, a U+FE0F comes back as its own code point.
            if (isSurrogatePair && a < end && !CodePointClasses.IsVariationSelector(current))
            {
                int b = DecodeCodePoint(text, a, out int c, out bool d);

                // The selector must be a surrogate pair and must lie wholly within the range to
                // count as pending.
                if (d && CodePointClasses.IsVariationSelector(b) && a + c <= end)
                {
                    pendingCodePoint = b;
                    pendingWidth = c;
                }
                else
                {
                    bufferedCodePoint = b;
                    bufferedWidth = c;
                    bufferedIsSurrogatePair = d;
                    hasBuffered = true;
                }
            }

            return true;
        }

        /// <summary>
        /// Reset rebuilds the enumerator from the saved start and end, clearing all state.
        /// </summary>
        void IEnumerator.Reset() => this = new CodePointClasses.CodePointEnumerator(text, start, end - start);
        void System.IDisposable.Dispose()
        {
        }
    }
}
