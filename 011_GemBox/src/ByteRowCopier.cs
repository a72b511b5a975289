/*
 * ByteRowCopier copies a packed source into a width×height rectangle of the destination, one row
 * at a time. The offset into the source advances by each row's pixel count.
 */
using System;

internal sealed partial class ByteRowCopier<T0> : PixelWriterBase<T0> where T0 : unmanaged, IPixel<T0> {
  public ByteRowCopier(FontMetrics3 metrics) {
    avfg = metrics;
  }

  public override void CopyBytes(ReadOnlySpan<byte> source, Buffer2<T0> destination,
                                 int x, int y, int width, int height) {
    var offset = 0;
    for (var row = y; row < (y + height); row++) {
      var rowSpan = destination.awpg(row).Slice(x, width);
      var length = rowSpan.Length;
      fve<T0>.cgen.bamj(avfg, source.Slice(offset, length), rowSpan, rowSpan.Length);
      // Example: with width 3 and height 2, the first row takes source[0..3) and the second takes
      // source[3..6).
      offset += length;
    }
  }
}
