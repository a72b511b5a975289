/*
 * Writes image pixel rows to a stream at a chosen bit depth. WriteImage picks a writer from the
 * bit depth taken from the encoder at construction. The helpers build a grayscale palette, convert
 * rows to four-byte pixels and pack single bits into bytes, with padding zero bytes after rows.
 */
using System;
using System.Buffers;
using System.IO;
using System.Runtime.InteropServices;

internal sealed partial class FrameEncoder : IImageEncoder2
{
  private int padding;
  private readonly MemoryPoolBase memoryPool;
  private ImageCache imageCache;
  private BitsPerPixel? bitsPerPixel;
  private readonly bool isValid;
  private readonly AffineMatrix transform;

  public FrameEncoder(IImageEncoder encoder, MemoryPoolBase memoryPool)
  {
    this.memoryPool = memoryPool;
    this.bitsPerPixel = encoder.GetVersion();
    this.isValid = encoder.IsValid();
    // The transform falls back to Providers.GetPrimaryProvider() when the encoder supplies none.
    this.transform = encoder.GetSignatureInfo() ?? Providers.GetPrimaryProvider();
  }

  private void WriteImage<TPixel>(Stream stream, ImageSource4<TPixel> image) where TPixel : unmanaged, IPixel<TPixel>
  {
    ImageBuffer<TPixel> buffer = image.bqrt;

    // A null bit depth, or one not listed below, writes nothing.
    BitsPerPixel? format = this.bitsPerPixel;
    if (format != null) {
      switch (format.GetValueOrDefault()) {
        case BitsPerPixel.Pixel1:
          this.Write1Bit<TPixel>(stream, image);
          return;
        case BitsPerPixel.Pixel4:
          this.Write4Bit<TPixel>(stream, image);
          return;
        case BitsPerPixel.Pixel8:
          this.Write8Bit<TPixel>(stream, image);
          return;
        case BitsPerPixel.Pixel16:
          this.Write16Bit<TPixel>(stream, buffer);
          return;
        case BitsPerPixel.Pixel24:
          this.Write24Bit<TPixel>(stream, buffer);
          return;
        case BitsPerPixel.Pixel32:
          this.Write32Bit<TPixel>(stream, buffer);
          return;
      }
    }
  }

  private IMemoryOwner<byte> RentRowBuffer(int width, int pixelBits)
  {
    return MemoryAllocatorHelper.icb(this.memoryPool, width, pixelBits, this.padding);
  }

  private void WriteGrayscale<TPixel>(Stream stream, ImageSource4<TPixel> image, Span<byte> palette) where TPixel : unmanaged, IPixel<TPixel>
  {
    // Fills 256 four-byte entries, with the level in the first three bytes and 0 in the fourth, so
    // palette needs at least 1024 bytes.
    for (int level = 0; level <= 255; level++) {
      int offset = level * 4;
      byte value = (byte)level;
      palette[offset] = value;
      palette[offset + 1] = value;
      palette[offset + 2] = value;
      palette[offset + 3] = 0;
    }

    stream.Write(palette);
    ImageBuffer<TPixel> buffer = image.bqrt;
    // Rows are written from the last to the first, each as the raw bytes of its pixels followed by
    // padding zeros.
    for (int y = image.acwr() - 1; y >= 0; y--) {
      ReadOnlySpan<byte> row = MemoryMarshal.AsBytes((ReadOnlySpan<TPixel>)buffer.lnk(y));
      stream.Write(row);
      for (int i = 0; i < this.padding; i++) {
        stream.WriteByte(0);
      }
    }
  }

  private void WriteRgbRow<TPixel>(Stream stream, ReadOnlySpan<TPixel> pixels, Span<byte> rowBuffer) where TPixel : unmanaged, IPixel<TPixel>
  {
    int byteCount = pixels.Length * 4;

    IValueInfo<TPixel>.bqmy.__n3613ec9ce93bd8d8ee43cc16(
      this.imageCache,
      pixels,
      MemoryMarshal.Cast<byte, Pixel>(rowBuffer[..byteCount]));

    // The mask keeps the low 24 bits of every 32-bit value across the whole buffer, not just the
    // converted bytes, before all of rowBuffer is written.
    Span<uint> values = MemoryMarshal.Cast<byte, uint>(rowBuffer);
    for (int i = 0; i < values.Length; i++) {
      values[i] &= 16777215;
    }

    stream.Write(rowBuffer);
  }

  /// <summary>
  /// Packs the lowest bit of each entry from start to end into one byte, first entry highest;
  /// entries 1, 0, 1 give 0b10100000, which is 160.
  /// </summary>
  private static void WritePackedBits(Stream stream, int start, int end, ReadOnlySpan<byte> bits)
  {
    const int shift = 7;
    byte value = 0;
    for (int i = start; i < end; i++) {
      value |= (byte)((bits[i] & 1) << shift - (i - start));
    }

    stream.WriteByte(value);
  }
}
