/*
 * Reads a layout table of script, feature and lookup data from an archive and applies its lookups
 * to a glyph run list. ApplyLookups splits the glyphs into runs of one script and builds a shaper
 * for each run. It walks the shaper's features, finds the lookups those features name for the
 * run's script, and lets each lookup record try to match at every glyph still marked dirty for
 * that feature. After the features, the bounds of each run are adjusted by anchor and mark offsets
 * and the run is cleared. A step budget ends all processing once it runs out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

internal sealed class LookupProcessor : ProtectedBase {
    /// <summary>
    /// Source of script tags and language data; TryGetLookups and FindScriptTag return nothing when
    /// this is null.
    /// </summary>
    private readonly jir table;
    /// <summary>
    /// Indexed by feature index in CollectLookups; each entry gives a tag and the lookup indexes it
    /// uses.
    /// </summary>
    private readonly ex coverage;
    /// <summary>
    /// Holds the lookup records, indexed by the lookup indexes that features list.
    /// </summary>
    private readonly OffsetTable lookups;

    public LookupProcessor(
        jir table,
        ex coverage,
        OffsetTable lookups
    ) {
        this.table = table;
        this.coverage = coverage;
        this.lookups = lookups;
    }

    /// <summary>
    /// Lookups whose feature tag equals either of these set marksApplied, and with a neutral script
    /// they resolve as Latin in TryGetLookups.
    /// </summary>
    private static readonly DrawableNode PrimaryTag = DrawableNode.aacu(StringTable.bvwc(-1060718146));
    private static readonly DrawableNode SecondaryTag = DrawableNode.aacu(StringTable.bvwc(-1060718159));

    public jir Table => this.table;
    public ex GetCoverage() => this.coverage;
    public OffsetTable GetLookups() => this.lookups;

    /// <summary>
    /// Returns null when the archive has no entry under this name; otherwise the reader is disposed
    /// once parsing ends.
    /// </summary>
    public static LookupProcessor Read(Archive archive) {
        if (!archive.aiog(StringTable.bvwc(-1060718204), out BinaryStreamReader reader))
            return null;

        using (reader) {
            return Read(reader);
        }
    }

    internal static LookupProcessor Read(BinaryStreamReader reader) {
        // The first value is read only to advance the reader and is discarded.
        reader.bkqc();

        var minorVersion = reader.bkqc();
        var tableOffset = reader.bkqd();
        var coverageOffset = reader.bkqd();
        var lookupOffset = reader.bkqd();

        // With minor version 1, one more value follows the three offsets; it is skipped so the
        // offsets that follow are read from the right place.
        if (minorVersion == 1)
            reader.bkql();

        var table = jir.cadk(reader, tableOffset);
        var coverage = ex.lbb(reader, coverageOffset);
        var lookups = OffsetTable.ReadFromStream(reader, lookupOffset);

        return new LookupProcessor(table, coverage, lookups);
    }

    /// <summary>
    /// Returns whether any lookup matched. marksApplied reports whether one of those matches came
    /// from a mark tag.
    /// </summary>
    public bool ApplyLookups(Element7 element, GlyphRunList glyphs, out bool marksApplied) {
        var runLimit = LookupMatcher.ClampBuffer64(glyphs.__ncf5c546f4a9a735e8167759e());
        var steps = 0;
        var limitReached = false;
        var applied = false;
        marksApplied = false;

        // Total budget of match attempts over all runs. Once it is used up, the current feature
        // and every later run are skipped.
        int maxSteps = LookupMatcher.ClampBuffer1024(glyphs.__ncf5c546f4a9a735e8167759e());

        for (int i = 0; i < glyphs.__ncf5c546f4a9a735e8167759e(); i++) {
            if (!glyphs.aqut(element, i))
                continue;

            Script script = GlyphId.boua(glyphs[i].GetStatus());
            int start = i;
            int length = 1;

            // Grows the run while the scripts agree or one side is neutral. Example with scripts
            // Common, Arabic, Arabic, Latin: the neutral start takes Arabic, and the run stops
            // before Latin with length 3 and script Arabic. The run also ends at runLimit.
            while (i < glyphs.__ncf5c546f4a9a735e8167759e() - 1) {
                Script next = GlyphId.boua(glyphs[i + 1].GetStatus());

                if (next != script
                    && script != Script.Common && script != Script.Unknown && script != Script.Inherited
                    && next != Script.Common && next != Script.Unknown && next != Script.Inherited
                ) {
                    break;
                }

                bool neutral;
                switch (script) {
                    case Script.Common:
                    case Script.Unknown:
                    case Script.Inherited:
                        neutral = true;
                        break;
                    default:
                        neutral = false;
                        break;
                }

                if (neutral)
                    script = next;

                i++;
                length++;

                if (i >= runLimit)
                    break;
            }

            DrawableNode scriptTag = FindScriptTag(script);

            blo shaper = jjt.calz(script, scriptTag, glyphs.__n4653df2910a9b009e70ad089());

            // Mark bounds are zeroed before the features when the shaper reports PreGpos, and
            // after them when it reports PostGpos.
            if (shaper.zyv() == ShapeFlags.PreGpos)
                ResetMarkBounds(element, glyphs, start, length);

            shaper.zyx(glyphs, start, length);

            var cursor = new GlyphCursor(element, glyphs, start, LoadOptions2.Forward);

            // Each feature is wrapped by auwd before its lookups and auwe after them; auwe is
            // skipped when the step budget runs out.
            foreach (epl feature in shaper.__nfb4d77fd6f14511515fc81fb()) {
                feature.auwd(glyphs, start, length);

                var featureTag = feature.auwc();

                if (TryGetLookups(in featureTag, script, out var matches)) {
                    foreach (var match in matches) {
                        var lookupTag = match.tag;

                        cursor.Reset(start, match.record.GetHeader());

                        while (cursor.GetIndex() < start + length) {
                            if (steps++ >= maxSteps) {
                                limitReached = true;
                                break;
                            }

                            // Glyphs with no dirty entry for this lookup's tag are passed over
                            // without using a match attempt.
                            if (!HasDirtyEntry(glyphs[cursor.GetIndex()].GetEntries(), in lookupTag)) {
                                cursor.Next();
                                continue;
                            }

                            // The remaining length counts from the cursor to the run's end.
                            // Example: start 10, length 5 and cursor 12 gives 3.
                            bool matched = match.record.AnyEntryMatches(element, this, glyphs, match.tag,
                                cursor.GetIndex(), length - (cursor.GetIndex() - start));

                            marksApplied |= matched && (lookupTag == PrimaryTag || lookupTag == SecondaryTag);
                            applied |= matched;

                            cursor.Next();
                        }

                        if (limitReached)
                            break;
                    }
                }

                if (limitReached)
                    break;

                feature.auwe(glyphs, start, length);
            }

            if (shaper.zyv() == ShapeFlags.PostGpos)
                ResetMarkBounds(element, glyphs, start, length);

            ApplyAnchorOffsets(glyphs, start, length);
            ApplyMarkOffsets(glyphs, start, length);
            ClearRange(element, glyphs, start, length);

            // Once i reaches runLimit, glyphs after it are left unprocessed.
            if (i >= runLimit || limitReached) break;
        }

        return applied;
    }

    private bool TryGetLookups(
        in  DrawableNode tag,
            Script script,
        [NotNullWhen(true)]
        out System.Collections.Generic.List<(DrawableNode tag, ushort index, ProgramRecord record)> lookups
    ) {
        // A mark tag with a neutral script is looked up as Latin, because a neutral script may
        // have no tag entry of its own.
        bool isMark = tag == PrimaryTag || tag == SecondaryTag;

        switch (script) {
            case Script.Common:
            case Script.Unknown:
            case Script.Inherited:
                if (isMark)
                    script = Script.Latin;
                break;
        }

        if (this.Table is null) {
            lookups = null;
            return false;
        }

        var languages = this.Table.cadl();
        // Candidate tags for the script are tried in order, and the first one the table holds
        // supplies the languages. If none is found, the cadl default is kept.
        var tags = btf.abps()[script];

        for (int i = 0; i < tags.Length; i++) {
            if (this.Table.TryGetValue((DrawableNode)tags[i].aact(), out var entry)) {
                languages = entry;
                break;
            }
        }

        var defaultLanguage = languages.cffu;

        // When cffu is set, only its features are used; otherwise every language from acqe
        // contributes.
        if (defaultLanguage is not null) {
            lookups = CollectLookups(in tag, new jgv[] { defaultLanguage });
            return lookups.Count > 0;
        }

        lookups = CollectLookups(in tag, languages.acqe());
        return lookups.Count > 0;
    }

    private DrawableNode FindScriptTag(Script script) {
        if (this.Table is null)
            return default;

        var tags = btf.abps()[script];

        for (int i = 0; i < tags.Length; i++) {
            if (this.Table.TryGetValue((DrawableNode)tags[i].aact(), out _))
                return tags[i];
        }

        return default;
    }

    /// <summary>
    /// Entries from several languages are not merged, so a lookup that two languages both reference
    /// appears twice.
    /// </summary>
    private List<(DrawableNode tag, ushort index, ProgramRecord record)> CollectLookups(
        in DrawableNode tag,
        jgv[] languages
    ) {
        var result = new List<(DrawableNode tag, ushort index, ProgramRecord record)>();

        for (int i = 0; i < languages.Length; i++) {
            var indices = languages[i].bzou();

            for (int j = 0; j < indices.Length; j++) {
                var feature = this.GetCoverage().lba()[indices[j]];
                var featureTag = feature.bkkr();

                if (tag == featureTag) {
                    foreach (var index in feature.bkks()) {
                        var record = this.GetLookups().GetEntries()[index];

                        result.Add((featureTag, index, record));
                    }
                }
            }
        }

        // The ushort indexes are promoted to int, so the subtraction cannot overflow. List.Sort is
        // unstable, so equal indexes keep no set order.
        result.Sort((m, n) => m.index - n.index);

        return result;
    }

    /// <summary>
    /// True when some entry both comes from this tag and is dirty; an empty list gives false.
    /// </summary>
    private static bool HasDirtyEntry(
        List<PendingEntry> entries,
    in  DrawableNode       tag
    ) {
        for (int i = 0; i < entries.Count; i++) {
            var entry = entries[i];

            if (entry.GetSource() == tag && entry.IsDirty())
                return true;
        }

        return false;
    }

    /// <summary>
    /// The anchor value is relative to the glyph's own index. If it points at or past the run's
    /// end, the method returns and the rest of the run stays unadjusted.
    /// </summary>
    private static void ApplyAnchorOffsets(GlyphRunList glyphs, int start, int length) {
        var direction = glyphs.__n4653df2910a9b009e70ad089().buiq();

        for (int i = 0; i < length; i++) {
            int index = i + start;
            FrameState2 glyph = glyphs[index];

            if (glyph.GetAnchor() != -1) {
                int anchorIndex = glyph.GetAnchor() + index;

                if (anchorIndex >= start + length)
                    return;

                FrameState2 anchor = glyphs[anchorIndex];

                // When IsUpright is false, the anchor's Top is added to the glyph's Top; otherwise
                // the anchor's Left is added to the glyph's Left.
                if (!LookupMatcher.IsUpright(glyph.GetStatus(), direction)) {
                    LayoutRect bounds = glyph.GetBounds();
                    bounds.SetTop(bounds.Top() + anchor.GetBounds().Top());
                }
                else {
                    LayoutRect bounds = glyph.GetBounds();
                    bounds.SetLeft(bounds.Left() + anchor.GetBounds().Left());
                }
            }
        }
    }

    /// <summary>
    /// Unlike the anchor, the offset here is an absolute index into glyphs. The glyph first takes
    /// the base glyph's left and top.
    /// </summary>
    private static void ApplyMarkOffsets(GlyphRunList glyphs, int start, int length) {
        for (int i = 0; i < length; i++) {
            int index = i + start;
            FrameState2 glyph = glyphs[index];
            if (glyph.GetOffset() == -1)
                continue;

            int baseIndex = glyph.GetOffset();
            FrameState2 other = glyphs[baseIndex];

            {
                LayoutRect bounds = glyph.GetBounds();
                bounds.SetLeft(bounds.Left() + other.GetBounds().Left());
            }
            {
                LayoutRect bounds = glyph.GetBounds();
                bounds.SetTop(bounds.Top() + other.GetBounds().Top());
            }

            // Example with base 2 and glyph 4: format 0 subtracts the widths and heights of glyphs
            // 2 and 3; any other format adds those of glyphs 3 and 4, the glyph's own included.
            if (glyph.GetFormat() == 0) {
                for (int j = baseIndex; j < index; j++) {
                    other = glyphs[j];
                    {
                        LayoutRect bounds = glyph.GetBounds();
                        bounds.SetLeft(bounds.Left() - other.GetBounds().Width());
                    }
                    {
                        LayoutRect bounds = glyph.GetBounds();
                        bounds.SetTop(bounds.Top() - other.GetBounds().Height());
                    }
                }
            }
            else {
                for (int j = baseIndex + 1; j < index + 1; j++) {
                    other = glyphs[j];
                    {
                        LayoutRect bounds = glyph.GetBounds();
                        bounds.SetLeft(bounds.Left() + other.GetBounds().Width());
                    }
                    {
                        LayoutRect bounds = glyph.GetBounds();
                        bounds.SetTop(bounds.Top() + other.GetBounds().Height());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Only glyphs that IsMarkGlyph accepts get zero width and height; other glyphs keep their
    /// bounds.
    /// </summary>
    private static void ResetMarkBounds(
        Element7 element,
        GlyphRunList glyphs,
        int start,
        int length
    ) {
        for (int i = 0; i < length; i++) {
            int index = i + start;
            FrameState2 glyph = glyphs[index];

            if (LookupMatcher.IsMarkGlyph(element, glyph.GetFormatCode(), glyph)) {
                glyph.GetBounds().SetWidth(0);
                glyph.GetBounds().SetHeight(0);
            }
        }
    }

    /// <summary>
    /// Calls aqur on every glyph of the run once its lookups and offsets are done.
    /// </summary>
    private static void ClearRange(
        Element7 element,
        GlyphRunList glyphs,
        int start,
        int length
    ) {
        for (int i = 0; i < length; i++) {
            int index = i + start;
            glyphs.aqur(element, index);
        }
    }
}
