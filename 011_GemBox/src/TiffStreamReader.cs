/*
 * TIFF reader on the AlphaDetector base, which receives the stream along with ImageFormat2.Tiff.
 * Every member overridden here throws NotSupportedException, so image count, strip and tag
 * reading, pixel format, resolution, dimensions, pixel output, frame extraction and metadata all
 * fail when reached through this type.
 */
using System;
using System.Buffers;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class TiffStreamReader : AlphaDetector
{

    /// <summary>
    /// Construction only forwards the stream and format to the base.
    /// </summary>
    public TiffStreamReader(Stream stream)
        : base(stream, ImageFormat2.Tiff)
    {
    }

    [SpecialName]
    protected override int ImageCount()
    {
        throw new NotSupportedException();
    }

    protected override byte[] ReadRawStrip(int index)
    {
        throw new NotSupportedException();
    }

    protected override BackgroundType[] ReadTagValues(int index)
    {
        throw new NotSupportedException();
    }

    protected override PixelFormat2 GetPixelFormat(int index)
    {
        throw new NotSupportedException();
    }

    protected override void ReadResolution(int index, out double horizontal, out double vertical)
    {
        throw new NotSupportedException();
    }

    protected override void ReadDimensions(int index, out int width, out int height)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Throws before using any argument, so the output callback is never invoked.
    /// </summary>
    protected override void ReadPixels(int index, Action<ArraySegment<byte>> output, PixelFormat2 format = PixelFormat2.Default, Adjustment adjustment = null, BlitOptions options = default(BlitOptions), ArrayPool<byte> pool = null)
    {
        throw new NotSupportedException();
    }

    internal override AlphaDetector ExtractFrame(int index, PixelFormat2 format)
    {
        throw new NotSupportedException();
    }

    internal override ImageInfo GetMetadata()
    {
        throw new NotSupportedException();
    }

    internal override ImageMetadata2 GetMetadataAt(int index)
    {
        throw new NotSupportedException();
    }

}
