/// <summary>
/// Reads a list of 16-bit entries: it seeks to an absolute offset, skips one 16-bit field, reads a
/// count and then that many values, and keeps them with the owning CaptureSet.
/// </summary>
internal sealed class EntryTable3 {
    private readonly CaptureSet owner;
    private readonly ushort[] entries;

    private EntryTable3(CaptureSet tableOwner, ushort[] tableEntries)
    {
        owner = tableOwner;
        entries = tableEntries;
    }

    public CaptureSet GetOwner()
    {
        return owner;
    }

    public ushort[] GetEntries()
    {
        return entries;
    }

    public static EntryTable3 ReadTable(CaptureSet tableOwner, BigEndianReader reader, long offset)
    {
        reader.SeekTo(offset, System.IO.SeekOrigin.Begin);
        reader.ReadUInt16Value();
        ushort count = reader.ReadEnumUInt16();
        ushort[] values = reader.ReadUInt16Array(count);
        return new EntryTable3(tableOwner, values);
    }
}
