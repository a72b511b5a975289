/*
 * Recognizes data by its first eight bytes, read big-endian and compared with a fixed signature; a
 * match returns the shared FormatDescriptor and anything else returns null.
 */
using System;
using System.Buffers.Binary;

internal sealed class PngDetector : IBlockDecoder
{
    public PngDetector()
    {
    }

    public int GetHeaderSize()
    {
        return 8;
    }

    public INamedResource DecodeBlock(ReadOnlySpan<byte> data)
    {
        if (!HasSignature(data))
            return null;
        return FormatDescriptor.GetInstance();
    }

    private bool HasSignature(ReadOnlySpan<byte> header)
    {
        // The length check runs first, so a span shorter than eight bytes returns false instead of
        // reaching ReadUInt64BigEndian.
        return header.Length >= GetHeaderSize()
            && BinaryPrimitives.ReadUInt64BigEndian(header) == 0x89504E470D0A1A0A;
    }
}
