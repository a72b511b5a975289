/// <summary>
/// Maps a 16-bit code to a value through inclusive ranges read from a binary stream, returning zero
/// when no range covers it.
/// </summary>
internal sealed class RangeTable : ClassDefinition
{
    readonly RangeEntry[] ranges;

    RangeTable(RangeEntry[] a)
    {
        this.ranges = a;
    }

    public static RangeTable FromReader(BinaryStreamReader reader)
    {
        // A 16-bit count comes first, then three 16-bit fields per entry, passed to RangeEntry in
        // read order.
        var a = new RangeEntry[(int)reader.ReadUInt16()];
        for (var i = 0; i < a.Length; i++)
        {
            a[i] = new RangeEntry(reader.ReadUInt16(), reader.ReadUInt16(), reader.ReadUInt16());
        }

        return new RangeTable(a);
    }

    public override int Lookup(ushort unicodeValue)
    {
        var array = this.ranges;
        // Scans in stored order, so with overlapping ranges 10–20→5 and 15–30→7, code 17 yields 5.
        foreach (var rg in array)
        {
            if (rg.GetStart() <= unicodeValue && unicodeValue <= rg.GetEnd())
            {
                return rg.GetValue();
            }
        }

        return 0;
    }
}
