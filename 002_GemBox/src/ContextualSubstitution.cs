/*
 * Replaces a single glyph with a substitute when that glyph and its neighbours match coverage
 * tables. Read parses the subtable fields in sequence. It then loads the main coverage plus one
 * coverage for each backtrack position and each lookahead position, all located relative to the
 * subtable offset. TryApply checks the glyph itself, then the glyphs before and after it. On a
 * full match it writes the substitute chosen by the glyph's coverage index back into the run.
 */
using System;

internal sealed class ContextualSubstitution : ProcessorBase {
    readonly ushort[] substitutes;
    readonly CharacterMapBase coverage;
    readonly CharacterMapBase[] backtrackCoverages;
    readonly CharacterMapBase[] lookaheadCoverages;

    ContextualSubstitution(ushort[] substitutes, CharacterMapBase coverage, CharacterMapBase[] backtrackCoverages, CharacterMapBase[] lookaheadCoverages, ParseContext2 context) : base(context) {
        this.substitutes = substitutes;
        this.coverage = coverage;
        this.backtrackCoverages = backtrackCoverages;
        this.lookaheadCoverages = lookaheadCoverages;
    }

    /// <summary>
    /// The fields come in this order: coverage offset, backtrack count and offsets, lookahead count
    /// and offsets, substitute count and glyph ids. Every sequential field is read before any
    /// coverage table is read from its own position. Each pooled offset buffer that was created is
    /// disposed in a finally block, lookahead before backtrack.
    /// </summary>
    public static ContextualSubstitution Read(ByteReader reader, long offset, ParseContext2 context) {
        ushort coverageOffset = reader.ReadOffset16();
        ushort backtrackCount = reader.ReadUInt16();
        var backtrackBuffer = new PooledBuffer3<ushort>(backtrackCount);
        try {
            Span<ushort> backtrackOffsets = backtrackBuffer.GetSpan();
            reader.ReadUInt16Array(backtrackOffsets);
            ushort lookaheadCount = reader.ReadUInt16();
            var lookaheadBuffer = new PooledBuffer3<ushort>(lookaheadCount);
            try {
                Span<ushort> lookaheadOffsets = lookaheadBuffer.GetSpan();
                reader.ReadUInt16Array(lookaheadOffsets);
                ushort substituteCount = reader.ReadUInt16();
                ushort[] substitutes = reader.ReadUInt16Array((int) substituteCount);
                var coverage = CharacterMapBase.Read(reader, offset + coverageOffset);
                var backtrackCoverages = CharacterMapBase.ReadArray(reader, offset, backtrackOffsets);
                var lookaheadCoverages = CharacterMapBase.ReadArray(reader, offset, lookaheadOffsets);
                return new ContextualSubstitution(substitutes, coverage, backtrackCoverages, lookaheadCoverages, context);
            } finally {
                lookaheadBuffer.Dispose();
            }
        } finally {
            backtrackBuffer.Dispose();
        }
    }

    public override bool TryApply(ShapingContext context, ByteSource source, GlyphRun3 run, FourCharCode feature, int index, int count) {
        ushort glyphId = run[index].GetGlyphId();
        if (glyphId == 0)
            return false;

        if (coverage.GetCoverageIndex(glyphId) <= -1)
            return false;

        // This rejects a context that would run past the range. For example, with count 5, index 1
        // and two backtrack coverages, only one glyph lies before the index, so the result is
        // false.
        if (index < backtrackCoverages.Length || count - index - 1 < lookaheadCoverages.Length)
            return false;

        // Backtrack coverage i is tested against the glyph i+1 places before index, nearest first.
        // Lookahead coverage i is tested against the glyph i+1 places after it. Glyph id 0
        // anywhere in the context fails the match.
        for (var i = 0; i < backtrackCoverages.Length; i++) {
            ushort backtrackGlyph = run[index - 1 - i].GetGlyphId();
            if (backtrackGlyph == 0 || backtrackCoverages[i].GetCoverageIndex(backtrackGlyph) < 0)
                return false;
        }

        for (var i = 0; i < lookaheadCoverages.Length; i++) {
            ushort lookaheadGlyph = run[index + 1 + i].GetGlyphId();
            if (lookaheadGlyph == 0 || lookaheadCoverages[i].GetCoverageIndex(lookaheadGlyph) < 0)
                return false;
        }

        var substituted = false;
        // The substitute at the glyph's coverage index replaces the glyph at index. The result is
        // false only when the substitute list has no entry at that coverage index.
        int coverageIndex = coverage.GetCoverageIndex(glyphId);
        if (coverageIndex < substitutes.Length) {
            run.SetGlyph(index, substitutes[coverageIndex]);
            substituted = true;
        }

        return substituted;
    }
}
