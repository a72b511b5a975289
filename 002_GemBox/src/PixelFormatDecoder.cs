/*
 * Base class for image decoders that translate between a codec's own pixel-format values and the
 * shared PixelFormat3 set through a pair of lookup tables. ReadFrame decodes a frame, optionally
 * cropped, into a pooled buffer by trying up to three target formats in order: the caller's
 * requested format, the frame's native format, then Bgra32. Each attempt goes through
 * setupPalette, which builds the conversion chain, grows the shared buffer if needed, calls the
 * subclass's TryDecodeInto and converts in place. The filled buffer is handed to the callback and
 * returned to the pool afterwards.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal abstract class PixelFormatDecoder<T0> : ImageDecoder3
{
    protected abstract IDictionary<T0, PixelFormat3> ConversionTable();

    protected abstract ResourceMap<PixelFormat3, T0> ReverseConversionTable();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected abstract HashSet<ConversionKey> ConvertedKeys { get; }

    protected abstract T0 GetNativeFormat(int key);

    protected abstract int GetPixelSize(T0 paletteSetupFormat);

    protected abstract bool TryDecodeInto(int key, ArraySegment<byte> pixels, T0 pixelFormat, DecodeOptions options, ArrayPool<byte> arrayPool);

    private protected PixelFormatDecoder(Stream stream, ImageFormat3 format) : base(stream, format)
    {
    }

    /// <summary>
    /// Native formats missing from the conversion table are reported as Bgra32.
    /// </summary>
    protected sealed override PixelFormat3 GetFrameInfo(int key)
    {
        if (!this.ConversionTable().TryGetValue(this.GetNativeFormat(key), out var pixelFormat))
            return PixelFormat3.Bgra32;
        return pixelFormat;
    }

    protected sealed override void ReadFrame(int key, Action<ArraySegment<byte>> callback, PixelFormat3 pixelFormat = PixelFormat3.Default, PixelConverter2 converter = null, DecodeOptions options = default(DecodeOptions), ArrayPool<byte> arrayPool = null)
    {
        this.GetFrameSize(key, out var requestedWidth, out var requestedHeight);

        // A crop covering the whole frame, such as 0,0,100,50 on a 100x50 frame, is cleared so the
        // decoder sees no options. Any other crop, such as 10,10,20,20, makes the output 20x20.
        if (!options.IsEmpty())
        {
            if (options.GetX() == 0 && options.GetY() == 0 && options.GetWidth() == requestedWidth && options.GetHeight() == requestedHeight)
            {
                options = default;
            }
            else
            {
                requestedWidth = options.GetWidth();
                requestedHeight = options.GetHeight();
            }
        }

        if (arrayPool == null)
            arrayPool = ArrayPool<byte>.Shared;

        byte[] data = null;

        try
        {
            var headerSize = 0;
            var actualPixelFormat = PixelFormat3.Default;

            var convertedPaletteSucceeded = false;
            // The requested format is tried only after initialisation, only when it is not Default
            // and the reverse table maps it, and only when the pair of native and target codec
            // formats is not in ConvertedKeys. Any exception in that attempt is swallowed so the
            // next attempt can run.
            CacheEntry2<T0> paletteSetupFormat;

            // Try the requested pixel format.
            if (this.IsInitialized() && pixelFormat != PixelFormat3.Default && this.ReverseConversionTable().TryGetValue(pixelFormat, out paletteSetupFormat) &&
                !this.ConvertedKeys.Contains(new ConversionKey(this.GetNativeFormat(key), paletteSetupFormat.Format)))
            {
                try
                {
                    actualPixelFormat = pixelFormat;
                    convertedPaletteSucceeded = this.setupPalette(key, paletteSetupFormat, actualPixelFormat, pixelFormat, converter, options, arrayPool, requestedWidth, requestedHeight, ref headerSize, ref data);
                }
                catch
                {
                }
            }

            if (!convertedPaletteSucceeded)
            {
                // Try the native pixel format.
                var nativePixelFormat = this.GetFrameInfo(key);

                // This attempt is skipped when the native format is the one just tried. A Default
                // request adopts the native format so the output stride below matches what was
                // decoded.
                if (nativePixelFormat != actualPixelFormat && this.ReverseConversionTable().TryGetValue(nativePixelFormat, out paletteSetupFormat))
                {
                    try
                    {
                        actualPixelFormat = nativePixelFormat;
                        if (pixelFormat == PixelFormat3.Default)
                            pixelFormat = nativePixelFormat;

                        convertedPaletteSucceeded = this.setupPalette(key, paletteSetupFormat, actualPixelFormat, pixelFormat, converter, options, arrayPool, requestedWidth, requestedHeight, ref headerSize, ref data);
                    }
                    catch
                    {
                    }
                }
            }

            if (!convertedPaletteSucceeded)
            {
                // Fall back to Bgra32.
                var fallbackPixelFormat = PixelFormat3.Bgra32;
                // The last attempt has no catch, so its exceptions reach the caller, and the
                // reverse table must contain Bgra32 or this indexer fails.
                paletteSetupFormat = this.ReverseConversionTable()[fallbackPixelFormat];

                if (fallbackPixelFormat != actualPixelFormat)
                {
                    actualPixelFormat = fallbackPixelFormat;
                    if (pixelFormat == PixelFormat3.Default)
                        pixelFormat = fallbackPixelFormat;

                    convertedPaletteSucceeded = this.setupPalette(key, paletteSetupFormat, actualPixelFormat, pixelFormat, converter, options, arrayPool, requestedWidth, requestedHeight, ref headerSize, ref data);
                }
            }

            if (!convertedPaletteSucceeded)
                throw new InvalidDataException("The frame could not be decoded.");

            // The segment covers exactly stride times height of the final format, though the
            // rented array may be longer. The callback must not keep the segment, since the array
            // goes back to the pool in finally.
            callback(new ArraySegment<byte>(data, 0, PixelFormatExtensions.ComputeStride(pixelFormat, requestedWidth) * requestedHeight));
        }
        finally
        {
            if (data != null)
                arrayPool.Return(data, false);
        }
    }

    private bool setupPalette(int key, CacheEntry2<T0> paletteSetupFormat, PixelFormat3 actualPixelFormat, PixelFormat3 pixelFormat, PixelConverter2 converter, DecodeOptions options, ArrayPool<byte> arrayPool, int width, int height, ref int headerSize, ref byte[] data)
    {
        // The converter maps the decoded format to the output format. When the output is not
        // palettised but the decoded format is, the frame's palette is attached so indices can be
        // expanded.
        var transformation = PixelConverter2.Create(actualPixelFormat, pixelFormat);

        if (transformation != null && PixelFormatExtensions.IsPalettized(actualPixelFormat) && !PixelFormatExtensions.IsPalettized(pixelFormat))
        {
            transformation = transformation.WithPalette(this.GetPalette(key));
        }

        var combinedTransformation = PixelConverter2.Combine(paletteSetupFormat.Transform, transformation, converter);
        var slotSize = PixelFormatExtensions.ComputeStride(this.GetPixelSize(paletteSetupFormat.Format), width);

        // The row size must fit both the decoded row and the converted row, because conversion
        // runs in place in the same buffer.
        var newHeaderSize = combinedTransformation == null ? slotSize : Math.Max(slotSize, combinedTransformation.GetStride(width));

        // The buffer only grows: a larger row size returns the old array and rents headerSize
        // times height bytes, while a smaller one reuses the buffer from an earlier attempt.
        if (newHeaderSize > headerSize)
        {
            headerSize = newHeaderSize;

            if (data != null)
                arrayPool.Return(data, false);

            data = arrayPool.Rent(headerSize * height);
        }

        // Conversion runs only after a successful decode. A false result from TryDecodeInto makes
        // ReadFrame move on to its next format.
        if (this.TryDecodeInto(key, new ArraySegment<byte>(data), paletteSetupFormat.Format, options, arrayPool))
        {
            if (combinedTransformation != null)
            {
                combinedTransformation.Convert(data, 0, width, height);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Hash-set key for a pair of codec formats, compared member by member with the default
    /// equality comparer of T0.
    /// </summary>
    protected readonly struct ConversionKey : IEquatable<ConversionKey>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 key;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 bdaFormat;

        internal ConversionKey(T0 key, T0 bdaFormat)
        {
            this.key = key;
            this.bdaFormat = bdaFormat;
        }

        public override bool Equals(object obj)
        {
            if (obj is ConversionKey pair)
                return this.Equals(pair);

            return false;
        }

        public bool Equals(ConversionKey other)
        {
            var equalityComparer = EqualityComparer<T0>.Default;
            return equalityComparer.Equals(this.key, other.key) && equalityComparer.Equals(this.bdaFormat, other.bdaFormat);
        }

        public override int GetHashCode() => HashCode.Combine(this.key.GetHashCode(), this.bdaFormat.GetHashCode());

        public override string ToString() => this.key.ToString() + ResourceStrings.ResolveString(1898299277) + this.bdaFormat.ToString();
    }
}
