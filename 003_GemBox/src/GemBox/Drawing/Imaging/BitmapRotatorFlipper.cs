namespace GemBox.Drawing.Imaging;

/// <summary>
///   The BitmapRotatorFlipper class rotates and flips uncompressed images.
/// </summary>
internal static class BitmapRotatorFlipper
{
  /// <summary>
  /// Reverses each row in place. offset walks right from the row's first pixel while offsetEnd
  /// walks left from its last pixel, swapping bytesPerPixel bytes each step. For width 5 and 1 byte
  /// per pixel: after two swaps offset = 2 and offsetEnd = 2. Adding 3 and 7 moves them to 5 and 9,
  /// the ends of the next row. Rows must be unpadded.
  /// </summary>
  public static void FlipHorizontal(byte[] p, int offset, int width, int height, int bytesPerPixel)
  {
    int offsetEnd = offset + (width - 1) * bytesPerPixel;
    int halfWidth = width / 2;

    int offsetIncrForPixel = (halfWidth + (width % 2)) * bytesPerPixel;
    int offsetEndIncrForPixel = (halfWidth + width) * bytesPerPixel;
    int incPx = -2 * bytesPerPixel;

    for (int y = 0; y < height; ++y)
    {
      // pointers for left and right pixels in the current line
      for (int x = 0; x < halfWidth; ++x)
      {
        for (int i = 0; i < bytesPerPixel; ++i)
          Swap(ref p[offset++], ref p[offsetEnd++]);

        // The swap loop moved offsetEnd forward one pixel, so stepping back two pixels lands on
        // the previous pixel.
        offsetEnd += incPx;
      }

      offset += offsetIncrForPixel;
      offsetEnd += offsetEndIncrForPixel;
    }
  }

  /// <summary>
  /// Swaps row y with row height − 1 − y byte by byte; with an odd height the middle row stays in
  /// place.
  /// </summary>
  public static void FlipVertical(byte[] p, int offset, int width, int height, int bytesPerPixel)
  {
    int offsetEnd = offset + width * (height - 1) * bytesPerPixel;

    int halfHeight = height / 2;
    int lineEndInc = -2 * width * bytesPerPixel;

    for (int y = 0; y < halfHeight; ++y)
    {
      // intra-line iteration
      for (int x = 0; x < width; x++)
      {
        for (int i = 0; i < bytesPerPixel; ++i)
          Swap(ref p[offset++], ref p[offsetEnd++]);
      }

      // offset already sits at the next row after the inner loop, while offsetEnd has passed the
      // end of its row, so it goes back two rows.
      offsetEnd += lineEndInc;
    }
  }

  public static void Rotate180(byte[] p, int offset, int width, int height, int bytesPerPixel)
  {
    FlipHorizontal(p, offset, width, height, bytesPerPixel);
    FlipVertical(p, offset, width, height, bytesPerPixel);
  }

  /// <summary>
  /// Writes into a separate output that is height pixels wide and width rows tall. Input pixel (x,
  /// y) lands in output row x, column height − 1 − y, which is a clockwise quarter turn.
  /// </summary>
  public static void Rotate90(byte[] pIn, int offsetIn, byte[] pOut, int offsetOut, int bytesPerPixel,
    int width, int height)
  {
    int offsetOutStart = offsetOut;
    int heightMinus1 = height - 1;
    int heightMinus1BytesPerPixel = heightMinus1 * bytesPerPixel;

    for (int y = 0; y < height; ++y)
    {
      //  we have to color column from bottom to up
      offsetOut = offsetOutStart + (heightMinus1 - y) * bytesPerPixel;

      for (int x = 0; x < width; ++x)
      {
        for (int i = 0; i < bytesPerPixel; ++i)
          pOut[offsetOut++] = pIn[offsetIn++];

        //  iterate to next pixel for original image
        offsetOut += heightMinus1BytesPerPixel;
      }
    }
  }

  /// <summary>
  /// Input pixel (x, y) lands in output row width − 1 − x, column y, which is a counter-clockwise
  /// quarter turn. Writing starts in the last output row, and inc plus the bytesPerPixel already
  /// advanced moves up exactly one output row.
  /// </summary>
  public static void Rotate270(byte[] pIn, int offsetIn, byte[] pOut, int offsetOut, int bytesPerPixel,
    int width, int height)
  {
    int offsetOutStart = offsetOut;
    int lastPixelOffset = (width - 1) * height;
    int inc = -(height + 1) * bytesPerPixel;

    for (int y = 0; y < height; ++y)
    {
      // we have to color column from bottom to up
      offsetOut = offsetOutStart + (lastPixelOffset + y) * bytesPerPixel;

      for (int x = 0; x < width; ++x)
      {
        for (int i = 0; i < bytesPerPixel; ++i)
          pOut[offsetOut++] = pIn[offsetIn++];

        // iterate to next pixel for original image
        offsetOut += inc;
      }
    }
  }

  public static void Rotate90FlipHorizontal(byte[] pIn, int offsetIn, byte[] pOut,
    int offsetOut, int bytesPerPixel, int width, int height)
  {
    Rotate90(pIn, offsetIn, pOut, offsetOut, bytesPerPixel, width, height);
    // The output has swapped dimensions, so the flip is given height as its width and width as its
    // height.
    FlipHorizontal(pOut, offsetOut, height, width, bytesPerPixel);
  }

  public static void Rotate90FlipVertical(byte[] pIn, int offsetIn, byte[] pOut,
    int offsetOut, int bytesPerPixel, int width, int height)
  {
    Rotate90(pIn, offsetIn, pOut, offsetOut, bytesPerPixel, width, height);
    FlipVertical(pOut, offsetOut, height, width, bytesPerPixel);
  }

  private static void Swap(ref byte b0, ref byte b1)
  {
    byte temp = b0;
    b0 = b1;
    b1 = temp;
  }
}
