/*
 * Shapes syllable-based scripts: ApplyNoOp adds a fixed, ordered series of features to a glyph
 * range, ApplyJoiningCorrections splits glyphs that have a decomposition entry, and
 * ReorderSyllables, passed as the callback for Feature12, reorders each syllable. Glyph flags and
 * syllable categories come from each glyph's Outline, and per-script choices come from the profile
 * picked in the constructor, whose bxjt value drives reph placement. ClassifyConsonant and
 * WouldSubstitute test a consonant by loading glyphs into a scratch buffer and running the font's
 * lookup for one feature. Malayalam and Tamil get special cases in base search, matra moving and
 * pre-base reordering.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyllableCategory = ShapingTables.SyllableCategory;
using CharFlags = ShapingTables.CharFlags;

internal sealed partial class GlyphShaper : FeatureShaper
{
    #region Fields
    readonly IFontSource2 _context;
    /// <summary>
    /// Chosen per script from ShapingTables.cfxx, falling back to bxjp; its bxjt value picks where
    /// a reph is placed in ReorderSyllables.
    /// </summary>
    ShapingTables.ShapingProfile _syllablePattern;
    readonly bool _convertingToOpenTypeSyllables;
    #endregion

    #region Constructors
    public GlyphShaper(Script script, DrawableNode node, IFontSource2 fontSource) : base(script, ShapeFlags.None, fontSource)
    {
        this._context = fontSource;

        // Try to get syllable pattern for specific script.
        if (ShapingTables.cfxx.ContainsKey(script))
            _syllablePattern = ShapingTables.cfxx[script];
        else
            _syllablePattern = ShapingTables.ShapingProfile.bxjp;

        // True only when the profile's bxjq flag is set and the node's text does not end with one
        // particular table string.
        this._convertingToOpenTypeSyllables = _syllablePattern.bxjq &&
            !node.ToString().EndsWith(StringTable.bvwc(-1060718015));
    }
    #endregion

    #region Construction

    /// <summary>
    /// Built once per type from three ShapingTables arrays and shared by every instance.
    /// </summary>
    static readonly KeywordMatcher SyllableMatcher = new KeywordMatcher(ShapingTables.bxjm(), ShapingTables.bxjn(), ShapingTables.bxjo());

    /// <summary>
    /// Feature tags resolved once from the string table: Feature04, Feature07 and Feature09 drive
    /// consonant classification, Feature04 also marks pre-base forms, and Feature13 is added to a
    /// syllable's leading pre-base matra.
    /// </summary>
    static readonly DrawableNode Feature01 = DrawableNode.aacu(StringTable.bvwc(-1060717991));
    static readonly DrawableNode Feature02 = DrawableNode.aacu(StringTable.bvwc(-1060717652));
    static readonly DrawableNode Feature03 = DrawableNode.aacu(StringTable.bvwc(-1060717657));
    static readonly DrawableNode Feature04 = DrawableNode.aacu(StringTable.bvwc(-1060717638));
    static readonly DrawableNode Feature05 = DrawableNode.aacu(StringTable.bvwc(-1060717683));
    static readonly DrawableNode Feature06 = DrawableNode.aacu(StringTable.bvwc(-1060717696));
    static readonly DrawableNode Feature07 = DrawableNode.aacu(StringTable.bvwc(-1060717669));
    static readonly DrawableNode Feature08 = DrawableNode.aacu(StringTable.bvwc(-1060717586));
    static readonly DrawableNode Feature09 = DrawableNode.aacu(StringTable.bvwc(-1060717599));
    static readonly DrawableNode Feature10 = DrawableNode.aacu(StringTable.bvwc(-1060717580));
    static readonly DrawableNode Feature11 = DrawableNode.aacu(StringTable.bvwc(-1060717617));
    static readonly DrawableNode Feature12 = DrawableNode.aacu(StringTable.bvwc(-1060717630));
    static readonly DrawableNode Feature13 = DrawableNode.aacu(StringTable.bvwc(-1060718218));
    static readonly DrawableNode Feature14 = DrawableNode.aacu(StringTable.bvwc(-1060717611));
    static readonly DrawableNode Feature15 = DrawableNode.aacu(StringTable.bvwc(-1060717784));
    static readonly DrawableNode Feature16 = DrawableNode.aacu(StringTable.bvwc(-1060717789));
    static readonly DrawableNode Feature17 = DrawableNode.aacu(StringTable.bvwc(-1060717770));
    static readonly DrawableNode Feature18 = DrawableNode.aacu(StringTable.bvwc(-1060717815));
    static readonly DrawableNode Feature19 = DrawableNode.aacu(StringTable.bvwc(-1060717796));
    static readonly DrawableNode Feature20 = DrawableNode.aacu(StringTable.bvwc(-1060717801));
    static readonly DrawableNode Feature21 = DrawableNode.aacu(StringTable.bvwc(-1060717718));

    /// <summary>
    /// Features are added in the order of these calls, with the base class's medial and initial
    /// features first; PrepareMedialFeature and PrepareFeature02 are passed for two of them, and
    /// ReorderSyllables as the last argument for Feature12.
    /// </summary>
    protected override void ApplyNoOp(GlyphRun2 run, int start, int count)
    {
        AddFeature(run, start, count, FeatureShaper.MedialFeature, true, PrepareMedialFeature, null);
        AddFeature(run, start, count, FeatureShaper.InitialFeature, true, null, null);
        AddFeature(run, start, count, Feature02, true, PrepareFeature02, null);
        AddFeature(run, start, count, Feature03, true, null, null);
        AddFeature(run, start, count, Feature01, false, null, null);
        AddFeature(run, start, count, Feature05, true, null, null);
        AddFeature(run, start, count, Feature04, false, null, null);
        AddFeature(run, start, count, Feature07, false, null, null);
        AddFeature(run, start, count, Feature06, false, null, null);
        AddFeature(run, start, count, Feature08, false, null, null);
        AddFeature(run, start, count, Feature09, false, null, null);
        AddFeature(run, start, count, Feature10, true, null, null);
        AddFeature(run, start, count, Feature11, true, null, null);
        AddFeature(run, start, count, Feature12, false, null, ReorderSyllables);
        AddFeature(run, start, count, Feature13, false, null, null);
        AddFeature(run, start, count, Feature16, true, null, null);
        AddFeature(run, start, count, Feature14, true, null, null);
        AddFeature(run, start, count, Feature15, true, null, null);
        AddFeature(run, start, count, Feature17, true, null, null);
        AddFeature(run, start, count, Feature18, true, null, null);
        AddFeature(run, start, count, Feature19, true, null, null);
        AddFeature(run, start, count, Feature20, true, null, null);
        AddFeature(run, start, count, Feature21, true, null, null);
    }

    protected override void ApplyJoiningCorrections(GlyphRun2 run, int start, int count)
    {
        // Runs that are not BlendSettings are left unchanged; ReorderSyllables opens with the same
        // check.
        var glyphs = run as BlendSettings;
        if (glyphs == null)
            return;

        // Scratch space for one glyph's mapped ids; a decomposition longer than 16 entries would
        // make Slice throw.
        Span<ushort> buffer = stackalloc ushort[16];
        // Walking from the end keeps the lower indexes, which are still to be visited, in place
        // when awaw changes the run at index.
        for (int index = start + count - 1; index >= start; index--)
        {
            FrameState2 glyph = glyphs[index];
            Element7 font = glyph.GetSource().aulp().brxy();
            // ShapingTables.cfxy is tried before bxf.acql(); a code found in neither is skipped,
            // and a null entry found in either also leaves the glyph as it is.
            if (!ShapingTables.cfxy.TryGetValue(glyph.GetStatus().bosu(), out int[] decomposition))
                if (!bxf.acql().TryGetValue(glyph.GetStatus().bosu(), out decomposition))
                    continue;
            if (decomposition != null)
            {
                Span<ushort> glyphIds = buffer.Slice(0, decomposition.Length);
                for (int i = 0; i < decomposition.Length; i++)
                {
                    // Each decomposition code is mapped to the font's glyph id through the font's
                    // lookup method.
                    font.__nf4e966bacf76fcb3b49296c1(new GlyphId(decomposition[i]), out ushort glyphId);
                    glyphIds[i] = glyphId;
                }
                // The mapped ids are written at index, then the following loop gives the glyphs
                // from index onward the original decomposition codes as their status, one per
                // entry.
                glyphs.awaw(index, glyphIds);
                for (int i = 0; i < decomposition.Length; i++)
                    glyphs[index + i].SetStatus(new GlyphId(decomposition[i]));
            }
        }
    }
    #endregion

    #region Syllabification methods

    static int GetUpperCategory(GlyphId glyphId)
    {
        // The mixed value's bits above the low byte give the category; for a mixed value of 0x0305
        // this returns 3.
        return BitMixer.ayqv((uint)glyphId.bosu()) >> 8;
    }

    static int GetLowerCategoryFlag(GlyphId glyphId)
    {
        // The low byte becomes a single-bit mask; for a mixed value of 0x0305 the low byte is 5
        // and the result is 32.
        return 1 << (BitMixer.ayqv((uint)glyphId.bosu()) & 0xFF);
    }

    /// <summary>
    /// The sequence needs at least three glyphs, since pairs (0,1) and (1,2) are tested. Checks run
    /// in the order Feature07, Feature09, Feature04 and the first hit wins, so a Feature07 hit
    /// gives Below_C even if Feature09 would also apply; no hit gives Base_C.
    /// </summary>
    SyllableCategory ClassifyConsonant(BlendSettings glyphs, ReadOnlySpan<FrameState2> sequence)
    {
        if (WouldSubstitute(glyphs, in Feature07, sequence.Slice(0, 2)) ||
            WouldSubstitute(glyphs, in Feature07, sequence.Slice(1, 2)))
        {
            return SyllableCategory.Below_C;
        }

        if (WouldSubstitute(glyphs, in Feature09, sequence.Slice(0, 2)) ||
            WouldSubstitute(glyphs, in Feature09, sequence.Slice(1, 2)))
        {
            return SyllableCategory.Post_C;
        }

        if (WouldSubstitute(glyphs, in Feature04, sequence.Slice(0, 2)) ||
            WouldSubstitute(glyphs, in Feature04, sequence.Slice(1, 2)))
        {
            return SyllableCategory.Post_C;
        }

        return SyllableCategory.Base_C;
    }

    /// <summary>
    /// Loads the sequence into glyphs as a scratch buffer, tags each glyph with feature, runs the
    /// font's lookup once and reports whether the glyph count changed. A one-to-one substitution
    /// keeps the count and reads as false; two glyphs forming one, length 2 to 1, read as true.
    /// </summary>
    bool WouldSubstitute(BlendSettings glyphs, in DrawableNode feature, ReadOnlySpan<FrameState2> sequence)
    {
        glyphs.awau();

        for (int i = 0; i < sequence.Length; i++)
        {
            glyphs.awar(sequence[i], i);
            glyphs.__na6b510f3e1b8fddbcfcf3bbb(i, feature);
        }

        Element7 font = sequence[0].GetSource().aulp().brxy();
        // Without a lookup table from the font nothing can substitute, so the result is false.
        if (font.__n496883b2754d3face2fab1e1(out ClipState lookup))
        {
            var cursor = new GlyphCursor(font, glyphs, 0, default);
            int length = glyphs.__ncf5c546f4a9a735e8167759e();
            int end = length;
            int position = length;
            int matched = 0;
            // Both buffer sizes are clamped from the current length by LookupMatcher.
            int buffer64 = LookupMatcher.ClampBuffer64(glyphs.__ncf5c546f4a9a735e8167759e());
            int buffer1024 = LookupMatcher.ClampBuffer1024(glyphs.__ncf5c546f4a9a735e8167759e());
            int state = 0;
            lookup.abcs(font, glyphs, ref cursor, in feature, zyt(), 0, ref position, ref matched, ref end, buffer64, buffer1024, ref state);
            return glyphs.__ncf5c546f4a9a735e8167759e() != length;
        }

        return false;
    }

    static bool IsConsonant(FrameState2 glyph)
    {
        // A null Outline counts as no match here, as in IsJoiner and IsHalant; the V, Placeholder,
        // DottedCircle, Ra and CM flags also count as consonant.
        return glyph.Outline != null && (glyph.Outline.ayrz() & (CharFlags.C | CharFlags.V | CharFlags.Placeholder | CharFlags.DottedCircle | CharFlags.Ra | CharFlags.CM)) != 0;
    }

    static bool IsJoiner(FrameState2 glyph)
    {
        return glyph.Outline != null && (glyph.Outline.ayrz() & (CharFlags.ZWNJ | CharFlags.ZWJ)) != 0;
    }

    static bool IsHalant(FrameState2 glyph)
    {
        return glyph.Outline != null && (glyph.Outline.ayrz() & (CharFlags.H | CharFlags.Coeng)) != 0;
    }

    /// <summary>
    /// Returns the first index after start whose ayse value differs from start's, or end. Glyphs
    /// with no Outline give null, so neighbouring outline-less glyphs form one syllable. With
    /// values 1, 1, 2, start 0 and end 3 it returns 2; a start at or past end is returned
    /// unchanged.
    /// </summary>
    static int FindSyllableEnd(GlyphRun2 run, int start, int end)
    {
        if (start >= end)
            return start;

        int? syllable = run[start].Outline?.ayse();
        while (++start < end && run[start].Outline?.ayse() == syllable) ;
        return start;
    }

    /// <summary>
    /// Each pass of the outer loop handles one syllable: find the base, move pre-base matras, place
    /// the reph, move a pre-base form, then mark a leading pre-base matra. Whenever awas moves a
    /// glyph across baseIndex, matraEnd or rephPos, that index has to be adjusted, as the steps
    /// below do.
    /// </summary>
    void ReorderSyllables(GlyphRun2 run, int start, int count)
    {
        var glyphs = run as BlendSettings;
        if (glyphs == null)
            return;

        int end = start + count;

        int syllableStart = start;
        int syllableEnd = FindSyllableEnd(glyphs, start, end);
        while (syllableStart < end)
        {
            // If the syllable's font offers no lookup table, this syllable and all later ones in
            // the range are left as they are.
            if (!glyphs[syllableStart].GetSource().aulp().brxy().__n496883b2754d3face2fab1e1(out ClipState lookup))
                break;

            // hasPrebase records whether the lookup reports Feature04 for the script; the list it
            // returns is not kept.
            bool hasPrebase = lookup.abct(in Feature04, zyt(), out List<(DrawableNode, ushort, cuo)> _);

            // Find the base consonant.
            int baseIndex;
            // Every pass that reaches a glyph with category Base_C or higher ends in break, so
            // only the first such glyph is considered, and baseIndex stays at syllableEnd when
            // none exists.
            for (baseIndex = syllableStart; baseIndex < syllableEnd; baseIndex++)
            {
                GlyphProperties properties = glyphs[baseIndex].Outline;
                if (properties == null || properties.aysb() < SyllableCategory.Base_C)
                    continue;

                // A later glyph with a dirty Feature04 entry that is not fixed, is absolute and is
                // not final becomes the base after skipping halants, and is marked Base_C;
                // clearing hasPrebase then skips pre-base form reordering below.
                if (hasPrebase && baseIndex + 1 < syllableEnd)
                {
                    for (int i = baseIndex + 1; i < syllableEnd; i++)
                    {
                        FrameState2 glyph = glyphs[i];
                        if (glyph.GetEntries().FindIndex(entry => entry.GetSource() == Feature04 && entry.IsDirty()) >= 0)
                        {
                            if (glyph.IsFixed() || !glyph.IsAbsolute() || glyph.IsFinal())
                                break;
                            baseIndex = i;
                            while (baseIndex < syllableEnd && IsHalant(glyphs[baseIndex]))
                                baseIndex++;
                            GlyphProperties baseProperties = baseIndex < syllableEnd ? glyphs[baseIndex].Outline : null;
                            if (baseProperties == null)
                                break;
                            baseProperties.aysc(SyllableCategory.Base_C);
                            hasPrebase = false;
                            break;
                        }
                    }
                }

                // Malayalam: after the base, the pattern joiners, halant, joiners, Below_C
                // consonant promotes that consonant to base; the scan stops at the first step that
                // does not fit.
                if (zyt() == Script.Malayalam)
                {
                    for (int i = baseIndex + 1; i < syllableEnd; i++)
                    {
                        while (i < syllableEnd && IsJoiner(glyphs[i]))
                            i++;
                        if (i == syllableEnd || !IsHalant(glyphs[i]))
                            break;
                        i++;
                        while (i < syllableEnd && IsJoiner(glyphs[i]))
                            i++;
                        if (i < syllableEnd && IsConsonant(glyphs[i]) && glyphs[i].Outline?.aysb() == SyllableCategory.Below_C)
                        {
                            baseIndex = i;
                            glyphs[baseIndex].Outline?.aysc(SyllableCategory.Base_C);
                        }
                    }
                }

                // A base at the syllable start, or no base found, is kept without the step back
                // below.
                if (syllableStart >= baseIndex || baseIndex >= syllableEnd)
                    break;
                GlyphProperties lastProperties = glyphs[baseIndex].Outline;
                // A chosen glyph whose category is above Base_C is not itself the base, so the
                // glyph before it is taken.
                if (lastProperties != null && lastProperties.aysb() > SyllableCategory.Base_C)
                    baseIndex--;
                break;
            }

            // With no base, if the last glyph's flags are exactly ZWJ, the base moves onto it.
            if (baseIndex == syllableEnd && syllableStart < baseIndex)
            {
                if (glyphs[baseIndex - 1].Outline?.ayrz() == CharFlags.ZWJ)
                    baseIndex--;
            }

            if (baseIndex < syllableEnd)
            {
                // Moves the base back over glyphs with no Outline or with N, H or Coeng flags,
                // stopping at the syllable start.
                while (syllableStart < baseIndex)
                {
                    GlyphProperties properties = glyphs[baseIndex].Outline;
                    if (properties != null && (properties.ayrz() & (CharFlags.N | CharFlags.H | CharFlags.Coeng)) == 0)
                        break;
                    baseIndex--;
                }
            }

            // Move pre-base matras after the last halant before the base.
            if (syllableStart + 1 < syllableEnd && syllableStart < baseIndex)
            {
                // With no base, matraEnd is two before the end, otherwise one before the base; a
                // five-glyph syllable with no base gives matraEnd 3.
                int matraEnd = baseIndex == syllableEnd ? baseIndex - 2 : baseIndex - 1;
                Script script = zyt();
                // Outside Malayalam and Tamil, matraEnd backs over glyphs without M, H or Coeng
                // flags; a halant that is not Pre_M there is kept, stepping past a following
                // joiner, otherwise matraEnd falls to syllableStart and no matra is moved.
                if (script != Script.Malayalam && script != Script.Tamil)
                {
                    while (matraEnd > syllableStart)
                    {
                        GlyphProperties properties = glyphs[matraEnd].Outline;
                        if (properties == null || (properties.ayrz() & (CharFlags.M | CharFlags.H | CharFlags.Coeng)) != 0)
                            break;
                        matraEnd--;
                    }

                    FrameState2 glyph = glyphs[matraEnd];
                    if (IsHalant(glyph) && glyph.Outline?.aysb() != SyllableCategory.Pre_M)
                    {
                        if (matraEnd + 1 < syllableEnd && IsJoiner(glyphs[matraEnd + 1]))
                            matraEnd++;
                    }
                    else
                    {
                        matraEnd = syllableStart;
                    }
                }

                // Scanning back from matraEnd, each Pre_M glyph is moved to matraEnd with awas and
                // matraEnd drops by one, so the moved matras keep their order; the base index
                // moves down when a matra leaves from before it to a place at or past it.
                if (syllableStart < matraEnd && glyphs[matraEnd].Outline?.aysb() != SyllableCategory.Pre_M)
                {
                    for (int i = matraEnd; i > syllableStart; i--)
                    {
                        if (glyphs[i - 1].Outline?.aysb() == SyllableCategory.Pre_M)
                        {
                            int from = i - 1;
                            if (from < baseIndex && baseIndex <= matraEnd)
                                baseIndex--;
                            glyphs.awas(from, matraEnd);
                            matraEnd--;
                        }
                    }
                }
            }

            // Reph positioning.
            FrameState2 first = glyphs[syllableStart];
            // A reph is handled when the first glyph is Ra_To_Become_Reph and exactly one of two
            // holds: its flags equal Repha, or it is absolute and not final.
            if (syllableStart + 1 < syllableEnd &&
                first.Outline?.aysb() == SyllableCategory.Ra_To_Become_Reph &&
                (first.Outline?.ayrz() == CharFlags.Repha) != (first.IsAbsolute() && !first.IsFinal()))
            {
                int rephPos = syllableStart;
                SyllableCategory rephPosition = _syllablePattern.bxjt;
                bool placed = false;
                // After_Post skips these searches and goes straight to the fallbacks.
                if (rephPosition != SyllableCategory.After_Post)
                {
                    // First try: just after the first halant before the base, or after a joiner
                    // that follows that halant.
                    rephPos = syllableStart + 1;
                    while (rephPos < baseIndex && !IsHalant(glyphs[rephPos]))
                        rephPos++;
                    if (rephPos < baseIndex && IsHalant(glyphs[rephPos]))
                    {
                        if (rephPos + 1 < baseIndex && IsJoiner(glyphs[rephPos + 1]))
                            rephPos++;
                        placed = true;
                    }

                    // After_Main: from the base forward while the next glyph's category is at most
                    // After_Main.
                    if (!placed && rephPosition == SyllableCategory.After_Main)
                    {
                        rephPos = baseIndex;
                        while (rephPos + 1 < syllableEnd)
                        {
                            GlyphProperties properties = glyphs[rephPos + 1].Outline;
                            if (properties == null || properties.aysb() > SyllableCategory.After_Main)
                                break;
                            rephPos++;
                        }
                        placed = rephPos < syllableEnd;
                    }

                    // After_Sub: from the base forward until the next glyph has the Post_C,
                    // After_Post or SMVD bit, tested as flags.
                    if (!placed && rephPosition == SyllableCategory.After_Sub)
                    {
                        rephPos = baseIndex;
                        while (rephPos + 1 < syllableEnd)
                        {
                            GlyphProperties properties = glyphs[rephPos + 1].Outline;
                            if (properties == null || (properties.aysb() & (SyllableCategory.Post_C | SyllableCategory.After_Post | SyllableCategory.SMVD)) != 0)
                                break;
                            rephPos++;
                        }
                        placed = rephPos < syllableEnd;
                    }
                }

                // For After_Post this halant search is the first placement tried.
                if (!placed)
                {
                    rephPos = syllableStart + 1;
                    while (rephPos < baseIndex && !IsHalant(glyphs[rephPos]))
                        rephPos++;
                    if (rephPos < baseIndex && IsHalant(glyphs[rephPos]))
                    {
                        if (rephPos + 1 < baseIndex && IsJoiner(glyphs[rephPos + 1]))
                            rephPos++;
                        placed = true;
                    }
                }

                // Last resort: the syllable's end, backing over SMVD glyphs; if that lands on a
                // halant, it steps back once for each glyph between base and it whose flags are
                // exactly M.
                if (!placed)
                {
                    rephPos = syllableEnd - 1;
                    while (rephPos > syllableStart && glyphs[rephPos].Outline?.aysb() == SyllableCategory.SMVD)
                        rephPos--;
                    if (IsHalant(glyphs[rephPos]))
                    {
                        for (int i = baseIndex + 1; i < rephPos; i++)
                            if (glyphs[i].Outline?.ayrz() == CharFlags.M)
                                rephPos--;
                    }
                }

                // The reph moves from the syllable start to rephPos, so a base between them slides
                // down by one.
                if (rephPos != syllableStart)
                    glyphs.awas(syllableStart, rephPos);

                if (syllableStart < baseIndex && baseIndex <= rephPos)
                    baseIndex--;
            }

            // Pre-base form reordering.
            if (hasPrebase && baseIndex + 1 < syllableEnd)
            {
                // Only the first glyph after the base with a dirty Feature04 entry is handled; if
                // it is not absolute or is final, nothing moves.
                for (int i = baseIndex + 1; i < syllableEnd; i++)
                {
                    FrameState2 glyph = glyphs[i];
                    if (glyph.GetEntries().FindIndex(entry => entry.GetSource() == Feature04 && entry.IsDirty()) >= 0)
                    {
                        if (!glyph.IsAbsolute() || glyph.IsFinal())
                            break;

                        int newPos = baseIndex;
                        Script script = zyt();
                        if (script != Script.Malayalam && script != Script.Tamil)
                        {
                            // Backs the target over glyphs without M, H or Coeng flags; if it then
                            // follows an exact M glyph and another exact M lies between the base
                            // and the glyph, it backs up one more.
                            while (newPos > syllableStart)
                            {
                                GlyphProperties properties = glyphs[newPos - 1].Outline;
                                if (properties == null || (properties.ayrz() & (CharFlags.M | CharFlags.H | CharFlags.Coeng)) != 0)
                                    break;
                                newPos--;
                            }

                            if (newPos > syllableStart && glyphs[newPos - 1].Outline?.ayrz() == CharFlags.M)
                            {
                                for (int j = baseIndex + 1; j < i; j++)
                                {
                                    if (glyphs[j].Outline?.ayrz() == CharFlags.M)
                                    {
                                        newPos--;
                                        break;
                                    }
                                }
                            }
                        }

                        // A target right after a halant and sitting on a joiner moves past the
                        // joiner.
                        if (newPos > syllableStart && IsHalant(glyphs[newPos - 1]) && newPos < syllableEnd && IsJoiner(glyphs[newPos]))
                            newPos++;
                        glyphs.awas(i, newPos);
                        // The moved glyph lands at or before the base, which therefore shifts up
                        // by one.
                        if (newPos <= baseIndex && baseIndex < i)
                            baseIndex++;
                        break;
                    }
                }
            }

            // A leading Pre_M gets Feature13 unless the glyph before it in the buffer is a
            // nonspacing mark or format character; at buffer index 0 it is always tagged.
            if (glyphs[syllableStart].Outline?.aysb() == SyllableCategory.Pre_M)
            {
                bool afterMark = false;
                if (syllableStart != 0)
                {
                    switch (GlyphId.boud(glyphs[syllableStart - 1].GetStatus()))
                    {
                        case UnicodeCategory.NonSpacingMark:
                        case UnicodeCategory.Format:
                            afterMark = true;
                            break;
                    }
                }
                if (!afterMark)
                    glyphs.__na6b510f3e1b8fddbcfcf3bbb(syllableStart, Feature13);
            }

            // The next syllable starts where this one ended; at end FindSyllableEnd returns end,
            // which stops the loop.
            syllableStart = syllableEnd;
            syllableEnd = FindSyllableEnd(glyphs, syllableStart, end);
        }
    }

    #endregion
}
