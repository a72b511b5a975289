/*
 * Describes one raster image (its size, resolution, pixel format, palette, color profile and
 * metadata) and hands out its pixels through the ReadPixels callback. Create builds an in-memory
 * CachedBitmap from given values. Clone and With derive a new CachedBitmap from an existing frame,
 * keeping the palette only for palettized results and the color profile only when the color space
 * type is unchanged. CachedBitmap either passes its stored pixels straight to the callback or
 * copies them into a pooled buffer for cropping and conversion, returning that buffer as soon as
 * the callback ends.
 */
using System.Buffers;
using System.Globalization;

namespace GemBox.Drawing.Imaging;

internal abstract class BitmapFrame
{
    public abstract BitmapDecoder Decoder { get; }

    public abstract int Width { get; }
    public abstract int Height { get; }
    public abstract double DpiX { get; }
    public abstract double DpiY { get; }
    public abstract BitmapPixelFormat PixelFormat { get; }
    public abstract Color[] Palette { get; }
    public abstract byte[] ColorProfile { get; }
    public abstract ICollection<KeyValuePair<object, object>> Metadata { get; }

    /// <summary>
    /// In CachedBitmap the segment may come from arrayPool and is returned to it right after
    /// readAction, so a caller copies whatever it must keep.
    /// </summary>
    public abstract void ReadPixels(Action<ArraySegment<byte>> readAction, BitmapPixelFormat pixelFormat = BitmapPixelFormat.Default, BitmapPixelFormatConverter pixelFormatConverter = null, Int32Rect rect = default, ArrayPool<byte> arrayPool = null);

    /// <summary>
    /// DpiX and DpiY are NaN when no resolution is given. The pixels, palette, profile and metadata
    /// are stored as given, by reference.
    /// </summary>
    public static BitmapFrame Create(int width, int height, BitmapPixelFormat pixelFormat, ArraySegment<byte> pixels = default, Color[] palette = null, byte[] colorProfile = null, double dpiX = double.NaN, double dpiY = double.NaN, ICollection<KeyValuePair<object, object>> metadata = null)
    {
        return new CachedBitmap(width, height, dpiX, dpiY, pixelFormat, palette, colorProfile, metadata, pixels);
    }

    public BitmapFrame Clone(bool clonePixels = true, BitmapPixelFormat pixelFormat = BitmapPixelFormat.Default, BitmapPixelFormatConverter pixelFormatConverter = null, Int32Rect rect = default, ArrayPool<byte> arrayPool = null)
    {
        ArraySegment<byte> pixels = default;

        if (clonePixels)
        {
            // The segment captured by the callback outlives ReadPixels and becomes the clone's
            // pixel data. Reads go through an ArrayPoolNewArray wrapper of the caller's pool, or
            // its shared Instance when none is given. Without clonePixels, the clone has no pixel
            // array.
            var sharedArrayPool = arrayPool is null ? ArrayPoolNewArray<byte>.Instance : new ArrayPoolNewArray<byte>(arrayPool);
            ReadPixels((buffer) => pixels = buffer, pixelFormat, pixelFormatConverter, rect, sharedArrayPool);
        }

        if (pixelFormat is BitmapPixelFormat.Default)
            pixelFormat = this.PixelFormat;

        // Width and Height follow rect when it crops the cloned pixels.
        bool cropped = clonePixels && !rect.IsEmpty;
        // The clone shares this frame's Palette array and Metadata collection rather than copies
        // of them.
        return Create(cropped ? rect.Width : Width, cropped ? rect.Height : Height, pixelFormat, pixels,
            pixelFormat.IsPalettized() ? this.Palette : null,
            pixelFormat.GetUnderlyingColorSpaceType() == this.PixelFormat.GetUnderlyingColorSpaceType() ? this.ColorProfile : null,
            this.DpiX, this.DpiY,
            this.Metadata);
    }

    /// <summary>
    /// Unlike Clone, With never reads pixels: the new frame holds only the pixels passed in. A null
    /// or Default format keeps the current format without any conversion.
    /// </summary>
    public BitmapFrame With(int? width = default, int? height = default, BitmapPixelFormat? bitmapPixelFormat = default, ArraySegment<byte> pixels = default)
    {
        var pixelFormat = bitmapPixelFormat is null or BitmapPixelFormat.Default
            ? this.PixelFormat
            : bitmapPixelFormat.Value;

        return Create(width ?? Width, height ?? Height, pixelFormat, pixels,
            pixelFormat.IsPalettized() ? this.Palette : null,
            pixelFormat.GetUnderlyingColorSpaceType() == this.PixelFormat.GetUnderlyingColorSpaceType() ? this.ColorProfile : null,
            this.DpiX, this.DpiY,
            this.Metadata);
    }

    /// <summary>
    /// Formatted with the invariant culture; a null Palette, ColorProfile or Metadata prints as an
    /// empty field.
    /// </summary>
    public override string ToString() => string.Format(NumberFormatInfo.InvariantInfo, "Width = {0}, Height = {1}, PixelFormat = {2}, Palette.Length = {3}, ColorProfile.Length = {4}, DpiX = {5}, DpiY = {6}, Metadata.Count = {7}", Width, Height, PixelFormat, Palette?.Length, ColorProfile?.Length, DpiX, DpiY, Metadata?.Count);

    /// <summary>
    /// Immutable in-memory frame whose pixels segment is held by reference.
    /// </summary>
    private sealed class CachedBitmap(int width, int height, double dpiX, double dpiY, BitmapPixelFormat pixelFormat, Color[] palette, byte[] colorProfile, ICollection<KeyValuePair<object, object>> metadata, ArraySegment<byte> pixels) : BitmapFrame
    {
        public override BitmapDecoder Decoder => null;
        public override int Width { get; } = width;
        public override int Height { get; } = height;
        public override double DpiX { get; } = dpiX;
        public override double DpiY { get; } = dpiY;
        public override BitmapPixelFormat PixelFormat { get; } = pixelFormat;
        public override Color[] Palette { get; } = palette;
        public override byte[] ColorProfile { get; } = colorProfile;
        public override ICollection<KeyValuePair<object, object>> Metadata { get; } = metadata;

        public override void ReadPixels(Action<ArraySegment<byte>> readAction, BitmapPixelFormat pixelFormat = BitmapPixelFormat.Default, BitmapPixelFormatConverter pixelFormatConverter = null, Int32Rect rect = default, ArrayPool<byte> arrayPool = null)
        {
            // Combines the conversion from this frame's format to the requested one with the
            // caller's converter.
            var converter = BitmapPixelFormatConverter.Compose(BitmapPixelFormatConverter.Get(this.PixelFormat, pixelFormat), pixelFormatConverter);

            // With nothing to convert or crop, the callback receives the stored segment itself,
            // not a copy.
            if (converter is null && rect.IsEmpty)
            {
                readAction(pixels);
                return;
            }

            if (this.PixelFormat.IsPalettized() && converter is not null)
            {
                converter = converter.InstallPalette(Palette);
            }

            arrayPool ??= ArrayPool<byte>.Shared;

            bool cropImage = false;
            // An empty rect means the whole frame, and the data is then block-copied instead of
            // cropped.
            if (rect.IsEmpty)
            {
                rect = new Int32Rect(0, 0, this.Width, this.Height);
            }
            else
            {
                cropImage = true;
            }

            // Sized for the larger of the source and converted layouts, because conversion runs in
            // place. For example, uncropped, 400 stored bytes with a converter stride of 60 and
            // Height 10 give max(400, 600) = 600 bytes.
            int cloneLength = cropImage
                ? Math.Max(this.PixelFormat.GetStride(rect.Width), converter?.GetStride(rect.Width) ?? 0) * this.Height
                : Math.Max(pixels.Count, (converter?.GetStride(rect.Width) ?? 0) * rect.Height);

            byte[] cloneArray = arrayPool.Rent(cloneLength);

            try
            {
                // A frame created without a pixel array is not copied from; the rented buffer goes
                // to the converter and callback as it is.
                if (pixels.Array is not null)
                {
                    // Crop copies the rect region, taken from rows that are Width pixels wide, to
                    // the start of cloneArray.
                    if (cropImage)
                        BitmapCropper.Crop(pixels.Array, pixels.Offset, cloneArray, 0, this.Width, rect, this.PixelFormat.GetBitsPerPixel());
                    else
                        Buffer.BlockCopy(pixels.Array, pixels.Offset, cloneArray, 0, pixels.Count);
                }

                converter?.Convert(cloneArray, 0, rect.Width, rect.Height);

                if (pixelFormat is BitmapPixelFormat.Default)
                    pixelFormat = this.PixelFormat;

                // The length uses the output format's stride for rect.Width times rect.Height,
                // leaving out any extra bytes the pool handed out.
                readAction(new ArraySegment<byte>(cloneArray, 0, pixelFormat.GetStride(rect.Width) * rect.Height));
            }
            finally
            {
                // Returning the array here ends any valid use of the segment passed to readAction.
                arrayPool.Return(cloneArray);
            }
        }
    }
}
