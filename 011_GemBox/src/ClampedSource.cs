/*
 * Pixel writer over T0 that only stores an enabled flag given at construction.
 */
using System;

internal sealed class ClampedSource<T0> : PixelWriterBase<T0> where T0 : unmanaged, IPixel<T0>
{
    private readonly Boolean enabled;

    public ClampedSource(Boolean enabled)
    {
        this.enabled = enabled;
    }
}
