/*
 * Copies a rectangle out of a packed pixel buffer into an output buffer whose rows are rect.Width
 * pixels long, and ExtendBgra32 pads a 32-bit image with a zero border. Crop picks a routine by
 * bits per pixel. The 1-, 2- and 4-bit routines use the format's stride for each row width. They
 * copy whole bytes when the rectangle's left edge sits at the bit position where an output row
 * starts. Otherwise they move pixels one at a time with Pixel1/Pixel2/Pixel4 cursors. Wider
 * formats copy bytes per row, with no row padding.
 */
using GemBox.Drawing.Imaging.Pixels;

namespace GemBox.Drawing.Imaging;

/// <summary>
///   The BitmapCropper class crops uncompressed images.
/// </summary>
internal static class BitmapCropper
{
  /// <summary>
  ///   Crops uncompressed images.
  /// </summary>
  public static void Crop(byte[] inPixels, int inOffset, byte[] outPixels, int outOffset,
    int width, Int32Rect rect, int bitsPerPixel)
  {
    // Any depth other than 1, 2 or 4 is handled as whole bytes per pixel, e.g. 24 bits → 3 bytes,
    // 32 → 4.
    switch (bitsPerPixel)
    {
      case 1:
        Crop1(inPixels, inOffset, outPixels, outOffset, width, rect);
        break;
      case 2:
        Crop2(inPixels, inOffset, outPixels, outOffset, width, rect);
        break;
      case 4:
        Crop4(inPixels, inOffset, outPixels, outOffset, width, rect);
        break;
      default:
        Crop8(inPixels, inOffset, outPixels, outOffset, width, rect, bitsPerPixel / 8);
        break;
    }
  }

  private static void Crop1(byte[] inPixels, int inOffset, byte[] outPixels, int outOffset,
    int width, Int32Rect rect)
  {
    // The input stride comes from the full image width and the output stride from the rectangle
    // width, so output rows are packed for the cropped size.
    int lineStrideIn = BitmapPixelFormat.BlackWhite.GetStride(width);
    int lineStrideOut = BitmapPixelFormat.BlackWhite.GetStride(rect.Width);

    // Skips the rows above the rectangle; from here inOffset always points at the start of the
    // current input row.
    inOffset += rect.Y * lineStrideIn;

    int byteOffset = BitmapPixelFormatConverter.GetByteAndBitOffsetInStride(
      1, rect.X, out int bitOffset);
    // Bit offset 7 is where each output row's first pixel goes, so the rectangle's left edge is
    // byte-aligned and no shifting is needed.
    if (bitOffset == 7)
    {
      // Finds the byte and bit of the rectangle's last pixel in a row.
      int byteOffset2 = BitmapPixelFormatConverter.GetByteAndBitOffsetInStride(1,
        rect.X + rect.Width - 1, out int bitOffset2);

      // The last pixel also ends its byte, so every byte from byteOffset to byteOffset2 inclusive
      // belongs to the rectangle.
      if (bitOffset2 == 0)
      {
        // Copy bytes from source to destination if it is possible (no shifting required)

        for (int y = 0; y < rect.Height; y++)
        {
          int idxIn = byteOffset;
          int idxOut = outOffset;
          while (idxIn <= byteOffset2)
            outPixels[idxOut++] = inPixels[inOffset + idxIn++];

          inOffset += lineStrideIn;
          outOffset += lineStrideOut;
        }
      }
      else
      {
        // The last input byte is only partly inside the rectangle. Whole bytes before it are
        // copied, then its pixels from bit 7 down to bitOffset2 are copied one by one into the
        // last byte of the output row, and the rest of that byte is padded with 0.
        for (int y = 0; y < rect.Height; y++)
        {
          int idxIn = byteOffset;
          int idxOut = outOffset;
          while (idxIn < byteOffset2)
            outPixels[idxOut++] = inPixels[inOffset + idxIn++];

          var pixelIn = new Pixel1(inPixels, inOffset + byteOffset2, 7);
          var pixelOut = new Pixel1(outPixels, outOffset + lineStrideOut - 1, 7);
          for (int i = 7; i >= bitOffset2; --i)
          {
            pixelOut.Channel = pixelIn.Channel;
            pixelIn.MoveNext();
            pixelOut.MoveNext();
          }

          pixelOut.Pad(0);

          inOffset += lineStrideIn;
          outOffset += lineStrideOut;
        }
      }
    }
    else
    {
      // Unaligned left edge: each row is copied pixel by pixel from the input bit position into an
      // output row starting at bit 7. The final partial byte is then padded with 0.
      for (int y = 0; y < rect.Height; y++)
      {
        var pixelIn = new Pixel1(inPixels, inOffset + byteOffset, bitOffset);
        var pixelOut = new Pixel1(outPixels, outOffset, 7);

        for (int i = 0; i < rect.Width; ++i)
        {
          pixelOut.Channel = pixelIn.Channel;
          pixelIn.MoveNext();
          pixelOut.MoveNext();
        }

        pixelOut.Pad(0);

        inOffset += lineStrideIn;
        outOffset += lineStrideOut;
      }
    }
  }

  private static void Crop2(byte[] inPixels, int inOffset, byte[] outPixels, int outOffset,
    int width, Int32Rect rect)
  {
    int lineStrideIn = BitmapPixelFormat.Gray2.GetStride(width);
    int lineStrideOut = BitmapPixelFormat.Gray2.GetStride(rect.Width);

    inOffset += rect.Y * lineStrideIn;

    int byteOffset = BitmapPixelFormatConverter.GetByteAndBitOffsetInStride(
      2, rect.X, out int bitOffset);
    // Same scheme as Crop1 with 2-bit pixels: bit offset 6 is the first pixel of a byte.
    if (bitOffset == 6)
    {
      int byteOffset2 = BitmapPixelFormatConverter.GetByteAndBitOffsetInStride(2,
        rect.X + rect.Width - 1, out int bitOffset2);

      if (bitOffset2 == 0)
      {
        // Copy bytes from source to destination if it is possible (no shifting required)

        for (int y = 0; y < rect.Height; y++)
        {
          int idxIn = byteOffset;
          int idxOut = outOffset;
          while (idxIn <= byteOffset2)
            outPixels[idxOut++] = inPixels[inOffset + idxIn++];

          inOffset += lineStrideIn;
          outOffset += lineStrideOut;
        }
      }
      else
      {
        for (int y = 0; y < rect.Height; y++)
        {
          int idxIn = byteOffset;
          int idxOut = outOffset;
          while (idxIn < byteOffset2)
            outPixels[idxOut++] = inPixels[inOffset + idxIn++];

          var pixelIn = new Pixel2(inPixels, inOffset + byteOffset2, 6);
          var pixelOut = new Pixel2(outPixels, outOffset + lineStrideOut - 1, 6);
          // Counts the pixels in the last byte; for example, bitOffset2 = 2 runs i = 6, 4, 2,
          // copying three pixels.
          for (int i = 6; i >= bitOffset2; i -= 2)
          {
            pixelOut.Channel = pixelIn.Channel;
            pixelIn.MoveNext();
            pixelOut.MoveNext();
          }

          pixelOut.Pad(0);

          inOffset += lineStrideIn;
          outOffset += lineStrideOut;
        }
      }
    }
    else
    {
      for (int y = 0; y < rect.Height; y++)
      {
        var pixelIn = new Pixel2(inPixels, inOffset + byteOffset, bitOffset);
        var pixelOut = new Pixel2(outPixels, outOffset, 6);

        for (int i = 0; i < rect.Width; ++i)
        {
          pixelOut.Channel = pixelIn.Channel;
          pixelIn.MoveNext();
          pixelOut.MoveNext();
        }

        pixelOut.Pad(0);

        inOffset += lineStrideIn;
        outOffset += lineStrideOut;
      }
    }
  }

  private static void Crop4(byte[] inPixels, int inOffset, byte[] outPixels, int outOffset,
    int width, Int32Rect rect)
  {
    int lineStrideIn = BitmapPixelFormat.Gray4.GetStride(width);
    int lineStrideOut = BitmapPixelFormat.Gray4.GetStride(rect.Width);

    inOffset += rect.Y * lineStrideIn;

    int byteOffset = BitmapPixelFormatConverter.GetByteAndBitOffsetInStride(
      4, rect.X, out int bitOffset);
    // Same scheme for 4-bit pixels: bit offset 4 is the first pixel of a byte.
    if (bitOffset == 4)
    {
      int byteOffset2 = BitmapPixelFormatConverter.GetByteAndBitOffsetInStride(4,
        rect.X + rect.Width - 1, out int bitOffset2);

      if (bitOffset2 == 0)
      {
        // Copy bytes from source to destination if it is possible (no shifting required)

        for (int y = 0; y < rect.Height; y++)
        {
          int idxIn = byteOffset;
          int idxOut = outOffset;
          while (idxIn <= byteOffset2)
            outPixels[idxOut++] = inPixels[inOffset + idxIn++];

          inOffset += lineStrideIn;
          outOffset += lineStrideOut;
        }
      }
      else
      {
        for (int y = 0; y < rect.Height; y++)
        {
          int idxIn = byteOffset;
          int idxOut = outOffset;
          while (idxIn < byteOffset2)
            outPixels[idxOut++] = inPixels[inOffset + idxIn++];

          var pixelIn = new Pixel4(inPixels, inOffset + byteOffset2, 4);
          var pixelOut = new Pixel4(outPixels, outOffset + lineStrideOut - 1, 4);
          // In this branch bitOffset2 is not 0, so the loop runs once (i = 4) and copies the
          // single high-nibble pixel.
          for (int i = 4; i >= bitOffset2; i -= 4)
          {
            pixelOut.Channel = pixelIn.Channel;
            pixelIn.MoveNext();
            pixelOut.MoveNext();
          }

          pixelOut.Pad(0);

          inOffset += lineStrideIn;
          outOffset += lineStrideOut;
        }
      }
    }
    else
    {
      for (int y = 0; y < rect.Height; y++)
      {
        var pixelIn = new Pixel4(inPixels, inOffset + byteOffset, bitOffset);
        var pixelOut = new Pixel4(outPixels, outOffset, 4);

        for (int i = 0; i < rect.Width; ++i)
        {
          pixelOut.Channel = pixelIn.Channel;
          pixelIn.MoveNext();
          pixelOut.MoveNext();
        }

        pixelOut.Pad(0);

        inOffset += lineStrideIn;
        outOffset += lineStrideOut;
      }
    }
  }

  private static void Crop8(byte[] inPixels, int inOffset, byte[] outPixels, int outOffset,
    int width, Int32Rect rect, int bytesPerPixel)
  {
    // Rows are assumed to have no padding: the stride is simply bytesPerPixel × width.
    int stride = bytesPerPixel * width;
    int extrideOut = bytesPerPixel * rect.Width;

    inOffset += rect.Y * stride;

    int idxInStart = bytesPerPixel * rect.X;
    // For example, 3 bytes per pixel, width 10 and rect.X = 2, Width = 4 give stride 30 and input
    // bytes 6..17, so 12 bytes per row are copied.
    int idxInEnd = bytesPerPixel * (rect.X + rect.Width) - 1;
    for (int y = 0; y < rect.Height; y++)
    {
      int idxIn = idxInStart;
      int idxOut = outOffset;
      while (idxIn <= idxInEnd)
        outPixels[idxOut++] = inPixels[inOffset + idxIn++];

      inOffset += stride;
      outOffset += extrideOut;
    }
  }

  /// <summary>
  /// Writes a zeroed border around a 4-byte-per-pixel image. It writes top rows of zeros, then each
  /// input row between left and right runs of zero pixels, then bottom rows of zeros. Input rows
  /// are read contiguously at 4 × width bytes. For example, width 2 with left = right = top = 1
  /// gives output rows of 4 pixels, and the top border is 16 zero bytes.
  /// </summary>
  public static void ExtendBgra32(byte[] inPixels, int inOffset, byte[] outPixels, int outOffset,
    int width, int height, int top, int left, int right, int bottom)
  {
    int outStride = left + width + right;

    int end = outOffset + 4 * outStride * top;
    while (outOffset < end)
      outPixels[outOffset++] = 0;

    int leftRow = 4 * left;
    int rightRow = 4 * right;
    int width4 = 4 * width;
    for (int i = 0; i < height; i++)
    {
      int end2 = outOffset + leftRow;
      while (outOffset < end2)
        outPixels[outOffset++] = 0;

      end2 = outOffset + width4;
      while (outOffset < end2)
        outPixels[outOffset++] = inPixels[inOffset++];

      end2 = outOffset + rightRow;
      while (outOffset < end2)
        outPixels[outOffset++] = 0;
    }

    end = outOffset + 4 * outStride * bottom;
    while (outOffset < end)
      outPixels[outOffset++] = 0;
  }
}
