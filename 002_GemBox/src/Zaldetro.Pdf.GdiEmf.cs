/*
 * Turns raster images into compressed PDF image streams, and lets a page content source fall back
 * to a second provider for its content stream. For each pixel format, a small context object holds
 * the target graphics context and the frame. Its chunk callback is passed to
 * RasterImageFrame.ReadPixels, and every callback ends in WriteStream, which deflates rows into a
 * region stream of that context. Color space and bit depth are set with WritePixels and SetMode
 * before ReadPixels runs. Alpha or mask bytes travel in the same chunk buffer after the color
 * bytes and go to a Slice or Clone3 context.
 */
using GemBox.Pdf;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;
using System;
using System.Buffers;
using System.IO;

/// <summary>
/// Delegates every member to primary except two: GetContentStream asks fallback when primary
/// returns null, and GetFlags returns the value fixed at construction.
/// </summary>
internal sealed class CombinedPageSource : ContentSource, IPageContentProvider
{
    private readonly ContentSource primary;
    private readonly IPageContentProvider fallback;
    /// <summary>
    /// Set once in the constructor, Shared when isShared is true and None otherwise; it is never
    /// taken from primary.
    /// </summary>
    private readonly ContentFlags flags;

    public CombinedPageSource(ContentSource primary, IPageContentProvider fallback, bool isShared = false)
    {
        this.primary = primary;
        this.fallback = fallback;
        flags = isShared ? ContentFlags.Shared : ContentFlags.None;
    }

    public PdfCatalog GetContentStream()
    {
        // The fallback provider is asked only when the primary stream is null, so a non-null
        // primary result always wins.
        return primary.GetContentStream() ?? fallback.GetContentStream();
    }

    public PdfBasicContainer GetContainer()
    {
        return primary.GetContainer();
    }

    public void SetContainer(PdfBasicContainer container)
    {
        primary.SetContainer(container);
    }

    public bool IsReadOnly()
    {
        return primary.IsReadOnly();
    }

    public bool IsLocked()
    {
        return primary.IsLocked();
    }

    public bool IsVisible()
    {
        return primary.IsVisible();
    }

    public bool IsCompressed()
    {
        return primary.IsCompressed();
    }

    public PdfDocument GetDocument()
    {
        return primary.GetDocument();
    }

    public ContentFlags GetFlags()
    {
        return flags;
    }

    public PdfPage GetPage()
    {
        return primary.GetPage();
    }

    public PdfFormContent GetFormContent()
    {
        return primary.GetFormContent();
    }

    public PdfObjectWrapper GetResources()
    {
        return primary.GetResources();
    }

    public void SetContents(PdfCatalog catalog)
    {
        primary.SetContents(catalog);
    }
}

/// <summary>
/// Holds no static state; all per-image state lives in the nested context objects created for each
/// call.
/// </summary>
internal static class ImageEncoder3
{
    private sealed class Gray8Context
    {
        public IGraphicsContext image;
        public RasterImageFrame frame;
        public int bitsPerComponent;

        public void WriteGray8Chunk(ArraySegment<byte> data)
        {
            // Samples below 8 bits are packed several to a byte, and for them the predictor
            // argument is 1, which makes WriteStream skip the PNG predictor encoder; 8-bit samples
            // use 15.
            WriteStream(image, data, frame.GetPixelHeight(), bitsPerComponent < 8 ? 1 : 15, frame.GetPixelWidth(), 1, bitsPerComponent);
        }
    }

    private sealed class Cmyk32Context
    {
        public IGraphicsContext image;
        public RasterImageFrame frame;

        public void WriteCmyk32Chunk(ArraySegment<byte> data)
        {
            WriteStream(image, data, frame.GetPixelHeight(), 15, frame.GetPixelWidth(), 4, 8);
        }
    }

    private sealed class Rgba64Context
    {
        public RasterImageFrame frame;
        public IGraphicsContext image;
        public PixelFormat3 format;

        public void WriteRgba64Chunk(ArraySegment<byte> data)
        {
            var sampleCount = frame.GetPixelWidth();
            var sampleRowCount = frame.GetPixelHeight();

            // After Rgba64ToBigEndian and SplitAlpha16, the alpha plane starts at 8 bytes per
            // pixel. For example, a 2×2 frame puts alpha at offset 32 with length 8, while the
            // color write below takes only the first 2×2×6 = 24 bytes.
            var mask = image.Slice(16);
            // The mask is written before the color stream, as one 16-bit component per pixel, to
            // the context returned by Slice(16).
            WriteStream(mask, new Span<byte>(data.Array, data.Offset + 8 * sampleCount * sampleRowCount, 2 * sampleCount * sampleRowCount), sampleRowCount, 15, sampleCount, 1, 16);

            // Only the premultiplied variant calls Reset2 on the mask context.
            if (format == PixelFormat3.Prgba64)
                mask.Reset2();

            WriteStream(image, data, sampleRowCount, 15, sampleCount, 3, 16);
        }
    }

    private sealed class IndexedContext
    {
        public bool hasTransparency;
        public RasterImageFrame frame;
        public int bitsPerComponent;
        public IPdfAConformance options;
        public IGraphicsContext image;
        public Brush4[] palette;
        public byte[] alphas;

        /// <summary>
        /// Used by Array.ConvertAll over the palette to yield one byte per entry: 255 when
        /// PaletteIndex fails. The image is flagged transparent as soon as any entry yields a value
        /// other than 255.
        /// </summary>
        public byte ToPaletteIndex(Brush4 a)
        {
            if (a.PaletteIndex(out var index, out var _, out var _, out var _))
            {
                if (index != 255)
                    hasTransparency = true;

                return index;
            }
            else
            {
                return 255;
            }
        }

        public void WriteIndexedChunk(ArraySegment<byte> data)
        {
            int sampleCount = frame.GetPixelWidth();
            int sampleRowCount = frame.GetPixelHeight();

            if (hasTransparency)
            {
                // The chunk holds packed indices first, and ScanlinePaddingFilter placed a
                // one-byte-per-pixel copy right after them, so offset skips stride×rows bytes. For
                // example, if ComputeStride returns 3 for a row and there are 4 rows, offset is
                // data.Offset + 12.
                int offset = data.Offset + PixelFormatExtensions.ComputeStride(bitsPerComponent, sampleCount) * sampleRowCount;

                // This is the same version and conformance test as the soft-mask path in
                // WriteBgra32; here the palette alphas become an 8-bit soft mask.
                if (options.GetMajorVersion() >= 14 && options.IsConformant())
                {
                    image.WritePixels(ColorSpaceKind2.Indexed, palette, frame.GetRawData(), false);
                    image.SetMode(bitsPerComponent);

                    // AlphaUnpacker receives the per-entry alpha table and works in place on the
                    // expanded indices. The write after it sends width×rows bytes from that region
                    // to the 8-bit Slice.
                    new AlphaUnpacker(alphas).ApplyPadding(data.Array, offset, sampleCount, sampleRowCount);
                    WriteStream(image.Slice(8), new Span<byte>(data.Array, offset, sampleCount * sampleRowCount), sampleRowCount, 15, sampleCount, 1, 8);
                }
                else
                {
                    // Without a soft mask, the color key from GetConformanceLevel drives
                    // IndexedDecoder over the expanded indices; PresetColors.AllInk is used when
                    // there is no key.
                    Brush4? colorKey = options.GetConformanceLevel();
                    var colorDecodeMapper = new IndexedDecoder(palette, alphas, colorKey.GetValueOrDefault(PresetColors.AllInk));

                    colorDecodeMapper.Decode(data.Array, offset, sampleCount, sampleRowCount);

                    // When a color key is present, the palette sent is the one produced by
                    // ToFilters instead of the original palette.
                    image.WritePixels(ColorSpaceKind2.Indexed, colorKey.HasValue ? colorDecodeMapper.ToFilters() : palette, frame.GetRawData(), false);
                    image.SetMode(bitsPerComponent);

                    // A 1-bit mask is emitted only when the decoder reports unmapped entries. It
                    // is written without the predictor to a Clone3 context, and its size is the
                    // 1-bit stride times rows.
                    if (colorDecodeMapper.HasUnmapped())
                    {
                        WriteStream(image.Clone3(), new Span<byte>(data.Array, offset, PixelFormatExtensions.ComputeStride(1, sampleCount) * sampleRowCount), sampleRowCount, 1, sampleCount, 1, 1);
                    }
                }
            }
            else
            {
                image.WritePixels(ColorSpaceKind2.Indexed, palette, frame.GetRawData(), false);
                image.SetMode(bitsPerComponent);
            }

            // Written last in every branch. The count derived from bitsPerComponent covers only
            // the packed index block, so the expanded copy after it is not sent.
            WriteStream(image, data, sampleRowCount, bitsPerComponent < 8 ? 1 : 15, sampleCount, 1, bitsPerComponent);
        }
    }

    private sealed class Bgra32Context
    {
        public RasterImageFrame frame;
        public bool useSoftMask;
        public IGraphicsContext image;

        public PixelFormat3 format;
        public AlphaMode alphaMode;

        /// <summary>
        /// The converter set up in WriteBgra32 leaves the color bytes first, with alpha starting at
        /// 4 bytes per pixel; for example, a 10×2 frame puts alpha at data.Offset + 80.
        /// </summary>
        public void WriteBgra32Chunk(ArraySegment<byte> data)
        {
            int sampleCount = frame.GetPixelWidth();
            int sampleRowCount = frame.GetPixelHeight();
            int dataOffset = data.Offset + 4 * sampleCount * sampleRowCount;

            // alphaMode is null on this path, but it is read only in the else-if branch, which
            // runs only when WriteBgra32 created it.
            if (useSoftMask)
            {
                var mask = image.Slice(8);
                WriteStream(mask, new Span<byte>(data.Array, dataOffset, sampleCount * sampleRowCount), sampleRowCount, 15, sampleCount, 1, 8);

                // Reset2 is called only for premultiplied input.
                if (format == PixelFormat3.Pbgra32)
                    mask.Reset2();
            }
            else if (alphaMode.HasTransparency())
            {
                // When the alpha checker saw transparency, a 1-bit mask is written with predictor
                // 1 to a Clone3 context instead of a soft mask.
                WriteStream(image.Clone3(), new Span<byte>(data.Array, dataOffset, PixelFormatExtensions.ComputeStride(1, sampleCount) * sampleRowCount), sampleRowCount, 1, sampleCount, 1, 1);
            }

            // Three 8-bit components per pixel: the count is rows times the stride for 24 bits, so
            // the alpha bytes after the color data are excluded.
            WriteStream(image, data, sampleRowCount, 15, sampleCount, 3, 8);
        }
    }

    private sealed class Rgb24Context
    {
        public IGraphicsContext image;
        public RasterImageFrame frame;

        public void WriteRgb24Chunk(ArraySegment<byte> a)
        {
            WriteStream(image, a, frame.GetPixelHeight(), 15, frame.GetPixelWidth(), 3, 8);
        }
    }

    /// <summary>
    /// Used for indexed images with transparency. It widens each output row by one byte per pixel
    /// so that an unpacked copy of the indices fits after the packed ones.
    /// </summary>
    private sealed class ScanlinePaddingFilter : PixelConverter2
    {
        private readonly int bitsPerComponent;

        public ScanlinePaddingFilter(int a)
        {
            bitsPerComponent = a;
        }

        public override int GetOutputRowSize(int a)
        {
            // Example: for a width of 5, each row needs its packed stride plus 5 extra bytes.
            return PixelFormatExtensions.ComputeStride(bitsPerComponent, a) + a;
        }

        public override void ApplyPadding(byte[] a, int b, int c, int d)
        {
            // Despite its name, this is a byte count: the whole packed block for all d rows.
            var rowBits = PixelFormatExtensions.ComputeStride(bitsPerComponent, c) * d;

            // Duplicates the packed block directly after itself; WriteIndexedChunk later reads the
            // copy from that offset.
            Buffer.BlockCopy(a, b, a, b + rowBits, rowBits);

            // Only depths 1, 2 and 4 are unpacked. 8-bit indices already use one byte per pixel,
            // so their copy is left as is.
            switch (bitsPerComponent)
            {
                case 1:
                    PixelConverter2.Unpack1Bpp.ApplyPadding(a, b + rowBits, c, d);
                    break;
                case 2:
                    PixelConverter2.Unpack2Bpp.ApplyPadding(a, b + rowBits, c, d);
                    break;
                case 4:
                    PixelConverter2.Unpack4Bpp.ApplyPadding(a, b + rowBits, c, d);
                    break;
                case 8:
                    break;
                default:
                    break;
            }
        }
    }

    private sealed class Rgb48Context
    {
        public IGraphicsContext image;
        public RasterImageFrame frame;

        public void WriteRgb48Chunk(ArraySegment<byte> data)
        {
            WriteStream(image, data, frame.GetPixelHeight(), 15, frame.GetPixelWidth(), 3, 16);
        }
    }

    private sealed class Gray16Context
    {
        public IGraphicsContext image;
        public RasterImageFrame frame;

        public void WriteGray16Chunk(ArraySegment<byte> data)
        {
            WriteStream(image, data, frame.GetPixelHeight(), 15, frame.GetPixelWidth(), 1, 16);
        }
    }

    /// <summary>
    /// Returns null for any format other than PNG, JPEG, JPEG 2000 and TIFF; TryWriteDecodedImage
    /// turns a null decoder into false.
    /// </summary>
    private static ImageDecoder CreateDecoder(Stream imageStream)
    {
        switch (ImageDecoder3.DetectFormat(imageStream, out var metadata))
        {
            case ImageFormat3.Png: return new PngDecoder(imageStream);
            case ImageFormat3.Jpeg: return new JpegFile(imageStream);
            // The second argument is true only when the detected metadata equals the resource
            // string.
            case ImageFormat3.Jpeg2000: return new Jpeg2000Image(imageStream, metadata == ResourceStrings.ResolveString(1898298964));
            case ImageFormat3.Tiff: return new TiffFaxDecoder(imageStream);
            default: return null;
        }
    }

    private static bool TryWriteDecodedImage(IGraphicsContext imageData, ImageDecoder image, IPdfAConformance options, ArrayPool<byte> pool, out bool hasBuffer)
    {
        // hasBuffer stays false unless IsSupportedPage is reached and sets it.
        hasBuffer = false;

        if (image is null)
        {
            return false;
        }
        else
        {
            // Proceeds only when HeaderStatus is nonzero and not above GetMajorVersion; otherwise
            // false is returned with nothing written.
            if (image.HeaderStatus() != 0 && options.GetMajorVersion() >= image.HeaderStatus())
            {
                // The minor version is passed to IsSupportedPage; a false result stops before
                // SetSize and leaves imageData untouched.
                if (image.IsSupportedPage(options.GetMinorVersion(), out hasBuffer) == false)
                    return false;

                int width = image.ImageWidth();
                int height = image.ImageLength();

                imageData.SetSize(width, height);

                image.DecodeStrips(imageData, options, pool);

                var imageMask = image.GetMetadata();
                // Metadata is written only when the options ask for XMP and the decoder returned
                // some.
                if (options.HasXmp() && imageMask is not null)
                    imageData.WriteBytes(imageMask);

                var horVal = image.XResolutionDpi();
                var verVal = image.YResolutionDpi();
                // Pixels divided by DPI give inches, and times 72 give points: 600 px at 300 DPI
                // becomes 144. A NaN on either axis skips the step.
                if (double.IsNaN(horVal) == false && double.IsNaN(verVal) == false)
                    imageData.Translate(width / horVal * 72, height / verVal * 72);

                // Orientation is applied only when HasEmbeddedFiles is true.
                if (options.HasEmbeddedFiles())
                    imageData.SetTransform(image.Orientation());

                return true;
            }

            return false;
        }
    }

    private static bool TryWriteImage(IGraphicsContext imageData, ImageDecoder3 decoder, IPdfAConformance options, ArrayPool<byte> pool)
    {
        // Called before the frame-count check, so imageData is flushed even when false is
        // returned.
        imageData.Flush();

        // The minor version acts as a zero-based frame index: with 3 frames, an index of 3 or more
        // returns false.
        if (options.GetMinorVersion() >= decoder.GetFrames().Count)
            return false;

        var imageFrame = decoder.GetFrames().GetFrame(options.GetMinorVersion());
        int imageWidth = imageFrame.GetPixelWidth();
        int imageHeight = imageFrame.GetPixelHeight();

        imageData.SetSize(imageWidth, imageHeight);

        PixelFormat3 format = imageFrame.GetPixelFormat();

        // Each case sets its own color space and depth. 16-bit formats drop to 8 bits when the
        // major version is below 15.
        switch (format)
        {
            case PixelFormat3.BlackWhite:
            case PixelFormat3.Gray2:
            case PixelFormat3.Gray4:
            case PixelFormat3.Gray8:
                WriteGray(imageData, imageFrame, format, pool);
                break;
            case PixelFormat3.Gray16:
                WriteGray16(imageData, imageFrame, options, pool);
                break;
            case PixelFormat3.Indexed1:
            case PixelFormat3.Indexed2:
            case PixelFormat3.Indexed4:
            case PixelFormat3.Indexed8:
                WriteIndexed(imageData, imageFrame, format, options, pool);
                break;
            case PixelFormat3.Rgb24:
                WriteRgb24(imageData, imageFrame, pool);
                break;
            case PixelFormat3.Bgra32:
            case PixelFormat3.Pbgra32:
                WriteBgra32(imageData, imageFrame, format, options, pool);
                break;
            case PixelFormat3.Rgb48:
                WriteRgb48(imageData, imageFrame, options, pool);
                break;
            case PixelFormat3.Rgba64:
            case PixelFormat3.Prgba64:
                WriteRgba64(imageData, imageFrame, format, options, pool);
                break;
            case PixelFormat3.Cmyk32:
                WriteCmyk32(imageData, imageFrame, pool);
                break;
            // Any unlisted format is requested from ReadPixels as Bgra32 and handled by the
            // RGB-plus-alpha path.
            default:
                WriteBgra32(imageData, imageFrame, PixelFormat3.Bgra32, options, pool);
                break;
        }

        var horVal = imageFrame.GetHorizontalDpi();
        var verVal = imageFrame.GetVerticalDpi();
        // Same conversion to points as in TryWriteDecodedImage, using the frame's DPI.
        if (double.IsNaN(horVal) == false && double.IsNaN(verVal) == false)
            imageData.Translate(imageWidth / horVal * 72, imageHeight / verVal * 72);

        if (options.HasEmbeddedFiles())
            imageData.SetTransform(ImageDecoder3.ReadOrientation(decoder.GetFormat(), decoder.GetStream()));

        return true;
    }

    private static void WriteGray(IGraphicsContext imageData, RasterImageFrame scanBandSource, PixelFormat3 format, ArrayPool<byte> pool)
    {
        var state = new Gray8Context();
        state.image = imageData;
        state.frame = scanBandSource;

        // Frame raw data is passed with the gray color space; WriteCmyk32 treats the same data as
        // an ICC profile.
        state.image.WritePixels(ColorSpaceKind2.Gray, null, state.frame.GetRawData(), false);

        // Each value is grayscale value (1 component per pixel).
        state.bitsPerComponent = PixelFormatExtensions.GetBitsPerPixel(format);
        state.image.SetMode(state.bitsPerComponent);

        // format selects the sample depth ReadPixels delivers; WriteGray16 reuses this method with
        // Gray8 to get 8-bit samples.
        state.frame.ReadPixels(state.WriteGray8Chunk, format, null, default(DecodeOptions), pool);
    }

    private static void WriteGray16(IGraphicsContext imageData, RasterImageFrame scanBandSource, IPdfAConformance options, ArrayPool<byte> pool)
    {
        var state = new Gray16Context();
        state.image = imageData;
        state.frame = scanBandSource;

        if (options.GetMajorVersion() >= 15)
        {
            // PDF 1.5 supports rendering 16-bit grayscale images.

            state.image.WritePixels(ColorSpaceKind2.Gray, null, state.frame.GetRawData(), false);
            state.image.SetMode(16);

            // Samples are converted to big-endian before compression.
            state.frame.ReadPixels(state.WriteGray16Chunk, PixelFormat3.Gray16, PixelConverter2.Gray16ToBigEndian, default(DecodeOptions), pool);
        }
        else
        {
            // Since PDF <1.5 does not support rendering 16-bit images, we convert them to 8 bit.

            WriteGray(state.image, state.frame, PixelFormat3.Gray8, pool);
        }
    }

    private static void WriteIndexed(IGraphicsContext imageData, RasterImageFrame scanBandSource, PixelFormat3 format, IPdfAConformance options, ArrayPool<byte> pool)
    {
        var ctx = new IndexedContext();
        ctx.frame = scanBandSource;
        ctx.options = options;
        ctx.image = imageData;

        ctx.palette = ctx.frame.GetPaints();
        ctx.hasTransparency = false;
        // hasTransparency is reset above and then set during this scan, which must finish before
        // ReadPixels so that the filter choice below sees the result.
        ctx.alphas = Array.ConvertAll<Brush4, byte>(ctx.palette, ctx.ToPaletteIndex);

        // Each value is palette index (1 component per pixel).
        ctx.bitsPerComponent = PixelFormatExtensions.GetBitsPerPixel(format);
        // With no transparent entry, no filter is used and each chunk holds only packed indices.
        ctx.frame.ReadPixels(ctx.WriteIndexedChunk, format, ctx.hasTransparency ? new ScanlinePaddingFilter(ctx.bitsPerComponent) : null, default(DecodeOptions), pool);
    }

    private static void WriteRgb24(IGraphicsContext imageData, RasterImageFrame scanBandSource, ArrayPool<byte> pool)
    {
        var state = new Rgb24Context();
        state.image = imageData;
        state.frame = scanBandSource;

        state.image.WritePixels(ColorSpaceKind2.Rgb, null, state.frame.GetRawData(), false);
        state.image.SetMode(8);

        state.frame.ReadPixels(state.WriteRgb24Chunk, PixelFormat3.Rgb24, null, default(DecodeOptions), pool);
    }

    private static void WriteBgra32(IGraphicsContext imageData, RasterImageFrame scanBandSource, PixelFormat3 format, IPdfAConformance options, ArrayPool<byte> pool)
    {
        var state = new Bgra32Context();
        state.frame = scanBandSource;
        state.image = imageData;
        state.format = format;

        state.image.WritePixels(ColorSpaceKind2.Rgb, null, state.frame.GetRawData(), false);
        state.image.SetMode(8);
        // Soft masks need major version 14 or higher and a conformant profile; otherwise alpha
        // becomes a 1-bit mask or a color key.
        state.useSoftMask = options.GetMajorVersion() >= 14 && options.IsConformant();

        PixelConverter2 decodeMapper;
        Brush4? colorKey = options.GetConformanceLevel();
        // Stays null on the soft-mask path; WriteBgra32Chunk reads it only outside that path.
        state.alphaMode = null;
        if (state.useSoftMask)
        {
            // Reorders the channels, then splits alpha out after the color bytes.
            decodeMapper = PixelConverter2.Combine(PixelConverter2.ReorderBgra, PixelConverter2.SplitAlpha);
        }
        else
        {
            // Unpremultiply is used only on this path for Pbgra32. The soft-mask path has no such
            // step and calls Reset2 on the mask instead.
            var colorDecodeMapper = state.format == PixelFormat3.Pbgra32 ? PixelConverter2.Unpremultiply : null;
            var alphaDecodeMapper = PixelConverter2.ReorderBgra;

            // The same AlphaMode instance is stored for WriteBgra32Chunk and passed as the last
            // converter, so the callback queries the object that took part in conversion.
            var alphaChecker = state.alphaMode = new AlphaMode(colorKey.HasValue, colorKey.GetValueOrDefault());
            decodeMapper = PixelConverter2.Combine(colorDecodeMapper, alphaDecodeMapper, alphaChecker);
        }

        state.frame.ReadPixels(state.WriteBgra32Chunk, state.format, decodeMapper, default(DecodeOptions), pool);
    }

    private static void WriteRgb48(IGraphicsContext imageData, RasterImageFrame scanBandSource, IPdfAConformance options, ArrayPool<byte> pool)
    {
        var state = new Rgb48Context();
        state.image = imageData;
        state.frame = scanBandSource;

        if (options.GetMajorVersion() >= 15)
        {
            // PDF 1.5 supports rendering 16-bit RGB images.

            state.image.WritePixels(ColorSpaceKind2.Rgb, null, state.frame.GetRawData(), false);
            state.image.SetMode(16);

            state.frame.ReadPixels(state.WriteRgb48Chunk, PixelFormat3.Rgb48, PixelConverter2.Rgb48ToBigEndian, default(DecodeOptions), pool);
        }
        else
        {
            // Since PDF <1.5 does not support rendering 16-bit images, we convert them to 8 bit.

            WriteRgb24(state.image, state.frame, pool);
        }
    }

    private static void WriteRgba64(IGraphicsContext imageData, RasterImageFrame scanBandSource, PixelFormat3 format, IPdfAConformance options, ArrayPool<byte> pool)
    {
        var state = new Rgba64Context();
        state.frame = scanBandSource;
        state.image = imageData;
        state.format = format;

        if (options.GetMajorVersion() >= 15)
        {
            // PDF 1.5 supports rendering 16-bit RGB images.

            state.image.WritePixels(ColorSpaceKind2.Rgb, null, state.frame.GetRawData(), false);
            state.image.SetMode(16);

            // Big-endian conversion followed by the alpha split yields the layout WriteRgba64Chunk
            // reads: color first, 16-bit alpha after.
            state.frame.ReadPixels(state.WriteRgba64Chunk, state.format, PixelConverter2.Combine(PixelConverter2.Rgba64ToBigEndian, PixelConverter2.SplitAlpha16), default(DecodeOptions), pool);
        }
        else
        {
            // Since PDF <1.5 does not support rendering 16-bit images, we convert them to 8 bit.

            WriteBgra32(state.image, state.frame, PixelFormat3.Bgra32, options, pool);
        }
    }

    private static void WriteCmyk32(IGraphicsContext imageData, RasterImageFrame scanBandSource, ArrayPool<byte> pool)
    {
        var state = new Cmyk32Context();
        state.image = imageData;
        state.frame = scanBandSource;

        // The frame's raw data is kept as a profile only when its ICC header declares CMYK;
        // otherwise null is passed below.
        var colorProfile = state.frame.GetRawData();
        if (colorProfile is not null && new IccProfileHeader(colorProfile).GetColorSpace() != ColorSpaceKind2.Cmyk)
            colorProfile = null;

        state.image.WritePixels(ColorSpaceKind2.Cmyk, null, colorProfile, false);
        state.image.SetMode(8);

        state.frame.ReadPixels(state.WriteCmyk32Chunk, PixelFormat3.Cmyk32, null, default(DecodeOptions), pool);
    }

    /// <summary>
    /// Writes decoded data into image buffer.
    /// </summary>
    private static void WriteStream(IGraphicsContext pixelAccessContext, Span<byte> data, int height, int predictor, int width, int components, int bitsPerComponent)
    {
        // Bytes to write: rows times the stride for components×bitsPerComponent bits per pixel.
        // For example, 4 rows with a 30-byte stride give 120.
        int count = height * PixelFormatExtensions.ComputeStride(components * bitsPerComponent, width);

        // The region stream is opened with the same predictor and sample layout as the data, and
        // the deflate encoder writes into it.
        var deflateStream = new DeflateEncoderStream(new ZlibHeader(8, 7, false, 2, 0u), pixelAccessContext.OpenRegionStream(predictor, width, components, bitsPerComponent), false);

        Stream outStream;
        // A predictor of 1 or less writes straight to the deflate stream; larger values pass
        // through the PNG predictor encoder first.
        if (predictor <= 1)
            outStream = deflateStream;
        else
            outStream = new PngPredictorEncoder((PngFilterType)predictor, components, bitsPerComponent, width, deflateStream, false);

        using (outStream)
        {
            // Only the first count bytes are written, so trailing alpha or expanded index data in
            // the buffer is ignored; disposing outStream ends the output.
            outStream.Write(data.Slice(0, count));
        }
    }
}
