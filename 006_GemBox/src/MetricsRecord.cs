/*
 * Holds font-wide metrics as 16-bit signed values: ascender, descender, line gap, maximum advance
 * width and minimum left and right bearings, plus a fixed-pitch flag. Values are read through
 * public properties and set only through internal setters, so the record is read-only outside the
 * assembly. Nothing here validates the values or relates them to one another.
 */
#pragma warning disable 1591

internal sealed class MetricsRecord : MetricsBase
{
    /// <summary>
    /// Stored as short, so each metric is limited to -32768..32767.
    /// </summary>
    private short ascender;
    private short descender;
    private short lineGap;
    private short maxAdvanceWidth;
    private short minLeftBearing;
    private short minRightBearing;
    private bool isFixedPitch;

    public MetricsRecord()
    {
    }

    public short Ascender
    {
        get { return this.ascender; }
    }

    internal void SetAscender(short value)
    {
        this.ascender = value;
    }

    public short Descender
    {
        get { return this.descender; }
    }

    internal void SetDescender(short value)
    {
        this.descender = value;
    }

    public short LineGap
    {
        get { return this.lineGap; }
    }

    internal void SetLineGap(short value)
    {
        this.lineGap = value;
    }

    public short MaxAdvanceWidth
    {
        get { return this.maxAdvanceWidth; }
    }

    internal void SetMaxAdvanceWidth(short value)
    {
        this.maxAdvanceWidth = value;
    }

    public short MinLeftBearing
    {
        get { return this.minLeftBearing; }
    }

    internal void SetMinLeftBearing(short value)
    {
        this.minLeftBearing = value;
    }

    public short MinRightBearing
    {
        get { return this.minRightBearing; }
    }

    internal void SetMinRightBearing(short value)
    {
        this.minRightBearing = value;
    }

    internal bool IsFixedPitch()
    {
        return this.isFixedPitch;
    }

    internal void SetFixedPitch(bool value)
    {
        this.isFixedPitch = value;
    }
}
