/// <summary>
/// Immutable set of a font's horizontal header metrics, with one getter per value. Load(font) opens
/// the table by a resource-string tag and returns null when the font lacks it. Load(reader) reads
/// from the reader's current position in a fixed order, so the read sequence must match the binary
/// layout field for field.
/// </summary>
sealed class HorizontalHeaderTable : ReservedBase
{
    private readonly ushort advanceWidthMax;
    private readonly short ascender;
    private readonly short caretOffset;
    private readonly short caretSlopeRise;
    private readonly short caretSlopeRun;
    private readonly short descender;
    private readonly short lineGap;
    private readonly short minLeftSideBearing;
    private readonly short minRightSideBearing;
    private readonly ushort numberOfHMetrics;
    private readonly short xMaxExtent;

    public HorizontalHeaderTable(
        short ascender,
        short descender,
        short lineGap,
        ushort advanceWidthMax,
        short minLeftSideBearing,
        short minRightSideBearing,
        short xMaxExtent,
        short caretSlopeRise,
        short caretSlopeRun,
        short caretOffset,
        ushort numberOfHMetrics)
    {
        this.ascender = ascender;
        this.descender = descender;
        this.lineGap = lineGap;
        this.advanceWidthMax = advanceWidthMax;
        this.minLeftSideBearing = minLeftSideBearing;
        this.minRightSideBearing = minRightSideBearing;
        this.xMaxExtent = xMaxExtent;
        this.caretSlopeRise = caretSlopeRise;
        this.caretSlopeRun = caretSlopeRun;
        this.caretOffset = caretOffset;
        this.numberOfHMetrics = numberOfHMetrics;
    }

    public ushort GetAdvanceWidthMax() => advanceWidthMax;

    public short GetAscender() => ascender;

    public short GetCaretOffset() => caretOffset;

    public short GetCaretSlopeRise() => caretSlopeRise;

    public short GetCaretSlopeRun() => caretSlopeRun;

    public short GetDescender() => descender;

    public short GetLineGap() => lineGap;

    public short GetMinLeftSideBearing() => minLeftSideBearing;

    public short GetMinRightSideBearing() => minRightSideBearing;

    public ushort GetNumberOfHMetrics() => numberOfHMetrics;

    public short GetXMaxExtent() => xMaxExtent;

    public static HorizontalHeaderTable Load(FontFile2 font)
    {
        // A missing table is not an error here: callers get null and must check for it.
        if (!font.TryOpenTable(ResourceStrings.ResolveString(1898426847), out ByteReader reader))
            return null;

        // The using block disposes the reader even when parsing throws.
        using (reader)
            return Load(reader);
    }

    public static HorizontalHeaderTable Load(ByteReader reader)
    {
        // Two leading unsigned 16-bit values are read and discarded without any check.
        reader.lar();
        reader.lar();

        short ascender = reader.lal();
        short descender = reader.lal();
        short lineGap = reader.lal();
        ushort advanceWidthMax = reader.lan();
        short minLeftSideBearing = reader.lal();
        short minRightSideBearing = reader.lal();
        short xMaxExtent = reader.lal();
        short caretSlopeRise = reader.lak();
        short caretSlopeRun = reader.lak();
        short caretOffset = reader.lak();

        // Four signed values between the caret offset and the data format are skipped unchecked.
        reader.lak();
        reader.lak();
        reader.lak();
        reader.lak();

        short metricDataFormat = reader.lak();
        // Any metric data format other than zero aborts loading with LabeledText, whose message
        // ends with the value found (for example 1) and whose second argument is the tag used to
        // open the table.
        if (metricDataFormat != 0)
            throw new LabeledText($"{ResourceStrings.ResolveString(1898426834)}{metricDataFormat}", ResourceStrings.ResolveString(1898426847));

        // Read last; nothing after it is consumed, so the reader is left just past this field.
        ushort numberOfHMetrics = reader.lar();

        return new(
            ascender,
            descender,
            lineGap,
            advanceWidthMax,
            minLeftSideBearing,
            minRightSideBearing,
            xMaxExtent,
            caretSlopeRise,
            caretSlopeRun,
            caretOffset,
            numberOfHMetrics);
    }
}
