/// <summary>
/// Reads four tables from a byte reader at an absolute offset: three arrays of 16-bit values and
/// one array of 16-bit pairs, each preceded by a 16-bit count. The getters hand back the arrays
/// themselves, not copies.
/// </summary>
internal sealed class RecordTables
{
    private readonly ushort[] firstTable;

    private readonly ushort[] secondTable;

    private readonly ushort[] thirdTable;

    private readonly UShortPair[] blocks;

    private RecordTables(ushort[] firstTable, ushort[] secondTable, ushort[] thirdTable, UShortPair[] blocks)
    {
        this.firstTable = firstTable;
        this.secondTable = secondTable;
        this.thirdTable = thirdTable;
        this.blocks = blocks;
    }

    public ushort[] GetFirstTable()
    {
        return firstTable;
    }

    public ushort[] GetSecondTable()
    {
        return secondTable;
    }

    public ushort[] GetThirdTable()
    {
        return thirdTable;
    }

    public UShortPair[] GetBlocks()
    {
        return blocks;
    }

    public static RecordTables Read(ByteReader reader, long offset)
    {
        reader.Seek(offset, System.IO.SeekOrigin.Begin);

        ushort firstCount = reader.ReadUInt16();

        ushort[] first = reader.ReadUInt16Array(firstCount);

        ushort secondCount = reader.ReadUInt16();

        // The second table's stored count is one more than the number of values read; for example,
        // a stored 5 yields four values.
        ushort[] second = reader.ReadUInt16Array(secondCount - 1);

        ushort thirdCount = reader.ReadUInt16();

        ushort[] third = reader.ReadUInt16Array(thirdCount);

        ushort blockCount = reader.ReadUInt16();

        UShortPair[] pairs = UShortPair.ReadArray(reader, blockCount);

        return new RecordTables(first, second, third, pairs);
    }
}
