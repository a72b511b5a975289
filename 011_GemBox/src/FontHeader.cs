/// <summary>
/// Immutable holder of eleven font metric values parsed from a named archive entry. Load(Archive)
/// looks the entry up and returns null when it is absent. Otherwise it hands the reader to
/// Load(BinaryStreamReader), which reads values in a fixed sequence, skips the ones it does not
/// keep and rejects a nonzero format value.
/// </summary>
internal sealed class FontHeader : ProtectedBase
{
    private readonly ushort unitsPerEm;
    private readonly short ascender;
    private readonly short descender;
    private readonly short lineGap;
    private readonly short minLeftBearing;
    private readonly short minRightBearing;
    private readonly short maxExtent;
    private readonly short caretSlopeRise;
    private readonly short caretSlopeRun;
    private readonly ushort glyphCount;
    private readonly short metricDataFormat;

    public FontHeader(short ascender, short minRightBearing, short maxExtent, ushort unitsPerEm, short caretSlopeRise,
        short caretSlopeRun, short metricDataFormat, short lineGap, short minLeftBearing, short descender, ushort glyphCount)
    {
        this.ascender = ascender;
        this.minRightBearing = minRightBearing;
        this.maxExtent = maxExtent;
        this.unitsPerEm = unitsPerEm;
        this.caretSlopeRise = caretSlopeRise;
        this.caretSlopeRun = caretSlopeRun;
        this.metricDataFormat = metricDataFormat;
        this.lineGap = lineGap;
        this.minLeftBearing = minLeftBearing;
        this.descender = descender;
        this.glyphCount = glyphCount;
    }


    public ushort GetUnitsPerEm() => unitsPerEm;

    public short GetAscender() => ascender;

    public short GetDescender() => descender;

    public short GetLineGap() => lineGap;

    public short GetMinLeftBearing() => minLeftBearing;

    public short GetMinRightBearing() => minRightBearing;

    public short GetMaxExtent() => maxExtent;

    public short GetCaretSlopeRise() => caretSlopeRise;

    public short GetCaretSlopeRun() => caretSlopeRun;

    public ushort GetGlyphCount() => glyphCount;

    public short GetMetricDataFormat() => metricDataFormat;

    public static FontHeader Load(Archive archive)
    {
        // A missing entry gives null rather than an exception, so callers must check the result.
        if (!archive.aiog(StringTable.bvwc(-1060728788), out var reader))
            return null!;

        // The reader is disposed once parsing ends, including when Load throws.
        using (reader)
            return Load(reader);
    }

    public static FontHeader Load(BinaryStreamReader reader)
    {
        // The first two values are read and discarded. Every read advances the reader, so this
        // sequence and the constructor argument order must stay aligned.
        reader.bkqc();
        reader.bkqc();
        var ascender = reader.bkpw();
        var minRightBearing = reader.bkpw();
        var maxExtent = reader.bkpw();
        var unitsPerEm = reader.bkpy();
        var caretSlopeRise = reader.bkpw();
        var caretSlopeRun = reader.bkpw();
        var metricDataFormat = reader.bkpw();
        var lineGap = reader.bkpv();
        var minLeftBearing = reader.bkpv();
        var descender = reader.bkpv();
        // Four values are read and dropped only to step past them to the format value.
        reader.bkpv();
        reader.bkpv();
        reader.bkpv();
        reader.bkpv();
        var dataFormat = reader.bkpv();
        // Any format other than zero stops loading with ParseFailure, which carries the offending
        // value.
        if (dataFormat != 0)
            throw new ParseFailure($"{StringTable.bvwc(-1060728793)}{dataFormat}", StringTable.bvwc(-1060728788));

        var glyphCount = reader.bkqc();

        return new FontHeader(ascender, minRightBearing, maxExtent, unitsPerEm, caretSlopeRise, caretSlopeRun, metricDataFormat, lineGap, minLeftBearing, descender, glyphCount);
    }
}
