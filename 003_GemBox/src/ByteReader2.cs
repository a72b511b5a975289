using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Numerics;
using System.Text;


/// <summary>
/// Reads little-endian values from a byte array. Running past the end throws
/// IndexOutOfRangeException.
/// </summary>
internal sealed class ByteReader2
{
    private byte[] data;
    private int position;
    private int length;

    internal ByteReader2(byte[] data, int position)
    {
        this.data = data;
        this.position = position;
        length = this.data.Length;
    }

    public int Remaining()
    {
        return length - position;
    }

    public int ReadByte()
    {
        return data[position++] & 0xFF;
    }

    public int ReadUInt16()
    {
        // The position is updated only after both bytes are read, so a read past the end leaves it
        // unchanged.
        var pos = position;
        int b0 = data[pos++] & 0xFF;
        int b1 = data[pos++] & 0xFF;
        position = pos;
        return (b1 << 8) + b0;
    }

    /// <summary>
    /// The value straddles two buffers: the low byte is the last byte of part2 and the high byte is
    /// the next byte here. Example: 0x34 then 0x12 gives 0x1234.
    /// </summary>
    public int ReadTailUInt16(ByteReader2 part2)
    {
        int pos = part2.data.Length - 1;
        int b0 = part2.data[pos++] & 0xFF;
        return ((data[position++] & 0xFF) << 8) + b0;
    }

    public int ReadInt32()
    {
        var pos = position;
        int b0 = data[pos++] & 0xFF;
        int b1 = data[pos++] & 0xFF;
        int b2 = data[pos++] & 0xFF;
        int b3 = data[pos++] & 0xFF;
        position = pos;
        // Bytes 78 56 34 12 (hex) give 0x12345678. A last byte of 0x80 or more gives a negative
        // result.
        return (b3 << 24) + (b2 << 16) + (b1 << 8) + b0;
    }

    /// <summary>
    /// Takes i bytes from part2 at its position and the rest from the start of this buffer. i must
    /// be 0 to 4.
    /// </summary>
    public int ReadInt32At(ByteReader2 part2, int i)
    {
        var tempBytes = new byte[4];
        CopySplit(part2, i, tempBytes);
        int b0 = tempBytes[0] & 0xFF;
        int b1 = tempBytes[1] & 0xFF;
        int b2 = tempBytes[2] & 0xFF;
        int b3 = tempBytes[3] & 0xFF;
        return (b3 << 24) + (b2 << 16) + (b1 << 8) + b0;
    }

    public long ReadInt64()
    {
        var pos = position;
        int b1 = data[pos++] & 0xFF;
        int b2 = data[pos++] & 0xFF;
        int b3 = data[pos++] & 0xFF;
        int b4 = data[pos++] & 0xFF;
        int b5 = data[pos++] & 0xFF;
        int b6 = data[pos++] & 0xFF;
        int b7 = data[pos++] & 0xFF;
        int b8 = data[pos++] & 0xFF;
        position = pos;
        return ((long)b8 << 56) +
               ((long)b7 << 48) +
               ((long)b6 << 40) +
               ((long)b5 << 32) +
               ((long)b4 << 24) +
               ((long)b3 << 16) +
               ((long)b2 << 8) +
               b1;
    }

    public long ReadInt64At(ByteReader2 part2, int i)
    {
        var tempBytes = new byte[8];
        CopySplit(part2, i, tempBytes);
        int b1 = tempBytes[0] & 0xFF;
        int b2 = tempBytes[1] & 0xFF;
        int b3 = tempBytes[2] & 0xFF;
        int b4 = tempBytes[3] & 0xFF;
        int b5 = tempBytes[4] & 0xFF;
        int b6 = tempBytes[5] & 0xFF;
        int b7 = tempBytes[6] & 0xFF;
        int b8 = tempBytes[7] & 0xFF;
        return ((long)b8 << 56) +
               ((long)b7 << 48) +
               ((long)b6 << 40) +
               ((long)b5 << 32) +
               ((long)b4 << 24) +
               ((long)b3 << 16) +
               ((long)b2 << 8) +
               b1;
    }

    /// <summary>
    /// Leaves this reader positioned just past the bytes it took, and does not advance part2.
    /// </summary>
    private void CopySplit(ByteReader2 part2, int i, byte[] tempBytes)
    {
        Array.Copy(part2.data, part2.position, tempBytes, 0, i);
        int j = tempBytes.Length - i;
        Array.Copy(data, 0, tempBytes, i, j);
        position = j;
    }

    public void ReadBytes(byte[] bytes, int i, int j)
    {
        Array.Copy(data, position, bytes, i, j);
        position += j;
    }
}
