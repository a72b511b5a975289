/// <summary>
/// Adjusts one glyph position. The value of buffer[i].aakb() must be nonzero and found by the
/// coverage table; the ValueRecord at that coverage index is then applied through
/// PatternChecks.bqcx and true is returned.
/// </summary>
internal sealed class LookupActionHandler : StreamFilterBase
{
	readonly CoverageTable coverage;
	readonly ValueRecord[] values;

	LookupActionHandler(ValueRecord[] values, CoverageTable mask, EffectContext context) : base(context)
	{
		this.values = values;
		coverage = mask;
	}

	public override bool Apply(GlyphContext input, ElementInfo info, RenderOptions2 buffer, CaptureSet captures, int i, int count)
	{
		ushort group = buffer[i].aakb();

		if (group == 0)
			return false;

		int groupIndex = coverage.__n805ffe8a64dbecce18c0a7f9(group);
		if (groupIndex > -1)
		{
			ValueRecord result = values[groupIndex];
			PatternChecks.bqcx(buffer, i, result);
			return true;
		}
		else return false;
	}
}
