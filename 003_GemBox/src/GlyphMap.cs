/// <summary>
/// Abstract base for mappings from code points to glyph indices: subclasses implement the lookup
/// and the enumeration of mapped codes, while the base only keeps the table, offset and length
/// given to its constructor.
/// </summary>
internal abstract class GlyphMap
{
    private readonly ushort length;

    private readonly CharacterTable table;

    private readonly ushort offset;

    public abstract bool TryGetGlyph(CodePoint u, out ushort glyphIndex);

    public abstract System.Collections.Generic.IEnumerable<int> EnumerateCodes();

    public GlyphMap()
    {
    }

    public GlyphMap(CharacterTable table, ushort offset, ushort length)
    {
        this.table = table;
        this.offset = offset;
        this.length = length;
    }

    public ushort GetLength()
    {
        return this.length;
    }

    public CharacterTable GetTable()
    {
        return this.table;
    }

    public ushort GetOffset()
    {
        return this.offset;
    }
}
