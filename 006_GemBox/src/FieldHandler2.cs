/*
 * Applies the single shared value record to the glyph at index when its id is listed in the
 * coverage table and returns true; otherwise it returns false without touching the glyph.
 */
using GemBox.Document;
using GemBox.Document.Tables;

internal sealed class FieldHandler2 : StreamFilterBase
{
	private readonly ValueRecord valueRecord;

	private readonly CoverageTable coverage;

	private FieldHandler2(ValueRecord valueRecord, CoverageTable coverage, EffectContext context)
		: base(context)
	{
		this.valueRecord = valueRecord;
		this.coverage = coverage;
	}

	public override bool Apply(GlyphContext context, ElementInfo info, RenderOptions2 glyphs, CaptureSet captures, int index, int count)
	{
		ushort glyphId = glyphs[index].GetGlyphId();
		// Glyph id 0 is never adjusted.
		if (glyphId == 0)
		{
			return false;
		}
		if (coverage.IndexOf(glyphId) > -1)
		{
			ValueRecord record = valueRecord;
			PatternChecks.ApplyValue(glyphs, index, record);
			return true;
		}
		return false;
	}
}
