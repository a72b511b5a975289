/*
 * Reads the header of a WebP file from a stream to report its size, pixel format and metadata
 * without decoding pixels. RenderAsync stores the input stream, skips the outer file header, reads
 * the image header into decoderState and wraps its width, height and pixel format in a
 * DecodedImage. The container path checks the extended header's flag byte, reserved bytes and
 * 24-bit canvas size. It then walks the chunks, handing frame chunks to the lossy or lossless
 * readers, which parse their own bit-level headers. All fixed-size reads share one four-byte
 * buffer, and chunk sizes are rounded up to even to include padding.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Threading;

internal sealed partial class WebpImageReader : ImageReaderBase
{
    private readonly MemoryPool memoryPool;
    private Stream stream;
    private ProgressSink progressSink;
    private DecoderState decoderState;
    private readonly bool skipMetadata;
    private MetadataContainer metadata;
    private readonly RenderContext2 source;
    /// <summary>
    /// This is scratch space for every fixed-size read. Each read overwrites it, so a value must be
    /// decoded before the next read.
    /// </summary>
    private readonly byte[] buffer = new byte[4];

    /// <summary>
    /// Takes the memory pool from the source's policy and fixes the metadata-skip choice from the
    /// content at construction.
    /// </summary>
    public WebpImageReader(RenderContext2 source, IHasContent content)
    {
        this.source = source;
        memoryPool = source.GetPolicy();
        skipMetadata = content.__n4b151a50acaed6272ed40ebb();
    }

    public bool ShouldSkipMetadata()
    {
        return skipMetadata;
    }

    public MetadataContainer GetMetadata()
    {
        return metadata;
    }

    private void SetMetadata(MetadataContainer value)
    {
        metadata = value;
    }

    public RenderContext2 GetSource()
    {
        return source;
    }

    /// <summary>
    /// Valid only after RenderAsync has set decoderState; width and height are the state's first
    /// and second words.
    /// </summary>
    public BoxSize GetSize()
    {
        return new BoxSize((int)decoderState.GetFirstWord(), (int)decoderState.GetSecondWord());
    }

    public EncodeResult RenderAsync(DecodeBuffer input,
        CancellationToken cancellationToken)
    {
        stream = input;
        ReadFileHeader();
        // The state stays in decoderState for GetSize. It is also disposed in the finally block
        // when it implements IDisposable, after the result has been built.
        var state = decoderState = ReadImageHeader();
        try
        {
            return new DecodedImage(
                new BitDepth((short)decoderState.GetCurrentNode()),
                (int)decoderState.GetFirstWord(), (int)decoderState.GetSecondWord(), GetMetadata());
        }
        finally
        {
            (state as IDisposable)?.Dispose();
        }
    }

    private uint ReadFileHeader()
    {
        // Skips the four-byte tag, reads the little-endian size rounded up to even, then skips the
        // four-byte form type, leaving the stream at the first chunk.
        StreamExtensions2.SkipBytes(stream, 4);
        var length = ReadChunkSize();
        StreamExtensions2.SkipBytes(stream, 4);
        return length;
    }

    private DecoderState ReadContainerHeader()
    {
        var header = new FeatureFlags();
        // The size is read only to advance the stream to the flag byte.
        ReadChunkSize();
        var temByte = stream.ReadByte();

        if (temByte == -1)
        {
            ThrowHelper2.ThrowFormatError(StringTable.bvwc(-1060748951));
        }

        // If Rsvd bits are set, its an invalid file.
        if ((temByte >> 6) != 0)
        {
            ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060748961));
        }

        // Bits 5 down to 1 each set one flag, and bit 0 is ignored. For example, 0x30 sets only
        // the first two flags.
        header.casf((temByte & 32) != 0);
        header.cash((temByte & 16) != 0);
        header.casn((temByte & 8) != 0);
        header.casp((temByte & 4) != 0);
        header.casr((temByte & 2) != 0);

        // Read the Rsvd bytes, which must be zero.
        if (stream.Read(buffer, 0, 3) != 3)
        {
            ThrowHelper2.ThrowFormatError(StringTable.bvwc(-1060748641));
        }

        if (buffer[0] != 0
            || buffer[1] != 0
            || buffer[2] != 0)
        {
            ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060748594));
        }

        //Canvas width is stored in 3 bytes.
        if (stream.Read(buffer, 0, 3) != 3)
        {
            ThrowHelper2.ThrowFormatError(StringTable.bvwc(-1060748758));
        }

        // Zeroing the fourth byte turns the 32-bit little-endian read into a 24-bit value. The
        // field stores the size minus one, so bytes FF 00 00 give 256.
        buffer[3] = 0;
        uint width = (uint)(BinaryPrimitives.
            ReadInt32LittleEndian(buffer) + 1);

        //Canvas Height is stored in 3 bytes.
        if (stream.Read(buffer, 0, 3) != 3)
        {
            ThrowHelper2.ThrowFormatError(StringTable.bvwc(-1060748694));
        }

        buffer[3] = 0;
        uint height = (uint)(BinaryPrimitives.
            ReadInt32LittleEndian(buffer) + 1);

        var fileHeader = new DecoderState();
        // Walks every remaining chunk. A later frame chunk replaces fileHeader, and any chunk type
        // that is not recognised stops with a data error.
        while (stream.Position < stream.Length)
        {
            var chunkFourCC = ReadFourCC();

            if (chunkFourCC == WebPChunkType.Vp8)
            {
                // Read lossy single frame parameters.
                fileHeader = ReadLossyChunk(header);
            }
            else if (chunkFourCC == WebPChunkType.Vp8L)
            {
                // Read lossless single frame parameters.
                fileHeader = ReadLosslessChunk(header);
            }
            else if (IsKnownFourCC(chunkFourCC))
            {
                // Read other known chunks.
                ReadKnownChunk(chunkFourCC, header);
            }
            else
            {
                ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060748373));
            }
        }

        // When this flag is set, the result carries the canvas size and flags instead of a frame's
        // header.
        if (header.casq())
        {
            var temp = new DecoderState();
            temp.SetFirstWord(width);
            temp.SetSecondWord(height);
            temp.SetCurrentScope(header);
            return temp;
        }

        return fileHeader;
    }

    private DecoderState ReadLossyChunk(FeatureFlags header)
    {
        progressSink.knj(CompressionMode3.Lossy);
        if (stream.Read(buffer, 0, 4) != 4)
        {
            ThrowHelper2.ThrowFormatError(StringTable.bvwc(-1060748385));
        }

        // Unlike ReadChunkSize, this size is taken raw without padding. From here, chunkSize
        // tracks how many payload bytes remain after each header part.
        uint dataSize = BinaryPrimitives.ReadUInt32LittleEndian(buffer);
        uint chunkSize = dataSize;
        if (stream.Read(buffer, 0, 3) != 3)
        {
            ThrowHelper2.ThrowFormatError(StringTable.bvwc(-1060748337));
        }

        // Frame tag is a 24 bit little endian representation of:
        // FIRST 1 bit  : inter-frame or keyframe
        // NEXT 3 bits  : version number
        // NEXT 1 bit   : invisible or displayable
        // NEXT 19 BITS : size of the first data partition.
        int data = buffer[0] | (buffer[1] << 8) | (buffer[2] << 16);

        chunkSize -= 3;

        // If the frame type bit is set, frame is interframe. Unsupported format.
        if ((data & 1) == 1)
        {
            ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060748481));
        }

        // Version corresponding to decoder and loopfiltering profile.
        uint version = (uint)(data >> 1 & 7);
        if (version > 3)
        {
            ThrowHelper2.ThrowDataError($"{StringTable.bvwc(-1060748441)}{version}");
        }

        // if this bit is Zero, the image data is not to be shown.
        if (((data >> 4) & 1) == 0)
        {
            ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060748453));
        }

        // Size of the first partition is stored in 19 bits.
        uint partitionSize = (uint)(data >> 5);

        // Out of bounds / corrupted data.
        if (partitionSize > dataSize)
        {
            ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060748136));
        }

        // Bytes 3,4,5 of the payload contain signature.
        if (stream.Read(buffer, 0, 3) != 3)
        {
            ThrowHelper2.ThrowFormatError(StringTable.bvwc(-1060748096));
        }

        if (!(new Span<byte>(buffer, 0, 3).
            SequenceEqual(CodecTables.Vp8StartCode)))
        {
            ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060748238));
        }

        // For lossy images, following 4 bytes contain 14 bit width/
        // height and scale information.
        if (stream.Read(buffer, 0, 4) != 4)
        {
            ThrowHelper2.ThrowFormatError(StringTable.bvwc(-1060748270));
        }

        // Each 16-bit field holds 14 bits of size and 2 bits of scale; for 0x4190 the width is 400
        // and the scale is 1. Masking with 3 keeps the scale right even when the short is
        // negative.
        short temp = BinaryPrimitives.ReadInt16LittleEndian(buffer);
        uint frameWidth = (uint)(temp & 0x3fff);
        sbyte scaleFactorHoriz = (sbyte)((temp >> 14) & 3);

        //  Similar to width.
        temp = BinaryPrimitives.ReadInt16LittleEndian(buffer.AsSpan(2));
        uint frameHeight = (uint)(temp & 0x3fff);
        sbyte scaleFactorVertical = (sbyte)((temp >> 14) & 3);

        // Subtract 3 bytes(signature) + 4 bytes(other headers).
        chunkSize -= 7;
        if (frameWidth == 0 || frameHeight == 0)
        {
            ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060747869));
        }

        // Partition cant exceed the data size.
        if (partitionSize > chunkSize)
        {
            ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060747879));
        }

        // The picture header records the version and the first partition size for the frame
        // decoder.
        var pictureHeader = new LayoutState();
        pictureHeader.SetEnabled(true);
        pictureHeader.SetLevel((sbyte)version);
        pictureHeader.SetCode(partitionSize);

        // The bit reader is bound to the remaining chunkSize bytes and the first partition size,
        // and bgbe is then given the same remaining count.
        var bitReader = new AlphaDecoder(
            stream,
            chunkSize,
            memoryPool,
            partitionSize,
            0);
        bitReader.bgbe(chunkSize);
        var result = new DecoderState();
        result.SetFirstWord(frameWidth);
        result.SetSecondWord(frameHeight);
        result.SetFirstShift(scaleFactorHoriz);
        result.SetSecondShift(scaleFactorVertical);
        // Pixels are 32-bit only when a header exists and its casg flag is true; otherwise they
        // are 24-bit.
        result.SetCurrentNode(header?.casg() == true
            ? PixelFormat.Pixel32
            : PixelFormat.Pixel24);
        // Active false marks the lossy result, which carries lossy fields and a reader. The
        // lossless path sets Active true and a writer instead.
        result.SetActive(false);
        result.SetCurrentScope(header);
        result.SetActiveIndex((sbyte)version);
        result.SetLastEntry(pictureHeader);
        result.SetReader(bitReader);

        return result;
    }

    private DecoderState ReadLosslessChunk(FeatureFlags header)
    {
        progressSink.knj(CompressionMode3.Lossless);
        // ReadChunkSize rounds this size up to even, and it bounds the bit reader.
        var chunkSize = ReadChunkSize();

        // Chunk Data starts with a signature byte.
        var webPBitReader = new BitReader(stream, chunkSize, memoryPool);
        if (webPBitReader.ReadBits(8) != 47)
        {
            ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060747780));
        }

        // Both sizes are stored minus one in 14 bits, so each ranges from 1 to 16384.
        uint transformWidth = webPBitReader.ReadBits(14) + 1;
        uint transformHeight = webPBitReader.ReadBits(14) + 1;
        if (transformWidth == 0 || transformHeight == 0)
        {
            ThrowHelper2.ThrowDataError(StringTable.bvwc(-1060747839));
        }

        // This bit is consumed without being used, so the three version bits that follow are read
        // at the right offset.
        webPBitReader.ReadBit();
        uint version = webPBitReader.ReadBits(3);
        if (version != 0)
        {
            ThrowHelper2.ThrowNotSupported(
                $"{StringTable.bvwc(-1060747972)}{version}{StringTable.bvwc(-1060748003)}");
        }

        var temp = new DecoderState();
        temp.SetFirstWord(transformWidth);
        temp.SetSecondWord(transformHeight);
        temp.SetCurrentNode(PixelFormat.Pixel32);
        temp.SetActive(true);
        temp.SetCurrentScope(header);
        temp.SetWriter(webPBitReader);
        return temp;
    }

    private void ReadMetadataChunks(FeatureFlags webPHeader)
    {
        // Nothing is read when metadata is skipped or when neither the casm flag nor the caso flag
        // is set.
        if (ShouldSkipMetadata()
            || (!webPHeader.casm()
                && !webPHeader.caso()))
        {
            return;
        }

        // Loop over the file till the last chunk is read.
        var streamSize = stream.Length;
        while (stream.Position < streamSize)
        {
            var fourCC = ReadFourCC();
            // Only the first Exif chunk and the first XMP chunk are read. A repeat fails the null
            // check and falls to the skip branch below, as does every other chunk type.
            if (fourCC == WebPChunkType.Exif && GetMetadata().svs() == null)
            {
                ReadExifChunk();
            }
            else if (fourCC == WebPChunkType.Xmp && GetMetadata().svu() == null)
            {
                ReadXmpChunk();
            }

            // Other chunks are skipped.
            else
            {
                var size = ReadChunkSize();
                StreamExtensions2.SkipBytes(stream, (int)size);
            }
        }
    }

    private void ReadExifChunk()
    {
        var chunkSize = ReadChunkSize();
        if (ShouldSkipMetadata())
        {
            StreamExtensions2.SkipBytes(stream, (int)chunkSize);
            return;
        }

        // An oversized chunk moves the stream to its end, which ends the chunk loop in
        // ReadMetadataChunks without storing Exif data.
        if (!FitsInStream(chunkSize))
        {
            stream.Seek(0, SeekOrigin.End);
            return;
        }

        // Read the Exif data into a byte buffer.
        var exifBuffer = new byte[(int)chunkSize];
        // A short read returns with the metadata unchanged.
        if (stream.Read(exifBuffer, 0, (int)chunkSize)
             != chunkSize)
        {
            return;
        }

        var exif = new ExifMetadata(exifBuffer);
        GetMetadata().svt(exif);
    }

    private void ReadXmpChunk()
    {
        var chunkSize = ReadChunkSize();
        if (ShouldSkipMetadata())
        {
            StreamExtensions2.SkipBytes(stream, (int)chunkSize);
            return;
        }

        // Handled like Exif: an oversized chunk jumps the stream to its end, and a short read
        // stores nothing.
        if (!FitsInStream(chunkSize))
        {
            stream.Seek(0, SeekOrigin.End);
            return;
        }

        //Read the XMP data into a byte buffer.
        var xmpBuffer = new byte[(int)chunkSize];
        if (stream.Read(xmpBuffer, 0, (int)chunkSize)
            != chunkSize)
        {
            return;
        }

        var xmp = new XmlPayload(xmpBuffer);
        GetMetadata().svv(xmp);
    }

    private void ReadIccpChunk()
    {
        var chunkSize = ReadChunkSize();
        if (ShouldSkipMetadata())
        {
            StreamExtensions2.SkipBytes(stream, (int)chunkSize);
            return;
        }

        // Unlike Exif and XMP, an ICC chunk that overruns the stream or reads short is a format
        // error.
        if (!FitsInStream(chunkSize))
        {
            ThrowHelper2.ThrowFormatError(StringTable.bvwc(-1060747945));
        }

        // Read the ICCP data into byte buffer.
        var iccProfileBuffer = new byte[(int)chunkSize];
        if (stream.Read(iccProfileBuffer, 0, (int)chunkSize)
            != chunkSize)
        {
            ThrowHelper2.ThrowFormatError(StringTable.bvwc(-1060747945));
        }

        var temp = new ProtectedBlob(iccProfileBuffer);
        // The profile is stored only if IsValid accepts it; a rejected profile is dropped without
        // an error.
        if (temp.IsValid())
        {
            GetMetadata().svx(temp);
        }
    }

    private bool FitsInStream(uint size)
    {
        // The first test keeps the callers' casts to int non-negative, and the second makes sure
        // that many bytes remain in the stream.
        return size <= int.MaxValue && size <= stream.Length - stream.Position;
    }

    private WebPChunkType ReadFourCC()
    {
        // Reading big-endian keeps the four tag characters in their written order within the enum
        // value.
        if (stream.Read(buffer, 0, 4) == 4)
        {
            return (WebPChunkType)BinaryPrimitives.
                ReadUInt32BigEndian(buffer);
        }

        throw new DataException(StringTable.bvwc(-1060747644));
    }

    private uint ReadChunkSize()
    {
        if (stream.Read(buffer, 0, 4) == 4)
        {
            // Example: a stored size of 13 returns 14.
            var value = BinaryPrimitives.
                ReadUInt32LittleEndian(buffer);
            // Chunk data is padded to an even size, so include the padding.
            return (value & 1) != 0
                ? value + 1
                : value;
        }

        throw new DataException(StringTable.bvwc(-1060747644));
    }

    private static bool IsKnownFourCC(WebPChunkType fourCC)
    {
        // Alpha, Exif, ICC and XMP chunks are accepted, and animation types go to
        // ThrowNotSupported. Anything else returns false, so the caller raises a data error.
        switch (fourCC)
        {
            case WebPChunkType.Alpha:
            case WebPChunkType.Exif:
            case WebPChunkType.Iccp:
            case WebPChunkType.Xmp:
                return true;
            case WebPChunkType.AnimationParameter:
            case WebPChunkType.Animation:
                ThrowHelper2.ThrowNotSupported(StringTable.bvwc(-1060747539));
                return false;
            default:
                return false;
        }
    }
}
