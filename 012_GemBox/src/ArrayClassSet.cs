/// <summary>
/// Maps glyph IDs to class numbers held in one array that covers a contiguous run of glyphs
/// starting at startGlyph. Read fills it from a big-endian stream as the start glyph, a count, then
/// that many 16-bit values.
/// </summary>
internal sealed class ArrayClassSet : ClassSet {
    private readonly ushort startGlyph;
    private readonly ushort[] classValues;
    private ArrayClassSet(ushort startGlyph, ushort[] classValues) {
        this.startGlyph = startGlyph;
        this.classValues = classValues;
    }
    public static ArrayClassSet Read(BigEndianReader reader) {
        ushort start = reader.ReadUInt16();
        ushort count = reader.ReadUInt16();
        ushort[] values = reader.ReadUInt16Array(count);
        return new ArrayClassSet(start, values);
    }
    public override int GetClass(ushort glyph) {
        // With startGlyph 10 and three values, glyph 12 gives index 2. Glyph 9 (index -1) or glyph
        // 13 (index 3) falls outside the array and yields class 0.
        int index = glyph - startGlyph;
        if (index >= 0 && index < classValues.Length) {
            return classValues[index];
        }
        return 0;
    }
}
