/// <summary>
/// Applies class-based context rules. The glyph must be in coverage, and its input class picks a
/// rule set. The first rule whose input, backtrack and lookahead classes match runs its nested
/// lookups through GlyphHelpers.ApplyLookups. Read hands parsing to CMapParser.nwg, which returns
/// the rule sets and outputs the coverage map and the three class maps.
/// </summary>
internal sealed class ContextLookup : ProcessorBase
{
	private readonly CharacterMapBase coverage;

	private readonly ImageSegment inputClasses;

	private readonly ImageSegment backtrackClasses;

	private readonly ImageSegment lookaheadClasses;

	private readonly RecordTable[] ruleSets;

	private ContextLookup(RecordTable[] ruleSets, ImageSegment backtrackClasses, ImageSegment inputClasses, ImageSegment lookaheadClasses, CharacterMapBase coverage, ParseContext2 context) : base(context)
	{
		this.ruleSets = ruleSets;
		this.backtrackClasses = backtrackClasses;
		this.inputClasses = inputClasses;
		this.lookaheadClasses = lookaheadClasses;
		this.coverage = coverage;
	}

	public static ContextLookup Read(ByteReader reader, long position, ParseContext2 context)
	{
		CharacterMapBase coverage;
		ImageSegment backtrackClasses, inputClasses, lookaheadClasses;
		// nwg is evaluated before the constructor call, so its out variables are already filled
		// when they are passed on.
		return new ContextLookup(CMapParser.nwg(reader, position, out coverage, out backtrackClasses, out inputClasses, out lookaheadClasses), backtrackClasses, inputClasses, lookaheadClasses, coverage, context);
	}

	public override bool __n3add947860237bff1d49fd24(ShapingContext shapingContext, ByteSource source, GlyphRun3 glyphs, FourCharCode feature, int index, int count)
	{
		ushort glyph = glyphs[index].acyg();
		if (glyph == 0)
		{
			return false;
		}
		if (coverage.__n57a21857d151de08f85a09ce(glyph) <= -1)
		{
			return false;
		}
		int classIndex = inputClasses.GetKind(glyph);
		// A class outside the rule-set array, or a null set, means no rule can apply.
		OffsetRecord[] rules = classIndex >= 0 && classIndex < ruleSets.Length ? ruleSets[classIndex]?.GetRecords() : null;
		if (rules == null)
		{
			return false;
		}
		MarkContext markContext = new MarkContext(shapingContext, glyphs, index, GetOwner());
		// Rules are tried in stored order and only the first match runs. Its ApplyLookups result
		// is returned as is, even when false, and later rules are not tried.
		for (int i = 0; i < rules.Length; i++)
		{
			OffsetRecord rule = rules[i];
			if (GlyphHelpers.MatchRuleSetMapped(markContext, rule, inputClasses, backtrackClasses, lookaheadClasses))
			{
				return GlyphHelpers.ApplyLookups(shapingContext, source, feature, GetOwner(), rule.atsx(), glyphs, index, count);
			}
		}
		return false;
	}
}
