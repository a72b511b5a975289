/// <summary>
/// Reads little-endian integers, doubles and raw byte runs from a window of a byte array, moving
/// one shared position cursor past each value it reads. Every read first calls EnsureAvailable,
/// which throws ChainException when fewer bytes remain before the limit than the value needs, so a
/// failed read leaves the position unchanged.
/// </summary>
internal sealed class ByteArrayReader : IBinaryReader
{
    private byte[] buffer;
    private int limit;
    private int position;

    /// <summary>
    /// The window runs from offset up to, but not including, offset + length; it is not checked
    /// against the array here, so the caller must keep it inside data or reads fail on array
    /// indexing.
    /// </summary>
    public ByteArrayReader(byte[] data, int offset, int length)
    {
        buffer = data;
        position = offset;
        limit = offset + length;
    }

    public ByteArrayReader(byte[] data, int offset) : this(data, offset, data.Length - offset)
    {
    }

    public ByteArrayReader(byte[] data) : this(data, 0, data.Length)
    {
    }
		
    public int Available()
    {
        return this.limit - this.position;
    }
		
    private void EnsureAvailable(int count)
    {
        if (count > this.limit - this.position)
        {
            throw new ChainException(StringTable.GetLabel(-535807421));
        }
    }
		
    public int GetPosition()
    {
        return this.position;
    }
		
    public int ReadByte()
    {
        this.EnsureAvailable(1);
        return (int)this.buffer[this.position++];
    }
		
    public int ReadInt()
    {
        this.EnsureAvailable(4);
        int index = this.position;
        int b0 = (int)this.buffer[index++] & 255;
        int b1 = (int)this.buffer[index++] & 255;
        int b2 = (int)this.buffer[index++] & 255;
        int b3 = (int)this.buffer[index++] & 255;
        this.position = index;
        // Bytes are assembled lowest first: the bytes 01 02 03 04 read as 0x04030201.
        return (b3 << 24) + (b2 << 16) + (b1 << 8) + b0;
    }
		
    public long ReadLong()
    {
        this.EnsureAvailable(8);
        int index = this.position;
        int b0 = (int)this.buffer[index++] & 255;
        int b1 = (int)this.buffer[index++] & 255;
        int b2 = (int)this.buffer[index++] & 255;
        int b3 = (int)this.buffer[index++] & 255;
        int b4 = (int)this.buffer[index++] & 255;
        int b5 = (int)this.buffer[index++] & 255;
        int b6 = (int)this.buffer[index++] & 255;
        int b7 = (int)this.buffer[index++] & 255;
        this.position = index;
        // b3 to b7 are widened to long before shifting, so shifts of 24 to 56 neither flip the
        // sign of an int nor get masked to five bits; b2 and b1 shifted stay below 2^24 and fit an
        // int.
        return ((long)b7 << 56) + ((long)b6 << 48) + ((long)b5 << 40) + ((long)b4 << 32) + ((long)b3 << 24) + (long)(b2 << 16) + (long)(b1 << 8) + (long)b0;
    }
		
    public short ReadShort()
    {
        // Reinterprets the unsigned value: the bytes FF FF give 65535, which casts to -1.
        return (short)this.ReadUShort();
    }
		
    public int ReadUByte()
    {
        this.EnsureAvailable(1);
        return (int)this.buffer[this.position++] & 255;
    }
		
    public int ReadUShort()
    {
        this.EnsureAvailable(2);
        int index = this.position;
        int b0 = (int)this.buffer[index++] & 255;
        int b1 = (int)this.buffer[index++] & 255;
        this.position = index;
        return (b1 << 8) + b0;
    }
		
    public void ReadFully(byte[] destination, int offset, int count)
    {
        this.EnsureAvailable(count);
        global::System.Array.Copy(this.buffer, this.position, destination, offset, count);
        this.position += count;
    }
		
    public void ReadFully(byte[] destination)
    {
        this.ReadFully(destination, 0, destination.Length);
    }
		
    public double ReadDouble()
    {
        // The eight little-endian bytes are taken as IEEE 754 bits, not converted numerically.
        return global::System.BitConverter.Int64BitsToDouble(this.ReadLong());
    }
}
