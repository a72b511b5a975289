/*
 * Provides code point tests and a struct enumerator that walks a range of a UTF-16 string one code
 * point at a time. The enumerator can attach a variation selector that follows a code point.
 * MoveNext decodes with Utf16Helpers.ReadCodePointForward. When that call sets its last out flag
 * and the next code point is a variation selector inside the range, the selector is exposed
 * through the extra accessors and skipped on the next move. Otherwise the code point it already
 * read is cached, so the next move does not decode it again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

internal abstract class TextBreaking : Utf16Helpers
{
    protected TextBreaking() { }

    public static readonly System.Text.RegularExpressions.Regex TokenPattern = RegexFactory.CreateRegex(StringTable.GetString(-1060903602), System.Text.RegularExpressions.RegexOptions.None);

    public static bool IsControlCharacter(int code)
    {
        return false;
    }

    public static bool IsNonCharacter(int code)
    {
        return false;
    }

    public static bool IsVariationSelector(int code)
    {
        // The mask keeps bits 4 to 15, so BMP codes U+FE00 through U+FE0F match; the range test
        // adds U+E0100 through U+E01EF.
        return (code & 0xFFF0) == 0xFE00 || (code >= 0xE0100 && code <= 0xE01EF);
    }

    public static bool IsWhitespaceCode(int code)
    {
        // Codes that fail IsBmpCodePoint return false before the cast to char, so only single-unit
        // codes reach char.IsWhiteSpace.
        return IsBmpCodePoint(code) && char.IsWhiteSpace((char)code);
    }

    public static bool IsWhitespaceChar(int code)
    {
        return IsBmpCodePoint(code) && char.IsWhiteSpace((char)code);
    }

    public struct CodePointEnumerator : IEnumerator<int>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string text;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int startIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int endIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int current;
        /// <summary>
        /// UTF-16 index where the current code point starts.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int offset;
        /// <summary>
        /// Number of UTF-16 units the current code point takes.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int codeLength;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool variationSelector;
        /// <summary>
        /// lastCode, lastIndex and isVS hold a code point that was read ahead, with its length and
        /// flag; lastIsVs marks them as valid for the next MoveNext.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int lastIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int lastCode;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool lastIsVs;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isVS;
        /// <summary>
        /// lsIndex holds the attached selector's code point and lldCode its length in units; both
        /// are 0 when no selector is attached.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int lsIndex;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int lldCode;

        /// <summary>
        /// A null text throws NullReferenceException when text.Length is read.
        /// </summary>
        public CodePointEnumerator(string text) : this(text, 0, text.Length)
        {
        }

        /// <summary>
        /// start and length are not checked against the string; reads beyond it fail inside
        /// ReadCodePointForward.
        /// </summary>
        public CodePointEnumerator(string text, int start, int length)
        {
            this.text = text;
            this.startIndex = start;
            this.endIndex = start + length;
            this.current = 0;
            this.offset = start;
            this.codeLength = 0;
            this.variationSelector = false;
            this.lsIndex = 0;
            this.lldCode = 0;
            this.isVS = false;
            this.lastIndex = 0;
            this.lastIsVs = false;
            this.lastCode = 0;
        }

        public int Current { get { return this.current; } }

        public bool IsCurrentPair()
        {
            return this.variationSelector;
        }

        public int GetPosition()
        {
            return this.offset;
        }

        public int GetCurrentLength()
        {
            return this.codeLength;
        }

        public bool HasExtra()
        {
            return this.lldCode > 0;
        }

        public int GetExtraCodePoint()
        {
            return this.lsIndex;
        }

        public int GetNextPosition()
        {
            return this.offset + this.codeLength;
        }

        public int GetExtraLength()
        {
            return this.lldCode;
        }

        public bool MoveNext()
        {
            // Adding lldCode skips an attached selector. Example: a code point at offset 0 with
            // length 1 and a selector of length 1 makes the next read start at 2.
            var index = this.offset + this.codeLength + this.lldCode;
            this.lsIndex = 0;
            this.lldCode = 0;

            // At the end, the state is reset to an empty position at endIndex, so repeated calls
            // keep returning false.
            if (index >= this.endIndex)
            {
                this.current = 0;
                this.offset = this.endIndex;
                this.codeLength = 0;
                this.variationSelector = false;
                this.lastIsVs = false;
                return false;
            }

            this.offset = index;

            // The cached code point was read at offset + codeLength with no attached selector,
            // which is exactly the new offset, so it can be reused.
            if (this.lastIsVs)
            {
                this.current = this.lastCode;
                this.codeLength = this.lastIndex;
                this.variationSelector = this.isVS;
                this.lastIsVs = false;
            }
            else
            {
                this.current = Utf16Helpers.ReadCodePointForward(this.text, index, out this.codeLength, out this.variationSelector);
            }

            index += this.codeLength;

            // A code point that is itself a selector never takes another selector as its extra.
            if (this.variationSelector && index < this.endIndex && !TextBreaking.IsVariationSelector(this.current))
            {
                var nextVal = Utf16Helpers.ReadCodePointForward(this.text, index, out var nextLength, out var isVs);

                // The selector is attached only if it ends inside the range.
                if (isVs && TextBreaking.IsVariationSelector(nextVal) && (index + nextLength) <= this.endIndex)
                {
                    this.lsIndex = nextVal;
                    this.lldCode = nextLength;
                }
                else
                {
                    // The code point that was read ahead is kept so the next MoveNext reuses it.
                    this.lastCode = nextVal;
                    this.lastIndex = nextLength;
                    this.isVS = isVs;
                    this.lastIsVs = true;
                }
            }

            return true;
        }

        object IEnumerator.Current { get { return this.current; } }

        void IEnumerator.Reset()
        {
            // Rebuilds the enumerator from the saved start and length, clearing all lookahead
            // state.
            this = new CodePointEnumerator(this.text, this.startIndex, this.endIndex - this.startIndex);
        }

        void IDisposable.Dispose()
        {
        }
    }
}
