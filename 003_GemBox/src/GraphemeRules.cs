/*
 * Holds code-point tests used in grapheme handling, plus an enumerator that walks a substring one
 * code point at a time. After reading a surrogate-encoded code point that is not itself a
 * variation selector, MoveNext peeks at the following code point. A supplementary variation
 * selector found there is attached to the current one through nextCodePoint and nextLength and
 * skipped on the next step. Anything else is stored as pending, so the next step reuses it instead
 * of decoding it again. CharacterClassBase.askn decodes each code point and reports its length in
 * chars and whether it was a surrogate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;

internal abstract class GraphemeRules : CharacterClassBase
{
    protected GraphemeRules()
    {
    }

    public static readonly Regex TokenPattern = RegexFactory.CreateRegex(StringTable.GetLabel(-535385768), RegexOptions.None);

    /// <summary>
    /// This method and IsNeverSpacing return false for every code point.
    /// </summary>
    public static bool IsNeverCluster(int codePoint)
    {
        return false;
    }

    public static bool IsNeverSpacing(int codePoint)
    {
        return false;
    }

    public static bool IsVariationSelector(int codePoint)
    {
        // True when the value masked with 0xFFF0 equals 0xFE00, which covers U+FE00 to U+FE0F, or
        // when it lies in U+E0100 to U+E01EF.
        return ((uint)codePoint & 65520U) == 65024U || codePoint >= 917760 && codePoint <= 917999;
    }

    public static bool IsSpaceChar(int codePoint)
    {
        // askp must pass before the cast, because the cast to char keeps only the low 16 bits;
        // IsSpaceSeparator uses the same test.
        return CharacterClassBase.askp(codePoint) && char.IsWhiteSpace((char)codePoint);
    }

    public static bool IsSpaceSeparator(int codePoint)
    {
        return CharacterClassBase.askp(codePoint) && char.IsWhiteSpace((char)codePoint);
    }

    public struct GraphemeEnumerator : IEnumerator<int>, IEnumerator, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly string text;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int start;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int end;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int current;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int position;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int currentLength;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isSurrogate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int nextCodePoint;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int nextLength;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int pendingCodePoint;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int pendingLength;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool pendingSurrogate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool hasPending;

        public GraphemeEnumerator(string text)
          : this(text, 0, text.Length)
        {
        }

        public GraphemeEnumerator(string text, int start, int length)
        {
            this.text = text;
            this.start = start;
            // end is exclusive: start 2 with length 5 covers indices 2 to 6.
            this.end = start + length;
            this.current = 0;
            this.position = start;
            this.currentLength = 0;
            this.isSurrogate = false;
            this.nextCodePoint = 0;
            this.nextLength = 0;
            this.pendingCodePoint = 0;
            this.pendingLength = 0;
            this.pendingSurrogate = false;
            this.hasPending = false;
        }

        public int Current
        {
            get
            {
                return this.current;
            }
        }

        public bool IsCurrentSurrogate()
        {
            return this.isSurrogate;
        }

        public int GetPosition()
        {
            return this.position;
        }

        public int GetCurrentLength()
        {
            return this.currentLength;
        }

        public bool HasNextLength()
        {
            return this.nextLength > 0;
        }

        public int GetNextCodePoint()
        {
            return this.nextCodePoint;
        }

        public int GetEndPosition()
        {
            return this.position + this.currentLength;
        }

        public int GetNextLength()
        {
            return this.nextLength;
        }

        public bool MoveNext()
        {
            // The next code point starts after the current one and any attached selector: at
            // position 0 with currentLength 2 and nextLength 2, the next read starts at index 4.
            int index1 = this.position + this.currentLength + this.nextLength;
            this.nextCodePoint = 0;
            this.nextLength = 0;
            if (index1 >= this.end)
            {
                // Past the end, every field is reset and position is pinned to end, so further
                // calls keep returning false.
                this.current = 0;
                this.position = this.end;
                this.currentLength = 0;
                this.isSurrogate = false;
                this.hasPending = false;
                return false;
            }
            this.position = index1;
            if (this.hasPending)
            {
                this.current = this.pendingCodePoint;
                this.currentLength = this.pendingLength;
                this.isSurrogate = this.pendingSurrogate;
                this.hasPending = false;
            }
            else
                this.current = CharacterClassBase.askn(this.text, index1, out this.currentLength, out this.isSurrogate);
            int index2 = index1 + this.currentLength;
            if (this.isSurrogate && index2 < this.end && !GraphemeRules.IsVariationSelector(this.current))
            {
                int codePoint;
                int length;
                bool surrogate;
                codePoint = CharacterClassBase.askn(this.text, index2, out length, out surrogate);
                // The selector is attached only if it is surrogate-encoded and ends within the
                // range; otherwise the peeked code point waits as pending.
                if (surrogate && GraphemeRules.IsVariationSelector(codePoint) && index2 + length <= this.end)
                {
                    this.nextCodePoint = codePoint;
                    this.nextLength = length;
                }
                else
                {
                    this.pendingCodePoint = codePoint;
                    this.pendingLength = length;
                    this.pendingSurrogate = surrogate;
                    this.hasPending = true;
                }
            }
            return true;
        }

        object IEnumerator.Current
        {
            get
            {
                return this.current;
            }
        }

        void IEnumerator.Reset()
        {
            // Rebuilds the struct from the stored range, so enumeration restarts at start with no
            // pending or lookahead state.
            this = new GraphemeRules.GraphemeEnumerator(this.text, this.start, this.end - this.start);
        }

        void IDisposable.Dispose()
        {
        }
    }
}
