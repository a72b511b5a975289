/*
 * Assigns shaping feature tags to ranges of a glyph run and gathers the lookup records those
 * assignments need. The constructor takes three things from the IFontSource2 source: a fallback
 * mode, the list of enabled tags, and an optional set of tags that must not synchronize glyphs.
 * AddFeature consults that state for every tag it places. Most overridden stage methods call
 * AddFeature with fixed tags. ApplyJoiningCorrections marks runs around slash glyphs only when the
 * enabled list holds the join tags. Every AddFeature call also adds an epl record to a set that
 * GetLookupRecords returns, so records accumulate across all stages on one instance.
 */
using System;
using System.Collections.Generic;

internal class FeatureShaper : blo
{
    /// <summary>
    /// When this equals ahk.None, AddFeature drops FallbackFeature and ExcludedFallbackFeature
    /// entirely, placing no pending entry and adding no record.
    /// </summary>
    private readonly ahk _fallbackMode;

    /// <summary>
    /// Enabled tags in source order; the shaping stage adds every non-join entry over whole ranges,
    /// and HasJoiningFeatures scans it for the join tags.
    /// </summary>
    private readonly IReadOnlyList<DrawableNode> _features;

    /// <summary>
    /// Null unless the source listed at least one tag; AddFeature tests it with a null-conditional,
    /// so a null set forces no tag to be unsynchronized.
    /// </summary>
    private readonly HashSet<DrawableNode> _unsynchronizedFeatures;

    /// <summary>
    /// Being a HashSet, it removes duplicates only as epl's equality decides; nothing here clears
    /// it, so records from every stage on this instance accumulate.
    /// </summary>
    private readonly HashSet<epl> _lookupRecords = new HashSet<epl>();

    /// <summary>
    /// Uses ShapeFlags.PostGpos; derived shapers use the protected constructor to pass other flags.
    /// </summary>
    internal FeatureShaper(Script script, IFontSource2 features)
        : this(script, ShapeFlags.PostGpos, features)
    {
    }

    protected FeatureShaper(Script script, ShapeFlags flags, IFontSource2 features)
    {
        zyu(script);
        zyw(flags);
        _fallbackMode = features.buis();
        _features = features.buiw();
        // With an empty list the field stays null; otherwise the copy gives AddFeature hashed
        // membership tests.
        if (features.buiy().Count > 0)
        {
            _unsynchronizedFeatures = new HashSet<DrawableNode>(features.buiy());
        }
    }

    /// <summary>
    /// These shared tag instances are compared with == against caller tags in AddFeature,
    /// HasJoiningFeatures and the filter over _features, so matches follow how DrawableNode defines
    /// that operator.
    /// </summary>
    protected static readonly DrawableNode GlobalFeature = DrawableNode.aacu(StringTable.bvwc(-1060718249));
    protected static readonly DrawableNode ForwardFirstFeature = DrawableNode.aacu(StringTable.bvwc(-1060717910));
    protected static readonly DrawableNode ForwardSecondFeature = DrawableNode.aacu(StringTable.bvwc(-1060717891));
    protected static readonly DrawableNode BackwardFirstFeature = DrawableNode.aacu(StringTable.bvwc(-1060717904));
    protected static readonly DrawableNode BackwardSecondFeature = DrawableNode.aacu(StringTable.bvwc(-1060717941));
    protected static readonly DrawableNode JoinSupportFeature = DrawableNode.aacu(StringTable.bvwc(-1060717922));
    protected static readonly DrawableNode PreJoinFeature = DrawableNode.aacu(StringTable.bvwc(-1060717935));
    protected static readonly DrawableNode PostJoinFeature = DrawableNode.aacu(StringTable.bvwc(-1060717852));
    protected static readonly DrawableNode InitialFeature = DrawableNode.aacu(StringTable.bvwc(-1060717825));
    protected static readonly DrawableNode MedialFeature = DrawableNode.aacu(StringTable.bvwc(-1060717838));
    protected static readonly DrawableNode FinalFeature = DrawableNode.aacu(StringTable.bvwc(-1060717883));
    protected static readonly DrawableNode SpecialFeature = DrawableNode.aacu(StringTable.bvwc(-1060717864));
    protected static readonly DrawableNode LocalFeature = DrawableNode.aacu(StringTable.bvwc(-1060717869));
    protected static readonly DrawableNode DecompositionFeature = DrawableNode.aacu(StringTable.bvwc(-1060718042));
    protected static readonly DrawableNode LigatureFeature = DrawableNode.aacu(StringTable.bvwc(-1060718023));
    protected static readonly DrawableNode KerningFeature = DrawableNode.aacu(StringTable.bvwc(-1060718068));
    protected static readonly DrawableNode MarkPositionFeature = DrawableNode.aacu(StringTable.bvwc(-1060718073));
    protected static readonly DrawableNode MarkAttachFeature = DrawableNode.aacu(StringTable.bvwc(-1060718054));
    protected static readonly DrawableNode FallbackFeature = DrawableNode.aacu(StringTable.bvwc(-1060718146));
    protected static readonly DrawableNode AlternateFeature = DrawableNode.aacu(StringTable.bvwc(-1060717971));
    protected static readonly DrawableNode ExcludedFallbackFeature = DrawableNode.aacu(StringTable.bvwc(-1060718159));

    /// <summary>
    /// Glyph values that MarkJoinedSequences treats as the centre of a joined sequence.
    /// </summary>
    private static readonly GlyphId _fractionSlash = new GlyphId(8260);
    private static readonly GlyphId _slash = new GlyphId(47);

    /// <summary>
    /// Adds no features and touches no glyphs for this stage.
    /// </summary>
    protected override void ApplyNoOp(GlyphRun2 glyphs, int offset, int count)
    {
    }

    /// <summary>
    /// Tags the whole range with GlobalFeature, then gives each glyph one pair of tags chosen by
    /// its format: format 0 gets the two forward tags and any other value gets the two backward
    /// tags. For offset 2 and count 3, glyphs 2, 3 and 4 each receive exactly one pair.
    /// </summary>
    protected override void ApplyDirectional(GlyphRun2 glyphs, int offset, int count)
    {
        AddFeature(glyphs, offset, count, GlobalFeature, true, null, null);

        drn scriptInfo = glyphs.__n4653df2910a9b009e70ad089().buiq();
        bool hasUpright = false;
        for (int i = offset; i < offset + count; i++)
        {
            FrameState2 glyph = glyphs[i];

            // Analysis.
            hasUpright |= LookupMatcher.IsUpright(glyph.GetStatus(), scriptInfo);
            if ((int)glyph.GetFormat() == 0)
            {
                AddFeature(glyphs, i, 1, ForwardFirstFeature, true, null, null);
                AddFeature(glyphs, i, 1, ForwardSecondFeature, true, null, null);
            }
            else
            {
                AddFeature(glyphs, i, 1, BackwardFirstFeature, true, null, null);
                AddFeature(glyphs, i, 1, BackwardSecondFeature, true, null, null);
            }
        }
    }

    /// <summary>
    /// Places five positional tags over the whole range, then scans every glyph with
    /// LookupMatcher.IsUpright. A single upright glyph switches the whole range from the six tags
    /// in the first branch to AlternateFeature alone. Finally each enabled source tag is added
    /// unless it is one of the three join tags, which only ApplyJoiningCorrections places.
    /// </summary>
    protected override void __nade6658a33bdc530e791de08(GlyphRun2 glyphs, int offset, int count)
    {
        AddFeature(glyphs, offset, count, InitialFeature, true, null, null);
        AddFeature(glyphs, offset, count, MedialFeature, true, null, null);
        AddFeature(glyphs, offset, count, FinalFeature, true, null, null);
        AddFeature(glyphs, offset, count, SpecialFeature, true, null, null);
        AddFeature(glyphs, offset, count, LocalFeature, true, null, null);
        int i;
        drn scriptInfo = glyphs.__n4653df2910a9b009e70ad089().buiq();
        bool hasUpright = false;
        for (i = offset; i < offset + count; i++)
        {
            FrameState2 glyph = glyphs[i];

            // Analysis.
            hasUpright |= LookupMatcher.IsUpright(glyph.GetStatus(), scriptInfo);
        }

        // The decision covers the whole call, not each glyph: all count glyphs share the outcome.
        if (!hasUpright)
        {
            AddFeature(glyphs, offset, count, DecompositionFeature, true, null, null);
            AddFeature(glyphs, offset, count, LigatureFeature, true, null, null);
            AddFeature(glyphs, offset, count, KerningFeature, true, null, null);
            AddFeature(glyphs, offset, count, MarkPositionFeature, true, null, null);
            AddFeature(glyphs, offset, count, MarkAttachFeature, true, null, null);
            AddFeature(glyphs, offset, count, FallbackFeature, true, null, null);
        }
        else
        {
            AddFeature(glyphs, offset, count, AlternateFeature, true, null, null);
        }

        // Join tags are left out here so they land only on the glyphs MarkJoinedSequences selects
        // rather than across the whole range.
        foreach (DrawableNode feature in _features)
        {
            if (feature != JoinSupportFeature &&
                feature != PreJoinFeature &&
                feature != PostJoinFeature)
            {
                AddFeature(glyphs, offset, count, feature, true, null, null);
            }
        }
    }

    protected override void ApplyJoiningCorrections(GlyphRun2 glyphs, int offset, int count)
    {
        // Sequences are marked only when the enabled list holds JoinSupportFeature, or both
        // PreJoinFeature and PostJoinFeature.
        if (HasJoiningFeatures())
        {
            MarkJoinedSequences(glyphs, offset, count);
        }
    }

    /// <summary>
    /// Records tag on each glyph from offset to offset+count-1 as a PendingEntry and registers an
    /// epl with the given setup and test delegates, which every caller in this class passes as
    /// null. A count of 0 places no entries but still registers the record.
    /// </summary>
    protected void AddFeature(GlyphRun2 glyphs, int offset, int count, DrawableNode tag, bool synchronizeGlyphs,
        Action<GlyphRun2, int, int> setup, Action<GlyphRun2, int, int> test)
    {
        // In ahk.None mode the two fallback tags are dropped before any glyph or record is
        // touched.
        if (_fallbackMode == ahk.None)
        {
            if (tag == FallbackFeature || tag == ExcludedFallbackFeature)
            {
                return;
            }
        }

        // A tag listed as unsynchronized by the source overrides the caller's synchronizeGlyphs
        // even when true was passed; a null set leaves the argument as given.
        if (_unsynchronizedFeatures?.Contains(tag) ?? false)
        {
            synchronizeGlyphs = false;
        }

        for (int end = offset + count, i = offset; i < end; i++)
        {
            // Each glyph gets its own PendingEntry carrying the tag and the resolved synchronize
            // flag.
            glyphs.__n5d6ee4b3b68e6745886d3b8c(i, new PendingEntry(tag, synchronizeGlyphs));
        }

        _lookupRecords.Add(new epl(tag, setup, test));
    }

    public override IEnumerable<epl> GetLookupRecords()
    {
        return _lookupRecords;
    }

    /// <summary>
    /// For each glyph equal to _fractionSlash or _slash, walks backward over contiguous glyphs for
    /// which GlyphId.botf is true, tagging them PreJoinFeature and JoinSupportFeature. It walks
    /// forward the same way with PostJoinFeature and JoinSupportFeature. Example: slash at 3, botf
    /// true at 1, 2, 4, 5 and false at 6; glyphs 1–2 get pre tags, 4–5 post tags, and scanning
    /// resumes at 6. The backward walk can reach index 0 and the forward walk stops at the run
    /// length, not at offset+count.
    /// </summary>
    private void MarkJoinedSequences(GlyphRun2 glyphs, int offset, int count)
    {
        for (int i = offset; i < offset + count; i++)
        {
            FrameState2 glyph = glyphs[i];
            if (glyph.GetStatus() == _fractionSlash ||
                glyph.GetStatus() == _slash)
            {
                int index = i;

                // First, find the beginning position of the subsequence...
                int to = i + 1;
                if (index > 0)
                {
                    glyph = glyphs[index - 1];
                    for (; index > 0 && GlyphId.botf(glyphs[index - 1].GetStatus()); index--)
                    {
                        AddFeature(glyphs, index - 1, 1, PreJoinFeature, true, null, null);
                        AddFeature(glyphs, index - 1, 1, JoinSupportFeature, true, null, null);
                    }
                }

                // ...and then, the end position of the subsequence.
                if (to < glyphs.__ncf5c546f4a9a735e8167759e())
                {
                    glyph = glyphs[to];
                    for (; to < glyphs.__ncf5c546f4a9a735e8167759e() && GlyphId.botf(glyphs[to].GetStatus()); to++)
                    {
                        AddFeature(glyphs, to, 1, PostJoinFeature, true, null, null);
                        AddFeature(glyphs, to, 1, JoinSupportFeature, true, null, null);
                    }
                }

                // The slash itself gets only JoinSupportFeature, never a pre or post tag.
                AddFeature(glyphs, i, 1, JoinSupportFeature, true, null, null);

                // Update cycle.
                i = to - 1;
            }
        }
    }

    /// <summary>
    /// Returns true as soon as JoinSupportFeature appears, or once both PreJoinFeature and
    /// PostJoinFeature have been seen in either order; an empty list or only one of that pair
    /// yields false.
    /// </summary>
    private bool HasJoiningFeatures()
    {
        bool hasPreJoin = false;
        bool hasPostJoin = false;
        for (int i = 0; i < _features.Count; i++)
        {
            DrawableNode tag = _features[i];
            if (tag == JoinSupportFeature)
            {
                return true;
            }
            else if (tag == PostJoinFeature)
            {
                hasPostJoin = true;
            }
            else if (tag == PreJoinFeature)
            {
                hasPreJoin = true;
            }
            if (hasPostJoin && hasPreJoin)
            {
                return true;
            }
        }

        return false;
    }
}
