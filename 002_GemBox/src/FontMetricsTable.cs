/// <summary>
/// Holds eleven 16-bit values read from one font table and returns them unchanged through getters.
/// Load(FontFile2) opens the table named by a string resolved at run time, returning null when the
/// font lacks that table. It disposes the reader once Load(ByteReader) has parsed it. Parsing reads
/// fields at fixed positions from the start of the table and throws LabeledText when the value read
/// into check is non-zero.
/// </summary>
sealed class FontMetricsTable
    : ReservedBase
{
    readonly short tableVersion;
    readonly short averageCharWidth;
    readonly short weightClass;
    readonly short widthClass;
    readonly short fsType;
    readonly short subscriptXSize;
    readonly short subscriptYSize;
    readonly short subscriptXOffset;
    readonly short subscriptYOffset;
    readonly short superscriptXSize;
    readonly ushort firstCharIndex;

    public FontMetricsTable(short tableVersion, short averageCharWidth, short weightClass, short widthClass, short fsType, short subscriptXSize, short subscriptYSize, short subscriptXOffset, short subscriptYOffset, short superscriptXSize, ushort firstCharIndex)
    {
        this.tableVersion = tableVersion;
        this.averageCharWidth = averageCharWidth;
        this.weightClass = weightClass;
        this.widthClass = widthClass;
        this.fsType = fsType;
        this.subscriptXSize = subscriptXSize;
        this.subscriptYSize = subscriptYSize;
        this.subscriptXOffset = subscriptXOffset;
        this.subscriptYOffset = subscriptYOffset;
        this.superscriptXSize = superscriptXSize;
        this.firstCharIndex = firstCharIndex;
    }

    public short GetTableVersion()
    {
        return tableVersion;
    }

    public short GetAverageCharWidth()
    {
        return averageCharWidth;
    }

    public short GetWeightClass()
    {
        return weightClass;
    }

    public short GetWidthClass()
    {
        return widthClass;
    }

    public short GetFsType()
    {
        return fsType;
    }

    public short GetSubscriptXSize()
    {
        return subscriptXSize;
    }

    public short GetSubscriptYSize()
    {
        return subscriptYSize;
    }

    public short GetSubscriptXOffset()
    {
        return subscriptXOffset;
    }

    public short GetSubscriptYOffset()
    {
        return subscriptYOffset;
    }

    public short GetSuperscriptXSize()
    {
        return superscriptXSize;
    }

    public ushort GetFirstCharIndex()
    {
        return firstCharIndex;
    }

    /// <summary>
    /// A missing table gives null rather than an exception, so callers must handle null.
    /// </summary>
    public static FontMetricsTable Load(FontFile2 font)
    {
        if (!font.TryOpenTable(ResourceStrings.ResolveString(1898427392), out ByteReader reader))
            return null;

        // The using block disposes the reader even when parsing throws.
        using (reader)
            return Load(reader);
    }

    /// <summary>
    /// Expects reader at the table's first byte. Bytes 0 to 3 are skipped, ten signed values fill
    /// the fields from bytes 4 to 23, bytes 24 to 31 are skipped, check is at byte 32 and
    /// firstCharIndex at byte 34.
    /// </summary>
    public static FontMetricsTable Load(ByteReader reader)
    {
        reader.ReadUInt16();
        reader.ReadUInt16();
        short tableVersion = reader.ReadInt16();
        short averageCharWidth = reader.ReadInt16();
        short weightClass = reader.ReadInt16();
        short widthClass = reader.ReadInt16();
        short fsType = reader.ReadInt16();
        short subscriptXSize = reader.ReadInt16();
        short subscriptYSize = reader.ReadInt16();
        short subscriptXOffset = reader.ReadInt16();
        short subscriptYOffset = reader.ReadInt16();
        short superscriptXSize = reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        reader.ReadInt16();
        short check = reader.ReadInt16();

        // A non-zero check stops the load before firstCharIndex is read; the message ends with the
        // value found.
        if (check != 0)
            throw new LabeledText(ResourceStrings.ResolveString(1898426834) + check, ResourceStrings.ResolveString(1898427392));

        ushort firstCharIndex = reader.ReadUInt16();

        return new FontMetricsTable(
            tableVersion,
            averageCharWidth,
            weightClass,
            widthClass,
            fsType,
            subscriptXSize,
            subscriptYSize,
            subscriptXOffset,
            subscriptYOffset,
            superscriptXSize,
            firstCharIndex);
    }
}
