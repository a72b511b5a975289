/// <summary>
/// Maps a code to a glyph index through a dense array that starts at firstCode; Read takes a start
/// code, a count, then that many ushort values. For firstCode 10 and three values, code 12 gives
/// values[2], while codes 9 and 13 give 0.
/// </summary>
internal sealed class GlyphIndexSegment : ClassDefinition
{
	private readonly ushort firstCode;

	private readonly ushort[] values;

	private GlyphIndexSegment(ushort firstCode, ushort[] values)
	{
		this.firstCode = firstCode;
		this.values = values;
	}

	public static GlyphIndexSegment Read(BinaryStreamReader reader)
	{
		ushort result = reader.bkqc();
		ushort count = reader.bkqc();
		return new GlyphIndexSegment(result, reader.bkqe(count));
	}

	public override int GetGlyphIndex(ushort code)
	{
		int num = code - firstCode;
		if (num >= 0 && num < values.Length)
		{
			return values[num];
		}
		return 0;
	}
}
