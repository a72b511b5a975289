/*
 * Maps a glyph index to a class value through a list of (first, last, value) ranges. The list is
 * read from a stream as a 16-bit count followed by that many triples of 16-bit numbers.
 */
using System.Diagnostics;

internal sealed class CharRangeTable : ClassDefinition
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly UShortTriple[] ranges;
	private CharRangeTable(UShortTriple[] ranges)
	{
		this.ranges = ranges;
	}
	public static CharRangeTable Create(ByteReader stream)
	{
		int num = (int)stream.ReadUInt16();
		UShortTriple[] array = new UShortTriple[num];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = new UShortTriple(stream.ReadUInt16(), stream.ReadUInt16(), stream.ReadUInt16());
		}
		return new CharRangeTable(array);
	}
	public override int MapCharacter(ushort glyphIndex)
	{
		UShortTriple[] array = ranges;
		// Ranges are scanned in stored order, and the first one whose inclusive bounds hold the
		// index wins. With ranges (5,9,2) and (8,12,3), index 8 maps to 2. An index in no range
		// maps to 0.
		foreach (UShortTriple range in array)
		{
			if (range.GetFirst() <= glyphIndex && glyphIndex <= range.GetSecond())
			{
				return range.GetThird();
			}
		}
		return 0;
	}
}
