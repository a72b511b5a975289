/*
 * Parses a character map, a segment and an array of sections from a reader at an offset, then uses
 * them during shaping to decide whether lookups apply at a glyph position.
 */
using System;
using System.Numerics;

internal sealed class GlyphMatcher : ProcessorBase
{
	private readonly CharacterMapBase characterMap;
	private readonly ImageSegment segment;
	private readonly CMapSection[] sections;
	
	private GlyphMatcher(CMapSection[] sections, ImageSegment segment, CharacterMapBase characterMap, ParseContext2 parent) : base(parent)
	{
		this.sections = sections;
		this.segment = segment;
		this.characterMap = characterMap;
	}
	
	public static GlyphMatcher Create(ByteReader reader, Int64 offset, ParseContext2 parent)
	{
		CharacterMapBase characterMap = CMapParser.nwd(reader, offset, out var srcVec, out var glyphRuleSets);
		return new GlyphMatcher(glyphRuleSets, srcVec, characterMap, parent);
	}
	
	/// <summary>
	/// Rejects glyph 0, glyphs for which the character map returns -1 or less, and glyphs whose
	/// segment kind is negative; otherwise the kind selects the section. Ranges are tried in order.
	/// The first range whose code list fits within the count - 1 following glyphs and matches from
	/// position 1 applies its lookups. Example: with count 3 a 2-code range can match, but a 3-code
	/// range cannot.
	/// </summary>
	public override Boolean __n3add947860237bff1d49fd24(ShapingContext context, ByteSource source, GlyphRun3 run, FourCharCode tag, Int32 index, Int32 count)
	{
		UInt16 glyph = run[index].acyg();
		if (glyph == 0)
		{
			return false;
		}
		if (this.characterMap.__n57a21857d151de08f85a09ce(glyph) <= -1)
		{
			return false;
		}
		Int32 sectionIndex = this.segment.GetKind(glyph);
		if (sectionIndex < 0)
		{
			return false;
		}
		CMapSection section = this.sections[sectionIndex];
		MarkContext markContext = new MarkContext(context, run, index, this.GetOwner());
		foreach (CMapRange range in section.ayfr())
		{
			Int32 maxLength = count - 1;
			if (range.owv().Length <= maxLength && GlyphHelpers.MatchMappedCodes(markContext, 1, range.owv(), this.segment))
			{
				return GlyphHelpers.ApplyLookups(context, source, tag, this.GetOwner(), range.oww(), run, index, count);
			}
		}
		return false;
	}
}
