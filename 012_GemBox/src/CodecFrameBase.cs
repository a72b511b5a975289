/// <summary>
/// Decodes one frame into a requested pixel format by trying up to three source layouts in turn:
/// the requested format, the frame's uncompressed format, then Bgra32. Every attempt goes through
/// the private TryConvert. It builds one combined converter, grows a pooled buffer, lets the
/// abstract TryConvert fill that buffer, and then converts it in place. Each exception from the
/// first two attempts is swallowed, so the next attempt runs. The buffer is rented from one pool
/// and returned to it in a finally block after onDataRead has run, so callers must copy the data
/// they need during the callback.
/// </summary>
internal abstract class CodecFrameBase<T> : ImageReader
{
    /// <summary>
    /// Maps the key derived from a data length to its native pixel format;
    /// GetUncompressedPixelFormat falls back to Bgra32 when no entry exists.
    /// </summary>
    protected abstract System.Collections.Generic.IDictionary<T, PixelFormat2> GetFormatKeys();
    protected abstract BiMap<PixelFormat2, T> GetConverterMap();

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    protected abstract System.Collections.Generic.HashSet<ConversionKey> FailedConversions { get; }

    /// <summary>
    /// The derived key feeds both the format lookup and the FailedConversions check.
    /// </summary>
    protected abstract T ToKey(int dataLength);
    protected abstract int ToIndex(T format);

    protected abstract bool TryConvert(
        int dataLength, System.ArraySegment<byte> dataSegment, T inputFormat,
        BlockLayout cropParameters, System.Buffers.ArrayPool<byte> arrayPool);

    private protected CodecFrameBase(System.IO.Stream inputStream, ImageFormat2 options)
        : base(inputStream, options)
        { }

    protected sealed override PixelFormat2 GetUncompressedPixelFormat(int dataLength)
        => GetFormatKeys().TryGetValue(
            ToKey(dataLength), out var pixelFormat)
                ? pixelFormat
                : PixelFormat2.Bgra32;

    protected sealed override void DecodeFrame(
        int dataLength, System.Action<System.ArraySegment<byte>> onDataRead,
        PixelFormat2 pixelFormat = PixelFormat2.Default,
        PixelConverter orientation = null,
        BlockLayout cropParameters = default,
        System.Buffers.ArrayPool<byte> arrayPool = null)
    {
        // Crop dimensions replace these below, so all buffer sizes use the cropped size.
        GetDimensions(dataLength, out int originalWidth, out int originalHeight);

        if (!cropParameters.IsDefault())
        {
            // A crop covering the whole frame, such as 0,0,640,480 on a 640x480 frame, is reset to
            // default and treated as no crop.
            if (cropParameters.GetLeft() == 0 && cropParameters.GetTop() == 0
                && cropParameters.GetWidth() == originalWidth && cropParameters.GetHeight() == originalHeight)
            {
                cropParameters = default;
            }
            else
            {
                originalWidth = cropParameters.GetWidth();
                originalHeight = cropParameters.GetHeight();
            }
        }

        // The same pool rents and returns every buffer, so it must not change mid-method.
        if (arrayPool == null)
            arrayPool = System.Buffers.ArrayPool<byte>.Shared;

        byte[] readBytes = null;

        try
        {
            int readBytesLength = 0;
            var inputPixelFormat = PixelFormat2.Default;

            bool isSuccess = false;

            EncodedPayload<T> conversionKey;

            // The requested format is tried first only if no pair of this frame's key and target
            // format is recorded in FailedConversions.
            if (IsActive() && pixelFormat != PixelFormat2.Default
                && GetConverterMap().TryGetValue(pixelFormat, out conversionKey)
                && !FailedConversions.Contains(new ConversionKey(ToKey(dataLength), conversionKey.Format)))
            {
                // A failure here leaves readBytes and readBytesLength set, so the next attempt
                // reuses the rented buffer.
                try
                {
                    inputPixelFormat = pixelFormat;

                    isSuccess = TryConvert(
                        dataLength, conversionKey, inputPixelFormat, pixelFormat, orientation,
                        cropParameters, arrayPool, originalWidth, originalHeight,
                        ref readBytesLength, ref readBytes);
                }
                catch
                {
                }
            }

            if (!isSuccess)
            {
                var uncompressedPixelFormat = GetUncompressedPixelFormat(dataLength);

                // This is skipped when the uncompressed format equals the one just tried.
                if (uncompressedPixelFormat != inputPixelFormat
                    && GetConverterMap().TryGetValue(uncompressedPixelFormat, out conversionKey))
                {
                    try
                    {
                        inputPixelFormat = uncompressedPixelFormat;

                        // A Default request is resolved to the decoded layout, so the segment
                        // length below uses a concrete format.
                        if (pixelFormat == PixelFormat2.Default)
                            pixelFormat = uncompressedPixelFormat;

                        isSuccess = TryConvert(
                            dataLength, conversionKey, inputPixelFormat, pixelFormat, orientation,
                            cropParameters, arrayPool, originalWidth, originalHeight,
                            ref readBytesLength, ref readBytes);
                    }
                    catch
                    {
                    }
                }
            }

            if (!isSuccess)
            {
                var fallbackPixelFormat = PixelFormat2.Bgra32;

                // This is the last resort: the indexer has no fallback, so the map must hold a
                // Bgra32 entry.
                conversionKey = GetConverterMap()[fallbackPixelFormat];

                // Bgra32 is not retried when an earlier attempt already used it, and exceptions
                // here propagate.
                if (fallbackPixelFormat != inputPixelFormat)
                {
                    inputPixelFormat = fallbackPixelFormat;

                    if (pixelFormat == PixelFormat2.Default)
                        pixelFormat = fallbackPixelFormat;

                    isSuccess = TryConvert(
                        dataLength, conversionKey, inputPixelFormat, pixelFormat, orientation,
                        cropParameters, arrayPool, originalWidth, originalHeight,
                        ref readBytesLength, ref readBytes);
                }
            }

            if (!isSuccess)
                throw new System.IO.InvalidDataException("The frame could not be decoded in any supported pixel layout.");

            // Despite its name, this holds the total bytes, row stride times height, such as 2560
            // × 480 = 1,228,800.
            int stride = ImageMath.GetStride(pixelFormat, originalWidth) * originalHeight;

            // Rented arrays can be larger than requested, so the segment is sliced to the exact
            // image size.
            onDataRead(new System.ArraySegment<byte>(readBytes, 0, stride));
        }
        finally
        {
            // The buffer goes back to the pool after the callback, even when decoding threw.
            if (readBytes != null)
                arrayPool.Return(readBytes);
        }
    }

    /// <summary>
    /// Runs one attempt: it sizes the shared buffer, decodes into it, and post-processes it on
    /// success.
    /// </summary>
    bool TryConvert(int dataLength, EncodedPayload<T> conversionKey,
        PixelFormat2 inputPixelFormat, PixelFormat2 pixelFormat, PixelConverter orientation, BlockLayout cropParameters,
        System.Buffers.ArrayPool<byte> arrayPool, int originalWidth, int originalHeight, ref int readBytesLength, ref byte[] readBytes)
    {
        var converter = PixelConverter.GetConverter(inputPixelFormat, pixelFormat);

        // A palettized source converted to a non-palettized target needs the frame's palette to
        // expand indices.
        if (converter != null && ImageMath.IsPalettized(inputPixelFormat) && !ImageMath.IsPalettized(pixelFormat))
            converter = converter.WithPalette(GetPalette(dataLength));

        // Merges the payload's converter, the format converter and the orientation; a null result
        // means the decoded bytes are used as they are.
        var combinedConverter = PixelConverter.Combine(conversionKey.Converter, converter, orientation);

        int inputStride = ImageMath.GetStride(ToIndex(conversionKey.Format), originalWidth);

        // Rows are sized to the larger of the input and output strides, so an in-place conversion
        // fits either way: 1200 in and 1600 out gives 1600.
        int newLength = combinedConverter == null
            ? inputStride
            : System.Math.Max(inputStride, combinedConverter.GetStride(originalWidth));

        // The buffer only grows, so a later attempt with a smaller stride keeps the larger array.
        if (newLength > readBytesLength)
        {
            readBytesLength = newLength;

            if (readBytes != null)
                arrayPool.Return(readBytes);

            readBytes = arrayPool.Rent(readBytesLength * originalHeight);
        }

        bool isSuccess = TryConvert(dataLength, new System.ArraySegment<byte>(readBytes), conversionKey.Format, cropParameters, arrayPool);

        // Conversion runs in place and only after a successful decode.
        if (isSuccess)
            combinedConverter?.Convert(readBytes, 0, originalWidth, originalHeight);

        return isSuccess;
    }

    /// <summary>
    /// Pairs a frame's format key with a target format to identify a conversion in
    /// FailedConversions.
    /// </summary>
    protected readonly struct ConversionKey : System.IEquatable<ConversionKey>
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly T InputFormat;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly T OutputFormat;

        internal ConversionKey(T inputFormat, T outputFormat)
        {
            InputFormat = inputFormat;
            OutputFormat = outputFormat;
        }

        public override bool Equals(object obj)
            => obj is ConversionKey other && Equals(other);

        public bool Equals(ConversionKey other)
        {
            // The default comparer lets value and reference types of T compare by their own
            // equality.
            var comparer = System.Collections.Generic.EqualityComparer<T>.Default;
            return comparer.Equals(InputFormat, other.InputFormat) && comparer.Equals(OutputFormat, other.OutputFormat);
        }

        public override int GetHashCode()
            => System.HashCode.Combine(InputFormat.GetHashCode(), OutputFormat.GetHashCode());

        /// <summary>
        /// Joins both formats with a separator string looked up from resources.
        /// </summary>
        public override string ToString()
            => InputFormat.ToString() + StringResources.GetString(1104349498) + OutputFormat.ToString();
    }
}
