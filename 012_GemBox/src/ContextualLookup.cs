/// <summary>
/// Contextual lookup read from a big-endian reader at an offset: ResolverFactory.akeu returns the
/// rule links and, through its out parameter, the match records. TryApply first matches the records
/// from the current glyph, skipping glyphs as the flags from ire() direct, and applies the links
/// through RuleMatcher2.zfp only on a match.
/// </summary>
internal sealed class ContextualLookup : Asset
{
    private readonly Record[] records;
    
    private readonly RuleLink[] links;

    private ContextualLookup(Record[] records, RuleLink[] links, ColorMapperOptions options) : base(options)
    {
        this.records = records;
        this.links = links;
    }
    
    public static ContextualLookup Create(BigEndianReader reader, long offset, ColorMapperOptions options)
    {
        var links = ResolverFactory.akeu(reader, offset, out var records);
        return new ContextualLookup(records, links, options);
    }

    /// <exclude/>
    public override bool TryApply(ElementProcessor processor, Input input, ChunkIndex glyphs, MatchScope scope, int index, int count)
    {
        var glyphId = glyphs[index].ruf();
        // Glyph id 0 never matches, so nothing is applied to it.
        if (glyphId == 0) return false;
        
        if (!RuleMatcher2.zfu(new GlyphCursor(processor, glyphs, index, ire()), this.records, 0)) return false;
        
        return RuleMatcher2.zfp(processor, input, scope, ire(), this.links, glyphs, index, count);
    }
}
