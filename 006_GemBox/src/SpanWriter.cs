/*
 * Rasterizer that reports an element size of 8 and turns each span of pixels into bytes through
 * dux<TPixel>.cxtp.asvw. It passes altx(), the pixels and the destination, with the pixel count
 * taken from the span.
 */
using System;
using System.Runtime.CompilerServices;

internal sealed class SpanWriter<TPixel> : DisposingRasterizer<TPixel> where TPixel : unmanaged, IItemKey<TPixel>
{
    public SpanWriter(cqe<TPixel> source, iqy options, fex configuration, yf settings)
      : base(source, options, configuration, settings)
    {
    }

    [SpecialName]
    public override int ElementSize() => 8;

    protected override void CopyElements(Span<TPixel> pixels, Span<byte> destination) => dux<TPixel>.cxtp.asvw(this.altx(), (ReadOnlySpan<TPixel>) pixels, destination, pixels.Length);
}
