/*
 * Seeks to offset, reads a 16-bit count, then builds that many ElementTable entries from the same
 * reader, each also given that start offset; a count of 0 gives an empty array.
 */
using System.IO;

internal sealed class FrameTable
{
    private readonly ElementTable[] _frames;

    public FrameTable(ByteReader reader, ushort version, long offset)
    {
        reader.Seek(offset, SeekOrigin.Begin);
        ushort count = reader.ReadUInt16();
        _frames = new ElementTable[count];

        for (int i = 0; i < count; i++)
        {
            GetFrames()[i] = new ElementTable(reader, version, offset);
        }
    }

    public ElementTable[] GetFrames()
    {
        return _frames;
    }
}
