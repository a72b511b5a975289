/// <summary>
/// Applies a glyph rule built by CMapParser.nwh, which returns the lookup pairs and, through out
/// parameters, three arrays of character maps. The rule fails when the glyph at e has acyg() equal
/// to 0. It also fails when GlyphHelpers.MatchContext rejects the run against the maps, passed in
/// second, first, third order. Otherwise it returns the result of GlyphHelpers.ApplyLookups.
/// </summary>
internal sealed class PatternRenderer : ProcessorBase
{
	private readonly UShortPair[] lookupPairs;
	private readonly CharacterMapBase[] firstMaps;
	private readonly CharacterMapBase[] secondMaps;
	private readonly CharacterMapBase[] thirdMaps;
	private PatternRenderer(UShortPair[] a, CharacterMapBase[] b, CharacterMapBase[] c, CharacterMapBase[] d, ParseContext2 e) : base(e)
	{
		lookupPairs = a;
		firstMaps = b;
		secondMaps = c;
		thirdMaps = d;
	}
	public static PatternRenderer Create(ByteReader a, long b, ParseContext2 c)
	{
		CharacterMapBase[] d;
		CharacterMapBase[] e;
		CharacterMapBase[] f;
		return new PatternRenderer(CMapParser.nwh(a, b, out d, out e, out f), d, e, f, c);
	}
	public override bool __n3add947860237bff1d49fd24(ShapingContext a, ByteSource b, GlyphRun3 c, FourCharCode d, int e, int f)
	{
		if (c[e].acyg() == 0)
		{
			return false;
		}
		if (!GlyphHelpers.MatchContext(a, GetOwner(), c, e, f, secondMaps, firstMaps, thirdMaps))
		{
			return false;
		}
		return GlyphHelpers.ApplyLookups(a, b, d, GetOwner(), lookupPairs, c, e, f);
	}
}
