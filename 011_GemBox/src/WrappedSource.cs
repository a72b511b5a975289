/*
 * Pixel reader over T0 that only stores an enabled flag given at construction.
 */
using System;

internal sealed class WrappedSource<T0> : PixelReaderBase<T0> where T0 : unmanaged, IPixel<T0>
{
    private readonly Boolean enabled;

    public WrappedSource(Boolean enabled)
    {
        this.enabled = enabled;
    }
}
