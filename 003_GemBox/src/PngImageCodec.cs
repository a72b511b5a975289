/*
 * Handles PNG images. It can detect and decode them, provide an encoder, and resize either by
 * re-encoding to a new stream or by resampling a bitmap's pixels in place. Decoded images reach
 * the resize paths as Bgra32 pixels. Working buffers come from the shared byte array pool or the
 * bitmap's own pool and go back when finished.
 */
using System;
using System.Buffers;
using System.IO;
using System.Runtime.CompilerServices;

internal sealed class PngImageCodec : IResourceDescriptor
{
    #region Constructors

    public PngImageCodec()
    {
    }

    #endregion

    [SpecialName]
    public override string FormatName()
    {
        return StringTable.GetLabel(-535358022);
    }

    [SpecialName]
    public override string FileExtension()
    {
        return StringTable.GetLabel(-535358025);
    }

    /// <summary>
    /// The input is decoded only when format detection reports PNG and the decoder's check passes.
    /// Any other input throws.
    /// </summary>
    public override ChartModel __nca72fbe7c33acc55f6cdffa8(Stream stream)
    {
        dje_zEHVC8U3H56ZHCWHL29GNHA5K8KRKC6H6JYS7SFEEVA66N7Z_ejd? png;
        string? name;
        if (ChartModel.aulr(stream, out name) == ImageFormat.Png)
        {
            png = new dje_zEHVC8U3H56ZHCWHL29GNHA5K8KRKC6H6JYS7SFEEVA66N7Z_ejd(stream);
            if (png.cyie())
                return png;
        }

        throw new NotSupportedException();
    }

    public override bool SupportsFormat(ImageFormat format)
    {
        if (format == ImageFormat.Png)
            return true;

        return false;
    }

    /// <summary>
    /// An encoder is created only for PNG settings, and it writes to the options' stream.
    /// </summary>
    public override ContentResult CreateEncoder(ReadOptions options)
    {
        if (options.GetFormatSettings() == ImageFormat.Png)
            return new PngEncoder(options.GetStream());

        throw new NotSupportedException();
    }

    /// <summary>
    /// Only the first frame of the decoded image is resized and re-encoded.
    /// </summary>
    public override Stream __nd2a73faed4a9efb839c7ccb1(Stream stream, double scaleX, double scaleY, double scale)
    {
        using (var model = __nca72fbe7c33acc55f6cdffa8(stream))
        {
            var image = model.aulu().aumv(0);
            var width = image.__n8f46ca9a91c880aa6d72f76f();
            var height = image.__nc0b8d37c6f2aec5ff772d7c5();
            var pool = ArrayPool<byte>.Shared;
            Stream output = stream;

            // The pixel callback is what replaces output. If it never runs, the method returns the
            // input stream itself.
            image.__nfc170e6995cf80c6761fa93a(pixels =>
            {
                IBuffer<byte>? buffer = null;
                try
                {
                    int newWidth;
                    int newHeight;
                    double ratio;
                    // When no resize is needed, the source pixels are wrapped without a pool, and
                    // newWidth and newHeight come back from the same call.
                    if (IResourceDescriptor.bvnd(width, height, scaleX, scaleY, scale, out newWidth, out newHeight, out ratio))
                    {
                        buffer = jgj<byte>.bzsr(PixelFormatExtensions.GetStride(PixelFormat2.Bgra32, newWidth) * newHeight, pool, false);
                        var resized = buffer.Segment;
                        // Resampling copies 4 bytes per pixel, matching the Bgra32 format
                        // requested for the callback.
                        kdd.cfhy(4, pixels.Array, pixels.Offset, width, height, resized.Array, 0, newWidth, newHeight);
                    }
                    else
                        buffer = jgj<byte>.bzsr(pixels, (ArrayPool<byte>)null, false);

                    // Capacity is the uncompressed Bgra32 size. Compression level 3 is used for
                    // the re-encode.
                    var encoded = new MemoryStream(newWidth * newHeight * 4);
                    output = encoded;
                    using (var encoder = new PngEncoder(encoded))
                    {
                        encoder.SetCompressionLevel(3);
                        encoder.__ne6e26344e3d58ba2fc7ac3bf(
                            FilterPipeline.bjlt(newWidth, newHeight, PixelFormat2.Bgra32, buffer, null,
                                PixelFormatExtensions.GetColorSpace(image.__n73abcdd732b8e91d83b19cef()) == ColorSpaceKind.Rgb ? image.__n048d61bb512c97b2b38fb11f() : null,
                                scale, scale, null),
                            null, PixelFormat2.Default, null, null);
                    }
                }
                finally
                {
                    // Whether pooled or wrapped, the buffer is disposed even if encoding throws.
                    if (buffer != null)
                        buffer.Dispose();
                }
            }, PixelFormat2.Bgra32, null, default(FilterDefaults), pool);

            // Both streams are rewound so the caller can read the input again and read the result
            // from the start.
            stream.Position = 0;
            output.Position = 0;
            return output;
        }
    }

    /// <summary>
    /// Rejects a source whose aluo() is zero, one that is not PNG, or one the decoder check
    /// refuses. Only a fully accepted source sets model.
    /// </summary>
    public override bool __n2defb65c0c54d35d387e59ce(gbk source, out ChartModel model)
    {
        model = null;
        if (source.aluo() == 0) return false;
        if (source.bfhv() != ImageFormat.Png) return false;

        var png = new dje_zEHVC8U3H56ZHCWHL29GNHA5K8KRKC6H6JYS7SFEEVA66N7Z_ejd(source.bfhx());
        if (!png.cyie()) return false;

        model = png;
        return true;
    }

    /// <summary>
    /// After the size and format checks, writing is left to the base class's bvne.
    /// </summary>
    public override bool TryWriteImage(ReadOptions options)
    {
        if (options.aluo() == 0) return false;
        if (options.GetFormatSettings() != ImageFormat.Png) return false;

        bvne(options);
        return true;
    }

    /// <summary>
    /// Only shrinks or keeps the size: a target larger than the current width or height is refused.
    /// The method also requires a dit bitmap behind the image.
    /// </summary>
    public override bool ProcessInPlace(hck target)
    {
        if (target.aluo() == 0) return false;

        var image = target.bmjs().__n4e843253c872b3d0c82beb81();
        var width = image.__n8f46ca9a91c880aa6d72f76f();
        var height = image.__nc0b8d37c6f2aec5ff772d7c5();

        if (target.bmjw() > width || target.bmju() > height)
            return false;

        if (!target.bmjs().__n30aa3948ae8b628197eb5a17<dit>(out var bitmap))
            return false;

        // The new buffer is drawn from the bitmap's own pool and sized by the bitmap's pixel
        // format and the target dimensions.
        var buffer = jgj<byte>.bzsr(PixelFormatExtensions.GetStride(bitmap.aolx().aomj(), target.bmjw()) * target.bmju(), bitmap.aymg(), false);

        var pixels = bitmap.aolx().aomh();
        kdd.cfhy(PixelFormatExtensions.GetBitsPerPixel(bitmap.aolx().aomj()) / 8, pixels.Array, pixels.Offset, width, height,
            buffer.Segment.Array, 0, target.bmjw(), target.bmju());

        // The old pixel array goes back to the pool only after resampling has read it. Then the
        // width, height and pixel segment are switched to the new buffer.
        bitmap.aymg().Return(bitmap.aolx().aomh().Array, false);
        bitmap.aolx().aome(target.bmjw());
        bitmap.aolx().aomg(target.bmju());
        bitmap.aolx().aomi(buffer.Segment);
        return true;
    }
}
