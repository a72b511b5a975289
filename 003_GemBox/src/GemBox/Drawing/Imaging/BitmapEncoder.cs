/*
 * Writes bitmap frames to a stream through one shared path. The generic subclass looks up native
 * source and destination pixel formats for the encoder's EncodingFormat and builds any managed
 * converter needed to reach them. It then fills a pooled buffer with the frame's pixels, converts
 * that buffer in place and hands it to the format-specific WriteFrameNative. The buffer goes back
 * to the pool as soon as WriteFrameNative returns.
 */
using System.Buffers;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace GemBox.Drawing.Imaging;

internal abstract class BitmapEncoder : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool WriteMetadata { get; set; }
    /// <summary>
    /// When the requested format differs from the frame's, true hands the format change to
    /// WriteFrameNative by giving it different source and destination formats. False does the
    /// change with managed converters, so WriteFrameNative gets equal formats.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal bool PreferNativePixelFormatConversion { get; set; } = true;

    public abstract void WriteFrame(BitmapFrame bitmapFrame, Action<ArraySegment<byte>> writeAction = null, BitmapPixelFormat pixelFormat = BitmapPixelFormat.Default, BitmapPixelFormatConverter pixelFormatConverter = null, ArrayPool<byte> arrayPool = null);

    private protected BitmapEncoder(Stream stream, BitmapEncodingFormat encodingFormat)
    {
        this.Stream = stream;
        this.EncodingFormat = encodingFormat;
    }

    public Stream Stream { get; }
    /// <summary>
    /// Selects the entry of ToNativePixelFormatMap that GetNativePixelFormat searches first.
    /// </summary>
    public BitmapEncodingFormat EncodingFormat { get; }

    public virtual void Dispose()
    {
    }
}

internal abstract class BitmapEncoder<TNativePixelFormat> : BitmapEncoder
{
    /// <summary>
    /// Keyed by encoding format. The entry under BitmapEncodingFormat.Unknown is the fallback and
    /// must exist for every lookup that a specific entry cannot answer.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected abstract IDictionary<BitmapEncodingFormat, BitmapPixelFormatMap<BitmapPixelFormat, TNativePixelFormat>> ToNativePixelFormatMap { get; }

    /// <summary>
    /// Used only to size the pooled buffer so that a row in the native source format fits.
    /// </summary>
    protected abstract int GetBitsPerPixel(TNativePixelFormat pixelFormat);
    /// <summary>
    /// buffer spans the whole rented array, which can be longer than the frame's rows require.
    /// </summary>
    protected abstract void WriteFrameNative(BitmapFrame bitmapFrame, ArraySegment<byte> buffer, TNativePixelFormat sourcePixelFormat, TNativePixelFormat destinationPixelFormat);

    private protected BitmapEncoder(Stream stream, BitmapEncodingFormat encodingFormat) : base(stream, encodingFormat)
    {
    }

    public sealed override void WriteFrame(BitmapFrame bitmapFrame, Action<ArraySegment<byte>> writeAction = null, BitmapPixelFormat pixelFormat = BitmapPixelFormat.Default, BitmapPixelFormatConverter pixelFormatConverter = null, ArrayPool<byte> arrayPool = null)
    {
        arrayPool ??= ArrayPool<byte>.Shared;

        byte[] bufferArray = null;

        try
        {
            if (pixelFormat is BitmapPixelFormat.Default)
                pixelFormat = bitmapFrame.PixelFormat;

            TNativePixelFormat sourcePixelFormat, destinationPixelFormat;
            BitmapPixelFormatConverter converter;

            if (pixelFormat != bitmapFrame.PixelFormat)
            {
                if (this.PreferNativePixelFormatConversion)
                {
                    var sourcePixelFormatAdjusted = GetNativePixelFormat(bitmapFrame.PixelFormat);
                    sourcePixelFormat = sourcePixelFormatAdjusted.PixelFormat;
                    destinationPixelFormat = GetNativePixelFormat(pixelFormat).PixelFormat;
                    converter = sourcePixelFormatAdjusted.AdjustingConverter;
                }
                else
                {
                    // Both native formats equal the target's native format, so the whole change
                    // happens here. The frame is converted to the target format, with the palette
                    // installed when indices become colors, and then adjusted to the target's
                    // native layout.
                    var destinationPixelFormatAdjusted = GetNativePixelFormat(pixelFormat);
                    sourcePixelFormat = destinationPixelFormat = destinationPixelFormatAdjusted.PixelFormat;

                    var frameConverter = BitmapPixelFormatConverter.Get(bitmapFrame.PixelFormat, pixelFormat);
                    if (bitmapFrame.PixelFormat.IsPalettized() && !pixelFormat.IsPalettized())
                    {
                        frameConverter = frameConverter.InstallPalette(bitmapFrame.Palette);
                    }

                    converter = BitmapPixelFormatConverter.Compose(frameConverter, destinationPixelFormatAdjusted.AdjustingConverter);
                }
            }
            else
            {
                var pixelFormatAdjusted = GetNativePixelFormat(pixelFormat);
                sourcePixelFormat = destinationPixelFormat = pixelFormatAdjusted.PixelFormat;
                converter = pixelFormatAdjusted.AdjustingConverter;
            }

            // Reading palettized frame pixels requires the frame palette to resolve the indices.
            if (bitmapFrame.PixelFormat.IsPalettized() && converter is not null)
            {
                converter = converter.InstallPalette(bitmapFrame.Palette);
            }

            // The caller-supplied converter is composed with the chosen one into the single
            // converter that runs on the buffer.
            converter = BitmapPixelFormatConverter.Compose(pixelFormatConverter, converter);

            // Conversion runs in place, so each row is sized to the widest of the frame layout,
            // the converter output and the native source format. For example, a frame stride of 30
            // and a converter stride of 40 give 40 bytes, and Height 10 rents at least 400 bytes.
            int frameStride = bitmapFrame.PixelFormat.GetStride(bitmapFrame.Width);
            int bufferStride = converter is null ? frameStride : Math.Max(frameStride, converter.GetStride(bitmapFrame.Width));
            bufferStride = Math.Max(bufferStride, GetBitsPerPixel(sourcePixelFormat).GetStride(bitmapFrame.Width));

            bufferArray = arrayPool.Rent(bufferStride * bitmapFrame.Height);

            // Only the first frameStride * Height bytes are filled, either by the caller or by
            // reading the frame.
            if (writeAction is not null)
            {
                writeAction(new ArraySegment<byte>(bufferArray, 0, frameStride * bitmapFrame.Height));
            }
            else
            {
                var arraySegment = new ArraySegment<byte>(bufferArray, 0, frameStride * bitmapFrame.Height);
                bitmapFrame.ReadPixels(arrayPool, arraySegment);
            }

            converter?.Convert(bufferArray, 0, bitmapFrame.Width, bitmapFrame.Height);

            WriteFrameNative(bitmapFrame, new ArraySegment<byte>(bufferArray), sourcePixelFormat, destinationPixelFormat);
        }
        finally
        {
            // bufferArray is still null if an exception occurs before Rent, and nothing is
            // returned then.
            if (bufferArray != null)
                arrayPool.Return(bufferArray);
        }
    }

    /// <summary>
    /// Falls back to the Unknown entry when this encoder's EncodingFormat has no map or its map
    /// lacks pixelFormat.
    /// </summary>
    private BitmapPixelFormatAdjusted<TNativePixelFormat> GetNativePixelFormat(BitmapPixelFormat pixelFormat)
    {
        if (this.ToNativePixelFormatMap.TryGetValue(this.EncodingFormat, out var pixelFormatMap) &&
            pixelFormatMap.TryGetValue(pixelFormat, out var nativePixelFormat))
        {
            return nativePixelFormat;
        }
        else
        {
            return this.ToNativePixelFormatMap[BitmapEncodingFormat.Unknown][pixelFormat];
        }
    }
}
