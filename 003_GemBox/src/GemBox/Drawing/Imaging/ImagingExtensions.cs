/*
 * Helpers for pixel buffers. They cover a DPI fallback for NaN, a buffer size from stride ×
 * height, and reading a frame's pixels into a pooled buffer. BufferArrayPool lets the frame decode
 * directly into the caller's buffer on its first rent, so the copy in the callback runs only when
 * the frame produced its data elsewhere.
 */
using System;
using System.Buffers;

namespace GemBox.Drawing.Imaging;

internal static class ImagingExtensions
{
  #region BitmapFrame

  public static double GetOrDefaultDpi(this double dpi, double defaultDpi = 96) => 
    double.IsNaN(dpi) ? defaultDpi : dpi;

  public static int GetSize(this BitmapFrame bitmapFrame) => GetSize(bitmapFrame.PixelFormat,
    bitmapFrame.Width, bitmapFrame.Height);
  
  public static int GetSize(this BitmapPixelFormat pixelFormat, int width, int height) =>
    pixelFormat.GetStride(width) * height;

  public static ArraySegment<byte> ReadPixels(this BitmapFrame bitmapFrame, ArrayPool<byte>? arrayPool = null,
    BitmapPixelFormat pixelFormat = BitmapPixelFormat.Default)
  {
    int size = bitmapFrame.GetSize();
    // When a target format is given, the buffer must fit the larger of the source and converted
    // sizes.
    int readSize = pixelFormat == BitmapPixelFormat.Default ? size : Math.Max(size,
      pixelFormat.GetSize(bitmapFrame.Width, bitmapFrame.Height));
    return bitmapFrame.ReadPixels(readSize, arrayPool, pixelFormat);
  }

  public static ArraySegment<byte> ReadPixels(this BitmapFrame bitmapFrame, int size,
    ArrayPool<byte>? arrayPool = null, BitmapPixelFormat pixelFormat = BitmapPixelFormat.Default)
  {
    arrayPool ??= ArrayPool<byte>.Shared;
    // The rented array may be longer than size, so the segment limits it. The array is not
    // returned here; the caller holds it.
    var buffer = new ArraySegment<byte>(arrayPool.Rent(size), 0, size);

    bitmapFrame.ReadPixels(arrayPool, buffer, pixelFormat);

    return buffer;
  }

  public static void ReadPixels(this BitmapFrame bitmapFrame, ArrayPool<byte>? arrayPool,
    ArraySegment<byte> buffer, BitmapPixelFormat pixelFormat = BitmapPixelFormat.Default)
  {
    arrayPool ??= ArrayPool<byte>.Shared;

    bitmapFrame.ReadPixels(
      (readBuffer) =>
      {
        // Copy.

        if (readBuffer.Array != buffer.Array)
          Buffer.BlockCopy(readBuffer.Array, readBuffer.Offset, buffer.Array!, 0, readBuffer.Count);
      }, pixelFormat, arrayPool: new BufferArrayPool(buffer.Array!, arrayPool));
  }
  
  private sealed class BufferArrayPool : ArrayPool<byte>
  {
    private readonly byte[] buffer;
    private readonly ArrayPool<byte> arrayPool;
    private bool bufferRented = false;
    
    internal BufferArrayPool(byte[] buffer, ArrayPool<byte> arrayPool)
    {
      // Set.

      this.buffer = buffer;
      this.arrayPool = arrayPool;
    }
    
    public override byte[] Rent(int minimumLength)
    {
      // The caller's buffer is lent at most once and only if it is big enough; every other request
      // goes to the underlying pool.
      if (!this.bufferRented && this.buffer.Length >= minimumLength)
      {
        this.bufferRented = true;
        return this.buffer;
      }

      return this.arrayPool.Rent(minimumLength);
    }

    public override void Return(byte[] array, bool clearArray = false)
    {
      // The caller's buffer is never handed to the pool; every other array goes back to the
      // underlying pool.
      if (!ReferenceEquals(array, this.buffer))
        this.arrayPool.Return(array, clearArray);
    }
  }

  #endregion
}
