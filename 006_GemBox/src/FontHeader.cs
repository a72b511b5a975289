/// <summary>
/// Holds values parsed from a font table read in big-endian order. ReadFrom(IFontSource) asks the
/// source for a reader over a named table and returns null when the source has none. Otherwise it
/// parses through ReadFrom(BigEndianReader), which reads fixed-size values in a set order, keeps
/// eleven of them, skips the rest and rejects a nonzero format value. The getters only return the
/// stored fields.
/// </summary>
internal sealed class FontHeader : IBinaryLoadable
{
    private readonly ushort flags;
    private readonly short ascent;
    private readonly short direction;
    private readonly short yMax;
    private readonly short macStyle;
    private readonly short unitsPerEm;
    private readonly short lowestRecPpem;
    private readonly short xMin;
    private readonly short yMin;
    private readonly ushort indexFormat;
    private readonly short xMax;

    public FontHeader(
        short ascent,
        short unitsPerEm,
        short lowestRecPpem,
        ushort flags,
        short xMin,
        short yMin,
        short xMax,
        short yMax,
        short macStyle,
        short direction,
        ushort indexFormat)
    {
        this.ascent = ascent;
        this.unitsPerEm = unitsPerEm;
        this.lowestRecPpem = lowestRecPpem;
        this.flags = flags;
        this.xMin = xMin;
        this.yMin = yMin;
        this.xMax = xMax;
        this.yMax = yMax;
        this.macStyle = macStyle;
        this.direction = direction;
        this.indexFormat = indexFormat;
    }

    public ushort Flags()
    {
        return this.flags;
    }

    public short Ascent()
    {
        return this.ascent;
    }

    public short Direction()
    {
        return this.direction;
    }

    public short YMax()
    {
        return this.yMax;
    }

    public short MacStyle()
    {
        return this.macStyle;
    }

    public short UnitsPerEm()
    {
        return this.unitsPerEm;
    }

    public short LowestRecPpem()
    {
        return this.lowestRecPpem;
    }

    public short XMin()
    {
        return this.xMin;
    }

    public short YMin()
    {
        return this.yMin;
    }

    public ushort IndexFormat()
    {
        return this.indexFormat;
    }

    public short XMax()
    {
        return this.xMax;
    }

    public static FontHeader ReadFrom(IFontSource source)
    {
        // The same resource string names the table here and in the exception raised below. A false
        // result means there is no table, so callers must handle a null header.
        if (!source.bxpi(ResourceStrings.GetString(-1865271283), out var reader))
            return null;

        // The using block disposes the reader whether parsing returns or throws.
        using (reader)
            return ReadFrom(reader);
    }

    public static FontHeader ReadFrom(BigEndianReader reader)
    {
        // The two leading 16-bit values are read only to move past them; order matters because
        // every later field is taken by position.
        reader.ReadEnumUInt16();
        reader.ReadEnumUInt16();

        short ascent = reader.ReadInt16Value();
        short unitsPerEm = reader.ReadInt16Value();
        short lowestRecPpem = reader.ReadInt16Value();
        ushort flags = reader.ReadUShortValue();
        short xMin = reader.ReadInt16Value();
        short yMin = reader.ReadInt16Value();
        short xMax = reader.ReadInt16Value();
        short yMax = reader.ReadEnum16();
        short macStyle = reader.ReadEnum16();
        short direction = reader.ReadEnum16();
        // Four more values are skipped, so the format check below is the seventeenth read from the
        // start.
        reader.ReadEnum16();
        reader.ReadEnum16();
        reader.ReadEnum16();
        reader.ReadEnum16();
        short dataFormat = reader.ReadEnum16();
        // Any format other than zero throws LabeledItem with the value appended to the message,
        // before indexFormat is read.
        if (dataFormat != 0)
            throw new LabeledItem($"{ResourceStrings.GetString(-1865271182)}{dataFormat}", ResourceStrings.GetString(-1865271283));

        var indexFormat = reader.ReadEnumUInt16();

        return new FontHeader(ascent, unitsPerEm, lowestRecPpem, flags, xMin, yMin, xMax, yMax, macStyle, direction, indexFormat);
    }
}
