/// <summary>
/// An OpenType-style contextual rule. It looks up the glyph at the given index in a coverage map,
/// picks the rule set at that coverage index and applies the nested lookups of the first rule whose
/// input sequence matches. The method returns false when there is no glyph, no coverage or no
/// match.
/// </summary>
internal sealed class GlyphLookupRule : EffectBase
{
    private readonly CharMapBase2 charMap;
    private readonly OffsetTable3[] tables;

    private GlyphLookupRule(CharMapBase2 charMap, OffsetTable3[] tables, LoadOptions2 options) : base(options)
    {
        this.charMap = charMap;
        this.tables = tables;
    }

    public static GlyphLookupRule Create(BinaryStreamReader reader, long offset, LoadOptions2 options)
    {
        var shapes = LookupTableReader.ReadTables(reader, offset, out CharMapBase2 zone);
        return new GlyphLookupRule(zone, shapes, options);
    }

    public override bool Apply(Element7 context, ClipState clipState, BlendSettings glyphs, DrawableNode node, int index, int depth)
    {
        // Glyph id 0 is never processed by this rule.
        ushort hashCode = glyphs[index].GetGlyphId();
        if (hashCode == 0)
            return false;

        var zoneIndex = this.charMap.IndexOf(hashCode);
        if (zoneIndex <= -1)
            return false;

        if (this.tables is null || this.tables.Length == 0)
            return false;

        var location = new GlyphCursor(context, glyphs, index, this.GetOptions());

        // Rules are tried in stored order, and only the first matching rule runs; its nested
        // lookups decide the return value.
        foreach (SequenceRule geo in tables[zoneIndex].GetItems()) {
            if (LookupMatcher.MatchInputSequence(location, geo)) {
                return LookupMatcher.ApplyNestedLookups(context, clipState, node, GetOptions(), geo.GetLookupRecords(), glyphs, index, depth);
            }
        }

        return false;
    }
}
