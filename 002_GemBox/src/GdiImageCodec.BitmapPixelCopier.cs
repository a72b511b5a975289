/*
 * Copies a rectangle of the frame's bitmap into the array segment bhff in pixel format bhfe, with
 * rows packed at the stride that ComputeStride gives for that width. On Windows, or when that
 * stride is a multiple of 4, GDI+ writes straight into the pinned array. Otherwise the bitmap is
 * locked in its own buffer and copied row by row. A source whose format is Unknown is rejected
 * with NotSupportedException before any lock.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

partial class GdiImageCodec
{
    partial class BitmapFrameSource
    {
        internal sealed partial class BitmapPixelCopier
        {
            internal bool CopyPixels(BitmapFrameSource a)
            {
                var image = a.GetBitmap();

                if (bhfc.GetFormat() == ImageFormat3.Unknown)
                    throw new NotSupportedException(bhfc.bitmap.RawFormat + ResourceStrings.ResolveString(1898296524));

                BitmapData imageData = null;
                // When bhfd.vyf() is false, the four bhfd values give x, y, width and height;
                // otherwise the whole image from the origin is used.
                var rectangle = !bhfd.vyf() ?
                    new Rectangle(bhfd.vxr(), bhfd.vxt(), bhfd.vxz(), bhfd.vyb()) :
                    new Rectangle(default, image.Size);

                var destinationStride = PixelFormatExtensions.ComputeStride(Image.GetPixelFormatSize(bhfe), rectangle.Width);

                if (IsWindows || destinationStride % 4 == 0)
                {
                    // The array stays pinned until the method ends, which covers the time LockBits
                    // writes through Scan0.
                    using var pin = PinnedBuffer.Pin(bhff.Array, bhff.Offset, out var byteScan0);
                    var bitmapData = new BitmapData()
                    {
                        Width = rectangle.Width,
                        Height = rectangle.Height,
                        PixelFormat = bhfe,
                        Stride = destinationStride,
                        Scan0 = byteScan0
                    };

                    try
                    {
                        // UserInputBuffer makes LockBits fill the buffer that bitmapData
                        // describes, so no separate copy follows.
                        image.LockBits(rectangle, ImageLockMode.ReadOnly | ImageLockMode.UserInputBuffer, bhfe, bitmapData);
                    }
                    finally
                    {
                        image.UnlockBits(bitmapData);
                    }
                }
                else
                {
                    try
                    {
                        // Lock the used part of the image.
                        imageData = image.LockBits(rectangle, ImageLockMode.ReadOnly, bhfe);
                        var copyPtr = imageData.Scan0;

                        var sourceStride = imageData.Stride;
                        var destination = bhff.Array;
                        var destinationIndex = bhff.Offset;

                        // A negative stride means the rows run bottom-up. Scan0 still points at
                        // the first row, so stepping by the stride visits the rows in order.

                        // Copy the used data of image buffer.
                        for (int row = 0; row < rectangle.Height; row++)
                        {
                            // Each row copies destinationStride bytes, while the source pointer
                            // advances by the stride GDI+ reports, which can differ from it.
                            Marshal.Copy(copyPtr, destination, destinationIndex, destinationStride);
                            copyPtr += sourceStride;
                            destinationIndex += destinationStride;
                        }
                    }
                    finally
                    {
                        if (imageData != null)
                            image.UnlockBits(imageData);
                    }
                }

                return true;
            }
        }
    }
}
