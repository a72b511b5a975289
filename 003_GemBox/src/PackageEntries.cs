/*
 * Read-only indexed view over the GlyphBlob array taken from the source once at construction.
 */
using System;

internal sealed class PackageEntries : TableBase, IIndexedItemProvider
{
    private readonly GlyphBlob[] entries;

    public PackageEntries(hie source)
    {
        entries = source.bodl();
    }

    public int GetCount()
    {
        return entries.Length;
    }

    public GlyphBlob __nc0aef777cdf0aa047ceaef8a(int index)
    {
        return entries[index];
    }

    /// <summary>
    /// Returns null when the reader has no such table. Otherwise it delegates to the ByteReader
    /// overload, which throws NotSupportedException, and disposes the table reader afterwards.
    /// </summary>
    public static PackageEntries OpenFromPackage(OpenTypeReader reader)
    {
        if (!reader.TryGetTableReader(StringTable.GetLabel(-535601537), out ByteReader tableReader))
        {
            return null;
        }
        using (tableReader)
        {
            return OpenFromPackage(tableReader);
        }
    }

    public static PackageEntries OpenFromPackage(ByteReader reader)
    {
        throw new NotSupportedException(StringTable.GetLabel(-535601558));
    }
}
