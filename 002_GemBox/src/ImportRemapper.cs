/// \ingroup csharp
sealed class ImportRemapper : ProcessorBase
{
	readonly CharacterMapBase characterMap;
	readonly ushort[] substitutes;

	ImportRemapper(ushort[] substitutes, CharacterMapBase characterMap, ParseContext2 context)
		: base(context)
	{
		this.substitutes = substitutes;
		this.characterMap = characterMap;
	}

	/// <summary>
	/// Reads a map offset, a count and that many substitute codes, in that order. The map offset is
	/// relative to offset, the start of this table.
	/// </summary>
	public static ImportRemapper Read(ByteReader reader, long offset, ParseContext2 context)
	{
		var mapOffset = reader.las();
		var count = reader.lar();
		var codes = reader.lat((int)count);
		var map = CharacterMapBase.bdss(reader, offset + mapOffset);
		return new ImportRemapper(codes, map, context);
	}

	public override bool __n3add947860237bff1d49fd24(
		ShapingContext context,
		ByteSource source,
		GlyphRun3 glyphs,
		FourCharCode featureTag,
		int index,
		int count)
	{
		var code = glyphs[index].acyg();

		// A zero code returns false without any map lookup.
		if (code == 0)
		{
			return false;
		}

		var mapIndex = this.characterMap.__n57a21857d151de08f85a09ce(code);

		// A negative lookup result means the code is not covered. Otherwise the result indexes
		// substitutes, which must line up with the map's entries, and the glyph at index is
		// replaced.
		if (mapIndex > -1)
		{
			glyphs.axmh(index, this.substitutes[mapIndex]);
			return true;
		}

		return false;
	}
}
