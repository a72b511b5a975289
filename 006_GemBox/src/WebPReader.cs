/*
 * Reads a WebP file's headers from a stream into a WebPImage describing width, height and pixel
 * layout, with helpers that load EXIF, XMP and ICC chunks into the metadata. RenderAsync stores
 * the stream in a field, reads the RIFF header and then an image context. ReadExtendedImage parses
 * the extended header and walks the chunks, handing VP8 data to ReadLossy and VP8L data to
 * ReadLossless. Both return a DisposableContext that holds the dimensions, the layout and a
 * decoder over the remaining bytes. All readers share the stream field and one scratch buffer, so
 * the stream must be set before any of them runs.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Threading;

internal sealed partial class WebPReader : IRasterSource
{
    private readonly MemoryPool memoryPool;
    private Stream stream;
    private Decoder decoder;
    private DisposableContext frame;
    private readonly bool metadataOnly;
    private ImageEncoderContext metadata;
    private readonly ExecutionSettings settings;
    /// <summary>
    /// Scratch space for every fixed-size read, overwritten by the next read, so each value must be
    /// taken out before reading again.
    /// </summary>
    private readonly byte[] buffer = new byte[4];

    public WebPReader(ExecutionSettings settings, IReadOnlyFlag flag)
    {
        this.settings = settings;
        memoryPool = settings.GetPolicy();
        metadataOnly = flag.IsReady();
    }

    public bool IsMetadataOnly()
    {
        return metadataOnly;
    }

    public ImageEncoderContext GetMetadata()
    {
        return metadata;
    }

    private void SetMetadata(ImageEncoderContext value)
    {
        metadata = value;
    }

    public ExecutionSettings GetSettings()
    {
        return settings;
    }

    public Size2 GetOptions()
    {
        // The context's offset and length hold the width and height, as set by ReadLossy and
        // ReadLossless.
        return new Size2((int)frame.GetOffset(), (int)frame.GetLength());
    }

    /// <summary>
    /// The using block assigns the frame field, so the frame is disposed once the WebPImage is
    /// built while the field still refers to it. The pixel layout stored in the context becomes the
    /// depth passed to PixelDepthInfo.
    /// </summary>
    public DecodedImage RenderAsync(ByteReader reader, CancellationToken cancellationToken)
    {
        stream = reader;
        ReadHeader();
        using (frame = ReadImage())
        {
            return new WebPImage(new PixelDepthInfo((int)frame.GetStream()), (int)frame.GetOffset(), (int)frame.GetLength(), GetMetadata());
        }
    }

    /// <summary>
    /// Skips the four-byte RIFF tag, reads the file size with even rounding, and then skips the
    /// four-byte form type.
    /// </summary>
    private uint ReadHeader()
    {
        StreamExtensions2.Skip(stream, 4);
        uint size = ReadChunkSize();
        StreamExtensions2.Skip(stream, 4);
        return size;
    }

    private DisposableContext ReadExtendedImage()
    {
        var header = new Header2();
        // The chunk size is discarded because the fields below consume the ten-byte payload in
        // full: 1 flag byte, 3 reserved bytes, then 3 bytes each for width and height.
        ReadChunkSize();

        int flags = stream.ReadByte();
        if (flags == -1)
            ThrowHelper.ThrowEndOfStream(ResourceStrings.GetString(-1865281728));
        // Bits 7 and 6 are reserved and must be zero. Bits 5 down to 1 carry the ICC, alpha, EXIF,
        // XMP and animation flags.
        if (flags >> 6 != 0)
            ThrowHelper.ThrowInvalidData(ResourceStrings.GetString(-1865281646));

        header.SetHasIcc((flags & 32) != 0);
        header.SetHasAlpha((flags & 16) != 0);
        header.SetHasExif((flags & 8) != 0);
        header.SetHasXmp((flags & 4) != 0);
        header.SetIsAnimated((flags & 2) != 0);

        if (stream.Read(buffer, 0, 3) != 3)
            ThrowHelper.ThrowEndOfStream(ResourceStrings.GetString(-1865281582));
        if (buffer[0] != 0 || buffer[1] != 0 || buffer[2] != 0)
            ThrowHelper.ThrowInvalidData(ResourceStrings.GetString(-1865282013));

        if (stream.Read(buffer, 0, 3) != 3)
            ThrowHelper.ThrowEndOfStream(ResourceStrings.GetString(-1865282033));
        // Clearing the fourth byte turns the four-byte read into a 24-bit value. The canvas size
        // is stored minus one, so the bytes 8F 01 00 give 0x18F + 1 = 400.
        buffer[3] = 0;
        uint width = (uint)(BinaryPrimitives.ReadInt32LittleEndian(buffer) + 1);

        if (stream.Read(buffer, 0, 3) != 3)
            ThrowHelper.ThrowEndOfStream(ResourceStrings.GetString(-1865281969));
        buffer[3] = 0;
        uint height = (uint)(BinaryPrimitives.ReadInt32LittleEndian(buffer) + 1);

        var result = new DisposableContext();
        // Reads chunks up to the end of the stream, and a later VP8 or VP8L chunk replaces an
        // earlier result. Animation chunks throw from IsAuxiliaryChunk, and any other unknown
        // chunk type throws as invalid data.
        while (stream.Position < stream.Length)
        {
            ChunkType chunkType = ReadChunkType();
            if (chunkType == ChunkType.Vp8)
                result = ReadLossy(header);
            else if (chunkType == ChunkType.Vp8L)
                result = ReadLossless(header);
            else if (IsAuxiliaryChunk(chunkType))
                ReadAuxiliaryChunk(chunkType, header);
            else
                ThrowHelper.ThrowInvalidData(ResourceStrings.GetString(-1865281906));
        }

        // An animated header returns only the canvas size and the header, dropping any frame
        // context that was read.
        if (header.IsAnimated())
        {
            var animated = new DisposableContext();
            animated.SetOffset(width);
            animated.SetLength(height);
            animated.SetReader(header);
            return animated;
        }

        return result;
    }

    private DisposableContext ReadLossy(Header2 header)
    {
        decoder.SetCompression(CompressionMode2.Lossy);

        // This size is read raw, without the even rounding that ReadChunkSize applies.
        if (stream.Read(buffer, 0, 4) != 4)
            ThrowHelper.ThrowEndOfStream(ResourceStrings.GetString(-1865281838));
        uint chunkSize = BinaryPrimitives.ReadUInt32LittleEndian(buffer);
        uint remaining = chunkSize;

        if (stream.Read(buffer, 0, 3) != 3)
            ThrowHelper.ThrowEndOfStream(ResourceStrings.GetString(-1865282270));
        int frameTag = buffer[0] | buffer[1] << 8 | buffer[2] << 16;
        remaining -= 3u;

        // In the VP8 frame tag, bit 0 is the frame type (1 means interframe), bits 1 to 3 hold the
        // version, bit 4 the show flag, and bits 5 and up the first partition size. Only visible
        // key frames with versions 0 to 3 pass these checks.
        if ((frameTag & 1) == 1)
            ThrowHelper.ThrowInvalidData(ResourceStrings.GetString(-1865282190));

        uint version = (uint)(frameTag >> 1 & 7);
        if (version > 3u)
            ThrowHelper.ThrowInvalidData($"{ResourceStrings.GetString(-1865282230)}{version}");

        if ((frameTag >> 4 & 1) == 0)
            ThrowHelper.ThrowInvalidData(ResourceStrings.GetString(-1865282146));

        uint partitionSize = (uint)(frameTag >> 5);
        if (partitionSize > chunkSize)
            ThrowHelper.ThrowInvalidData(ResourceStrings.GetString(-1865282095));

        if (stream.Read(buffer, 0, 3) != 3)
            ThrowHelper.ThrowEndOfStream(ResourceStrings.GetString(-1865282519));
        if (!buffer.AsSpan(0, 3).SequenceEqual<byte>(FormatNames.Vp8StartCode))
            ThrowHelper.ThrowInvalidData(ResourceStrings.GetString(-1865282457));

        if (stream.Read(buffer, 0, 4) != 4)
            ThrowHelper.ThrowEndOfStream(ResourceStrings.GetString(-1865282489));
        // Low 14 bits hold the dimension and the rest the scale; the shift by 14 keeps bits above
        // the dimension mask. Example: 0x4190 gives width 400.
        short widthField = BinaryPrimitives.ReadInt16LittleEndian(buffer);
        uint width = (uint)(widthField & 16383);
        sbyte horizontalScale = (sbyte)((widthField >> 14) & 3);
        short heightField = BinaryPrimitives.ReadInt16LittleEndian(buffer.AsSpan(2));
        uint height = (uint)(heightField & 16383);
        sbyte verticalScale = (sbyte)((heightField >> 14) & 3);
        // Accounts for the start code and the four dimension bytes, so together with the frame tag
        // 10 bytes of the chunk are now consumed.
        remaining -= 7u;

        if (width == 0u || height == 0u)
            ThrowHelper.ThrowInvalidData(ResourceStrings.GetString(-1865282314));
        // The partition must fit in what is left of the chunk. For a chunkSize of 1000, remaining
        // is 990, so a partition size of 995 passes the earlier check against chunkSize but fails
        // here.
        if (partitionSize > remaining)
            ThrowHelper.ThrowInvalidData(ResourceStrings.GetString(-1865282352));

        var state = new PackedState();
        state.SetFlag(true);
        state.SetOffset((sbyte)version);
        state.SetCount(partitionSize);

        var rangeDecoder = new RangeDecoder(stream, remaining, memoryPool, partitionSize, 0);
        rangeDecoder.SetProgress(remaining);

        var result = new DisposableContext();
        result.SetOffset(width);
        result.SetLength(height);
        result.SetDepth(horizontalScale);
        result.SetParity(verticalScale);
        // A null header, or one without the alpha flag, gives the 24-bit layout. Lossy contexts
        // also leave IsOpen false, while ReadLossless sets it to true.
        result.SetStream(header?.HasAlpha() == true ? PixelLayout.Pixel32 : PixelLayout.Pixel24);
        result.SetIsOpen(false);
        result.SetReader(header);
        result.SetIndex((sbyte)version);
        result.SetTable(state);
        result.SetBuffer(rangeDecoder);
        return result;
    }

    private DisposableContext ReadLossless(Header2 header)
    {
        decoder.SetCompression(CompressionMode2.Lossless);

        uint size = ReadChunkSize();
        var bitReader = new BitReader5(stream, size, memoryPool);
        // The VP8L data must begin with its signature byte, and the size comes from ReadChunkSize,
        // so it is rounded up to even.
        if (bitReader.ReadBits(8) != 47u)
            ThrowHelper.ThrowInvalidData(ResourceStrings.GetString(-1865284811));

        // Width and height are stored minus one in 14 bits each, which gives a range of 1 to
        // 16384.
        uint width = bitReader.ReadBits(14) + 1u;
        uint height = bitReader.ReadBits(14) + 1u;
        if (width == 0u || height == 0u)
            ThrowHelper.ThrowInvalidData(ResourceStrings.GetString(-1865284824));

        // Skips the alpha-hint bit, because this format is always given the 32-bit layout below.
        bitReader.SkipBit();
        uint version = bitReader.ReadBits(3);
        if (version != 0u)
            ThrowHelper.ThrowNotSupported($"{ResourceStrings.GetString(-1865284747)}{version}{ResourceStrings.GetString(-1865284780)}");

        var result = new DisposableContext();
        result.SetOffset(width);
        result.SetLength(height);
        result.SetStream(PixelLayout.Pixel32);
        result.SetIsOpen(true);
        result.SetReader(header);
        result.SetWriter(bitReader);
        return result;
    }

    private void ReadMetadataChunks(Header2 header)
    {
        // && binds tighter than ||, so nothing is read when only metadata is wanted or when the
        // header flags neither EXIF nor XMP.
        if (IsMetadataOnly() || !header.HasExif() && !header.HasXmp())
            return;

        long length = stream.Length;
        while (stream.Position < length)
        {
            ChunkType chunkType = ReadChunkType();
            // Only the first EXIF chunk and the first XMP chunk are kept. Repeats and all other
            // chunks are skipped by their even-rounded size.
            if (chunkType == ChunkType.Exif && GetMetadata().GetExif() == null)
            {
                ReadExif();
            }
            else if (chunkType == ChunkType.Xmp && GetMetadata().GetXmp() == null)
            {
                ReadXmp();
            }
            else
            {
                uint size = ReadChunkSize();
                StreamExtensions2.Skip(stream, (int)size);
            }
        }
    }

    private void ReadExif()
    {
        uint size = ReadChunkSize();
        if (IsMetadataOnly())
        {
            StreamExtensions2.Skip(stream, (int)size);
            return;
        }

        // A chunk that claims more bytes than remain is skipped to the end of the stream and
        // ignored without any error. A short read likewise leaves the metadata unset.
        if (size > stream.Length - stream.Position)
        {
            StreamExtensions2.Skip(stream, (int)(stream.Length - stream.Position));
            return;
        }

        var data = new byte[(int)size];
        if (stream.Read(data, 0, (int)size) != size)
            return;

        var exif = new EncodingOptions(data);
        GetMetadata().SetExif(exif);
    }

    private void ReadXmp()
    {
        uint size = ReadChunkSize();
        if (IsMetadataOnly())
        {
            StreamExtensions2.Skip(stream, (int)size);
            return;
        }

        if (size > stream.Length - stream.Position)
        {
            StreamExtensions2.Skip(stream, (int)(stream.Length - stream.Position));
            return;
        }

        var data = new byte[(int)size];
        if (stream.Read(data, 0, (int)size) != size)
            return;

        var xmp = new XmpData(data);
        GetMetadata().SetXmp(xmp);
    }

    private void ReadIcc()
    {
        uint size = ReadChunkSize();
        if (IsMetadataOnly())
        {
            StreamExtensions2.Skip(stream, (int)size);
            return;
        }

        // Unlike EXIF and XMP, a truncated ICC chunk throws, and a profile that fails IsValid is
        // dropped.
        if (size > stream.Length - stream.Position)
            ThrowHelper.ThrowEndOfStream(ResourceStrings.GetString(-1865284710));

        var data = new byte[(int)size];
        if (stream.Read(data, 0, (int)size) != size)
            ThrowHelper.ThrowEndOfStream(ResourceStrings.GetString(-1865284710));

        var icc = new Icc(data);
        if (icc.IsValid())
            GetMetadata().SetIcc(icc);
    }

    private ChunkType ReadChunkType()
    {
        if (stream.Read(buffer, 0, 4) == 4)
            return (ChunkType)BinaryPrimitives.ReadUInt32BigEndian(buffer);

        throw new ImageFormatException(ResourceStrings.GetString(-1865284627));
    }

    private uint ReadChunkSize()
    {
        if (stream.Read(buffer, 0, 4) == 4)
        {
            uint size = BinaryPrimitives.ReadUInt32LittleEndian(buffer);
            // RIFF pads chunk payloads to an even length, so an odd size such as 7 returns 8, and
            // skipping by that size also passes the pad byte.
            if ((size & 1u) != 0u)
                return size + 1u;

            return size;
        }

        throw new ImageFormatException(ResourceStrings.GetString(-1865284627));
    }

    private static bool IsAuxiliaryChunk(ChunkType chunkType)
    {
        switch (chunkType)
        {
            case ChunkType.Alpha:
            case ChunkType.Exif:
            case ChunkType.Iccp:
            case ChunkType.Xmp:
                return true;
            // Animation chunks are rejected with NotSupported, and unknown types return false so
            // that the caller throws invalid data.
            case ChunkType.AnimationParameter:
            case ChunkType.Animation:
                ThrowHelper.ThrowNotSupported(ResourceStrings.GetString(-1865284668));
                return false;
            default:
                return false;
        }
    }
}
