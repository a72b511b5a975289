/// <summary>
/// Pairs a payload with its pixel format, the format it is output as, and an optional converter
/// together with that converter's inverse.
/// </summary>
internal struct PixelInfo<TPayload>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public PixelFormat2 Format;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public TPayload Payload;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public PixelFormat2 OutputFormat;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public PixelConverter Filter;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public PixelConverter FilterId;

    public PixelInfo(PixelFormat2 format, TPayload payload, PixelFormat2? outputFormat = null, PixelConverter filter = null)
    {
        this.Format = format;
        this.Payload = payload;
        // With no output format given, the source format is used for both.
        this.OutputFormat = outputFormat ?? format;
        this.Filter = filter;
        // Stays null when no filter is passed; otherwise holds the result of filter.Invert().
        this.FilterId = filter?.Invert();
    }
}
