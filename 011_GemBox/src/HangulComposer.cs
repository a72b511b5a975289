internal sealed partial class HangulComposer : FeatureShaper {
    public HangulComposer(Script script, IFontSource2 fontSource) : base(script, ShapeFlags.None, fontSource) {
    }
    /// <summary>
    /// Tags for jamo left uncomposed: lead, vowel and trailing.
    /// </summary>
    private static readonly DrawableNode LeadingJamoFeature = DrawableNode.FromTag(StringTable.GetString(-1060717984));
    private static readonly DrawableNode VowelJamoFeature = DrawableNode.FromTag(StringTable.GetString(-1060717957));
    private static readonly DrawableNode TrailingJamoFeature = DrawableNode.FromTag(StringTable.GetString(-1060718002));
    /// <summary>
    /// Indexed [state, category]; each entry is {action, next state}, and new byte[2] is {0, 0}.
    /// State 1 follows a lead, 2 an LV syllable or a vowel after a lead, and 3 an LVT syllable or a
    /// tail after state 2. Action 1 handles a precomposed syllable, 2 composes jamo, 4 places a
    /// tone mark after a syllable (states 2 and 3), and 5 handles a tone mark in states 0 and 1.
    /// </summary>
    private static readonly byte[,][] Transitions = new byte[,][]{{new byte[2], new byte[]{0, 1}, new byte[2], new byte[2], new byte[]{1, 2}, new byte[]{1, 3}, new byte[]{5, 0}}, {new byte[2], new byte[]{0, 1}, new byte[]{2, 2}, new byte[2], new byte[]{1, 2}, new byte[]{1, 3}, new byte[]{5, 0}}, {new byte[2], new byte[]{0, 1}, new byte[2], new byte[]{2, 3}, new byte[]{1, 2}, new byte[]{1, 3}, new byte[]{4, 0}}, {new byte[2], new byte[]{0, 1}, new byte[2], new byte[2], new byte[]{1, 2}, new byte[]{1, 3}, new byte[]{4, 0}}};
    /// <summary>
    /// Adds all three jamo features across the whole range; ApplyJoiningCorrections later assigns
    /// them glyph by glyph.
    /// </summary>
    protected override void ApplyNoOp(GlyphRun2 glyphs, int start, int count) {
        AddFeature(glyphs, start, count, LeadingJamoFeature, false, null, null);
        AddFeature(glyphs, start, count, VowelJamoFeature, false, null, null);
        AddFeature(glyphs, start, count, TrailingJamoFeature, false, null, null);
    }
    /// <summary>
    /// A BlendSettings run is composed through the Transitions state machine; any other run only
    /// gets category-based tags.
    /// </summary>
    protected override void ApplyJoiningCorrections(GlyphRun2 glyphs, int start, int count) {
        // Every glyph in the range gets the decomposition feature before either branch below runs.
        for (int position = start; position < start + count; position++) {
            glyphs.SetFeature(position, FeatureShaper.DecompositionFeature);
        }
        BlendSettings run = glyphs as BlendSettings;
        if (run != null) {
            // The state is local, so each call starts at 0 and no syllable carries over from an
            // earlier range.
            int state = 0;
            for (int index = 0; index < count; index++) {
                // The helpers below merge and move glyphs, so the position is rechecked against
                // the run's current count.
                if (index + start >= run.Count()) {
                    return;
                }
                FrameState2 glyph = run[index + start];
                int category = GetCategory(glyph.GetStatus());
                byte[] transition = Transitions[state, category];
                byte action = transition[0];
                state = transition[1];
                switch (action) {
                case 1:
                    // A precomposed syllable is handed to ProcessLeadingJamo only when its format
                    // code is 0; otherwise only the state changes.
                    if (glyph.GetFormatCode() == 0) {
                        // The helpers return an absolute run position; subtracting start turns it
                        // back into a loop index, and the loop increment resumes just after it.
                        index = ProcessLeadingJamo(run, glyph, index + start) - start;
                    }
                    break;
                case 2:
                    index = ComposeSyllable(run, glyph, index + start, category) - start;
                    break;
                case 4:
                    PlaceToneMark(run, glyph, index + start);
                    break;
                case 5:
                    index = ProcessSyllable(run, glyph, index + start) - start;
                    break;
                }
            }
            return;
        }
        // Fallback without composition: each glyph is tagged by category alone, and a precomposed
        // syllable (category 4 or 5) receives the features of all the jamo it contains.
        for (int index = 0; index < count; index++) {
            if (index + start >= glyphs.Count()) {
                break;
            }
            switch (GetCategory(glyphs[index + start].GetStatus())) {
            case 1:
                glyphs.ReplaceAt(index + start, LeadingJamoFeature);
                break;
            case 2:
                glyphs.ReplaceAt(index + start, VowelJamoFeature);
                break;
            case 3:
                glyphs.ReplaceAt(index + start, TrailingJamoFeature);
                break;
            case 4:
                glyphs.ReplaceAt(index + start, LeadingJamoFeature);
                glyphs.ReplaceAt(index + start, VowelJamoFeature);
                break;
            case 5:
                glyphs.ReplaceAt(index + start, LeadingJamoFeature);
                glyphs.ReplaceAt(index + start, VowelJamoFeature);
                glyphs.ReplaceAt(index + start, TrailingJamoFeature);
                break;
            }
        }
    }
    /// <summary>
    /// Maps a glyph to its Transitions column: 1 lead, 2 vowel, 3 tail, 4 LV syllable, 5 LVT
    /// syllable, 6 the tone marks U+302E and U+302F (12334 and 12335), 0 anything else.
    /// </summary>
    private static int GetCategory(GlyphId glyph) {
        GraphemeBreakType breakType = GlyphId.GetBreakType(glyph);
        int codePoint = glyph.GetCodePoint();
        switch (breakType) {
        case GraphemeBreakType.HangulLead:
            return 1;
        case GraphemeBreakType.HangulVowel:
            return 2;
        case GraphemeBreakType.HangulTail:
            return 3;
        case GraphemeBreakType.HangulLeadVowel:
            return 4;
        case GraphemeBreakType.HangulLeadVowelTail:
            return 5;
        default:
            return codePoint >= 12334 && codePoint <= 12335 ? 6 : 0;
        }
    }
    /// <summary>
    /// Number of glyphs a syllable ending at this glyph is taken to span: 1 for a precomposed
    /// syllable, 2 for a vowel, 3 for a tail, 0 otherwise.
    /// </summary>
    private static int GetSyllableLength(GlyphId glyph) {
        switch (GetCategory(glyph)) {
        case 4:
        case 5:
            return 1;
        case 2:
            return 2;
        case 3:
            return 3;
        default:
            return 0;
        }
    }
    /// <summary>
    /// Merges the jamo ending at index into one precomposed glyph (lead + vowel, lead + vowel +
    /// tail, or LV + tail) and returns the absolute position the caller resumes from.
    /// </summary>
    private int ComposeSyllable(BlendSettings run, FrameState2 glyph, int index, int category) {
        if (index == 0) {
            return index;
        }
        GlyphId previous = run[index - 1].GetStatus();
        int previousCategory = GetCategory(previous);
        GlyphId syllable = default(GlyphId);
        int leadIndex = -1;
        int vowelIndex = -1;
        int tailIndex = -1;
        if (previousCategory == 4 && category == 3) {
            syllable = previous;
            tailIndex = index;
        } else {
            if (category == 2) {
                leadIndex = index - 1;
                vowelIndex = index;
            } else {
                leadIndex = index - 2;
                vowelIndex = index - 1;
                tailIndex = index;
            }
            GlyphId lead = run[leadIndex].GetStatus();
            GlyphId vowel = run[vowelIndex].GetStatus();
            if (IsLeadingJamo(lead) && IsVowelJamo(vowel)) {
                // Standard Unicode syllable arithmetic: 44032 + (lead index × 21 + vowel index) ×
                // 28. Example: lead 4352 and vowel 4449 give indexes 0 and 0, so 44032 (U+AC00).
                syllable = new GlyphId(44032 + ((lead.GetCodePoint() - 4352) * 21 + (vowel.GetCodePoint() - 4449)) * 28);
            }
        }
        // Without a tail the tail base 4519 is used, which adds 0 below, so lead + vowel yields
        // the bare LV syllable.
        GlyphId tail = tailIndex >= 0 ? run[tailIndex].GetStatus() : new GlyphId(4519);
        if (syllable != default(GlyphId)) {
            if (tail.GetCodePoint() == 4519 || IsTrailingJamo(tail)) {
                // Example: 44032 with tail 4520 gives 44033; the merge happens only if the font
                // maps that code point to a glyph.
                GlyphId composed = new GlyphId(syllable.GetCodePoint() + (tail.GetCodePoint() - 4519));
                ushort glyphIndex;
                if (glyph.GetSource().GetFont().GetFace().TryGetGlyphIndex(composed, out glyphIndex)) {
                    // Three glyphs merge after a vowel (lead + vowel + tail), otherwise two; the
                    // first position keeps the merged glyph and takes the composed code point.
                    int length = previousCategory == 2 ? 3 : 2;
                    int first = index - length + 1;
                    run.MergeGlyphs(first, length - 1, glyphIndex);
                    run[first].SetStatus(composed);
                    return first;
                }
            }
        }
        if (leadIndex >= 0) {
            run.ReplaceAt(leadIndex, LeadingJamoFeature);
        }
        if (vowelIndex >= 0) {
            run.ReplaceAt(vowelIndex, VowelJamoFeature);
        }
        if (tailIndex >= 0) {
            run.ReplaceAt(tailIndex, TrailingJamoFeature);
        }
        // For a precomposed LV followed by an unmerged tail, only the tail was tagged above; the
        // LV glyph goes through ProcessLeadingJamo and the returned position is one past the tail.
        if (previousCategory == 4) {
            glyph = run[index - 1];
            ProcessLeadingJamo(run, glyph, index - 1);
            return index + 1;
        }
        return index;
    }
    /// <summary>
    /// Moves a tone mark in front of the syllable before it, unless the font shapes the mark with a
    /// zero-advance glyph.
    /// </summary>
    private void PlaceToneMark(BlendSettings run, FrameState2 glyph, int index) {
        if (index == 0) {
            return;
        }
        Element7 face = glyph.GetSource().GetFont().GetFace();
        BaselineShift baselineShift = glyph.GetSource().GetBaselineShift();
        TextDecoration decoration = glyph.GetSource().GetDecoration();
        TextFlowDirection direction = run.Root().GetFlowDirection();
        ColorGlyphFormat colorFormat = run.Root().GetColorGlyphFormat();
        System.Collections.Generic.IReadOnlyList<ShapedGlyph> shaped;
        if (face.TryShape(glyph.GetStatus(), baselineShift, decoration, direction, colorFormat, out shaped)) {
            foreach (ShapedGlyph item in shaped) {
                if (item.GetAdvance() == 0) {
                    return;
                }
            }
        }
        // Example: after lead + vowel + tail the predecessor is a tail, length 3, so the mark
        // moves from index to index - 3; after a precomposed syllable it moves back by 1.
        int length = GetSyllableLength(run[index - 1].GetStatus());
        run.MoveGlyph(index, index - length);
    }
    /// <summary>
    /// Code point ranges: leads 4352–4370 (U+1100–U+1112), vowels 4449–4469 and tails 4520–4546,
    /// matching the bases used in ComposeSyllable.
    /// </summary>
    private static bool IsLeadingJamo(GlyphId glyph) {
        return CharRanges.IsInRange((uint)glyph.GetCodePoint(), 4352u, 4370u);
    }
    private static bool IsVowelJamo(GlyphId glyph) {
        return CharRanges.IsInRange((uint)glyph.GetCodePoint(), 4449u, 4469u);
    }
    private static bool IsTrailingJamo(GlyphId glyph) {
        return CharRanges.IsInRange((uint)glyph.GetCodePoint(), 4520u, 4546u);
    }
}
