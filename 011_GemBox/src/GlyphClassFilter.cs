/// <summary>
/// Shifts a single glyph by a fixed value record when the coverage lookup finds it. Glyph zero and
/// glyphs not covered are left unchanged and reported as not applied.
/// </summary>
internal sealed class GlyphClassFilter : FillRendererBase
{
    public override bool Apply(Element7 element, LookupProcessor processor, GlyphRunList glyphs, DrawableNode node, int index, int count)
    {
        var glyph = glyphs[index].bjez();
        if (glyph == 0)
            return false;

        // A result of -1 means the glyph is not covered.
        if (coverage.__n1886d1bfd510e6abe88ee92c(glyph) > -1)
        {
            var value = valueRecord;
            LookupMatcher.ApplyGlyphOffsets(glyphs, index, value);
            return true;
        }
        return false;
    }

    private GlyphClassFilter(ValueRecord2 valueRecord, CharMapBase2 coverage, LoadOptions2 options) : base(options)
    {
        this.valueRecord = valueRecord;
        this.coverage = coverage;
    }

    private readonly ValueRecord2 valueRecord;
    private readonly CharMapBase2 coverage;
}
