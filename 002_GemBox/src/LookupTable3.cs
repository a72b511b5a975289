/*
 * Parses a font table into a flat array of four-byte ColorSource entries that are addressed by
 * group and index. A group's start slot plus the index gives the array position.
 */
using System.IO;

#nullable disable
internal sealed class LookupTable3 : ReservedBase
{
    private readonly ushort[] _Starts;
    private readonly ColorSource[] _Entries;

    public LookupTable3(ushort[] starts, ColorSource[] entries)
    {
        this._Entries = entries;
        this._Starts = starts;
    }

    /// <summary>
    /// Example: with starts [0, 4], group 1 and index 2 give entry 6; nothing limits index to the
    /// group's own range.
    /// </summary>
    public ColorSource GetEntry(int group, int index)
    {
        return this._Entries[this._Starts[group] + index];
    }

    /// <summary>
    /// Returns null when the font has no such table, and the using block disposes the reader even
    /// if parsing throws.
    /// </summary>
    public static LookupTable3 Load(FontFile2 font)
    {
        if (!font.TryOpenTable(ResourceStrings.ResolveString(1898426673), out ByteReader reader))
        {
            return null;
        }

        using (reader)
        {
            return Load(reader);
        }
    }

    public static LookupTable3 Load(ByteReader reader)
    {
        ushort version = reader.lar();
        // The second 16-bit header value is read only to advance past it.
        reader.lar();
        ushort groupCount = reader.lar();
        ushort entryCount = reader.lar();
        uint entriesOffset = reader.lba();
        ushort[] starts = reader.lat(groupCount);
        // Version 1 headers carry three extra 32-bit values after the start list, and these are
        // read past.
        if (version == 1)
        {
            reader.lba();
            reader.lba();
            reader.lba();
        }

        // Entries are read from the offset stored in the header, with SeekOrigin.Begin, not from
        // the current position.
        reader.lag(entriesOffset, SeekOrigin.Begin);

        ColorSource[] entries = new ColorSource[entryCount];
        for (int i = 0; i < entryCount; i++)
        {
            byte first = reader.lah();
            byte second = reader.lah();
            byte third = reader.lah();
            byte fourth = reader.lah();
            entries[i] = new ColorSource(first, second, third, fourth);
        }

        return new LookupTable3(starts, entries);
    }
}
#nullable restore
