/// <summary>
/// Decides whether a class-based context rule applies at one glyph position and, if so, applies it.
/// The glyph must be nonzero and covered, and its class picks a rule set. The first rule whose
/// class sequence fits within the remaining count and matches the following glyphs is applied.
/// Create reads the coverage, class table and rule sets together for MatchesAt to share.
/// </summary>
internal sealed class ClassContextRule : Asset
{
	private readonly Record coverage;

	private readonly ClassSet classes;

	private readonly ClassRuleSet[] ruleSets;

	private ClassContextRule(ClassRuleSet[] ruleSets, ClassSet classes, Record coverage, ColorMapperOptions options) : base(options)
	{
		this.ruleSets = ruleSets;
		this.classes = classes;
		this.coverage = coverage;
	}

	public static ClassContextRule Create(BigEndianReader reader, long offset, ColorMapperOptions options)
	{
		var coverage = ResolverFactory.Read(reader, offset, out var classes, out var ruleSets);
		return new ClassContextRule(ruleSets, classes, coverage, options);
	}

	public override bool MatchesAt(ElementProcessor processor, Input input, ChunkIndex glyphs, MatchScope scope, int index, int count)
	{
		ushort glyph = glyphs[index].GetGlyphId();
		if (glyph == 0)
		{
			return false;
		}
		if (coverage.GetIndex(glyph) <= -1)
		{
			return false;
		}
		int glyphClass = classes.GetClass(glyph);
		if (glyphClass < 0)
		{
			return false;
		}
		var ruleSet = ruleSets[glyphClass];
		var cursor = new GlyphCursor(processor, glyphs, index, GetLookupFlags());
		foreach (IndexedTable rule in ruleSet.GetRules())
		{
			int lastIndex = count - 1;
			// Matching starts at cursor position 1 because the current glyph was already checked
			// by coverage and class. A rule with n classes needs n <= count - 1, so count 3 allows
			// up to two.
			if (rule.GetOffsets().Length <= lastIndex && RuleMatcher2.MatchesInput(cursor, 1, rule.GetOffsets(), classes))
			{
				// The first fitting rule decides the result, even when Apply returns false; later
				// rules are not tried.
				return RuleMatcher2.Apply(processor, input, scope, GetLookupFlags(), rule.GetEntries(), glyphs, index, count);
			}
		}
		return false;
	}
}
