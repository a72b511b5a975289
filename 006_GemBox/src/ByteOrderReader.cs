/*
 * Decodes packed three-float samples from a byte span into a rectangle of the target pixel buffer.
 * Each pixel takes twelve bytes, read as three 32-bit floats for red, green and blue, with alpha
 * fixed at 1. Rows follow each other in the source with no padding. The constructor flag decides
 * whether each 4-byte group is reversed before conversion.
 */
using System;
using System.Numerics;

internal sealed partial class ByteOrderReader<TPixel> : PixelSourceBase<TPixel> where TPixel : unmanaged, IItemKey<TPixel>
{
    public ByteOrderReader(bool bigEndian) => this.sjc = bigEndian;

    public override void ReadValues(
      ReadOnlySpan<byte> source,
      cqm<TPixel> target,
      int x,
      int y,
      int width,
      int height)
    {
      // index is never reset between rows: a 2-by-3 region reads 6 pixels of 12 bytes each, so
      // source needs at least 72 bytes or Slice throws.
      int index = 0;
      byte[] bytes = new byte[4];
      // One pixel value is reused; each loop step overwrites it through the vector call and then
      // stores a copy into the span.
      TPixel pixel = new TPixel();
      pixel.__n5bcf5cf063834d8b7184b52d(hlm.bslq());
      for (int row = y; row < y + height; ++row)
      {
        Span<TPixel> span = target.akry(row).Slice(x, width);
        if (this.sjc)
        {
          for (int column = 0; column < span.Length; ++column)
          {
            source.Slice(index, 4).CopyTo((Span<byte>) bytes);
            // BitConverter reads in the machine's byte order, so reversing each group lets
            // big-endian input decode on a little-endian machine.
            Array.Reverse((Array) bytes);
            float red = BitConverter.ToSingle(bytes, 0);
            index += 4;
            source.Slice(index, 4).CopyTo((Span<byte>) bytes);
            Array.Reverse((Array) bytes);
            float green = BitConverter.ToSingle(bytes, 0);
            index += 4;
            source.Slice(index, 4).CopyTo((Span<byte>) bytes);
            Array.Reverse((Array) bytes);
            float blue = BitConverter.ToSingle(bytes, 0);
            index += 4;
            Vector4 vector4 = new Vector4(red, green, blue, 1f);
            pixel.__n5bcf5cf063834d8b7184b52d(vector4);
            span[column] = pixel;
          }
        }
        else
        {
          for (int column = 0; column < span.Length; ++column)
          {
            source.Slice(index, 4).CopyTo((Span<byte>) bytes);
            float red = BitConverter.ToSingle(bytes, 0);
            index += 4;
            source.Slice(index, 4).CopyTo((Span<byte>) bytes);
            float green = BitConverter.ToSingle(bytes, 0);
            index += 4;
            source.Slice(index, 4).CopyTo((Span<byte>) bytes);
            float blue = BitConverter.ToSingle(bytes, 0);
            index += 4;
            Vector4 vector4 = new Vector4(red, green, blue, 1f);
            pixel.__n5bcf5cf063834d8b7184b52d(vector4);
            span[column] = pixel;
          }
        }
      }
    }
}
