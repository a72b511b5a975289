/*
 * Classifies every item of a text, as yielded by SpanReader, into a token kind, a bracket kind and
 * a resolved pairing value, and keeps the three results in reusable growable buffers. Tokenize
 * resizes those buffers, fills them in one pass and sets the flags and mode. The segment views
 * that GetTokenKinds, GetBracketKinds and GetDepths return are assigned only at the end of
 * Tokenize. SaveState and RestoreState copy the token and bracket kinds to and from a second pair
 * of buffers; depths, flags and mode are not part of that copy.
 */
using System;
using System.Collections.Generic;

internal sealed class BracketTokenizer {
    /// <summary>
    /// Per-item results indexed by position in the text; Tokenize sizes them and they are reused
    /// across calls.
    /// </summary>
    private GrowableBuffer2<TokenType> tokenKinds;
    private GrowableBuffer2<BracketKind> bracketKinds;
    private GrowableBuffer2<int> depths;
    /// <summary>
    /// Snapshot targets for SaveState; they hold only token and bracket kinds.
    /// </summary>
    private GrowableBuffer2<TokenType> savedTokenKinds;
    private GrowableBuffer2<BracketKind> savedBracketKinds;
    private GrowableBuffer2<sbyte> levelBuffer;
    private sbyte mode;
    private bool hasBrackets;
    private bool hasQuotes;
    private bool hasSpecials;
    private BufferSegment<TokenType> tokenKindsView;
    private BufferSegment<BracketKind> bracketKindsView;
    private BufferSegment<int> depthsView;
    private readonly List<int> openBrackets = new List<int>();

    public BracketTokenizer() {
    }

    public sbyte GetMode() {
        return mode;
    }

    private void SetMode(sbyte value) {
        mode = value;
    }

    public bool HasBrackets() {
        return hasBrackets;
    }

    private void SetHasBrackets(bool value) {
        hasBrackets = value;
    }

    public bool HasQuotes() {
        return hasQuotes;
    }

    private void SetHasQuotes(bool value) {
        hasQuotes = value;
    }

    public bool HasSpecials() {
        return hasSpecials;
    }

    private void SetHasSpecials(bool value) {
        hasSpecials = value;
    }

    public int GetTokenCount() {
        return tokenKinds.GetCount();
    }

    public BufferSegment<TokenType> GetTokenKinds() {
        return tokenKindsView;
    }

    private void SetTokenKinds(BufferSegment<TokenType> value) {
        tokenKindsView = value;
    }

    public BufferSegment<BracketKind> GetBracketKinds() {
        return bracketKindsView;
    }

    private void SetBracketKinds(BufferSegment<BracketKind> value) {
        bracketKindsView = value;
    }

    public BufferSegment<int> GetDepths() {
        return depthsView;
    }

    private void SetDepths(BufferSegment<int> value) {
        depthsView = value;
    }

    public void Tokenize(ReadOnlySpan<char> text, sbyte mode) {
        // The buffers are sized to CountTokens before filling, and index advances once per reader
        // item, so these two counts must agree for every write to stay in range.
        int length = text.CountTokens();
        tokenKinds.SetCount(length);
        bracketKinds.SetCount(length);
        depths.SetCount(length);
        openBrackets.Clear();
        SetMode(mode);
        // The flags are cleared so they describe only the text being tokenized now.
        SetHasBrackets(false);
        SetHasQuotes(false);
        SetHasSpecials(false);
        int index = 0;
        SpanReader reader = new SpanReader(text);
        while (reader.MoveNext()) {
            CodePoint codePoint = reader.Current();
            PackedTag tag = CodePoint.GetTag(codePoint);
            TokenType tokenType = tag.GetKind();
            tokenKinds[index] = tokenType;
            // Bidi embedding and override kinds (LRE, LRO, RLE, RLO, PDF) set the flag read by
            // HasQuotes, and isolate kinds (LRI, RLI, FSI, PDI) set the one read by HasSpecials;
            // all other kinds change no flag.
            switch (tokenType) {
                case TokenType.LRE:
                case TokenType.LRO:
                case TokenType.RLE:
                case TokenType.RLO:
                case TokenType.PDF:
                    SetHasQuotes(true);
                    break;
                case TokenType.LRI:
                case TokenType.RLI:
                case TokenType.FSI:
                case TokenType.PDI:
                    SetHasSpecials(true);
                    break;
            }

            BracketKind bracketKind = tag.GetSubKind();
            bracketKinds[index] = bracketKind;
            // Only opening and closing brackets write depths, and other positions keep whatever
            // the buffer held after SetCount. An opener resolves the code point taken from its
            // tag's index, and a closer resolves its own code point.
            switch (bracketKind) {
                case BracketKind.Open:
                    tag.TryGetIndex(out var pair);
                    depths[index] = CodePoint.Resolve(pair).GetValue();
                    SetHasBrackets(true);
                    break;
                case BracketKind.Close:
                    depths[index] = CodePoint.Resolve(codePoint).GetValue();
                    SetHasBrackets(true);
                    break;
            }

            index++;
        }

        // The views are captured after the loop so they span exactly the entries just written.
        SetTokenKinds(tokenKinds.GetSpan());
        SetBracketKinds(bracketKinds.GetSpan());
        SetDepths(depths.GetSpan());
    }

    /// <summary>
    /// Replaces any earlier snapshot with the current token and bracket kinds; RestoreState copies
    /// them back into the live buffers.
    /// </summary>
    public void SaveState() {
        savedTokenKinds.ClearItems();
        ArrayView<TokenType> tokens = (ArrayView<TokenType>)tokenKinds.GetSpan();
        savedTokenKinds.AddRange(in tokens);
        savedBracketKinds.ClearItems();
        ArrayView<BracketKind> brackets = (ArrayView<BracketKind>)bracketKinds.GetSpan();
        savedBracketKinds.AddRange(in brackets);
    }

    public void RestoreState() {
        tokenKinds.ClearItems();
        ArrayView<TokenType> tokens = (ArrayView<TokenType>)savedTokenKinds.GetSpan();
        tokenKinds.AddRange(in tokens);
        bracketKinds.ClearItems();
        ArrayView<BracketKind> brackets = (ArrayView<BracketKind>)savedBracketKinds.GetSpan();
        bracketKinds.AddRange(in brackets);
    }

    /// <summary>
    /// Each call clears the one shared level buffer before appending count entries.
    /// </summary>
    public BufferSegment<sbyte> GetLevelSlice(int count) {
        levelBuffer.ClearItems();
        return levelBuffer.AddRange(count, false);
    }
}
