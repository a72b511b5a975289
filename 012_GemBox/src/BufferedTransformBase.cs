/*
 * Holds a snapshot of another raster image's resolution, pixel format, palette, pixel bytes and
 * source metadata, and serves them back through the RasterImage overrides. DpiX and DpiY return
 * NaN until CopyStateFrom fills them. ReadPixels gets the subclass's output bytes through
 * CreateOutputBuffer. It either hands them straight to the callback, or copies them into a rented
 * buffer, crops them to a region, runs a combined format-and-filter converter over them and passes
 * the result on. Both buffers are released once the callback returns, so callers must not keep the
 * segment they receive.
 */
using System;
using System.Buffers;

/// <exclude />
internal abstract class BufferedTransformBase : RasterImage
{
    /// <summary>
    /// Only supplies the pool for CreateOutputBuffer when ReadPixels gets none; the working buffer
    /// in ReadPixels comes from the caller's pool or the shared one.
    /// </summary>
    protected ArrayPool<byte>? BufferPool;

    protected PaletteEntry[]? Channels;

    protected byte[]? RawBytes;

    /// <exclude />
    protected FrameMetadata? Format2;

    protected PixelFormat2 Options;

    /// <summary>
    /// NaN marks the resolution as not yet set; CopyStateFrom replaces it.
    /// </summary>
    protected double Start = double.NaN;

    protected double End = double.NaN;

    protected abstract PooledBuffer3<byte> CreateOutputBuffer(ArrayPool<byte> pool);

    internal ArrayPool<byte> GetPool()
    {
        ArrayPool<byte>? result;
        if ((result = BufferPool) == null)
        {
            result = (ArrayPool<byte>.Shared);
        }

        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override ImageReader? GetMetadata() => null;

    [System.Runtime.CompilerServices.SpecialName]
    public override double DpiX() => Start;

    [System.Runtime.CompilerServices.SpecialName]
    public override double DpiY() => End;

    [System.Runtime.CompilerServices.SpecialName]
    public override PixelFormat2 GetFormat() => Options;

    [System.Runtime.CompilerServices.SpecialName]
    public override PaletteEntry[]? GetPalette() => Channels;

    [System.Runtime.CompilerServices.SpecialName]
    public override byte[]? GetPixelData() => RawBytes;

    public override FrameMetadata? Source => Format2;

    /// <summary>
    /// Stores what the image's getters return without copying arrays itself, and always returns
    /// true.
    /// </summary>
    public virtual bool CopyStateFrom(RasterImage image, ArrayPool<byte>? arrayPoolParam)
    {
        Start = image.DpiX();
        End = image.DpiY();
        Options = image.GetFormat();
        Channels = image.GetPalette();
        RawBytes = image.GetPixelData();
        Format2 = image.Source;
        BufferPool = arrayPoolParam;

        return true;
    }

    public override void ReadPixels(Action<ArraySegment<byte>> action, PixelFormat2 format = PixelFormat2.Default,
        PixelConverter? filterName = null, BlockLayout region = default, ArrayPool<byte>? arrayPool = null)
    {
        // The output buffer is disposed when this block ends, after the callback, so the fast
        // path's segment is only valid during the callback.
        using (PooledBuffer3<byte> output = CreateOutputBuffer(arrayPool ?? GetPool()))
        {
            bool isSubRegion;
            ArraySegment<byte> source = output.Segment;
            byte[] buffer;
            if (format == PixelFormat2.Default)
            {
                format = GetFormat();
            }

            // Joins the conversion from the stored format to the requested one with the caller's
            // filter; null means neither is needed.
            PixelConverter? filterName2 = PixelConverter.Combine(PixelConverter.GetConverter(GetFormat(), format), filterName);

            if (filterName2 == null && region.IsEmpty())
            {
                // No filter and no conversion.
                action.Invoke(source);
                return;
            }

            // Indexed formats need the palette so the converter can turn indices into colours.
            if (ImageMath.IsIndexed(GetFormat()) && filterName2 != null)
            {
                filterName2 = filterName2.WithPalette(GetPalette());
            }

            if (arrayPool == null)
            {
                arrayPool = ArrayPool<byte>.Shared;
            }

            isSubRegion = false;
            if ((region).IsEmpty())
            {
                region = new BlockLayout(0, 0, Width(), Height());
            }
            else
            {
                isSubRegion = true;
            }

            // A full read rents at least the whole source so the block copy fits, or more if
            // converted rows are wider: a 3000-byte source with a converted stride of 400 over 10
            // rows rents 4000 bytes.
            int bufferSize = (isSubRegion
                ? Math.Max(ImageMath.GetStride(GetFormat(), region.Width()),
                    (filterName2?.GetStride(region.Width()) ?? 0)) * Height()
                : Math.Max(source.Count, (filterName2?.GetStride(region.Width()) ?? 0) *
                                        region.Height()));
            // Rent may return a larger array, so the segment passed on is cut to the target
            // format's stride times the row count.
            buffer = arrayPool.Rent(bufferSize);
            try
            {
                if (source.Array != null)
                {
                    if (isSubRegion)
                    {
                        // Copies only the region's pixels to the start of the buffer, using the
                        // full image width and bits per pixel to find them.
                        BitUnpacker2.Unpack(source.Array, (source).Offset, buffer, 0, Width(), region,
                            ImageMath.GetBitsPerPixel(GetFormat()));
                    }
                    else
                    {
                        Buffer.BlockCopy(source.Array, (source).Offset, buffer, 0, (source).Count);
                    }
                }

                if (filterName2 != null)
                {
                    // Converts in place, so the buffer must already be big enough for the
                    // converted rows.
                    filterName2.Convert(buffer, 0, (region).Width(), region.Height());
                }

                if (format == PixelFormat2.Default)
                {
                    format = GetFormat();
                }

                action.Invoke(new ArraySegment<byte>(buffer, 0,
                    ImageMath.GetStride(format, region.Width()) * region.Height()));
            }
            finally
            {
                arrayPool.Return(buffer, false);
            }
        }
    }
}
