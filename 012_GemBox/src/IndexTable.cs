/// <summary>
/// Reads two counts from an absolute position, then a ushort array and the RuleLink records, and
/// keeps both arrays; the getters return them as stored.
/// </summary>
internal sealed class IndexTable
{
    private readonly ushort[] offsets;

    private readonly RuleLink[] tables;

    private IndexTable(ushort[] offsets, RuleLink[] tables)
    {
        this.offsets = offsets;
        this.tables = tables;
    }

    public ushort[] GetOffsets() => this.offsets;

    public RuleLink[] GetTables() => this.tables;

    public static IndexTable Read(BigEndianReader reader, long position)
    {
        reader.anfo(position, System.IO.SeekOrigin.Begin);

        var glyphCount = reader.anfz();
        var linkCount = reader.anfz();

        // One fewer value than the first count is read: a count of 4 gives 3 entries.
        var glyphs = reader.angb(glyphCount - 1);
        var links = RuleLink.amge(reader, linkCount);
        return new(glyphs, links);
    }
}
