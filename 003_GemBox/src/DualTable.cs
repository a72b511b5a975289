/// <summary>
/// Holds two lookup tables read from a ByteReader: unsigned values for the first pairCount indices
/// and signed values for totalCount indices. An index past the end of either table falls back to
/// that table's first entry.
/// </summary>
internal sealed class DualTable : TableBase
{
    private readonly short[] signedEntries;

    private readonly ushort[] unsignedEntries;

    public DualTable(ushort[] unsignedValues, short[] signedValues)
    {
        unsignedEntries = unsignedValues;
        signedEntries = signedValues;
    }

    public ushort GetUnsigned(int index)
    {
        // Any index at or beyond the length returns entry 0; for example, with 3 entries, index 5
        // gives entry 0. Negative indices are not redirected.
        if (index >= unsignedEntries.Length)
        {
            return unsignedEntries[0];
        }
        return unsignedEntries[index];
    }

    internal short GetSigned(int index)
    {
        if (index >= signedEntries.Length)
        {
            return signedEntries[0];
        }
        return signedEntries[index];
    }

    public static DualTable ReadTable(ByteReader reader, int pairCount, int totalCount)
    {
        int i;
        int j;
        short[] signedValues;
        ushort[] unsignedValues;
        // Reads pairCount interleaved unsigned/signed pairs, then totalCount minus pairCount
        // further signed values. For example, counts 2 and 5 read 4 values and then 3.
        int extraCount = totalCount - pairCount;
        unsignedValues = new ushort[pairCount];
        signedValues = new short[totalCount];
        for (i = 0; i < pairCount; i++)
        {
            unsignedValues[i] = reader.ReadUInt16();
            signedValues[i] = reader.ReadEnum();
        }
        for (j = 0; j < extraCount; j++)
        {
            signedValues[pairCount + j] = reader.ReadEnum();
        }
        return new DualTable(unsignedValues, signedValues);
    }
}
