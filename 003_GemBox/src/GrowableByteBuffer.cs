/*
 * Byte array with a logical length that may be shorter than the array, read in bounded blocks and
 * grown by writes that pass its end.
 */
using System;
using System.IO;

internal sealed class GrowableByteBuffer : StreamSource3
{
    private byte[] data;
    private long length;

    public GrowableByteBuffer(byte[] data, int length)
    {
        this.data = data;
        this.length = length;
    }

    public GrowableByteBuffer(byte[] data) : this(data, data.Length)
    {
    }

    public override Block __n0901b397232aadef4b66a7a3(int count, long position)
    {
        if (position >= length)
        {
            throw new IndexOutOfRangeException(
                StringTable.GetLabel(-535707821) + count + StringTable.GetLabel(-535707783) + position + StringTable.GetLabel(-535707796) + length);
        }
        // Example: length 10, position 8 and count 5 yield a 2-byte block.
        int available = (int)Math.Min(count, length - position);
        return Block.aguw(data, (int)position, available);
    }

    public override void WriteChunk(Block block, long position)
    {
        long endPos = position + block.agvm();
        if (endPos > data.Length)
        {
            EnsureCapacity(endPos);
        }
        block.agvd(data, (int)position, block.agvm());
        // Writes that end within the current length leave it unchanged; only writes ending past it
        // extend it.
        if (endPos > length)
        {
            length = endPos;
        }
    }

    /// <summary>
    /// Growth is the shortfall raised to at least a quarter of the array and then to at least 4096.
    /// Example: array 1000 and required 1200 give 200, then 250, then 4096, for a 5096-byte array.
    /// </summary>
    private void EnsureCapacity(long required)
    {
        long growth = required - data.Length;
        if (growth < data.Length * 0.25)
        {
            growth = (long)(data.Length * 0.25);
        }
        if (growth < 4096)
        {
            growth = 4096;
        }
        byte[] buffer = new byte[(int)(growth + data.Length)];
        // Only the first length bytes are copied into the new array.
        Array.Copy(data, 0, buffer, 0, (int)length);
        data = buffer;
    }

    public override void WriteTo(Stream stream)
    {
        stream.Write(data, 0, (int)length);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override long GetLength()
    {
        return length;
    }

    public override void Reset()
    {
        data = null;
        length = -1;
    }
}
