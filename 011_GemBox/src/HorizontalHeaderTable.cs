/// <summary>
/// Holds the horizontal header metrics of a TrueType/OpenType font as immutable values exposed
/// through getters. Read(Archive) looks the table up by name and returns null when it is absent.
/// Read(BinaryStreamReader) parses the fields in stored order, skips the version and reserved
/// values, and rejects any metric data format other than 0.
/// </summary>
internal sealed class HorizontalHeaderTable : ProtectedBase
{
    private readonly short ascender;
    private readonly short descender;
    private readonly short lineGap;
    private readonly short advanceWidthMax;
    private readonly short minLeftSideBearing;
    private readonly short minRightSideBearing;
    private readonly short xMaxExtent;
    private readonly short caretSlopeRise;
    private readonly short caretSlopeRun;
    private readonly short caretOffset;
    /// <summary>
    /// The only unsigned field; it is read last, after the format check.
    /// </summary>
    private readonly ushort numberOfHMetrics;

    public HorizontalHeaderTable(short ascender, short descender, short lineGap, short advanceWidthMax, short minLeftSideBearing, short minRightSideBearing, short xMaxExtent, short caretSlopeRise, short caretSlopeRun, short caretOffset, ushort numberOfHMetrics)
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

    public short GetAscender() => this.ascender;
    public short GetDescender() => this.descender;
    public short GetLineGap() => this.lineGap;
    public short GetAdvanceWidthMax() => this.advanceWidthMax;
    public short GetMinLeftSideBearing() => this.minLeftSideBearing;
    public short GetMinRightSideBearing() => this.minRightSideBearing;
    public short GetXMaxExtent() => this.xMaxExtent;
    public short GetCaretSlopeRise() => this.caretSlopeRise;
    public short GetCaretSlopeRun() => this.caretSlopeRun;
    public short GetCaretOffset() => this.caretOffset;
    public ushort GetNumberOfHMetrics() => this.numberOfHMetrics;

    /// <summary>
    /// Returns null when aiog finds no table; otherwise the reader is disposed once parsing ends,
    /// including when ParseFailure is thrown.
    /// </summary>
    public static HorizontalHeaderTable Read(Archive archive)
    {
        BinaryStreamReader reader;
        if (!archive.aiog(StringTable.bvwc(-1060728203), out reader))
            return null;
        using (reader)
        {
            return Read(reader);
        }
    }

    /// <summary>
    /// Expects the reader at the start of the table. The two leading values are read and discarded,
    /// then ten metrics are read in constructor order.
    /// </summary>
    public static HorizontalHeaderTable Read(BinaryStreamReader reader)
    {
        reader.bkqc();
        reader.bkqc();
        var ascender = reader.bkpv();
        var descender = reader.bkpv();
        var lineGap = reader.bkpv();
        var advanceWidthMax = reader.bkpv();
        var minLeftSideBearing = reader.bkpv();
        var minRightSideBearing = reader.bkpv();
        var xMaxExtent = reader.bkpv();
        var caretSlopeRise = reader.bkpv();
        var caretSlopeRun = reader.bkpv();
        var caretOffset = reader.bkpv();
        // Four values are read only to move past them.
        reader.bkpv();
        reader.bkpv();
        reader.bkpv();
        reader.bkpv();
        // A nonzero value throws ParseFailure, with the value appended to the message and the
        // table name string as the second argument. Example: format 1 aborts before
        // numberOfHMetrics is read.
        var metricDataFormat = reader.bkpv();
        if (metricDataFormat != 0)
            throw new ParseFailure(StringTable.bvwc(-1060728793) + metricDataFormat, StringTable.bvwc(-1060728203));
        var numberOfHMetrics = reader.bkqc();
        return new HorizontalHeaderTable(ascender, descender, lineGap, advanceWidthMax, minLeftSideBearing, minRightSideBearing, xMaxExtent, caretSlopeRise, caretSlopeRun, caretOffset, numberOfHMetrics);
    }
}
