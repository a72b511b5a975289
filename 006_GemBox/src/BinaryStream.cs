/// <summary>
/// Reads and writes fixed-width integers in little-endian byte order over a wrapped stream, plus
/// raw byte arrays, and positions by absolute seek. Every fixed-width read and write stages its
/// bytes in one shared 8-byte buffer, so calls on one instance must not overlap.
/// </summary>
internal sealed class BinaryStream {
    private System.IO.Stream stream;
    /// <summary>
    /// Sized for the widest value, which is eight bytes for long and ulong; its contents only mean
    /// something until the next read or write.
    /// </summary>
    private byte[] buffer = new byte[8];

    public BinaryStream(System.IO.Stream baseStream)
    {
        stream = baseStream;
    }

    /// <summary>
    /// The offset counts from the start of the stream, and the new position comes back from the
    /// wrapped stream's Seek.
    /// </summary>
    public long Seek(long offset)
    {
        return stream.Seek(offset, System.IO.SeekOrigin.Begin);
    }

    public byte ReadByte()
    {
        stream.Read(buffer, 0, 1);
        return buffer[0];
    }

    public ushort ReadUInt16()
    {
        stream.Read(buffer, 0, 2);
        // The low byte comes first, so bytes 0x34 then 0x12 give 0x1234.
        return (ushort)(buffer[0] | (buffer[1] << 8));
    }

    public int ReadInt32()
    {
        stream.Read(buffer, 0, 4);
        // Byte 3 shifted by 24 lands in the sign bit, so bytes FF FF FF FF give -1 here but
        // 4294967295 from ReadUInt32.
        return buffer[0] | (buffer[1] << 8) | (buffer[2] << 16) | (buffer[3] << 24);
    }

    public uint ReadUInt32()
    {
        stream.Read(buffer, 0, 4);
        return buffer[0] | (uint)buffer[1] << 8 | (uint)buffer[2] << 16 | (uint)buffer[3] << 24;
    }

    public long ReadInt64()
    {
        stream.Read(buffer, 0, 8);
        uint low = buffer[0] | (uint)buffer[1] << 8 | (uint)buffer[2] << 16 | (uint)buffer[3] << 24;
        // The low half is built as uint so that OR-ing it into the long does not sign-extend; only
        // the high half's top bit sets the sign.
        return (long)(buffer[4] | (uint)buffer[5] << 8 | (uint)buffer[6] << 16 | (uint)buffer[7] << 24) << 32 | low;
    }

    public ulong ReadUInt64()
    {
        stream.Read(buffer, 0, 8);
        uint low = buffer[0] | (uint)buffer[1] << 8 | (uint)buffer[2] << 16 | (uint)buffer[3] << 24;
        uint high = buffer[4] | (uint)buffer[5] << 8 | (uint)buffer[6] << 16 | (uint)buffer[7] << 24;
        return (ulong)high << 32 | low;
    }

    public byte[] ReadBytes(int count)
    {
        // A count of zero yields an empty array without reading. The loop keeps reading because
        // Read may return fewer bytes than asked, and it throws EndOfStreamException if the stream
        // ends first.
        byte[] result = new byte[count];
        int total = 0;
        while (total < count)
        {
            int read = stream.Read(result, total, count - total);
            if (read <= 0)
                throw new System.IO.EndOfStreamException();
            total += read;
        }
        return result;
    }

    public byte[] ReadBytes(int count, out int bytesRead)
    {
        byte[] result = new byte[count];
        // There is only one Read call, so bytesRead may be below count and the array's tail past
        // it stays zero.
        bytesRead = stream.Read(result, 0, count);
        return result;
    }

    public void Write(byte value)
    {
        buffer[0] = value;
        stream.Write(buffer, 0, 1);
    }

    public void Write(ushort value)
    {
        buffer[0] = (byte)value;
        buffer[1] = (byte)(value >> 8);
        stream.Write(buffer, 0, 2);
    }

    public void Write(int value)
    {
        buffer[0] = (byte)value;
        buffer[1] = (byte)(value >> 8);
        buffer[2] = (byte)(value >> 16);
        buffer[3] = (byte)(value >> 24);
        stream.Write(buffer, 0, 4);
    }

    public void Write(long value)
    {
        // The low byte comes first, which is the layout ReadInt64 expects back.
        buffer[0] = (byte)value;
        buffer[1] = (byte)(value >> 8);
        buffer[2] = (byte)(value >> 16);
        buffer[3] = (byte)(value >> 24);
        buffer[4] = (byte)(value >> 32);
        buffer[5] = (byte)(value >> 40);
        buffer[6] = (byte)(value >> 48);
        buffer[7] = (byte)(value >> 56);
        stream.Write(buffer, 0, 8);
    }

    public void Write(uint value)
    {
        buffer[0] = (byte)value;
        buffer[1] = (byte)(value >> 8);
        buffer[2] = (byte)(value >> 16);
        buffer[3] = (byte)(value >> 24);
        stream.Write(buffer, 0, 4);
    }

    public void Write(byte[] data)
    {
        stream.Write(data, 0, data.Length);
    }

    public void Flush()
    {
    }
}
