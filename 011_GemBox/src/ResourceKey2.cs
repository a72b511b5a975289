/// <summary>
/// An immutable key that holds a source, format, direction, alignment and optional margin, but
/// compares only the source, by reference, and the format.
/// </summary>
internal sealed class ResourceKey2 : EquatableBase
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FrameSequence source;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly FillStyle format;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly Metrics alignment;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly float? margin;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly AxisDirection direction;

    /// <summary>
    /// The format is derived from the source through GeometryExtensions.ToBoxRect; direction is
    /// None and alignment is Metrics.acsd.
    /// </summary>
    public ResourceKey2(FrameSequence source) : this(source, (FillStyle)GeometryExtensions.ToBoxRect(source))
    {
    }

    internal ResourceKey2(FrameSequence source, FillStyle format) : this(source, format, AxisDirection.None, Metrics.acsd)
    {
    }

    internal ResourceKey2(FrameSequence source, FillStyle format, AxisDirection direction, Metrics alignment, float? margin = null)
    {
        this.source = source;
        this.format = format;
        this.alignment = alignment;
        this.direction = direction;
        this.margin = margin;
    }

    public override bool Equals(EquatableBase other)
    {
        ResourceKey2 fmt = other as ResourceKey2;
        // Direction, alignment and margin are ignored, so keys that differ only in those compare
        // equal. The source is compared by reference through the object cast.
        return fmt != null && (object)fmt.source == source && fmt.format == format;
    }
}
