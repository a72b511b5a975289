/// <summary>
/// Maps a 16-bit code to a value using records that are read big-endian after a 16-bit count, with
/// three 16-bit fields per record. A lookup scans the records in stored order and returns the value
/// of the first record whose inclusive start-to-end range holds the code. If no record matches, it
/// returns 0.
/// </summary>
internal sealed class ArrayRangeTable : IndexMap
{
    private readonly RangeRecord[] ranges;

    private ArrayRangeTable(RangeRecord[] a)
    {
        this.ranges = a;
    }

    public static ArrayRangeTable Load(BigEndianReader a)
    {
        RangeRecord[] b = new RangeRecord[a.ReadEnumUInt16()];

        for (int c = 0; c < b.Length; c++)
        {
            b[c] = new RangeRecord(a.ReadEnumUInt16(), a.ReadEnumUInt16(), a.ReadEnumUInt16());
        }

        return new ArrayRangeTable(b);
    }

    public override int GetValueForCode(ushort a)
    {
        for (int b = 0; b < this.ranges.Length; b++)
        {
            RangeRecord c = this.ranges[b];

            if (c.GetStart() <= a && a <= c.GetEnd())
            {
                return c.GetValue();
            }
        }

        return 0;
    }
}
