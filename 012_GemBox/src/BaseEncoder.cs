/*
 * Base for block readers: ReadBlockAt seeks the source to an absolute offset, has the subclass's
 * ReadBlock fill the buffer, then checks that the read stayed inside the block.
 */
using System;
using System.IO;

internal abstract class BaseEncoder : AudioSourceBase
{
    protected abstract void ReadBlock(ByteSource source, int size, int x, Span<byte> buffer);

    protected BaseEncoder(MemoryAllocatorBase allocator, int width, int height, BufferMode mode = BufferMode.None)
             : base(allocator, width, height, mode)
    {
    }

    public void ReadBlockAt(ByteSource source, ulong offset, ulong size, int x, Span<byte> buffer)
    {
        source.Seek((long)offset, SeekOrigin.Begin);

        this.ReadBlock(source, (int)size, x, buffer);

        // Ending past offset plus size raises a format error; ending short of it is accepted.
        if ((long)(offset + size) < source.Position)
            ThrowHelper3.ThrowFormatError(StringResources.GetString(1104330711));
    }
}
