/// <summary>
/// Immutable entry holding a PlatformId kind, a generation and an offset. Read builds one from a
/// ByteReader by reading kind and generation with lar and then offset with lba, so the reader must
/// be positioned at the entry's first field.
/// </summary>
internal readonly struct TableEntry2
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly PlatformId kind;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly ushort generation;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly uint offset;

    public TableEntry2(PlatformId kind, ushort generation, uint offset)
    {
        this.kind = kind;
        this.generation = generation;
        this.offset = offset;
    }

    public PlatformId GetKind()
    {
        return kind;
    }

    public ushort GetGeneration()
    {
        return generation;
    }

    public uint GetOffset()
    {
        return offset;
    }

    public static TableEntry2 Read(ByteReader reader)
    {
        var kind = (PlatformId)reader.lar();
        var generation = reader.lar();
        var offset = reader.lba();

        return new TableEntry2(kind, generation, offset);
    }
}
