/*
 * Reads a table of ushort values: it seeks to the offset from the start of the font data, calls
 * las(), reads a ushort count and then that many values, and keeps them with the given
 * FourCharCode.
 */
using System.IO;

internal sealed class LookupTable2
{
    private readonly FourCharCode header;
    private readonly ushort[] values;

    private LookupTable2(FourCharCode locaTable, ushort[] index)
    {
        this.header = locaTable;
        this.values = index;
    }

    public FourCharCode GetHeader() => this.header;

    public ushort[] GetValues() => this.values;

    public static LookupTable2 Read(FourCharCode locaTable, ByteReader fontData, long offset)
    {
        fontData.lag(offset, SeekOrigin.Begin);
        fontData.las();

        ushort numberOfLoNameRecords = fontData.lar();
        ushort[] index = fontData.lat(numberOfLoNameRecords);
        return new(locaTable, index);
    }
}
