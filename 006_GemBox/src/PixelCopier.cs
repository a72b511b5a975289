/*
 * Converts raw bytes into a rectangle of the target buffer, row by row, through
 * dux<TPixel>.cxtp.asvv using the stored configuration.
 */
using System;

internal sealed partial class PixelCopier<TPixel> : PixelSourceBase<TPixel> where TPixel : unmanaged, IItemKey<TPixel>
{
    public PixelCopier(fex configuration) => this.sjo = configuration;

    public override void ReadValues(
      ReadOnlySpan<byte> source,
      cqm<TPixel> target,
      int x,
      int y,
      int width,
      int height)
    {
      // offset advances by the row's pixel count, so each pixel consumes one byte: width 4 and
      // height 2 read source bytes 0 to 7.
      int offset = 0;
      for (int row = y; row < y + height; ++row)
      {
        Span<TPixel> span = target.akry(row).Slice(x, width);
        int length = span.Length;
        dux<TPixel>.cxtp.asvv(this.sjo, source.Slice(offset, length), span, span.Length);
        offset += length;
      }
    }
}
