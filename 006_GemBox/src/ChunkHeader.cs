/*
 * Reads a fixed-layout header from a stream. Two leading uint fields are checked against required
 * values, then width, height and a BoundingBox3 are read in order. The result is an immutable
 * object that can only be built through ReadHeader.
 */
using System.IO;

internal sealed class ChunkHeader
{
    private readonly uint width;

    private readonly uint height;

    private readonly BoundingBox3 profile;

    private ChunkHeader(uint width, uint height, BoundingBox3 profile)
    {
        this.width = width;
        this.height = height;
        this.profile = profile;
    }

    public uint Width()
    {
        return width;
    }

    public uint Height()
    {
        return height;
    }

    public BoundingBox3 Profile()
    {
        return profile;
    }

    public static ChunkHeader ReadHeader(Stream stream)
    {
        uint num = StreamExtensions6.ReadUInt32(stream);
        // The first field must be 32 and the second must be 1. Any other value throws a
        // ProcessingException carrying the expected and actual numbers, before width or height are
        // consumed.
        if (num != 32)
        {
            throw new ProcessingException($"{ResourceStrings.GetString(-1865242873)}{32u}{ResourceStrings.GetString(-1865242753)}{num}");
        }
        uint num2 = StreamExtensions6.ReadUInt32(stream);
        if (num2 != 1)
        {
            throw new ProcessingException($"{ResourceStrings.GetString(-1865242776)}{1u}{ResourceStrings.GetString(-1865242753)}{num2}");
        }
        uint width = StreamExtensions6.ReadUInt32(stream);
        uint height = StreamExtensions6.ReadUInt32(stream);
        // The profile follows height directly, so the stream position after this call depends on
        // how much BoundingBox3.amfp reads.
        BoundingBox3 profile = BoundingBox3.amfp(stream);
        return new ChunkHeader(width, height, profile);
    }
}
