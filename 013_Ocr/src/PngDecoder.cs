/*
 * Reads a PNG stream for two consumers. The constructor walks the chunks once. It records the
 * header fields, palette, transparency data, the still-compressed ICC profile, rendering intent
 * and resolution, and keeps only the positions of the IDAT chunks, so pixel data stays on the
 * stream. ReadPass decodes pixels: it inflates the concatenated IDAT data, undoes the row filters
 * and, for grey-with-alpha, applies a post filter. WritePixels instead fills an ImageParameters
 * target. Depending on color type, bit depth and what the RenderingDescription reports, it either
 * copies the compressed IDAT bytes unchanged or re-encodes rows and writes a separate soft mask or
 * 1-bit mask. Scratch buffers come from the caller's ArrayPool and are handed back in finally
 * blocks.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal sealed partial class PngDecoder : ImageDecoder<PngPixelFormat>, IPngDecoder
{
    /// <summary>
    /// Factor passed to PpuResolutionTo96Dpi when a pHYs chunk has unit byte 1. The local of the
    /// same name in the constructor shadows this constant, so it is reached through the class name
    /// there.
    /// </summary>
    private const double inchesPerMeter = 0.0254;

    static PngDecoder()
    {
        // Decode map from PNG bit depth and color type to the in-memory layout ReadPass produces.
        // Both alpha color types share a target: depth 8 maps to Bgra32 and depth 16 to Rgba64,
        // whether the source is truecolor or grey. A PNG format missing from this table has no
        // decode target.
        FormatMap = new Dictionary<PngPixelFormat, ImageDataFormat>
        {
            { new PngPixelFormat(PngColorType.Greyscale, 1), ImageDataFormat.BlackWhite },
            { new PngPixelFormat(PngColorType.Greyscale, 2), ImageDataFormat.Gray2 },
            { new PngPixelFormat(PngColorType.Greyscale, 4), ImageDataFormat.Gray4 },
            { new PngPixelFormat(PngColorType.Greyscale, 8), ImageDataFormat.Gray8 },
            { new PngPixelFormat(PngColorType.Greyscale, 16), ImageDataFormat.Gray16 },
            { new PngPixelFormat(PngColorType.Indexed, 1), ImageDataFormat.Indexed1 },
            { new PngPixelFormat(PngColorType.Indexed, 2), ImageDataFormat.Indexed2 },
            { new PngPixelFormat(PngColorType.Indexed, 4), ImageDataFormat.Indexed4 },
            { new PngPixelFormat(PngColorType.Indexed, 8), ImageDataFormat.Indexed8 },
            { new PngPixelFormat(PngColorType.Truecolor, 8), ImageDataFormat.Rgb24 },
            { new PngPixelFormat(PngColorType.TruecolorWithAlpha, 8), ImageDataFormat.Bgra32 },
            { new PngPixelFormat(PngColorType.Truecolor, 16), ImageDataFormat.Rgb48 },
            { new PngPixelFormat(PngColorType.TruecolorWithAlpha, 16), ImageDataFormat.Rgba64 },
            { new PngPixelFormat(PngColorType.GreyscaleWithAlpha, 8), ImageDataFormat.Bgra32 },
            { new PngPixelFormat(PngColorType.GreyscaleWithAlpha, 16), ImageDataFormat.Rgba64 }
        };
        // Encode-side bimap. A symmetrical mapping means the bytes match in both directions.
        // SetFunctions attaches a PngPixelFormatFilters conversion instead. Several
        // ImageDataFormat values may share one PNG format: Bgra32 and Pbgra32 both map to
        // truecolor-with-alpha at depth 8, and Cmyk32 maps to truecolor at depth 8.
        var map = new XBimap<ImageDataFormat, PngPixelFormat>();
        map.SetSymmetricalMapping(ImageDataFormat.BlackWhite, new PngPixelFormat(PngColorType.Greyscale, 1));
        map.SetSymmetricalMapping(ImageDataFormat.Gray2, new PngPixelFormat(PngColorType.Greyscale, 2));
        map.SetSymmetricalMapping(ImageDataFormat.Gray4, new PngPixelFormat(PngColorType.Greyscale, 4));
        map.SetSymmetricalMapping(ImageDataFormat.Gray8, new PngPixelFormat(PngColorType.Greyscale, 8));
        map.SetFunctions(ImageDataFormat.Gray16, new PngPixelFormat(PngColorType.Greyscale, 16), PngPixelFormatFilters.Gray16);
        map.SetSymmetricalMapping(ImageDataFormat.Indexed1, new PngPixelFormat(PngColorType.Indexed, 1));
        map.SetSymmetricalMapping(ImageDataFormat.Indexed2, new PngPixelFormat(PngColorType.Indexed, 2));
        map.SetSymmetricalMapping(ImageDataFormat.Indexed4, new PngPixelFormat(PngColorType.Indexed, 4));
        map.SetSymmetricalMapping(ImageDataFormat.Indexed8, new PngPixelFormat(PngColorType.Indexed, 8));
        map.SetSymmetricalMapping(ImageDataFormat.Rgb24, new PngPixelFormat(PngColorType.Truecolor, 8));
        map.SetFunctions(ImageDataFormat.Bgra32, new PngPixelFormat(PngColorType.TruecolorWithAlpha, 8), PngPixelFormatFilters.Bgra32);
        // Premultiplied input gets two filters chained with Combine, on top of the plain Bgra32
        // conversion.
        map.SetFunctions(ImageDataFormat.Pbgra32, new PngPixelFormat(PngColorType.TruecolorWithAlpha, 8), PngPixelFormatFilters.Combine(PngPixelFormatFilters.Bgra32, PngPixelFormatFilters.Bgra32Premultiplied));
        map.SetFunctions(ImageDataFormat.Rgb48, new PngPixelFormat(PngColorType.Truecolor, 16), PngPixelFormatFilters.Rgb48);
        map.SetFunctions(ImageDataFormat.Rgba64, new PngPixelFormat(PngColorType.TruecolorWithAlpha, 16), PngPixelFormatFilters.Rgba64);
        map.SetFunctions(ImageDataFormat.Prgba64, new PngPixelFormat(PngColorType.TruecolorWithAlpha, 16), PngPixelFormatFilters.Combine(PngPixelFormatFilters.Rgba64, PngPixelFormatFilters.Rgba64Premultiplied));
        // CMYK has no PNG color type, so it is written as 8-bit truecolor through a combined pair
        // of filters.
        map.SetFunctions(ImageDataFormat.Cmyk32, new PngPixelFormat(PngColorType.Truecolor, 8), PngPixelFormatFilters.Combine(PngPixelFormatFilters.NoCmyk32, PngPixelFormatFilters.Cmyk32));
        FormatConverters = map;
    }

    /// <summary>
    /// Parses every chunk between position 0 and the stream end before returning. Unread or absent
    /// chunks leave the defaults set below: resolution NaN, revision 12, no palette, no profile.
    /// </summary>
    internal PngDecoder(Stream stream)
        : base(stream, IndirectImageFilter.Png)
    {
        // NaN marks that no pHYs chunk was seen. Only a pHYs chunk overwrites these values.
        PixelsPerUnitX = double.NaN;
        PixelsPerUnitY = double.NaN;
        revision = 12;
        dataChunks = new List<Chunk>();
        // The constructor sets the base class's data-buffering flag to false.
        SetNeedsDataBuffering(false);
        // ReadChunks yields each chunk after reading its length and type, so the stream sits at
        // the first data byte when a case below runs. After the yield, ReadChunks sets the
        // position to the next chunk, so a case that reads only part of its data does not
        // desynchronise the walk.
        foreach (Chunk chunk in ReadChunks(stream, 0L, stream.Length))
        {
            switch (chunk.GetChunkType())
            {
                case ChunkType.IHDR:
                    // The two 32-bit fields are read in stream order: width first, then height. A
                    // zero or negative value in either rejects the file.
                    Width = ImageDecoderHelper.ReadInt32(stream);
                    Height = ImageDecoderHelper.ReadInt32(stream);
                    if (Width <= 0 || Height <= 0)
                    {
                        throw new InvalidDataException("Invalid PNG image dimensions.");
                    }

                    // C# evaluates arguments left to right, so the first ReadByte takes the
                    // bit-depth byte and the second takes the color-type byte. Swapping the
                    // arguments would swap the fields.
                    Header = new PngPixelFormat(stream.ReadByte(), (PngColorType)(byte)stream.ReadByte());
                    // The three remaining header bytes must all be zero to set standardFlags.
                    // Because of short-circuit evaluation, reading stops at the first nonzero
                    // byte, and the skipped bytes are passed over by the chunk walk.
                    if (stream.ReadByte() == 0 && stream.ReadByte() == 0 && stream.ReadByte() == 0)
                    {
                        standardFlags = true;
                    }
                    else
                    {
                        // Any nonzero compression, filter or interlace byte drops the revision
                        // from the default 12 to 0, which IPngDecoder.Revision reports.
                        revision = 0;
                    }

                    break;
                case ChunkType.PLTE:
                    // A palette is kept only for indexed images. Palettes in other color types are
                    // skipped.
                    if (Header.ColorType == PngColorType.Indexed)
                    {
                        // Each entry takes three bytes, and integer division drops a trailing
                        // partial entry. For example, 768 data bytes give 256 entries.
                        Palette = new Color[chunk.GetDataSize() / 3];
                        for (int i = 0; i < Palette.Length; i++)
                        {
                            // Every entry starts fully opaque. The alpha argument comes first,
                            // followed by the red, green and blue bytes in stream order. A later
                            // tRNS chunk may lower the alpha.
                            Palette[i] = new Color((byte)255, (byte)stream.ReadByte(), (byte)stream.ReadByte(), (byte)stream.ReadByte());
                        }
                    }

                    break;
                case ChunkType.IDAT:
                    dataChunks.Add(chunk);
                    break;
                case ChunkType.tRNS:
                    switch (Header.ColorType)
                    {
                        case PngColorType.Greyscale:
                            // Grey keys are stored as one 16-bit sample and truecolor keys as
                            // three, in red, green, blue order. SetParams later passes them on as
                            // the color-key mask.
                            transparentSamples = new[] { ImageDecoderHelper.ReadUInt16(stream) };
                            break;
                        case PngColorType.Truecolor:
                            transparentSamples = new[] { ImageDecoderHelper.ReadUInt16(stream), ImageDecoderHelper.ReadUInt16(stream), ImageDecoderHelper.ReadUInt16(stream) };
                            break;
                        // This case relies on a PLTE chunk having already set Palette, because it
                        // sizes and updates entries by palette index.
                        case PngColorType.Indexed:
                            bool hasNonFullAlpha = false;
                            // Count the alpha bytes as the smaller of the chunk size and the
                            // palette length. Example: 4 alpha bytes for a 16-entry palette set
                            // alpha on entries 0 to 3 only, and the rest stay opaque.
                            paletteAlphas = new byte[Math.Min(chunk.GetDataSize(), Palette.Length)];
                            for (int i = 0; i < paletteAlphas.Length; i++)
                            {
                                var alpha = (byte)stream.ReadByte();
                                paletteAlphas[i] = alpha;
                                if (alpha != 255)
                                {
                                    Palette[i] = Palette[i].WithAlpha(alpha);
                                    hasNonFullAlpha = true;
                                }
                            }

                            // If every listed alpha is 255, clear the array. With null,
                            // WritePixels takes the plain indexed path with no mask work.
                            if (!hasNonFullAlpha)
                            {
                                paletteAlphas = null;
                            }

                            break;
                    }

                    break;
                case ChunkType.iCCP:
                    {
                        // The profile name is followed by its terminator and a one-byte
                        // compression method. The method byte is read and discarded.
                        string profileName = ImageDecoderHelper.ReadNullTerminatedString(stream);
                        stream.ReadByte();
                        // The 2 covers the terminator and the method byte. Example: a 100-byte
                        // chunk with a 3-character name leaves 95 profile bytes. A negative result
                        // means the name claimed more bytes than the chunk holds.
                        int profileSize = chunk.GetDataSize() - profileName.Length - 2;
                        if (profileSize < 0)
                        {
                            throw new InvalidDataException("Invalid PNG iCCP chunk.");
                        }

                        // The profile is stored still compressed. GetIccProfile inflates it on
                        // each call, and TryGetIccProfile hands out the compressed bytes.
                        IccProfile = new byte[profileSize];
                        ImageDecoderHelper.ReadBytes(stream, IccProfile);
                        break;
                    }

                case ChunkType.sRGB:
                    // The single data byte is cast directly to ColorRenderingIntent without a
                    // range check.
                    RenderingIntent = new ColorRenderingIntent?((ColorRenderingIntent)(byte)stream.ReadByte());
                    break;
                case ChunkType.pHYs:
                    {
                        // Both resolutions are read as signed 32-bit values, followed by the unit
                        // byte.
                        int xResolution = ImageDecoderHelper.ReadInt32(stream);
                        int yResolution = ImageDecoderHelper.ReadInt32(stream);
                        int unit = stream.ReadByte();
                        double inchesPerMeter;
                        // Unit 0 passes 0.0, unit 1 passes the class constant, and any other unit
                        // passes -1.0. PpuResolutionTo96Dpi receives that value together with the
                        // raw resolutions.
                        switch (unit)
                        {
                            case 0:
                                inchesPerMeter = 0.0;
                                break;
                            case 1:
                                inchesPerMeter = PngDecoder.inchesPerMeter;
                                break;
                            default:
                                inchesPerMeter = -1.0;
                                break;
                        }

                        ImageDecoder.PpuResolutionTo96Dpi(xResolution, yResolution, inchesPerMeter, out PixelsPerUnitX, out PixelsPerUnitY);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Reports whether the three trailing header bytes were all zero. The result is false if no
    /// header chunk was read.
    /// </summary>
    public bool HasStandardFlags()
    {
        return standardFlags;
    }

    /// <summary>
    /// A lazy iterator that yields chunk positions and never their data. The caller must enumerate
    /// to the end for the original stream position to be restored, because the restore runs only
    /// after the loop finishes and is not in a finally block.
    /// </summary>
    internal static IEnumerable<Chunk> ReadChunks(Stream stream, long startPosition, long endPosition)
    {
        long originalPosition = stream.Position;
        stream.Position = startPosition;
        // The chunk walk starts only after this byte sequence is found from startPosition onward.
        // If it is absent, nothing is yielded and the position is restored.
        if (ImageDecoderHelper.Find(stream, EmbeddedData.GetBytes(497585277), false))
        {
            long chunkPosition = stream.Position;
            while (chunkPosition < endPosition)
            {
                // A negative length ends the walk early, which guards against a corrupt length
                // field producing a backward jump.
                int chunkLength = ImageDecoderHelper.ReadInt32(stream);
                if (chunkLength < 0)
                {
                    break;
                }

                // The chunk keeps the offset of its length field, so data starts 8 bytes later.
                // SetParamsForDataBuffering relies on this.
                yield return new Chunk(chunkPosition, chunkLength, (ChunkType)ImageDecoderHelper.ReadInt32(stream));
                // Skip the 4-byte length, 4-byte type and 4-byte CRC around the data. Example: a
                // chunk at offset 33 with 13 data bytes moves the walk to 58.
                chunkPosition += 12 + chunkLength;
                stream.Position = chunkPosition;
            }
        }

        stream.Position = originalPosition;
    }

    /// <summary>
    /// Interlaced layouts are not split into passes. Everything is decoded as a single pass, and
    /// IsPassEnabled agrees.
    /// </summary>
    protected override int PassCount => 1;

    protected override void GetSize(int frameIndex, out int width, out int height)
    {
        width = Width;
        height = Height;
    }

    protected override void GetPixelsPerUnit(int frameIndex, out double x, out double y)
    {
        x = PixelsPerUnitX;
        y = PixelsPerUnitY;
    }

    protected override Color[] GetPalette(int frameIndex)
    {
        return Palette;
    }

    /// <summary>
    /// Each call inflates the stored profile again and returns a new array. It returns null when no
    /// iCCP chunk was read.
    /// </summary>
    protected override byte[] GetIccProfile(int frameIndex)
    {
        if (IccProfile != null)
        {
            using (var iccDataMemory = new MemoryStream(IccProfile))
            using (var iccData = new ZLibStream(iccDataMemory, false))
            {
                return StreamHelper.ReadAllBytes(iccData);
            }
        }

        return null;
    }

    internal override BackgroundColorInfo GetBackgroundInfo()
    {
        return null;
    }

    internal override MatteInfo GetMatteInfo(int frameIndex)
    {
        return null;
    }

    /// <summary>
    /// Writes the requested frame as PNG into memory in the target format, then parses that output
    /// with a new PngDecoder.
    /// </summary>
    internal override ImageDecoder Encode(int frameIndex, ImageDataFormat imageDataFormat)
    {
        var decodedImageStream = new MemoryStream();
        using (var writer = new PngWriter(decodedImageStream))
        {
            writer.Write(GetFrameSource().GetFrame(frameIndex), null, imageDataFormat, null, null);
        }

        // Rewind the new stream before handing it to the new decoder.
        decodedImageStream.Position = 0L;
        return new PngDecoder(decodedImageStream);
    }

    protected override IDictionary<PngPixelFormat, ImageDataFormat> GetFormatMap => FormatMap;

    protected override XBimap<ImageDataFormat, PngPixelFormat> ExtendedPixelFormats => FormatConverters;

    /// <summary>
    /// The attribute hides the throwing property from debugger displays, so inspecting a decoder
    /// does not raise NotSupportedException.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    protected override HashSet<ImageDecoder<PngPixelFormat>.Frame> FrameSet
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Formats are keyed only by bits per pixel, so different color types with the same total bit
    /// count share a key.
    /// </summary>
    protected override int GetHeaderKey(PngPixelFormat header)
    {
        return header.GetBitsPerPixel();
    }

    protected override PngPixelFormat GetHeader(int frameIndex)
    {
        return Header;
    }

    /// <summary>
    /// Fills the caller's segment with decoded rows and always returns true. The unfiltered path
    /// copies straight from the predictor stream. Otherwise the rows pass through a pooled buffer
    /// and Reconstruct before the color-type filter.
    /// </summary>
    protected override bool ReadPass(int passIndex, ArraySegment<byte> data, PngPixelFormat sourcePixelFormat, PassSettings settings, ArrayPool<byte> pool)
    {
        PngPixelFormatFilters formatFilter;
        if (settings.IsUnfiltered())
        {
            using (PngPredictorStream rawStream = GetPixelStream())
            {
                ImageDecoderHelper.CopyBytes(rawStream, data.Array, data.Offset, data.Count);
            }
        }
        else
        {
            // The checked multiplication throws OverflowException for dimensions whose row size
            // times height exceeds int range, instead of renting a wrapped-around size.
            int capacity = checked(ImageFormatHelper.MinComponentsSize(sourcePixelFormat.GetBitsPerPixel(), Width) * Height);
            // The pool may return a larger array. Only the first capacity bytes are filled and
            // read.
            var bufferedStreamData = pool.Rent(capacity);
            try
            {
                using (PngPredictorStream rawStream = GetPixelStream())
                {
                    ImageDecoderHelper.CopyBytes(rawStream, bufferedStreamData, 0, capacity);
                }

                PngReconstructionHelper.Reconstruct(bufferedStreamData, 0, data.Array, data.Offset, Width, settings, sourcePixelFormat.GetBitsPerPixel());
            }
            finally
            {
                pool.Return(bufferedStreamData);
            }
        }

        // Only grey-with-alpha gets a post filter. Every other color type is left as
        // reconstructed.
        formatFilter = GetFormatFilter(Header);
        if (formatFilter != null)
        {
            formatFilter.Apply(data.Array, data.Offset, Width, Height);
        }

        return true;
    }

    /// <summary>
    /// Each call builds a new stream from the first IDAT byte. Callers can read the data
    /// repeatedly, and each must dispose what it gets.
    /// </summary>
    private PngPredictorStream GetPixelStream()
    {
        return new PngPredictorStream(Header.GetComponentCount(), Header.BitDepth, Width, GetRawStream(), false);
    }

    private Stream GetRawStream()
    {
        // Joins the data ranges of all IDAT chunks into one stream and inflates it. The output
        // still carries the PNG filter byte at the start of each row.
        return new ZLibStream(new SegmentedStream(dataChunks.ConvertAll<KeyValuePair<long, long>>(FilterFactory.Instance.GetChunkRange).ToArray(), GetStream(), true), false);
    }

    private static PngPixelFormatFilters GetFormatFilter(PngPixelFormat header)
    {
        if (header.ColorType == PngColorType.GreyscaleWithAlpha)
        {
            switch (header.BitDepth)
            {
                case 8:
                    return PngPixelFormatFilters.GrayAlpha8;
                case 16:
                    return PngPixelFormatFilters.GrayAlpha16;
            }
        }

        return null;
    }

    int IPngDecoder.Revision()
    {
        return revision;
    }

    int IPngDecoder.Width()
    {
        return Width;
    }

    int IPngDecoder.Height()
    {
        return Height;
    }

    double IPngDecoder.PixelsPerUnitX()
    {
        return PixelsPerUnitX;
    }

    double IPngDecoder.PixelsPerUnitY()
    {
        return PixelsPerUnitY;
    }

    byte[] IPngDecoder.GetMetadata()
    {
        return null;
    }

    /// <summary>
    /// Only pass 0 is enabled, which matches PassCount being 1.
    /// </summary>
    bool IPngDecoder.IsPassEnabled(int passIndex)
    {
        if (passIndex == 0)
        {
            return true;
        }

        return false;
    }

    byte[] IPngDecoder.TryGetIccProfile(out bool hasIccProfile)
    {
        // The flag mirrors the null check, and the returned bytes are the still-compressed
        // profile.
        hasIccProfile = IccProfile != null;
        return IccProfile;
    }

    /// <summary>
    /// Shared setup for every WritePixels path. The rendering intent is applied only when there is
    /// no ICC profile. A non-null matte becomes a color-key mask, which is why the As8 and alpha
    /// paths pass null.
    /// </summary>
    private static void SetParams(ImageParameters imageParams, ImageColorSpace colorSpace, Color[] palette, byte[] iccProfile, int bitsPerComponent, ColorRenderingIntent? rendering, int[] matte)
    {
        imageParams.SetColorSpace(colorSpace, palette, iccProfile, iccProfile != null);
        imageParams.SetBitsPerComponent(bitsPerComponent);
        if (rendering.HasValue && iccProfile == null)
        {
            imageParams.SetRenderingIntent(rendering.GetValueOrDefault());
        }

        if (matte != null)
        {
            imageParams.SetColorKeyMask(matte);
        }
    }

    /// <summary>
    /// Passes the image through without re-encoding. The data bytes of each IDAT chunk are copied
    /// in file order into a data stream opened with the PNG row geometry.
    /// </summary>
    private void SetParamsForDataBuffering(ImageParameters imageParams)
    {
        using (Stream imageData = imageParams.OpenDataStream(15, Width, Header.GetComponentCount(), Header.BitDepth))
        {
            foreach (Chunk chunk in dataChunks)
            {
                // Skip the 8 bytes of length and type before each chunk's data.
                GetStream().Position = chunk.GetOffset() + 8L;
                StreamHelper.Copy(GetStream(), imageData, chunk.GetDataSize());
            }
        }
    }

    /// <summary>
    /// Grey at depth 1 to 8 keeps its IDAT bytes as they are, and any tRNS grey sample becomes the
    /// color-key mask.
    /// </summary>
    private void SetParamsForGray(int bitDepth, ImageParameters imageParams)
    {
        SetParams(imageParams, ImageColorSpace.Gray, null, IccProfile, bitDepth, RenderingIntent, transparentSamples);
        SetParamsForDataBuffering(imageParams);
    }

    private void SetParamsForGray16(ImageParameters imageParams)
    {
        SetParams(imageParams, ImageColorSpace.Gray, null, IccProfile, 16, RenderingIntent, transparentSamples);
        SetParamsForDataBuffering(imageParams);
    }

    /// <summary>
    /// Lowers 16-bit grey to 8 bits. If tRNS gave a key, the buffer is doubled so the second half
    /// can hold an unfiltered copy for key matching while the first half is converted.
    /// </summary>
    private void SetParamsForGray16As8(ImageParameters imageParams, ArrayPool<byte> pool)
    {
        SetParams(imageParams, ImageColorSpace.Gray, null, IccProfile, 8, RenderingIntent, null);
        byte[] buffer;
        int bufferSize = checked(CopyFilter.Instance.GetRowSize(Width) * Height);
        // Without a key, only one bufferSize block is needed. With a key, twice that is rented,
        // and the checked multiply guards the doubling.
        buffer = pool.Rent(transparentSamples == null ? bufferSize : checked(bufferSize * 2));
        try
        {
            using (Stream dataStream = GetRawStream())
            {
                ImageDecoderHelper.CopyBytes(dataStream, buffer, 0, bufferSize);
            }

            if (transparentSamples != null)
            {
                // The duplicate must be made before CopyFilter rewrites the first half. The key
                // must be compared against the original 16-bit samples.
                Buffer.BlockCopy(buffer, 0, buffer, bufferSize, bufferSize);
                // The copy is unfiltered in place as one 16-bit component per pixel, so
                // ColorKeyFilter can compare whole samples.
                PngPredictorStream.Unfilter(buffer, bufferSize, Width, Height, 1, 16);
                var colorKeyFilter = new ColorKeyFilter(transparentSamples[0]);
                // The filter leaves its mask bits at the start of the second half. The mask is
                // written as 1-bit rows only if any pixel matched the key.
                colorKeyFilter.Apply(buffer, bufferSize, Width, Height);
                if (colorKeyFilter.HasTransparency())
                {
                    ImageParameters maskParams = imageParams.CreateMask();
                    using (var maskStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), maskParams.OpenDataStream(1, -1, -1, -1), false))
                    {
                        maskStream.Write(buffer, bufferSize, ImageFormatHelper.MinComponentsSize(1, Width) * Height);
                    }
                }
            }

            // The first half is rewritten as 8-bit rows, each led by a filter byte, giving (1 +
            // Width) * Height bytes. Example: width 10 and height 2 write 22 bytes.
            CopyFilter.Instance.Apply(buffer, 0, Width, Height);
            using (var outputImageStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), imageParams.OpenDataStream(15, Width, 1, 8), false))
            {
                outputImageStream.Write(buffer, 0, (1 + Width) * Height);
            }
        }
        finally
        {
            pool.Return(buffer);
        }
    }

    /// <summary>
    /// 8-bit truecolor also keeps its IDAT bytes, and any three-sample key becomes the color-key
    /// mask.
    /// </summary>
    private void SetParamsForRgb(ImageParameters imageParams)
    {
        SetParams(imageParams, ImageColorSpace.Rgb, null, IccProfile, 8, RenderingIntent, transparentSamples);
        SetParamsForDataBuffering(imageParams);
    }

    private void SetParamsForRgb16(ImageParameters imageParams)
    {
        SetParams(imageParams, ImageColorSpace.Rgb, null, IccProfile, 16, RenderingIntent, transparentSamples);
        SetParamsForDataBuffering(imageParams);
    }

    /// <summary>
    /// The 16-bit RGB counterpart of SetParamsForGray16As8. The key is compared on three 16-bit
    /// components, and the output rows hold 3 bytes per pixel plus a filter byte.
    /// </summary>
    private void SetParamsForRgb16As8(ImageParameters imageParams, ArrayPool<byte> pool)
    {
        SetParams(imageParams, ImageColorSpace.Rgb, null, IccProfile, 8, RenderingIntent, null);
        byte[] buffer;
        int bufferSize = checked(RgbLeftFilter.Instance.GetRowSize(Width) * Height);
        buffer = pool.Rent(transparentSamples == null ? bufferSize : checked(bufferSize * 2));
        try
        {
            using (Stream dataStream = GetRawStream())
            {
                ImageDecoderHelper.CopyBytes(dataStream, buffer, 0, bufferSize);
            }

            if (transparentSamples != null)
            {
                // The duplicate is taken before RgbLeftFilter touches the first half, so key
                // matching sees the original samples.
                Buffer.BlockCopy(buffer, 0, buffer, bufferSize, bufferSize);
                PngPredictorStream.Unfilter(buffer, bufferSize, Width, Height, 3, 16);
                var colorKeyFilter = new RgbColorKeyFilter(transparentSamples[0], transparentSamples[1], transparentSamples[2]);
                colorKeyFilter.Apply(buffer, bufferSize, Width, Height);
                if (colorKeyFilter.HasTransparency())
                {
                    ImageParameters maskParams = imageParams.CreateMask();
                    using (var maskStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), maskParams.OpenDataStream(1, -1, -1, -1), false))
                    {
                        maskStream.Write(buffer, bufferSize, ImageFormatHelper.MinComponentsSize(1, Width) * Height);
                    }
                }
            }

            RgbLeftFilter.Instance.Apply(buffer, 0, Width, Height);
            using (var outputImageStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), imageParams.OpenDataStream(15, Width, 3, 8), false))
            {
                // Example: width 10 and height 2 write (1 + 30) * 2 = 62 bytes.
                outputImageStream.Write(buffer, 0, (1 + 3 * Width) * Height);
            }
        }
        finally
        {
            pool.Return(buffer);
        }
    }

    /// <summary>
    /// The image data always comes from the untouched IDAT bytes at the end. The rented buffer here
    /// only builds a mask or a blended palette when some palette alpha is below 255.
    /// </summary>
    private void SetParamsOnIndexedColorType(int bitDepth, ImageParameters imageParams, RenderingDescription renderingDescription, ArrayPool<byte> pool)
    {
        if (paletteAlphas != null)
        {
            byte[] buffer;
            PngPixelFormatFilters expandFilter;
            // Depths 1, 2 and 4 are expanded to one byte per pixel so the alpha filters can index
            // by pixel. Depth 8 is already one byte per pixel.
            switch (bitDepth)
            {
                case 1:
                    expandFilter = PngPixelFormatFilters.Expand1;
                    break;
                case 2:
                    expandFilter = PngPixelFormatFilters.Expand2;
                    break;
                case 4:
                    expandFilter = PngPixelFormatFilters.Expand4;
                    break;
                case 8:
                    expandFilter = null;
                    break;
                default:
                    expandFilter = null;
                    break;
            }

            // One byte per pixel after expansion. The packed rows read below are no larger than
            // this.
            int bufferSize = checked(Width * Height);
            buffer = pool.Rent(bufferSize);
            try
            {
                using (PngPredictorStream stream = GetPixelStream())
                {
                    int originalSize = checked(ImageFormatHelper.MinComponentsSize(bitDepth, Width) * Height);
                    ImageDecoderHelper.CopyBytes(stream, buffer, 0, originalSize);
                }

                if (expandFilter != null)
                {
                    expandFilter.Apply(buffer, 0, Width, Height);
                }

                // When the target reports at least 14 and supports soft masks, the per-index
                // alphas become an 8-bit soft mask and the palette stays unblended.
                if (renderingDescription.GetPdfVersion() >= 14 && renderingDescription.SupportsSoftMasks())
                {
                    SetParams(imageParams, ImageColorSpace.Indexed, Palette, IccProfile, bitDepth, RenderingIntent, null);
                    // The index bytes are replaced by their alpha values in place, so this buffer
                    // now holds the soft mask.
                    new PaletteAlphaFilter(paletteAlphas).Apply(buffer, 0, Width, Height);
                    ImageParameters maskParams = imageParams.CreateSoftMask(8);
                    using (var maskWriteStream = new PredictorEncodeStream(PredictorType.PngOptimum, 1, 8, Width, new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), maskParams.OpenDataStream(15, Width, 1, 8), false), false))
                    {
                        maskWriteStream.Write(buffer, 0, bufferSize);
                    }
                }
                else
                {
                    // Otherwise transparency becomes a 1-bit mask. Without a background color,
                    // KnownColors.Default is passed but the original palette is kept. With one,
                    // the palette blended against it is used.
                    Color? backgroundColor = renderingDescription.GetBackgroundColor();
                    var alphaFilter = new IndexedAlphaFilter(Palette, paletteAlphas, backgroundColor.GetValueOrDefault(KnownColors.Default));
                    alphaFilter.Apply(buffer, 0, Width, Height);
                    SetParams(imageParams, ImageColorSpace.Indexed, backgroundColor.HasValue ? alphaFilter.GetBlendedPalette() : Palette, IccProfile, bitDepth, RenderingIntent, null);
                    if (alphaFilter.HasTransparency())
                    {
                        ImageParameters maskParams = imageParams.CreateMask();
                        using (var maskWriteStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), maskParams.OpenDataStream(1, -1, -1, -1), false))
                        {
                            maskWriteStream.Write(buffer, 0, ImageFormatHelper.MinComponentsSize(1, Width) * Height);
                        }
                    }
                }
            }
            finally
            {
                pool.Return(buffer);
            }
        }
        else
        {
            SetParams(imageParams, ImageColorSpace.Indexed, Palette, IccProfile, bitDepth, RenderingIntent, null);
        }

        // Runs on every path, including after a mask was written, so the index data is always the
        // original compressed stream.
        SetParamsForDataBuffering(imageParams);
    }

    /// <summary>
    /// The two delegates read and convert the raw data. The colour reader feeds the soft-mask path,
    /// and the alpha reader feeds the key and composite paths through the holder. The delegates
    /// rent the buffer, which is why finally returns it only when it is non-null.
    /// </summary>
    private void SetParamsForGrayWAlpha8(ImageParameters imageParams, RenderingDescription renderingDescription, ArrayPool<byte> pool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> getbyteColorData, Func<PngDecoder, int, ArrayPool<byte>, byte[]> getbyteAlphaData)
    {
        var holder = new FilterHolder();
        holder.readData = getbyteAlphaData;
        if (renderingDescription.GetPdfVersion() >= 14 && renderingDescription.SupportsSoftMasks())
        {
            int bufferSize = checked(AverageFilter.AverageInstance.GetRowSize(Width) * Height);
            // After AverageFilter, the alpha plane starts at (1 + 2 * Width) * Height, and each
            // plane is (1 + Width) * Height long. Example: width 10 and height 2 give a 22-byte
            // grey plane at 0 and a 22-byte alpha plane at 42.
            int alphaOffset = checked((1 + 2 * Width) * Height);
            int planeSize = checked((1 + Width) * Height);
            byte[] buffer = null;
            try
            {
                buffer = getbyteColorData(this, bufferSize, pool);
                AverageFilter.AverageInstance.Apply(buffer, 0, Width, Height);
                SetParams(imageParams, ImageColorSpace.Gray, null, IccProfile, 8, RenderingIntent, null);
                ImageParameters maskParams = imageParams.CreateSoftMask(8);
                using (var maskWriteStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), maskParams.OpenDataStream(15, Width, 1, 8), false))
                {
                    maskWriteStream.Write(buffer, alphaOffset, planeSize);
                }

                using (var outputImageStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), imageParams.OpenDataStream(15, Width, 1, 8), false))
                {
                    outputImageStream.Write(buffer, 0, planeSize);
                    // Returning inside using and try still disposes the encoder and returns the
                    // buffer, so the finally block runs before control leaves.
                    return;
                }
            }
            finally
            {
                if (buffer != null)
                {
                    pool.Return(buffer);
                }
            }
        }

        Color? backgroundColor = renderingDescription.GetBackgroundColor();
        // The 1-bit key path handles no background or a fully transparent background. Any visible
        // background sends the pixels to the RGB composite instead.
        if (!backgroundColor.HasValue || backgroundColor.GetValueOrDefault().ToArgb().GetAlpha() == 0)
        {
            var alphaFilter = new AlphaKeyFilter(backgroundColor.HasValue, backgroundColor.GetValueOrDefault());
            int bufferSize = checked(alphaFilter.GetRowSize(Width) * Height);
            int pixelCount = checked(Width * Height);
            // The key filter leaves one byte per pixel of grey data at the start and the mask at 2
            // * pixelCount. Example: a 10 by 2 image has its mask at byte 40.
            int maskOffset = checked(2 * pixelCount);
            int dataLength = pixelCount;
            byte[] buffer = null;
            try
            {
                buffer = holder.readData(this, bufferSize, pool);
                alphaFilter.Apply(buffer, 0, Width, Height);
                SetParams(imageParams, ImageColorSpace.Gray, null, IccProfile, 8, RenderingIntent, null);
                if (alphaFilter.HasTransparency())
                {
                    ImageParameters maskParams = imageParams.CreateMask();
                    using (var maskWriteStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), maskParams.OpenDataStream(1, -1, -1, -1), false))
                    {
                        maskWriteStream.Write(buffer, maskOffset, ImageFormatHelper.MinComponentsSize(1, Width) * Height);
                    }
                }

                // The grey bytes carry no filter bytes here, so a predictor encoder adds the row
                // filtering before deflate.
                using (var outputImageStream = new PredictorEncodeStream(PredictorType.PngOptimum, 1, 8, Width, new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), imageParams.OpenDataStream(15, Width, 1, 8), false), false))
                {
                    outputImageStream.Write(buffer, 0, dataLength);
                    return;
                }
            }
            finally
            {
                if (buffer != null)
                {
                    pool.Return(buffer);
                }
            }
        }

        // The gray-alpha reader is wrapped by the holder's ReadAsRgba, so the composite receives
        // data in the layout it reads.
        SetParamsForRgbComposite(imageParams, renderingDescription, pool, holder.ReadAsRgba);
    }

    /// <summary>
    /// Requires soft-mask output at 16 bits: grey and alpha are split into two 16-bit planes after
    /// SubFilter. The raw rows are (1 + 4 * Width) * Height bytes.
    /// </summary>
    private void SetParamsForGray16WAlpha(ImageParameters imageParams, ArrayPool<byte> pool)
    {
        byte[] buffer;
        int bufferSize = checked(SubFilter.Instance.GetRowSize(Width) * Height);
        int dataSize = checked((1 + 4 * Width) * Height);
        int planeSize = checked((1 + 2 * Width) * Height);
        buffer = pool.Rent(bufferSize);
        try
        {
            using (Stream dataStream = GetRawStream())
            {
                ImageDecoderHelper.CopyBytes(dataStream, buffer, 0, dataSize);
            }

            SubFilter.Instance.Apply(buffer, 0, Width, Height);
            SetParams(imageParams, ImageColorSpace.Gray, null, IccProfile, 16, RenderingIntent, null);
            ImageParameters maskParams = imageParams.CreateSoftMask(16);
            using (var outputAlphaStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), maskParams.OpenDataStream(15, Width, 1, 16), false))
            {
                // The alpha plane starts right after the raw data length, so the rented buffer
                // must extend past dataSize + planeSize.
                outputAlphaStream.Write(buffer, dataSize, planeSize);
            }

            using (var outputImageStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), imageParams.OpenDataStream(15, Width, 1, 16), false))
            {
                outputImageStream.Write(buffer, 0, planeSize);
            }
        }
        finally
        {
            pool.Return(buffer);
        }
    }

    /// <summary>
    /// The soft-mask path splits Paeth-filtered output into an RGB plane and an alpha plane.
    /// Without soft-mask support, the pixels go through SetParamsForRgbComposite with the alpha
    /// reader.
    /// </summary>
    private void SetParamsForTrueWAlpha8(ImageParameters imageParams, RenderingDescription renderingDescription, ArrayPool<byte> pool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> getbyteColorData, Func<PngDecoder, int, ArrayPool<byte>, byte[]> getbyteAlphaData)
    {
        if (renderingDescription.GetPdfVersion() >= 14 && renderingDescription.SupportsSoftMasks())
        {
            byte[] buffer;
            int bufferSize = checked(PaethFilter.Instance.GetRowSize(Width) * Height);
            // Example: width 10 and height 2 give a 62-byte colour plane at 0 and a 22-byte alpha
            // plane at 82.
            int alphaOffset = checked((1 + 4 * Width) * Height);
            int colorLength = checked((1 + 3 * Width) * Height);
            int alphaLength = checked((1 + Width) * Height);
            buffer = null;
            try
            {
                buffer = getbyteColorData(this, bufferSize, pool);
                PaethFilter.Instance.Apply(buffer, 0, Width, Height);
                SetParams(imageParams, ImageColorSpace.Rgb, null, IccProfile, 8, RenderingIntent, null);
                ImageParameters maskParams = imageParams.CreateSoftMask(8);
                using (var outputAlphaStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), maskParams.OpenDataStream(15, Width, 1, 8), false))
                {
                    outputAlphaStream.Write(buffer, alphaOffset, alphaLength);
                }

                using (var outputImageStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), imageParams.OpenDataStream(15, Width, 3, 8), false))
                {
                    outputImageStream.Write(buffer, 0, colorLength);
                    return;
                }
            }
            finally
            {
                if (buffer != null)
                {
                    pool.Return(buffer);
                }
            }
        }

        SetParamsForRgbComposite(imageParams, renderingDescription, pool, getbyteAlphaData);
    }

    /// <summary>
    /// Blends or keys RGBA pixels with the render background, writes a 1-bit mask when any pixel
    /// remains transparent, and predictor-encodes 3 bytes per pixel. The mask bits sit at 4 *
    /// pixelCount, past the RGBA data.
    /// </summary>
    private void SetParamsForRgbComposite(ImageParameters imageParams, RenderingDescription renderingDescription, ArrayPool<byte> pool, Func<PngDecoder, int, ArrayPool<byte>, byte[]> getbyteData)
    {
        byte[] buffer;
        Color? backgroundColor = renderingDescription.GetBackgroundColor();
        var backgroundFilter = new RgbaBackgroundFilter(backgroundColor.HasValue, backgroundColor.GetValueOrDefault());
        int bufferSize = checked(backgroundFilter.GetRowSize(Width) * Height);
        int pixelCount = checked(Width * Height);
        int maskOffset = checked(4 * pixelCount);
        // Example: a 10 by 2 image writes 60 colour bytes and reads its mask from byte 80.
        int dataLength = checked(3 * pixelCount);
        buffer = null;
        try
        {
            buffer = getbyteData(this, bufferSize, pool);
            backgroundFilter.Apply(buffer, 0, Width, Height);
            SetParams(imageParams, ImageColorSpace.Rgb, null, IccProfile, 8, RenderingIntent, null);
            if (backgroundFilter.HasTransparency())
            {
                ImageParameters maskParams = imageParams.CreateMask();
                using (var maskWriteStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), maskParams.OpenDataStream(1, -1, -1, -1), false))
                {
                    maskWriteStream.Write(buffer, maskOffset, ImageFormatHelper.MinComponentsSize(1, Width) * Height);
                }
            }

            using (var outputImageStream = new PredictorEncodeStream(PredictorType.PngOptimum, 3, 8, Width, new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), imageParams.OpenDataStream(15, Width, 3, 8), false), false))
            {
                outputImageStream.Write(buffer, 0, dataLength);
            }
        }
        finally
        {
            if (buffer != null)
            {
                pool.Return(buffer);
            }
        }
    }

    /// <summary>
    /// The 16-bit RGBA soft-mask path. RgbaFilter splits the raw rows, so colour planes of 6 bytes
    /// per pixel start at 0 and the alpha plane of 2 bytes per pixel starts at the raw data length.
    /// </summary>
    private void SetParamsForTrueWAlpha16(ImageParameters imageParams, ArrayPool<byte> pool)
    {
        byte[] buffer;
        int bufferSize = checked(RgbaFilter.Instance.GetRowSize(Width) * Height);
        int dataSize = checked((1 + 8 * Width) * Height);
        int colorLength = checked((1 + 6 * Width) * Height);
        int alphaLength = checked((1 + 2 * Width) * Height);
        buffer = pool.Rent(bufferSize);
        try
        {
            using (Stream dataStream = GetRawStream())
            {
                ImageDecoderHelper.CopyBytes(dataStream, buffer, 0, dataSize);
            }

            RgbaFilter.Instance.Apply(buffer, 0, Width, Height);
            SetParams(imageParams, ImageColorSpace.Rgb, null, IccProfile, 16, RenderingIntent, null);
            ImageParameters maskParams = imageParams.CreateSoftMask(16);
            using (var outputAlphaStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), maskParams.OpenDataStream(15, Width, 1, 16), false))
            {
                // Example: width 10 and height 2 read 162 raw bytes, then write 42 alpha bytes
                // from offset 162 and 122 colour bytes from 0.
                outputAlphaStream.Write(buffer, dataSize, alphaLength);
            }

            using (var outputImageStream = new FlateEncodeStream(new FlateEncoderSettings(8, 7, false, 2, 0u), imageParams.OpenDataStream(15, Width, 3, 16), false))
            {
                outputImageStream.Write(buffer, 0, colorLength);
            }
        }
        finally
        {
            pool.Return(buffer);
        }
    }

    /// <summary>
    /// Routes by color type and bit depth. A depth not listed for a color type leaves imageParams
    /// unchanged, because the inner switches have no default.
    /// </summary>
    void IPngDecoder.WritePixels(ImageParameters imageParams, RenderingDescription renderingDescription, ArrayPool<byte> pool)
    {
        PngColorType colorType = Header.ColorType;
        int bitDepth = Header.BitDepth;
        switch (colorType)
        {
            case PngColorType.Greyscale:
                switch (bitDepth)
                {
                    case 1:
                    case 2:
                    case 4:
                    case 8:
                        SetParamsForGray(bitDepth, imageParams);
                        break;
                    case 16:
                        // 16-bit grey and truecolor pass through only when the target reports at
                        // least 15. Below that, they are lowered to 8 bits.
                        if (renderingDescription.GetPdfVersion() >= 15)
                        {
                            SetParamsForGray16(imageParams);
                        }
                        else
                        {
                            SetParamsForGray16As8(imageParams, pool);
                        }

                        break;
                }

                break;
            case PngColorType.Truecolor:
                switch (bitDepth)
                {
                    case 8:
                        SetParamsForRgb(imageParams);
                        break;
                    case 16:
                        if (renderingDescription.GetPdfVersion() >= 15)
                        {
                            SetParamsForRgb16(imageParams);
                        }
                        else
                        {
                            SetParamsForRgb16As8(imageParams, pool);
                        }

                        break;
                }

                break;
            case PngColorType.Indexed:
                SetParamsOnIndexedColorType(bitDepth, imageParams, renderingDescription, pool);
                break;
            case PngColorType.GreyscaleWithAlpha:
                switch (bitDepth)
                {
                    case 8:
                        SetParamsForGrayWAlpha8(imageParams, renderingDescription, pool, FilterFactory.Instance.ReadGrayAlpha8, FilterFactory.Instance.ReadGrayAlpha8Raw);
                        break;
                    case 16:
                        // Grey with alpha at 16 bits checks only the version. Truecolor with alpha
                        // at 16 bits also needs soft-mask support before keeping 16 bits.
                        if (renderingDescription.GetPdfVersion() >= 15)
                        {
                            SetParamsForGray16WAlpha(imageParams, pool);
                        }
                        else
                        {
                            // Below 15, 16-bit grey-alpha reuses the 8-bit routine with readers
                            // that take 16-bit input.
                            SetParamsForGrayWAlpha8(imageParams, renderingDescription, pool, FilterFactory.Instance.ReadGrayAlpha16, FilterFactory.Instance.ReadGrayAlpha16Raw);
                        }

                        break;
                }

                break;
            case PngColorType.TruecolorWithAlpha:
                switch (bitDepth)
                {
                    case 8:
                        SetParamsForTrueWAlpha8(imageParams, renderingDescription, pool, FilterFactory.Instance.ReadRgba8, FilterFactory.Instance.ReadRgba8Raw);
                        break;
                    case 16:
                        if (renderingDescription.GetPdfVersion() >= 15 && renderingDescription.SupportsSoftMasks())
                        {
                            SetParamsForTrueWAlpha16(imageParams, pool);
                        }
                        else
                        {
                            SetParamsForTrueWAlpha8(imageParams, renderingDescription, pool, FilterFactory.Instance.ReadRgba16, FilterFactory.Instance.ReadRgba16Raw);
                        }

                        break;
                }

                break;
        }
    }

    private sealed partial class PassThroughFilter : PngPixelFormatFilters
    {
        static PassThroughFilter()
        {
            Instance = new PassThroughFilter();
        }
    }

    private sealed partial class CopyFilter : PngPixelFormatFilters
    {
        static CopyFilter()
        {
            Instance = new CopyFilter();
        }
    }

    private sealed partial class ColorKeyFilter : PngPixelFormatFilters
    {
        public ColorKeyFilter(int sample)
        {
            // Splits the 16-bit key into its two bytes so it can be compared against raw
            // big-endian samples. Example: 0x1234 gives high 0x12 and low 0x34.
            highByte = (byte)(sample >> 8);
            lowByte = (byte)sample;
        }
    }

    private sealed partial class AverageFilter : PngPixelFormatFilters
    {
        static AverageFilter()
        {
            AverageInstance = new AverageFilter();
        }
    }

    private sealed partial class RgbColorKeyFilter : PngPixelFormatFilters
    {
        /// <summary>
        /// Each 16-bit key component is split into high and low bytes, in the same way as for a
        /// single grey key.
        /// </summary>
        public RgbColorKeyFilter(int red, int green, int blue)
        {
            redHigh = (byte)(red >> 8);
            redLow = (byte)red;
            greenHigh = (byte)(green >> 8);
            greenLow = (byte)green;
            blueHigh = (byte)(blue >> 8);
            blueLow = (byte)blue;
        }
    }

    private sealed partial class PaethFilter : PngPixelFormatFilters
    {
        static PaethFilter()
        {
            Instance = new PaethFilter();
        }
    }

    private sealed partial class UpFilter : PngPixelFormatFilters
    {
        static UpFilter()
        {
            Instance = new UpFilter();
        }
    }

    private sealed partial class FilterHolder
    {
    }

    private sealed partial class SubFilter : PngPixelFormatFilters
    {
        static SubFilter()
        {
            Instance = new SubFilter();
        }
    }

    private sealed partial class LeftFilter : PngPixelFormatFilters
    {
        static LeftFilter()
        {
            Instance = new LeftFilter();
        }
    }

    private sealed partial class AlphaKeyFilter : PngPixelFormatFilters
    {
        public AlphaKeyFilter(bool hasBackground, Color background)
        {
            // The background level is set only for a grey background: red, green and blue equal
            // and TryGetArgb succeeding. Otherwise it keeps its default.
            useBackground = hasBackground;
            byte alpha, red, green, blue;
            if (hasBackground && background.TryGetArgb(out alpha, out red, out green, out blue) && red == green && red == blue)
            {
                backgroundLevel = red;
            }
        }
    }

    private sealed partial class RgbLeftFilter : PngPixelFormatFilters
    {
        static RgbLeftFilter()
        {
            Instance = new RgbLeftFilter();
        }
    }

    [Serializable]
    private sealed partial class FilterFactory
    {
        static FilterFactory()
        {
            Instance = new FilterFactory();
        }
    }

    private sealed partial class GrayAlphaFilter : PngPixelFormatFilters
    {
        static GrayAlphaFilter()
        {
            Instance = new GrayAlphaFilter();
        }
    }

    private sealed partial class RgbaFilter : PngPixelFormatFilters
    {
        static RgbaFilter()
        {
            Instance = new RgbaFilter();
        }
    }
}
