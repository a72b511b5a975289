/*
 * Reads a binary table, found through an OpenTypeReader, into an immutable object that holds
 * eleven 16-bit values and exposes each through a getter. ReadFromFile asks the file reader for
 * the table's own reader and returns null when the table is absent. Otherwise it hands that reader
 * to ReadFromStream and disposes it afterwards. ReadFromStream reads the fields strictly in
 * sequence, so the position of every field depends on all the reads before it.
 */
#pragma warning disable 1591

internal sealed class BitmapHeader : TableBase
{
    private readonly short majorVersion;
    private readonly short minorVersion;
    private readonly short bitsPerPixel;
    private readonly short planes;
    private readonly short xResolution;
    private readonly short yResolution;
    private readonly short colorsUsed;
    private readonly short colorsImportant;
    private readonly short redMask;
    private readonly short greenMask;
    private readonly ushort blueMask;

    /// <summary>
    /// Stores the values as given without validating them, so a header built directly bypasses the
    /// format check done in ReadFromStream.
    /// </summary>
    public BitmapHeader(
        short majorVersion,
        short minorVersion,
        short bitsPerPixel,
        short planes,
        short xResolution,
        short yResolution,
        short colorsUsed,
        short colorsImportant,
        short redMask,
        short greenMask,
        ushort blueMask)
    {
        this.majorVersion = majorVersion;
        this.minorVersion = minorVersion;
        this.bitsPerPixel = bitsPerPixel;
        this.planes = planes;
        this.xResolution = xResolution;
        this.yResolution = yResolution;
        this.colorsUsed = colorsUsed;
        this.colorsImportant = colorsImportant;
        this.redMask = redMask;
        this.greenMask = greenMask;
        this.blueMask = blueMask;
    }

    public short GetMajorVersion()
    {
        return this.majorVersion;
    }

    public short GetMinorVersion()
    {
        return this.minorVersion;
    }

    public short GetBitsPerPixel()
    {
        return this.bitsPerPixel;
    }

    public short GetPlanes()
    {
        return this.planes;
    }

    public short GetXResolution()
    {
        return this.xResolution;
    }

    public short GetYResolution()
    {
        return this.yResolution;
    }

    public short GetColorsUsed()
    {
        return this.colorsUsed;
    }

    public short GetColorsImportant()
    {
        return this.colorsImportant;
    }

    public short GetRedMask()
    {
        return this.redMask;
    }

    public short GetGreenMask()
    {
        return this.greenMask;
    }

    public ushort GetBlueMask()
    {
        return this.blueMask;
    }

    /// <summary>
    /// A missing table gives null rather than an exception. The using block disposes the table
    /// reader even when ReadFromStream throws.
    /// </summary>
    public static BitmapHeader ReadFromFile(OpenTypeReader fileReader)
    {
        ByteReader tableReader;

        if (!fileReader.TryGetTableReader(StringTable.GetLabel(-535594279), out tableReader))
            return null;

        using (tableReader)
        {
            return ReadFromStream(tableReader);
        }
    }

    public static BitmapHeader ReadFromStream(ByteReader reader)
    {
        // The two leading unsigned words are read only to move the position forward. Their values
        // are not kept.
        reader.ReadUInt16();
        reader.ReadUInt16();

        // Each ReadEnum call consumes the next value, so these ten assignments must stay in this
        // order. Swapping two lines would swap the stored fields.
        short majorVersion = reader.ReadEnum();
        short minorVersion = reader.ReadEnum();
        short bitsPerPixel = reader.ReadEnum();
        short planes = reader.ReadEnum();
        short xResolution = reader.ReadEnum();
        short yResolution = reader.ReadEnum();
        short colorsUsed = reader.ReadEnum();
        short colorsImportant = reader.ReadEnum();
        short redMask = reader.ReadEnum();
        short greenMask = reader.ReadEnum();

        // Four values are read and thrown away so that the next read lands on the format field.
        reader.ReadEnum();
        reader.ReadEnum();
        reader.ReadEnum();
        reader.ReadEnum();

        short dataFormat = reader.ReadEnum();

        // Zero is the only accepted format value. Any other value throws a LabeledText whose
        // message ends with that value, and nothing is returned.
        if (dataFormat != 0)
            throw new LabeledText(StringTable.GetLabel(-535594645) + dataFormat, StringTable.GetLabel(-535594279));

        // This last field is read as unsigned, unlike the ten before it, so a stored value such as
        // 40000 keeps its magnitude instead of turning negative.
        ushort blueMask = reader.ReadUInt16();

        return new BitmapHeader(majorVersion, minorVersion, bitsPerPixel, planes, xResolution, yResolution, colorsUsed, colorsImportant, redMask, greenMask, blueMask);
    }
}
