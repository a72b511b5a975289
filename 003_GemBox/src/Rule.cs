/// <summary>
/// Represents a rule read from a font lookup table: three 16-bit arrays and a list of value pairs.
/// </summary>
internal sealed class Rule
{
    private readonly ushort[] offsets;

    private readonly ushort[] ranges;

    private readonly ushort[] values;

    private readonly UShortPair[] subTables;

    /// <summary>
    /// Private, so instances come only from Read; the arrays are stored as given.
    /// </summary>
    private Rule(ushort[] offsets, ushort[] ranges, ushort[] values, UShortPair[] subTables)
    {
        this.offsets = offsets;
        this.ranges = ranges;
        this.values = values;
        this.subTables = subTables;
    }

    public ushort[] GetOffsets()
    {
        return offsets;
    }

    public ushort[] GetRanges()
    {
        return ranges;
    }

    public ushort[] GetValues()
    {
        return values;
    }

    public UShortPair[] GetSubTables()
    {
        return subTables;
    }

    /// <summary>
    /// Seeks to offset and reads four count-prefixed blocks in order. First comes a 16-bit count
    /// and that many values. Next comes a count and one value fewer than it states. Then comes a
    /// count and that many values, and last a count and that many UShortPair entries.
    /// </summary>
    public static Rule Read(ByteReader reader, long offset)
    {
        reader.Seek(offset, System.IO.SeekOrigin.Begin);

        ushort firstCount = reader.ReadUInt16();
        ushort[] first = reader.ReadUInt16Array(firstCount);
        ushort secondCount = reader.ReadUInt16();
        // The stored count is one more than the number of values that follow it.
        ushort[] second = reader.ReadUInt16Array(secondCount - 1);
        ushort thirdCount = reader.ReadUInt16();
        ushort[] third = reader.ReadUInt16Array(thirdCount);
        ushort pairCount = reader.ReadUInt16();
        UShortPair[] pairs = UShortPair.ReadArray(reader, pairCount);
        return new Rule(first, second, third, pairs);
    }
}
