/*
 * Reads a table from a given absolute position in a big-endian stream: a ushort array followed by
 * RuleLink entries. It keeps both arrays for callers.
 */
using System.IO;

internal sealed class IndexedTable
{
    private readonly ushort[] offsets;
    private readonly RuleLink[] entries;

    private IndexedTable(ushort[] coverage, RuleLink[] glyphClassDefs)
    {
        offsets = coverage;
        entries = glyphClassDefs;
    }

    public ushort[] GetOffsets() => offsets;

    public RuleLink[] GetEntries() => entries;

    public static IndexedTable Read(BigEndianReader reader, long tableOffset)
    {
        reader.anfo(tableOffset, SeekOrigin.Begin);

        var coverageCount = reader.anfz();
        var classDefCount = reader.anfz();
        // Both counts come first in the stream and must be read before the arrays that follow
        // them. One fewer value than the first count is read here.
        var coverage = reader.angb(coverageCount - 1);

        var glyphClassDefs = RuleLink.amge(reader, classDefCount);

        return new IndexedTable(coverage, glyphClassDefs);
    }
}
