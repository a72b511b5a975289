/// <summary>
/// Directory of Table2 entries read from a ByteReader. Read parses a header at a given position and
/// builds the optional default table plus one table per entry; the result cannot change afterwards.
/// GetTables returns the stored array itself, not a copy.
/// </summary>
internal sealed class TableDirectory
{
    private readonly FourCharTag owner;
    private readonly Table2? defaultTable;
    private readonly Table2[] tables;

    private TableDirectory(Table2[] tables, Table2? defaultTable, FourCharTag owner)
    {
        this.tables = tables;
        this.defaultTable = defaultTable;
        this.owner = owner;
    }

    public FourCharTag GetOwner() 
        => owner;

    public Table2? DefaultTable 
        => defaultTable;

    public Table2[] GetTables() 
        => tables;

    /// <summary>
    /// Reads a size field and an entry count, then each entry's 32-bit offset and 16-bit length.
    /// All entries are read in one sequential pass before any Table2 is built, so the header bytes
    /// are consumed before bcbq runs. Positions given to bcbq are relative to the directory start:
    /// with position 100 and length 40, the table is read at 140.
    /// </summary>
    public static TableDirectory Read(FourCharTag owner, ByteReader reader, long position)
    {
        reader.Seek(position, System.IO.SeekOrigin.Begin);
        var dataSize = reader.ReadUShort();
        var dataCount = reader.ReadUInt16();

        var offsetSizeCollection = new DirectoryEntry[dataCount];
        for (var i = 0; i < offsetSizeCollection.Length; i++)
        {
            var offsetSize = reader.ReadUInt32();
            var recordSize = reader.ReadUShort();
            offsetSizeCollection[i] = new DirectoryEntry(offsetSize, recordSize);
        }

        Table2? read = null;
        // A size of 0 means there is no default table, and DefaultTable stays null.
        if (dataSize > 0)
        {
            read = Table2.bcbq(0, reader, position + dataSize);
        }

        var records = new Table2[dataCount];
        for (var i = 0; i < records.Length; i++)
        {
            var offsetSize = offsetSizeCollection[i];
            // Tables take the entry's offset as their first argument, where the default table gets
            // 0, and keep the order the entries were listed in.
            records[i] = Table2.bcbq(
                offsetSize.GetOffset(), reader, position + offsetSize.GetLength());
        }

        return new TableDirectory(records, read, owner);
    }

    private readonly struct DirectoryEntry
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly uint offset;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly ushort length;

        public DirectoryEntry(uint offset, ushort length)
        {
            this.offset = offset;
            this.length = length;
        }

        public uint GetOffset()
        {
            return offset;
        }

        public ushort GetLength()
        {
            return length;
        }
    }
}
