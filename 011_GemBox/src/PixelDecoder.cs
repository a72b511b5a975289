/*
 * Decodes packed 3-byte samples into a w-by-h block of an image buffer starting at (dx, dy),
 * turning each sample into an opaque pixel through the shared converter.
 */
using System;
using System.Numerics;

#nullable disable
internal sealed class PixelDecoder<T0> : ElementReader<T0> where T0 : unmanaged, IPixel<T0>
{
  private static readonly ilq Converter2 = new ilq();

  public override void __n8c8e4827f4e22aaccf6daba1(
    ReadOnlySpan<byte> data,
    ImageBuffer<T0> sp,
    int dx,
    int dy,
    int w,
    int h)
  {
    T0 valueRef = default (T0);
    int num1 = 0;
    for (int index1 = dy; index1 < dy + h; ++index1)
    {
      Span<T0> span = sp.nyb(index1).Slice(dx, w);
      for (int index2 = 0; index2 < span.Length; ++index2)
      {
        // The first byte is unsigned and scaled to 0..100, so 255 becomes 100 and 128 becomes
        // about 50.2. The next two bytes are read as signed, so 0x80 becomes -128.
        float num2 = (float) ((int) data[num1] & (int) byte.MaxValue) * 100f * (1f / (float) byte.MaxValue);
        dnp source = new dnp(num2, (float) (sbyte) data[num1 + 1], (float) (sbyte) data[num1 + 2]);
        RgbColor color = PixelDecoder<T0>.Converter2.bunw(in source);
        valueRef.__n68036a75905eea8951a1685b(new Vector4(color.axqm, color.axqn, color.axqo, 1f));
        span[index2] = valueRef;
        // The offset keeps running across rows, so data holds rows with no padding and must hold
        // at least 3*w*h bytes.
        num1 += 3;
      }
    }
  }
}
