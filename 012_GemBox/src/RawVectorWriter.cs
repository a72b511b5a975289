/*
 * Fills a rectangle of a pixel view row by row from a byte span, handing each row to
 * axk<TPixel>.alrz.rek with the stored configuration.
 */
using System;
using System.Numerics;
using System.Security;
internal sealed class RawVectorWriter<TPixel> : brj<TPixel> where TPixel : unmanaged, IPixel<TPixel> {
    private readonly ComputeStream codecConfig;
    public RawVectorWriter(ComputeStream codecConfig) {
        this.codecConfig = codecConfig;
    }
    public override void WriteVectors(System.ReadOnlySpan<byte> source, PixelMemoryView<TPixel> target, int left, int top, int width, int height) {
        int offset = 0;
        for (int row = top; row < top + height; row++) {
            System.Span<TPixel> pixels = target.kvx(row).Slice(left, width);
            // The source advances by the row's pixel count, one byte per pixel with no row
            // padding, so a 5-pixel-wide, 3-row rectangle reads bytes 0 to 14.
            int length = pixels.Length;
            axk<TPixel>.alrz.rek(codecConfig, source.Slice(offset, length), pixels, pixels.Length);
            offset += length;
        }
    }
}
