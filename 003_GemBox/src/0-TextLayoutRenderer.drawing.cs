/*
 * Lays out a text range by shaping it and handing the glyphs and characters to the sink, unless
 * the font metrics supply a fallback renderer; in that case the base layout runs. LayoutText
 * merges neighbouring runs with equal DefaultOptions into segments and calls LayoutSegment for
 * each one. A counter is passed by ref across all segments, and LayoutSegment raises it once for
 * every glyph added. LayoutSegment first adds every glyph, recording counter values by character
 * position. It then walks the ClusterSegmenter chunks and adds each char through AddCharacter,
 * tagged with a counter value chosen from those records.
 */
using System;
using System.Collections.Generic;
using GemBox.Drawing.Text.Formatting;

#pragma warning disable IDE0079, IDE0057, IDE0066, IDE0078, CA1508, MA0040

internal sealed class TextLayoutRenderer : TextLayoutBase
{
    public TextLayoutRenderer() { }

    public override TextFormattingMode FormattingMode()
    {
        return TextFormattingMode.ImageSharp;
    }

    protected override void LayoutText(TextRunCollection text, int textIndex, int length)
    {
        // The context is read once and shared by every segment, both for the fallback check and
        // for direction.
        OrderSnapshot fontFaceResolutionContext = GetSink().GetContext();
        if (fontFaceResolutionContext.Info().GetFontMetrics().GetFallbackRenderer() != null)
        {
            base.LayoutText(text, textIndex, length);
            return;
        }

        // BeginCharacters receives the whole range length once. Each segment then adds its
        // characters in order.
        GetSink().BeginCharacters(length);
        int endIndex = textIndex + length;
        DefaultOptions fontStyle;
        int subOrSuperscriptLevel = 0;
        while (textIndex < endIndex)
        {
            TextRun3 textSegmentStyle = text.GetRunAt(textIndex);
            fontStyle = textSegmentStyle.GetFormat().GetOptions();
            // The run's length is clipped to what is left of the range, so a run that reaches past
            // endIndex is cut short.
            int segmentLength = Math.Min(textSegmentStyle.GetLength(), endIndex - textIndex);

            // Following runs with Equals options join the segment. For example, runs of 3 and 4
            // chars with equal options in a range of 10 give segmentLength 7.
            while (textIndex + segmentLength < endIndex)
            {
                TextRun3 si = text.GetRunAt(textIndex + segmentLength);
                if (!si.GetFormat().GetOptions().Equals(fontStyle)) break;
                segmentLength += Math.Min(si.GetLength(), endIndex - textIndex - segmentLength);
            }

            LayoutSegment(text.GetText(), textIndex, segmentLength, fontFaceResolutionContext, fontStyle, ref subOrSuperscriptLevel);

            textIndex += segmentLength;
        }
    }

    private void LayoutSegment(string line, int textIndex, int length, OrderSnapshot fontFaceResolutionContext, DefaultOptions fontStyle, ref int subOrSuperscriptLevel)
    {
        List<(int startIndex, int endIndex, int glyphIndex)> highlightRegions;

        // kern is left out of both lists and is handled through the clipping spec. Other features
        // go to the enabled list unless their value is 0.
        List<FourCharTag> enabledFeatures = new List<FourCharTag>(fontStyle.GetFeatureCount());
        List<FourCharTag> disabledFeatures = new List<FourCharTag>(fontStyle.GetFeatureCount());
        using (RunEnumerator<FeatureSetting> features = fontStyle.GetFeatures())
        {
            while (features.MoveNext())
            {
                FeatureSetting feature = features.Current;
                if (feature.GetTag() != OpenTypeFeature.kern)
                {
                    (feature.GetValue() != 0u ? enabledFeatures : disabledFeatures).Add(new FourCharTag((uint)feature.GetTag()));
                }
            }
        }
        // Kerning stays on unless a kern setting is present with value 0.
        bool kerningEnabled = !fontStyle.TryGetFeatureValue(OpenTypeFeature.kern, out uint kerningValue) || kerningValue != 0u;

        FontMetricsInfo metrics = fontFaceResolutionContext.Info().GetFontMetrics();
        AdvanceWidths advanceAdjustments = metrics.GetAdvanceAdjustments();
        TextStyle2 texts = new TextStyle2(fontFaceResolutionContext.Info().GetFontFace());
        texts.SetColrFormat(ColrFormat.None);
        texts.SetFallbackFaces(enabledFeatures);
        texts.SetSecondaryFaces(disabledFeatures);
        texts.SetClipping(kerningEnabled ? ClippingSpec.Default : ClippingSpec.Disabled);
        texts.SetAlignMode(fontFaceResolutionContext.Status() == TextDirection4.LeftToRight ? TextAlignMode.LeftToRight : TextAlignMode.RightToLeft);

        var charSpan = line.AsSpan(textIndex, length);
        var codePointCount = CodePoint.CountCodePoints(charSpan);
        ItemCollection5 characterAttributes = GlyphLayoutEngine.Shape(charSpan, texts);
        // Glyphs are counted first, so BeginGlyphs gets exactly the number that AddGlyph will add
        // below. Ignored items are skipped in both loops.
        int initia1lColumns = 0;
        for (int i = 0; i < characterAttributes.GetCount(); i++)
        {
            if (!characterAttributes.GetItemAt(i, out _).IsIgnored())
                initia1lColumns += characterAttributes.GetEntryContents(i).Count;
        }
        GetSink().BeginGlyphs(initia1lColumns);
        // rowIndexList maps each distinct start index to the counter value of its first glyph.
        // fontIndices holds ranges for items that have a Reference. highlightHashtable keeps, for
        // each nonzero highlight id, a tuple of count, lowest start, highest end and lowest
        // counter.
        List<(int Row, int FontIndex)> rowIndexList = new List<(int, int)>(characterAttributes.GetCount());
        List<(int startIndex, int endIndex, int fontIndex)> fontIndices = new List<(int, int, int)>();
        Dictionary<(StyleKind, int), int> fontIndexMap = new Dictionary<(StyleKind, int), int>();
        Dictionary<int, (int, int, int, int)> highlightHashtable = new Dictionary<int, (int, int, int, int)>();
        HashSet<int> multiByteCharIndices = null;
        // currFontIndex starts at the counter value this segment's first glyph will get.
        int currFontIndex = subOrSuperscriptLevel;
        for (int j = 0; j < characterAttributes.GetCount(); j++)
        {
            GlyphInfo2 atbl = characterAttributes.GetItemAt(j, out _);
            int startIndex = atbl.GetStart();
            if (!atbl.IsIgnored())
            {
                if (atbl.IsMultiByte())
                {
                    (multiByteCharIndices ?? (multiByteCharIndices = new HashSet<int>())).Add(startIndex);
                }

                // Only a repeat of the immediately previous start is skipped here. Other
                // duplicates are merged after the sort.
                if (rowIndexList.Count == 0 || rowIndexList[rowIndexList.Count - 1].Row != startIndex)
                {
                    rowIndexList.Add((startIndex, subOrSuperscriptLevel));
                }

                ReferenceEntry tmat = atbl.Reference;
                if (tmat != null)
                {
                    int endIndex = startIndex + atbl.GetLength();
                    var fontKey = (CodePoint.GetStyleKind(atbl.GetCodePoint()), tmat.GetIndex());
                    // Ranges with the same style kind and reference index merge when they overlap
                    // or touch. For example, (2,4,5) followed by an item from 4 to 6 at counter 7
                    // becomes (2,6,5).
                    if (fontIndexMap.TryGetValue(fontKey, out var fontIndexPos) && startIndex <= fontIndices[fontIndexPos].endIndex && endIndex >= fontIndices[fontIndexPos].startIndex)
                    {
                        var fontIndex = fontIndices[fontIndexPos];
                        fontIndices[fontIndexPos] = (Math.Min(fontIndex.startIndex, startIndex), Math.Max(fontIndex.endIndex, endIndex), Math.Min(fontIndex.fontIndex, subOrSuperscriptLevel));
                    }
                    else
                    {
                        fontIndexMap[fontKey] = fontIndices.Count;
                        fontIndices.Add((startIndex, endIndex, subOrSuperscriptLevel));
                    }
                }

                if (atbl.GetHighlightId() != 0)
                {
                    // A missing id gives the default tuple, whose count of 0 selects the
                    // first-sighting values.
                    highlightHashtable.TryGetValue(atbl.GetHighlightId(), out var hr);

                    highlightHashtable[atbl.GetHighlightId()] = (hr.Item1 + 1,
                        hr.Item1 == 0 ? startIndex : Math.Min(hr.Item2, startIndex),
                        Math.Max(hr.Item3, startIndex + atbl.GetLength()),
                        hr.Item1 == 0 ? subOrSuperscriptLevel : Math.Min(hr.Item4, subOrSuperscriptLevel));
                }

                bool isZeroWidth = atbl.IsZeroWidth();
                // Glyphs are remapped when the item asks for it or when the metrics' emulation
                // mode equals a fixed label.
                bool remapGlyph = atbl.RequiresRemap() || metrics.GetEmulationMode() == StringTable.GetLabel(-535394650);
                IReadOnlyList<GlyphRun> positionOffsetList = characterAttributes.GetEntryContents(j);
                for (int k = 0; k < positionOffsetList.Count; k++)
                {
                    var pos = positionOffsetList[k];
                    var x = pos.GetGlyphIndex();
                    var y = pos.GetAdvanceWidth();
                    if (remapGlyph)
                    {
                        var fontIdIndices = metrics.GetCharacterMap();
                        var val = atbl.GetCodePoint();
                        // When the character map gives a different glyph for the code point, that
                        // glyph is used, and its advance replaces the shaped one if the metrics
                        // hold advances.
                        if (fontIdIndices.TryGetValue(val.GetValue(), out var id) && id != x)
                        {
                            x = id;
                            if (metrics.GetGlyphAdvances() != null)
                            {
                                y = metrics.GetGlyphAdvances()[x];
                            }
                        }
                    }

                    // A zero-width item that shaped to glyph 0 is given the glyph mapped to code
                    // point 32, the space, if the map has one.
                    if (isZeroWidth && x == 0 && metrics.GetCharacterMap().TryGetValue(32, out var gid))
                    {
                        x = gid;
                    }

                    // Adjustments apply only to positive advances. Zero-width items are then
                    // forced to 0 regardless.
                    if (advanceAdjustments != null && y > 0)
                    {
                        y += advanceAdjustments[x];
                    }

                    if (isZeroWidth)
                    {
                        y = 0;
                    }

                    var glyphHorizontalOffset = UnitConverter.ToFixed(pos.GetOrigin().X);
                    if (fontFaceResolutionContext.Status() == TextDirection4.RightToLeft)
                    {
                        // Origin X is negated for right-to-left text.
                        glyphHorizontalOffset = -glyphHorizontalOffset;
                    }
                    GetSink().AddGlyph(x, y, new GlyphOffset(glyphHorizontalOffset, UnitConverter.ToFixed(pos.GetOrigin().Y)), LineBreakHint.None);

                    ++subOrSuperscriptLevel;
                }
            }
        }

        // Sorting by start lets the chunk walk below move forward through the list only.
        rowIndexList.Sort(static (x, y) => x.Row.CompareTo(y.Row));

        // Remove duplicate rows.
        for (int i = rowIndexList.Count - 1; i > 0; --i)
        {
            if (rowIndexList[i - 1].Row == rowIndexList[i].Row)
            {
                // Of two entries with the same start, the lower counter value is kept.
                rowIndexList[i - 1] = (rowIndexList[i].Row, Math.Min(rowIndexList[i - 1].FontIndex, rowIndexList[i].FontIndex));
                rowIndexList.RemoveAt(i);
            }
        }

        int row_index_current = 0;
        int fontRegionStart = 0;
        fontIndices.Sort(static (x, y) => x.startIndex.CompareTo(y.startIndex));

        int high_highligh_region = 0;
        highlightRegions = new List<(int, int, int)>();
        foreach (var rg in highlightHashtable.Values)
        {
            // Highlights that cover a single item are dropped.
            if (rg.Item1 > 1)
            {
                int regionEnd = rg.Item3;
                // In right-to-left text, a region's end moves one position further unless it
                // reaches codePointCount or equals a start in rowIndexList. For example, end 5,
                // with no start at 5 and a count of 8, becomes 6.
                if (fontFaceResolutionContext.Status() == TextDirection4.RightToLeft && regionEnd < codePointCount)
                {
                    bool startsRow = false;
                    for (int i = 0; i < rowIndexList.Count; i++)
                    {
                        if (rowIndexList[i].Row == regionEnd)
                        {
                            startsRow = true;
                            break;
                        }
                    }

                    if (!startsRow)
                    {
                        regionEnd++;
                    }
                }
                highlightRegions.Add((rg.Item2, regionEnd, rg.Item4));
            }
        }
        highlightRegions.Sort(static (x, y) => x.startIndex.CompareTo(y.startIndex));

        ClusterSegmenter segmenter = new ClusterSegmenter(charSpan);
        while (segmenter.MoveNext())
        {
            var chunkSpan = segmenter.GetCurrent();

            // The chunk length is the number of Tokenizer items. fontRegionStart and chunk_right
            // are positions in these units, starting at 0 for each segment.
            int chunkLength = 0;
            Tokenizer tokenizer = new Tokenizer(chunkSpan);
            while (tokenizer.MoveNext())
            {
                ++chunkLength;
            }

            int chunk_right = fontRegionStart + chunkLength;

            // Font ranges that end at or before the current position are skipped for good.
            for (; high_highligh_region < fontIndices.Count; high_highligh_region++)
            {
                if (fontIndices[high_highligh_region].endIndex > fontRegionStart)
                    break;
            }

            // When the chunk overlaps a font range, each position inside a range gets that range's
            // counter value. Any other position gets currFontIndex.
            if (high_highligh_region < fontIndices.Count && chunk_right > fontIndices[high_highligh_region].startIndex)
            {
                int ncs = 0;
                while (fontRegionStart < chunk_right)
                {
                    for (; high_highligh_region < fontIndices.Count && fontIndices[high_highligh_region].endIndex <= fontRegionStart; high_highligh_region++)
                    {
                    }

                    int newfontIndex = currFontIndex;
                    if (high_highligh_region < fontIndices.Count && fontRegionStart >= fontIndices[high_highligh_region].startIndex)
                    {
                        newfontIndex = fontIndices[high_highligh_region].fontIndex;
                    }
                    EmitCluster(chunkSpan, ref ncs, newfontIndex);
                    ++fontRegionStart;
                }

                // After the chunk, currFontIndex becomes the counter of the last row start before
                // chunk_right.
                while (row_index_current < rowIndexList.Count && rowIndexList[row_index_current].Row < chunk_right)
                {
                    currFontIndex = rowIndexList[row_index_current++].FontIndex;
                }
            }
            else
            {
                // This only looks for multibyte starts after the chunk's first position. If any
                // are found, each position is tagged with the latest row start reached so far.
                bool hasMultiByteChars = false;
                for (int i = fontRegionStart + 1; i < chunk_right; i++)
                {
                    if (multiByteCharIndices?.Contains(i) == true)
                    {
                        hasMultiByteChars = true;
                        break;
                    }
                }

                if (hasMultiByteChars)
                {
                    int mult1 = 0;
                    for (; fontRegionStart < chunk_right; fontRegionStart++)
                    {
                        if (row_index_current < rowIndexList.Count && rowIndexList[row_index_current].Row <= fontRegionStart)
                        {
                            currFontIndex = rowIndexList[row_index_current++].FontIndex;
                        }

                        EmitCluster(chunkSpan, ref mult1, currFontIndex);
                    }
                }
                else // No multibyte characters.
                {
                    // Otherwise, the whole chunk gets a single value: the counter of the first row
                    // start inside the chunk, overridden by the first highlight region that
                    // overlaps the chunk.
                    if (row_index_current < rowIndexList.Count && rowIndexList[row_index_current].Row < chunk_right)
                    {
                        currFontIndex = rowIndexList[row_index_current].FontIndex;
                    }

                    while (row_index_current < rowIndexList.Count && rowIndexList[row_index_current].Row < chunk_right)
                    {
                        row_index_current++;
                    }

                    for (int i = 0; i < highlightRegions.Count; i++)
                    {
                        (var regionStart, var regionEnd, var highlightRegionFontIndex) = highlightRegions[i];
                        if (fontRegionStart < regionEnd && chunk_right > regionStart)
                        {
                            currFontIndex = highlightRegionFontIndex;
                            break;
                        }
                    }

                    for (int i = 0; i < chunkSpan.Length; i++)
                    {
                        GetSink().AddCharacter(chunkSpan[i], currFontIndex);
                    }

                    fontRegionStart = chunk_right;
                }
            }
        }
    }

    /// <summary>
    /// Adds the chars of one decoded code point at visiblePart, then moves visiblePart past them. A
    /// surrogate pair, for instance, reports a length of 2.
    /// </summary>
    private void EmitCluster(ReadOnlySpan<char> chunkSpan, ref int visiblePart, int someStyleIndex)
    {
        CodePoint.Decode(chunkSpan, visiblePart, out var length);
        for (int j = 0; j < length; j++)
        {
            GetSink().AddCharacter(chunkSpan[visiblePart + j], someStyleIndex);
        }
        visiblePart += length;
    }
}
