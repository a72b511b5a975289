/// <summary>
/// Maps character codes to glyph indices through a list of ranges read after a 16-bit count, three
/// 16-bit values per range. Each range covers codes from its first to its second index and maps
/// them onto consecutive glyphs starting at its third. Ranges are searched in order, the first
/// match wins, and -1 means no range holds the code.
/// </summary>
internal sealed class CharacterRangeMap : CharacterMapBase {
    private readonly TriangleIndices[] ranges;
    private CharacterRangeMap(TriangleIndices[] ranges) {
        this.ranges = ranges;
    }
    public override int GetGlyphIndex(ushort code) {
        for (int i = 0; i < ranges.Length; i++) {
            TriangleIndices range = ranges[i];
            if (range.GetFirstIndex() <= code && code <= range.GetSecondIndex()) {
                // Example: a range with first 65, second 90 and third 3 maps code 67 to 3 + 67 -
                // 65 = 5.
                return range.GetThirdIndex() + code - range.GetFirstIndex();
            }
        }
        return -1;
    }
    public static CharacterRangeMap Read(ByteReader reader) {
        TriangleIndices[] ranges = new TriangleIndices[(int)reader.ReadUInt16()];
        for (int i = 0; i < ranges.Length; i++) {
            ranges[i] = new TriangleIndices(reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16());
        }
        return new CharacterRangeMap(ranges);
    }
}
