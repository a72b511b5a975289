/// <summary>
/// Reads and writes numbers on a buffered stream in big-endian order, building every multi-byte
/// value from single ReadByte and WriteByte calls on the base accessor. Writers split a value with
/// right shifts, starting at the highest byte. Readers rebuild it with left shifts and ORs in the
/// same order. Floats and doubles are written and read as their raw bit patterns, converted through
/// BitConverter.
/// </summary>
internal sealed class BigEndianBinaryStream : BufferedStreamAccessor, ByteReader, IPositionable, IFlushable, IBufferOwner
{
    /// <summary>
    /// Each constructor hands its arguments to the base accessor and then zeroes pendingCount, so
    /// every new instance starts with that count at zero however the stream was opened.
    /// </summary>
    public BigEndianBinaryStream(System.IO.Stream stream, bool leaveOpen, int bufferSize)
        : base(stream, leaveOpen, bufferSize)
    {
        pendingCount = 0;
    }

    public BigEndianBinaryStream(System.IO.Stream stream, bool leaveOpen)
        : base(stream, leaveOpen)
    {
        pendingCount = 0;
    }

    public BigEndianBinaryStream(string path, string mode, int bufferSize)
        : base(path, mode, bufferSize)
    {
        pendingCount = 0;
    }

    public BigEndianBinaryStream(string path, string mode)
        : base(path, mode)
    {
        pendingCount = 0;
    }

    public override void WriteInt32(int value)
    {
        WriteByte(FileSystemHelper.ShiftRight(value, 8));
        WriteByte(value);
    }

    /// <summary>
    /// Writes all 32 bits, shifting by 24, 16, 8 and 0 so the most significant byte goes first;
    /// 0x12345678 comes out as 12 34 56 78.
    /// </summary>
    public override void WriteCount(int value)
    {
        WriteByte(FileSystemHelper.ShiftRight(value, 24));
        WriteByte(FileSystemHelper.ShiftRight(value, 16));
        WriteByte(FileSystemHelper.ShiftRight(value, 8));
        WriteByte(value);
    }

    /// <summary>
    /// Writes all eight bytes of value, highest first; each (int) cast keeps only the low 32 bits
    /// of the shifted long before WriteByte receives it.
    /// </summary>
    public override void SetPosition(long value)
    {
        WriteByte((int)FileSystemHelper.ShiftRight(value, 56));
        WriteByte((int)FileSystemHelper.ShiftRight(value, 48));
        WriteByte((int)FileSystemHelper.ShiftRight(value, 40));
        WriteByte((int)FileSystemHelper.ShiftRight(value, 32));
        WriteByte((int)FileSystemHelper.ShiftRight(value, 24));
        WriteByte((int)FileSystemHelper.ShiftRight(value, 16));
        WriteByte((int)FileSystemHelper.ShiftRight(value, 8));
        WriteByte((int)value);
    }

    public override void WriteSingle(float value)
    {
        // GetBytes and ToInt32 both use the platform byte order, so the float's IEEE 754 bit
        // pattern comes through unchanged; 1.0f becomes 0x3F800000 and is written as 3F 80 00 00.
        int bits = System.BitConverter.ToInt32(System.BitConverter.GetBytes(value), 0);
        WriteByte(FileSystemHelper.ShiftRight(bits, 24));
        WriteByte(FileSystemHelper.ShiftRight(bits, 16));
        WriteByte(FileSystemHelper.ShiftRight(bits, 8));
        WriteByte(bits);
    }

    public override void WriteDouble(double value)
    {
        // Converts to bits the same way as WriteSingle but with 64 bits; 1.0 becomes
        // 0x3FF0000000000000 and is written as 3F F0 followed by six zero bytes.
        long bits = System.BitConverter.ToInt64(System.BitConverter.GetBytes(value), 0);
        WriteByte((int)FileSystemHelper.ShiftRight(bits, 56));
        WriteByte((int)FileSystemHelper.ShiftRight(bits, 48));
        WriteByte((int)FileSystemHelper.ShiftRight(bits, 40));
        WriteByte((int)FileSystemHelper.ShiftRight(bits, 32));
        WriteByte((int)FileSystemHelper.ShiftRight(bits, 24));
        WriteByte((int)FileSystemHelper.ShiftRight(bits, 16));
        WriteByte((int)FileSystemHelper.ShiftRight(bits, 8));
        WriteByte((int)bits);
    }

    public override short ReadInt16()
    {
        // The first byte read is the high byte, and the short cast keeps 16 bits, so FF FE gives
        // 0xFFFE, which is -2.
        return (short)((ReadByte() << 8) | ReadByte());
    }

    public override int ReadInt32()
    {
        return (ReadByte() << 8) | ReadByte();
    }

    public override int ReadEncodedInt32()
    {
        // Joins four bytes, highest first, in int arithmetic; a first byte of 0x80 or more makes
        // the result negative, so 80 00 00 01 gives -2147483647.
        return (((ReadByte() << 24) | (ReadByte() << 16)) | (ReadByte() << 8)) | ReadByte();
    }

    public override long ReadOffset()
    {
        // Uses the same int expression as ReadEncodedInt32 and widens it to long only at the end,
        // so bit 31 is sign-extended: 80 00 00 00 yields -2147483648.
        return (((ReadByte() << 24) | (ReadByte() << 16)) | (ReadByte() << 8)) | ReadByte();
    }

    public override long ReadInt64()
    {
        // Each byte is cast to long before shifting because C# takes an int shift count modulo 32,
        // so an int shifted by 56 would move only 24 places.
        return ((((((((long)ReadByte() << 56) | ((long)ReadByte() << 48)) | ((long)ReadByte() << 40)) | ((long)ReadByte() << 32)) | ((long)ReadByte() << 24)) | ((long)ReadByte() << 16)) | ((long)ReadByte() << 8)) | ReadByte();
    }

    public override float ReadSingle()
    {
        // The assembled int is split back into bytes in platform order and read again as a float,
        // undoing the conversion done in WriteSingle.
        return System.BitConverter.ToSingle(System.BitConverter.GetBytes(((ReadByte() << 24) | (ReadByte() << 16)) | (ReadByte() << 8) | ReadByte()), 0);
    }

    public override double ReadDouble()
    {
        // Builds the 64-bit pattern with long shifts as in ReadInt64, then reads it back as a
        // double through a byte array in platform order.
        return System.BitConverter.ToDouble(System.BitConverter.GetBytes(((((((((long)ReadByte() << 56) | ((long)ReadByte() << 48)) | ((long)ReadByte() << 40)) | ((long)ReadByte() << 32)) | ((long)ReadByte() << 24)) | ((long)ReadByte() << 16)) | ((long)ReadByte() << 8)) | ReadByte()), 0);
    }

    public override string ToString()
    {
        return base.ToString() + StringResources.GetString(1104380732);
    }
}
