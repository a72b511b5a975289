/// <summary>
/// Replaces a covered glyph with one fixed substitution. It rejects glyph id 0 and treats a
/// coverage.ReadRecord result of -1 or less as not covered. Otherwise it applies the stored
/// substitution at index through GlyphHelpers.ApplyAdjustment and returns true.
/// </summary>
sealed class GlyphReplacementRule : LookupSubtable
{
	private readonly GlyphSubstitution substitution;
	private readonly CharacterMapBase coverage;

	private GlyphReplacementRule(GlyphSubstitution substitution, CharacterMapBase coverage, ParseContext2 context) : base(context)
	{
		this.substitution = substitution;
		this.coverage = coverage;
	}

	public override bool TryApply(ShapingContext context, GlyphLayout layout, AnnotationCollection glyphs, FourCharCode feature, int index, int count)
	{
		ushort glyphId = glyphs[index].acyg();
		if (glyphId == 0)
			return false;

		if (coverage.ReadRecord(glyphId) > -1)
		{
			GlyphSubstitution replacement = substitution;
			GlyphHelpers.ApplyAdjustment(glyphs, index, replacement);
			return true;
		}

		return false;
	}
}
