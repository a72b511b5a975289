/*
 * Wraps a PooledByteBuffer in a small readonly struct and forwards every call to it. Positions and
 * lengths are exposed as uint. The write methods come in several signed and unsigned variants that
 * all end in the buffer's three writers: WriteInt16, WriteInt32 and WriteInt64. Writing raw data
 * and reading from a stream also go straight to the buffer, so the struct holds no state of its
 * own beyond the buffer.
 */
using System.Diagnostics;
using System.IO;

internal readonly struct PackedWriter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PooledByteBuffer data;

    internal PackedWriter(PooledByteBuffer data) => this.data = data;

    /// <summary>
    /// The buffer's position is cast to uint here. SetPosition sends values back through
    /// ErrorText.rfa before they reach the buffer, and the length pair works the same way.
    /// </summary>
    public uint GetPosition() => (uint)data.GetPosition();

    public void SetPosition(uint value) => data.SetPosition(ErrorText.rfa(value));

    public uint GetLength() => (uint)data.GetLength();

    public void SetLength(uint value) => data.SetLength(ErrorText.rfa(value));

    public void WriteByte(byte value) => data.WriteByte(value);

    /// <summary>
    /// The sbyte is cast to byte, keeping its bits in an unchecked context, e.g. -1 is written as
    /// 255.
    /// </summary>
    public void WriteSByte(sbyte value) => data.WriteByte((byte)value);

    public void WriteUInt16(ushort value) => data.WriteInt16(value);

    public void WriteInt16(short value) => data.WriteInt16(value);

    /// <summary>
    /// Calls WriteInt32 on the buffer, like the other 32-bit writers.
    /// </summary>
    public void WriteInt32(int value) => data.WriteInt32(value);

    /// <summary>
    /// Unsigned values are cast to int of the same width, so in an unchecked context the bits go
    /// out unchanged, e.g. 0xFFFFFFFF is written as -1.
    /// </summary>
    public void WriteUInt32AsInt32(uint value) => data.WriteInt32((int)value);

    public void WriteInt32Bits(int value) => data.WriteInt32(value);

    public void WriteInt32Signed(int value) => data.WriteInt32(value);

    public void WriteInt16Bits(short value) => data.WriteInt16(value);

    public void WriteUInt16Unsigned(ushort value) => data.WriteInt16(value);

    public void WriteInt16Signed(short value) => data.WriteInt16(value);

    public void WriteInt64(long value) => data.WriteInt64(value);

    public void WriteUInt16Bits(ushort value) => data.WriteInt16(value);

    public void WriteUInt32Bits(uint value) => data.WriteInt32((int)value);

    public void WriteUInt32Signed(uint value) => data.WriteInt32((int)value);

    public void WriteBytes(byte[] bytes, int index, int length) => data.WriteBytes(bytes, index, length);

    /// <summary>
    /// Fills the buffer from the stream through ReadFromStream and returns whatever count it
    /// reports.
    /// </summary>
    public int WriteBytes(Stream stream, int bufferSize) => data.ReadFromStream(stream, bufferSize);

    /// <summary>
    /// Shows position then length separated by a dot, e.g. "4.16".
    /// </summary>
    public override string ToString() => string.Format(null, "{0}.{1}", GetPosition(), GetLength());
}
