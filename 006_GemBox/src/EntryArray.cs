/// <summary>
/// Reads a table of UInt16 offsets, then reads a ShapeGeometry2 at dataStartPos plus each nonzero
/// offset; a zero offset leaves that entry null.
/// </summary>
internal sealed class EntryArray
{
    readonly ShapeGeometry2[] entries;

    public EntryArray(BigEndianReader reader, ushort cryptFilterCount, long dataStartPos)
    {
        var offsets = new ushort[cryptFilterCount];
        this.entries = new ShapeGeometry2[cryptFilterCount];

        for (int i = 0; i < cryptFilterCount; i++)
            offsets[i] = reader.ReadUInt16Value();

        var endPos = reader.GetStream().Position;

        for (int i = 0; i < cryptFilterCount; i++)
        {
            if (offsets[i] != 0)
                this.GetEntries()[i] = ShapeGeometry2.Read(reader, dataStartPos + offsets[i]);
        }

        // Restores the position just past the offset table, so the caller keeps reading after it
        // despite the seeks made by ShapeGeometry2.Read.
        reader.GetStream().Position = endPos;
    }

    public ShapeGeometry2[] GetEntries()
    {
        return this.entries;
    }
}
