/*
 * A shaping stage that runs before glyph positioning. It applies a fixed sequence of OpenType
 * features to a range of glyphs. As its alternate-glyph step, it splits glyphs into component
 * glyphs taken from a decomposition table. ApplyCoreFeatures hands each feature tag to the base
 * ApplyFeature with up to two static callbacks, which reset glyph flags or relabel flagged glyphs.
 * Each helper works only on a RuleCollection and does nothing for any other GlyphBuffer. Ranges
 * are given as index plus count, with an exclusive end.
 */
using System;
using System.Linq;

#nullable enable

internal sealed partial class PreGposFeatureStage : ShaperBase
{
    public PreGposFeatureStage(StyleKind styleKind, TextStyle2 textStyle)
        : base(styleKind, ShapingStage.PreGPos, textStyle)
    {
    }

    /// <summary>
    /// Built once at type initialization from the key, value and offset arrays of PreGposData.
    /// </summary>
    private static readonly PatternTable Patterns = new PatternTable(PreGposData.GetPatternKeys(), PreGposData.GetPatternValues(), PreGposData.GetPatternOffsets());
    /// <summary>
    /// Each tag is parsed once from a string-table label when the type initializes. The numbering
    /// does not follow the order in which ApplyCoreFeatures applies them.
    /// </summary>
    private static readonly FourCharTag FeatureTag1 = FourCharTag.Parse(StringTable.GetLabel(-535604539));
    private static readonly FourCharTag FeatureTag2 = FourCharTag.Parse(StringTable.GetLabel(-535604496));
    private static readonly FourCharTag FeatureTag3 = FourCharTag.Parse(StringTable.GetLabel(-535604501));
    private static readonly FourCharTag FeatureTag4 = FourCharTag.Parse(StringTable.GetLabel(-535604506));
    private static readonly FourCharTag FeatureTag5 = FourCharTag.Parse(StringTable.GetLabel(-535604719));
    private static readonly FourCharTag FeatureTag6 = FourCharTag.Parse(StringTable.GetLabel(-535604724));
    private static readonly FourCharTag FeatureTag7 = FourCharTag.Parse(StringTable.GetLabel(-535604729));
    private static readonly FourCharTag FeatureTag8 = FourCharTag.Parse(StringTable.GetLabel(-535604686));
    private static readonly FourCharTag FeatureTag9 = FourCharTag.Parse(StringTable.GetLabel(-535604691));
    private static readonly FourCharTag FeatureTag10 = FourCharTag.Parse(StringTable.GetLabel(-535604648));
    private static readonly FourCharTag FeatureTag11 = FourCharTag.Parse(StringTable.GetLabel(-535604653));
    private static readonly FourCharTag FeatureTag12 = FourCharTag.Parse(StringTable.GetLabel(-535604615));
    private static readonly FourCharTag FeatureTag13 = FourCharTag.Parse(StringTable.GetLabel(-535604620));
    private static readonly FourCharTag FeatureTag14 = FourCharTag.Parse(StringTable.GetLabel(-535604625));
    private static readonly FourCharTag FeatureTag15 = FourCharTag.Parse(StringTable.GetLabel(-535603814));
    private static readonly FourCharTag FeatureTag16 = FourCharTag.Parse(StringTable.GetLabel(-535603840));
    private static readonly FourCharTag FeatureTag17 = FourCharTag.Parse(StringTable.GetLabel(-535603781));
    private static readonly FourCharTag FeatureTag18 = FourCharTag.Parse(StringTable.GetLabel(-535603786));

    /// <summary>
    /// Calls ApplyFeature once per tag in a fixed order, starting with the base class's primary and
    /// secondary tags. Each call passes true and two callback slots, with null where a feature
    /// needs none.
    /// </summary>
    protected override void ApplyCoreFeatures(GlyphBuffer collection, int index, int count)
    {
        ApplyFeature(collection, index, count, ShaperBase.PrimaryTag, true, static (collection, index, count) => ApplyFeatures(collection, index, count), null);
        ApplyFeature(collection, index, count, ShaperBase.SecondaryTag, true, null, null);
        ApplyFeature(collection, index, count, FeatureTag2, true, null, null);
        ApplyFeature(collection, index, count, FeatureTag3, true, null, null);
        // FeatureTag1 and FeatureTag4 get callbacks over the same range. ClearFlags resets every
        // glyph's flag, while MarkRequired and MarkDefault change only glyphs whose flag is set.
        ApplyFeature(collection, index, count, FeatureTag1, true, static (collection, index, count) => ClearFlags(collection, index, count), static (collection, index, count) => MarkRequired(collection, index, count));
        ApplyFeature(collection, index, count, FeatureTag4, true, static (collection, index, count) => ClearFlags(collection, index, count), static (collection, index, count) => MarkDefault(collection, index, count));

        ApplyFeature(collection, index, count, FeatureTag5, true, null, null);
        ApplyFeature(collection, index, count, FeatureTag6, true, null, null);
        ApplyFeature(collection, index, count, FeatureTag7, true, null, null);

        ApplyFeature(collection, index, count, FeatureTag8, true, null, null);
        ApplyFeature(collection, index, count, FeatureTag9, true, null, null);
        ApplyFeature(collection, index, count, FeatureTag10, true, null, null);
        // FeatureTag11 gets only a second callback, Substitute.
        ApplyFeature(collection, index, count, FeatureTag11, true, null, static (collection, index, count) => Substitute(collection, index, count));
        ApplyFeature(collection, index, count, FeatureTag12, true, null, null);
        ApplyFeature(collection, index, count, FeatureTag13, true, null, null);
        ApplyFeature(collection, index, count, FeatureTag14, true, null, null);

        ApplyFeature(collection, index, count, FeatureTag15, true, null, null);
        ApplyFeature(collection, index, count, FeatureTag16, true, null, null);
        ApplyFeature(collection, index, count, FeatureTag17, true, null, null);
        ApplyFeature(collection, index, count, FeatureTag18, true, null, null);
    }

    protected override void ApplyAlternateGlyphs(GlyphBuffer collection, int index, int count)
    {
        DecomposeGlyphs(collection, index, count);
    }

    private static void DecomposeGlyphs(GlyphBuffer collection, int index, int count)
    {
        if (collection is not RuleCollection glyphs)
            return;

        // A 16-slot stack buffer is reused for every glyph. A decomposition longer than 16 code
        // points makes the Slice call below throw ArgumentOutOfRangeException.
        Span<ushort> glyphIndexBuffer = stackalloc ushort[16];

        var endIndex = index + count - 1;
        // Walks backwards because SetCodes can insert glyphs after position i. Going forward would
        // make the loop visit the new components again.
        for (var i = endIndex; i >= index; i--)
        {
            var glyph = glyphs[i];
            var glyphMap = glyph.GetFont().GetFace().GetGlyphMap();

            // Glyphs with no table entry, or with a null entry, are left unchanged.
            if (!PreGposData.GetDecompositions().TryGetValue(glyph.GetCodePoint().GetValue(), out var value) || value is null)
                continue;

            var glyphIndexes = glyphIndexBuffer.Slice(0, value.Length);

            for (var j = 0; j < value.Length; j++)
            {
                // The success flag is ignored, so an unmapped code point still stores whatever
                // index TryGetIndex returns through its out parameter.
                glyphMap.TryGetIndex(new CodePoint(value[j]), out var glyphIndex);
                glyphIndexes[j] = glyphIndex;
            }

            // Replaces glyph i by the component glyph indexes, which then occupy positions i to i
            // + Length - 1. The loop below copies each component's code point onto its position.
            // Example: decomposition [a, b] puts a's glyph at i and b's at i + 1.
            glyphs.SetCodes(i, glyphIndexes);

            for (var j = 0; j < value.Length; j++)
                glyphs[i + j].SetCodePoint(new CodePoint(value[j]));
        }
    }

    private static void ClearFlags(GlyphBuffer collection, int index, int count)
    {
        if (collection is not RuleCollection glyphs)
            return;

        var endIndex = index + count;
        for (var i = index; i < endIndex; i++)
            glyphs[i].SetFlagged(false);
    }

    private static void MarkRequired(GlyphBuffer collection, int index, int count)
    {
        if (collection is not RuleCollection glyphs)
            return;

        var endIndex = index + count;
        for (var i = index; i < endIndex; i++)
        {
            var glyph = glyphs[i];
            if (!glyph.IsFlagged())
                continue;

            // A flagged glyph is relabelled only if it carries a feature tagged FeatureTag1 and
            // has a label.
            if (glyph.GetFeatures().Any(static feature => feature.GetTag() == FeatureTag1) &&
                glyph.Label is not null)
            {
                glyph.Label.SetText(StringTable.GetLabel(-535603741));
            }
        }
    }

    private static void MarkDefault(GlyphBuffer collection, int index, int count)
    {
        if (collection is not RuleCollection glyphs)
            return;

        var endIndex = index + count;
        for (var i = index; i < endIndex; i++)
        {
            var glyph = glyphs[i];
            // Unlike MarkRequired, this relabels any flagged glyph that has a label, whatever its
            // features.
            if (!glyph.IsFlagged() ||
                glyph.Label is null)
            {
                continue;
            }

            glyph.Label.SetText(StringTable.GetLabel(-535603941));
        }
    }

    /// <summary>
    /// Returns the exclusive end of the run starting at beginIndex whose glyphs share the first
    /// glyph's label index. Unlabelled glyphs compare as null, so consecutive unlabelled glyphs
    /// form one run. Example: label indexes 3, 3, 5 with beginIndex 0 and endIndex 3 give 2. An
    /// empty range returns beginIndex.
    /// </summary>
    private static int FindLabelRunEnd(GlyphBuffer collection, int beginIndex, int endIndex)
    {
        var endResultIndex = beginIndex;
        if (endResultIndex >= endIndex)
            return endResultIndex;

        var firstIndex = collection[endResultIndex].Label?.GetIndex();

        while (++endResultIndex < endIndex && collection[endResultIndex].Label?.GetIndex() == firstIndex) { }
        return endResultIndex;
    }

    private static bool IsComponentGlyph(GlyphInfo2 glyph)
    {
        // True only when the label text equals one of three fixed labels and the glyph has no
        // mark.
        var labelText = glyph.Label?.GetText();
        return (labelText == StringTable.GetLabel(-535603895) || labelText == StringTable.GetLabel(-535603903) || labelText == StringTable.GetLabel(-535603845)) && !glyph.HasMark();
    }

    private static bool IsSpecialLabel(LabelInfo? label)
    {
        // True when the label's text matches either of two fixed labels.
        var labelText = label?.GetText();
        return labelText == StringTable.GetLabel(-535603852) || labelText == StringTable.GetLabel(-535603860);
    }
}
