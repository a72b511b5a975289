/*
 * Copies the pixels of a GDI+ bitmap, or of a sub-rectangle of it, into a caller-held byte array
 * at its offset, in the requested pixel format. When the row width in bytes is a multiple of four,
 * or the codec-wide flag allows it, the array is pinned and LockBits writes straight into it.
 * Otherwise the bitmap is locked into GDI+'s own memory and each row is copied out with
 * Marshal.Copy. In both paths the output rows lie back to back, byteWidth bytes each.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal sealed partial class GdiImageCodec
{
	private sealed partial class GdiBitmapSource
	{
		internal sealed partial class BitmapPixelCopier
		{
			internal bool CopyPixels(GdiBitmapSource image)
			{
				var bitmap = image.DisposedCheckedBitmap();

				if (this.source.GetFileFormat() == ImageFileFormat.Unknown)
					throw new NotSupportedException(this.source.sourceBitmap.RawFormat.ToString() + ResourceLookup.GetString(-59173552));

				BitmapData bitmapData = default;

				Rectangle partialBitmapRectangle;
				// An empty region means the whole bitmap is copied.
				if (!this.region.IsEmpty())
					partialBitmapRectangle = new Rectangle(this.region.GetX(), this.region.GetY(), this.region.GetWidth(), this.region.GetHeight());
				else
					partialBitmapRectangle = new Rectangle(default(Point), bitmap.Size);

				var pixelFormat = this.pixelFormat;

				var byteWidth = StrideCalculator.GetStride(Image.GetPixelFormatSize(pixelFormat), partialBitmapRectangle.Width);
				if (GdiImageCodec.IgnoreUnalignedStride || byteWidth % 4 is 0)
				{
					// Pinning keeps the array from moving while GDI+ writes through Scan0. The
					// handle is released only after UnlockBits has run.
					var handle = PinnedArrayHandle.Pin(this.buffer.Array, this.buffer.Offset, out nint pointer);
					try
					{
						bitmapData = new()
						{
							Width = partialBitmapRectangle.Width,
							Height = partialBitmapRectangle.Height,
							PixelFormat = pixelFormat,
							Stride = byteWidth,
							Scan0 = pointer,
						};

						try
						{
							bitmap.LockBits(partialBitmapRectangle, ImageLockMode.ReadOnly | ImageLockMode.UserInputBuffer, pixelFormat, bitmapData);
						}
						finally
						{
							// UnlockBits runs even when LockBits throws.
							bitmap.UnlockBits(bitmapData);
						}

						return true;
					}
					finally
					{
						handle.Dispose();
					}
				}

				bitmapData = null;
				try
				{
					bitmapData = bitmap.LockBits(partialBitmapRectangle, ImageLockMode.ReadOnly, pixelFormat);

					long scan0Long = (long)bitmapData.Scan0;

					var source = this.buffer.Array;
					var stride = bitmapData.Stride;
					int sourceIndex = this.buffer.Offset;

					// A negative stride means bottom-up rows; Scan0 still points at the first row,
					// so stepping by the stride visits the rows in order.

					for (int y = 0; y < partialBitmapRectangle.Height; y++)
					{
						// Only byteWidth bytes are taken from each row, so any padding inside the
						// GDI+ stride is dropped.
						Marshal.Copy((IntPtr)scan0Long, source, sourceIndex, byteWidth);
						scan0Long += stride;
						sourceIndex += byteWidth;
					}
				}
				finally
				{
					// This is still null when LockBits threw before returning.
					if (bitmapData is not null)
						bitmap.UnlockBits(bitmapData);
				}

				return true;
			}
		}
	}
}
