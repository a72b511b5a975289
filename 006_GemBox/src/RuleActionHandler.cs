/// <summary>
/// Tries contextual rules at one buffer position. The glyph's aakb() value must be nonzero and
/// covered; its rule set is then found, and the first entry that PatternChecks.bqcu accepts is
/// passed to PatternChecks.bqcn, whose result is returned.
/// </summary>
internal sealed class RuleActionHandler : LayoutStage
{
	readonly CoverageTable coverage;
	readonly IndexMap jLigMap;
	readonly IndexMap iLigMap;
	readonly IndexMap jLigCompMap;
	readonly RecordList[] ruleSets;

	RuleActionHandler(RecordList[] ruleSets, IndexMap iLigs, IndexMap jLigs, IndexMap jLigComps, CoverageTable mask, EffectContext context) : base(context)
	{
		this.ruleSets = ruleSets;
		iLigMap = iLigs;
		jLigMap = jLigs;
		jLigCompMap = jLigComps;
		coverage = mask;
	}

	/// <summary>
	/// Reads the rule sets, the coverage table and the three index maps together from the stream at
	/// offset.
	/// </summary>
	public static RuleActionHandler Create(BigEndianReader stream, long offset, EffectContext context)
	{
		var ruleSets = FontTableReader.ReadDeviceTables(stream, offset, out var mask, out var iLigs, out var jLigs, out var jLigComps);
		return new RuleActionHandler(ruleSets, iLigs, jLigs, jLigComps, mask, context);
	}

	public override bool TryPlace(GlyphContext input, GlyphLayoutReader reader, GlyphSequence buffer, CaptureSet captures, int i, int count)
	{
		ushort group = buffer[i].aakb();

		if (group == 0)
			return false;

		int groupIndex = coverage.__n805ffe8a64dbecce18c0a7f9(group);
		if (groupIndex <= -1)
			return false;

		// The rule set is chosen by jLigMap's value for the group, not by the coverage index,
		// which serves only as a membership test. An out-of-range index or a null set gives false.
		int index = jLigMap.__n37a4435e381929301938835b(group);
		PatternEntry[] controlPairs = index >= 0 && index < ruleSets.Length ? ruleSets[index]?.Records() : null;
		if (controlPairs == null)
			return false;

		PatternEntry controlPair;
		MatchScope ligInfo = new MatchScope(input, buffer, i, GetOwner());
		for (int j = 0; j < controlPairs.Length; j++)
		{
			controlPair = controlPairs[j];
			if (PatternChecks.bqcu(ligInfo, controlPair, jLigMap, iLigMap, jLigCompMap))
				return PatternChecks.bqcn(input, reader, captures, GetOwner(), controlPair.ammq(), buffer, i, count);
		}
		return false;
	}
}
