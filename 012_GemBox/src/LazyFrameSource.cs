/*
 * Owns one raster image and replaces it with a frame of another type on request, renting
 * conversion buffers from the given pool or the shared one.
 */
using System;
using System.Buffers;
using System.Diagnostics;

internal sealed class LazyFrameSource : FrameHolder, IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ArrayPool<byte> arrayPool;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private RasterImage source;

    public LazyFrameSource(RasterImage source, ArrayPool<byte> arrayPool = null)
    {
        SetSource(source);
        this.arrayPool = arrayPool ?? ArrayPool<byte>.Shared;
    }

    public RasterImage GetSource()
    {
        return source;
    }

    private void SetSource(RasterImage value)
    {
        source = value;
    }

    public bool TryGetFrame<TBitmapFrame>(out TBitmapFrame frame) where TBitmapFrame : BufferedTransformBase, new()
    {
        // An image that already has the requested type is returned as it is, without any
        // conversion.
        var frameDecoder = source as TBitmapFrame;
        if (frameDecoder != null)
        {
            frame = frameDecoder;
            return true;
        }
        frame = new TBitmapFrame();
        // On success the old image is disposed and the new frame becomes the owned source. On
        // failure the old source stays, and frame holds an unused new instance.
        if (frame.CopyStateFrom(source, arrayPool))
        {
            (source as IDisposable)?.Dispose();
            SetSource(frame as RasterImage);
            return true;
        }
        return false;
    }

    public FrameHolder WithTransform()
    {
        var frameDecoder = source;
        bool loadPixels = true;
        PixelFormat2 pixelFormat = default;
        var arrayPool = this.arrayPool;
        // Converts with pixels loaded and the default pixel format. The result goes to a new
        // holder that shares the pool, while this holder keeps owning its own image.
        var frame = frameDecoder.Convert(loadPixels, pixelFormat, null, default, arrayPool);
        return new LazyFrameSource(frame, arrayPool);
    }

    public void Dispose()
    {
        (source as IDisposable)?.Dispose();
        SetSource(null);
    }
}
