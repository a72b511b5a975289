/// <summary>
/// Code-point helpers plus a struct enumerator that walks a range of a string one code at a time
/// and attaches a following variation selector to the code before it. MoveNext decodes through
/// Utf16Helper.xxz and looks one code ahead. A selector found there is reported as pending and
/// skipped on the next step. Any other code found there is kept and reused, so it is not decoded
/// twice.
/// </summary>
internal abstract class TextCharacters : Utf16Helper
{
    protected TextCharacters()
    {
    }

    /// <summary>
    /// Built once, when the type is initialised, from a pattern held in resources with no options.
    /// </summary>
    public static readonly System.Text.RegularExpressions.Regex DefaultRegex =
        RegexFactory.rad(ResourceStrings.GetString(-1865028282), System.Text.RegularExpressions.RegexOptions.None);

    public static bool IsNeverSeparator(int codePoint)
    {
        return false;
    }

    public static bool IsNeverBreak(int codePoint)
    {
        return false;
    }

    public static bool IsVariationSelector(int codePoint)
    {
        // Matches when the low 16 bits fall in FE00 to FE0F, or when the value lies between 917760
        // and 917999, that is U+E0100 to U+E01EF.
        return (codePoint & 0xFFF0) == 0xFE00 || codePoint >= 917760 && codePoint <= 917999;
    }

    public static bool IsWhiteSpaceCodePoint(int codePoint)
    {
        // True only when the helper xyb accepts the code and char.IsWhiteSpace holds for its
        // 16-bit cast.
        return Utf16Helper.xyb(codePoint) && char.IsWhiteSpace((char)codePoint);
    }

    public static bool IsWhiteSpaceRune(int codePoint)
    {
        return Utf16Helper.xyb(codePoint) && char.IsWhiteSpace((char)codePoint);
    }

    public struct GraphemeEnumerator : System.Collections.Generic.IEnumerator<int>, System.Collections.IEnumerator, System.IDisposable
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly string text;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int start;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int end;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int current;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int position;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int length;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool isPaired;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int pendingCode;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int pendingLength;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int bufferedCode;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int bufferedLength;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool bufferedPaired;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool hasBuffered;

        public GraphemeEnumerator(string text)
            : this(text, 0, text.Length)
        {
        }

        /// <summary>
        /// end is exclusive and never changes. Position, length and the pending and buffered fields
        /// start empty, so the first MoveNext begins decoding at start.
        /// </summary>
        public GraphemeEnumerator(string text, int start, int length)
        {
            this.text = text;
            this.start = start;
            end = start + length;

            current = 0;
            position = start;
            this.length = 0;
            isPaired = false;
            pendingCode = 0;
            pendingLength = 0;
            bufferedCode = 0;
            bufferedLength = 0;
            bufferedPaired = false;
            hasBuffered = false;
        }

        public int Current
        {
            get
            {
                return current;
            }
        }

        public bool IsCurrentPaired()
        {
            return isPaired;
        }

        public int GetPosition()
        {
            return position;
        }

        public int GetCurrentLength()
        {
            return length;
        }

        public bool HasPending()
        {
            return pendingLength > 0;
        }

        public int GetPendingCode()
        {
            return pendingCode;
        }

        /// <summary>
        /// Ends the current code only; a pending selector runs on to GetCurrentEnd() plus
        /// GetPendingLength().
        /// </summary>
        public int GetCurrentEnd()
        {
            return position + length;
        }

        public int GetPendingLength()
        {
            return pendingLength;
        }

        public bool MoveNext()
        {
            // The next code starts after the current one and after any selector taken with it.
            // Pending data is cleared first, so a finished enumerator never reports a selector.
            int next = position + length + pendingLength;

            pendingCode = 0;
            pendingLength = 0;

            // At the end the enumerator parks at end with zero length, so further calls keep
            // returning false.
            if (next >= end)
            {
                current = 0;
                position = end;
                length = 0;
                isPaired = false;
                hasBuffered = false;
                return false;
            }

            position = next;
            if (hasBuffered)
            {
                current = bufferedCode;
                length = bufferedLength;
                isPaired = bufferedPaired;
                hasBuffered = false;
            }
            else
            {
                current = Utf16Helper.xxz(text, next, out length, out isPaired);
            }

            next += length;
            // Looks ahead only after a paired code that is not itself a selector, and only while
            // text remains. A paired selector that fits before end becomes pending: for a paired
            // code of length 2 at 10 followed by such a selector of length 2, Current ends at 12,
            // the selector covers 12 to 14, and the next call starts at 14. Any other code is
            // buffered for the next call.
            if (isPaired && next < end && !TextCharacters.IsVariationSelector(current))
            {
                int code;
                int codeLength;
                bool paired;

                code = Utf16Helper.xxz(text, next, out codeLength, out paired);

                if (paired && TextCharacters.IsVariationSelector(code) && next + codeLength <= end)
                {
                    pendingCode = code;
                    pendingLength = codeLength;
                }
                else
                {
                    bufferedCode = code;
                    bufferedLength = codeLength;
                    bufferedPaired = paired;
                    hasBuffered = true;
                }
            }

            return true;
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                return current;
            }
        }

        void System.Collections.IEnumerator.Reset()
        {
            // Rebuilds the enumerator over the same range, which clears all position, pending and
            // buffered state.
            this = new TextCharacters.GraphemeEnumerator(text, start, end - start);
        }

        void System.IDisposable.Dispose()
        {
        }
    }
}
