/*
 * A mutable bundle that pairs a payload with source and target pixel formats, an optional filter,
 * and a second filter obtained from it when one is given.
 */
using System.Diagnostics;

internal struct PositionedValue<T>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PixelFormat2 Source;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public T Value;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public PixelFormat2 Target;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public BitmapFilter Filter;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public BitmapFilter FilterCopy;

    public PositionedValue(PixelFormat2 source, T value, PixelFormat2? target = null, BitmapFilter filter = null)
    {
        Source = source;
        Value = value;
        // Omitting the target makes Target equal to Source.
        Target = target ?? source;
        Filter = filter;
        FilterCopy = filter != null ? filter.__n232b2cece927d79a58f0f454() : null;
    }
}
