/// <summary>
/// Maps a 16-bit code to a value using a table that starts at firstCode. Read loads the start, a
/// count and that many values, and MapCode looks each code up by its offset.
/// </summary>
internal sealed class CodeTableMap : ClassDefinition
{
    private readonly ushort firstCode;

    private readonly ushort[] values;

    private CodeTableMap(ushort firstCode, ushort[] values)
    {
        this.firstCode = firstCode;
        this.values = values;
    }

    public static CodeTableMap Read(ByteReader reader)
    {
        ushort start = reader.ReadUInt16();
        ushort count = reader.ReadUInt16();
        ushort[] codes = reader.ReadUInt16Array((int)count);

        return new CodeTableMap(start, codes);
    }

    public override int MapCode(ushort code)
    {
        // With firstCode 10 and three values, code 12 gives values[2], and code 9 or 13 gives 0.
        int index = code - firstCode;
        if (index >= 0 && index < values.Length)
        {
            return values[index];
        }

        return 0;
    }
}
