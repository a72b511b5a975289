/*
 * Holds renderer resources for a pixel type and copies a rectangle of pixels into a fixed-size
 * buffer. Where the source runs out, the copy extends its edge pixels and its last row to fill the
 * rest.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SkiaSharp;

internal sealed class ResourceHolder<TPixel> : ResourceHolderBase<TPixel>
    where TPixel : unmanaged, IPixel<TPixel>
{
    public override int Depth => maxSourceWidth;

    protected override void ReleaseResources(bool disposing)
    {
        getAlphaRenderer?.Dispose();
        ((IDisposable)horizontalBlurToColorRenderer)?.Dispose();
    }
}

internal static class SpanPadder<TPixel>
    where TPixel : unmanaged, IPixel<TPixel>
{
    public static void CopyWithEdgePadding(PixelGrid<TPixel> sourceBuffer, Span<TPixel> buffer, PointPair offset, Extent bufferSize, Extent sourceBufferSize)
    {
        // Clamps the copy to what the source has past the offset. Example: buffer width 5, source
        // width 10, offset.X 7 gives maxWidth 3, so pixels 3 and 4 of each row repeat pixel 2.
        var maxWidth = Math.Min(bufferSize.Width, sourceBufferSize.Width - offset.X);
        var maxHeight = Math.Min(bufferSize.Height, sourceBufferSize.Height - offset.Y);

        var lastPixelOffset = maxWidth * Unsafe.SizeOf<TPixel>();
        var offsetNextPixel = bufferSize.Width - maxWidth;
        ref var destRef = ref MemoryMarshal.GetReference(MemoryMarshal.Cast<TPixel, byte>(buffer));
        // Strides are in bytes, since rows are copied as raw blocks; the buffer must hold
        // bufferSize.Width by bufferSize.Height pixels.
        var destStride = bufferSize.Width * Unsafe.SizeOf<TPixel>();

        for (var y = 0; y < maxHeight; y++)
        {
            ref var pixelRef = ref Unsafe.As<TPixel, byte>(ref sourceBuffer[y][offset.X]);
            ref var lineRef = ref Unsafe.Add(ref destRef, y * destStride);
            Unsafe.CopyBlock(ref lineRef, ref pixelRef, (uint)lastPixelOffset);

            ref var lastTPixelBuffer = ref Unsafe.Add(ref Unsafe.As<byte, TPixel>(ref lineRef), maxWidth - 1);
            for (var x = 1; x <= offsetNextPixel; x++)
                Unsafe.Add(ref lastTPixelBuffer, x) = lastTPixelBuffer;
        }

        // Rows below the copied area repeat the last copied row. Example: buffer height 4,
        // maxHeight 2 fills rows 2 and 3 from row 1.
        var lastLine = bufferSize.Height - maxHeight;
        if (lastLine == 0) return;

        ref var lastLineRef = ref Unsafe.Add(ref destRef, (maxHeight - 1) * destStride);
        for (var y = 1; y <= lastLine; y++)
            Unsafe.CopyBlock(ref Unsafe.Add(ref lastLineRef, destStride * y), ref lastLineRef, (uint)destStride);
    }
}
