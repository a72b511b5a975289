/// <summary>
/// Represents a rule read from a font lookup table: three 16-bit arrays and a list of value pairs.
/// </summary>
internal sealed class Rule
{
    private readonly ushort[] offsets;

    private readonly ushort[] ranges;

    private readonly ushort[] values;

    private readonly UShortPair[] subTables;

    private Rule(ushort[] a, ushort[] b, ushort[] c, UShortPair[] d)
    {
        offsets = a;
        ranges = b;
        values = c;
        subTables = d;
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

    public static Rule Read(ByteReader a, long b)
    {
        // The seek is absolute, and the four counted arrays must be read in this exact order.
        a.Seek2(b, System.IO.SeekOrigin.Begin);

        ushort num = a.ReadUInt16();
        ushort[] first = a.ReadUInt16Array(num);
        ushort num2 = a.ReadUInt16();
        // One value fewer than the stored count is read here, unlike the other three arrays.
        ushort[] second = a.ReadUInt16Array(num2 - 1);
        ushort num3 = a.ReadUInt16();
        ushort[] third = a.ReadUInt16Array(num3);
        ushort num4 = a.ReadUInt16();
        UShortPair[] pairs = UShortPair.ReadArray(a, num4);
        return new Rule(first, second, third, pairs);
    }
}
