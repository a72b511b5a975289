/*
 * Writes raw bytes and 16- and 32-bit integers to a wrapped stream in the host's native byte
 * order, using a 4-byte scratch buffer. BeginPosition reserves a zero uint32 and returns its
 * offset, so the real value can be filled in later. PatchUInt32 fills it in and returns to the
 * current position, while SeekAndWriteUInt32 leaves the stream just after the value it wrote.
 * Dispose only flushes the stream and does not close it.
 */
using System;
using System.Buffers.Binary;
using System.IO;

internal sealed class EndianWriter : IDisposable
{
    private readonly Stream stream;
    /// <summary>
    /// Every integer write reuses this one buffer, so a single instance must not be written from
    /// several threads at once.
    /// </summary>
    private readonly byte[] buffer = new byte[4];

    public EndianWriter(Stream stream)
    {
        this.stream = stream;
    }

    private static readonly byte[] padding = new byte[4];

    public bool IsLittleEndian()
    {
        return BitConverter.IsLittleEndian;
    }

    public long GetPosition()
    {
        return this.GetStream().Position;
    }

    public Stream GetStream()
    {
        return this.stream;
    }

    public long BeginPosition()
    {
        long position = this.GetStream().Position;
        this.WriteUInt32(0u);
        return position;
    }

    public void WriteBytes(byte[] bytes)
    {
        this.GetStream().Write(bytes, 0, bytes.Length);
    }

    public void WriteSpan(ReadOnlySpan<byte> bytes)
    {
        StreamExtensions2.WriteBytes(this.GetStream(), bytes);
    }

    public void WriteByte2(byte value)
    {
        this.GetStream().WriteByte(value);
    }

    public void WriteUInt16(ushort value)
    {
        // The byte order follows BitConverter.IsLittleEndian, so the output matches the host
        // machine rather than a fixed order.
        if (this.IsLittleEndian())
        {
            BinaryPrimitives.WriteUInt16LittleEndian(this.buffer, value);
        }
        else
        {
            BinaryPrimitives.WriteUInt16BigEndian(this.buffer, value);
        }

        StreamExtensions2.WriteBytes(this.GetStream(), this.buffer.AsSpan(0, 2));
    }

    public void WriteUInt32(uint value)
    {
        if (this.IsLittleEndian())
        {
            BinaryPrimitives.WriteUInt32LittleEndian(this.buffer, value);
        }
        else
        {
            BinaryPrimitives.WriteUInt32BigEndian(this.buffer, value);
        }

        StreamExtensions2.WriteBytes(this.GetStream(), this.buffer.AsSpan(0, 4));
    }

    public void WritePadded(Span<byte> bytes)
    {
        StreamExtensions2.WriteBytes(this.GetStream(), bytes);

        // Example: 5 bytes get 3 zero bytes of padding to reach 8, while lengths that are already
        // a multiple of 4 get none.
        if (bytes.Length % 4 != 0)
        {
            this.GetStream().Write(padding, 0, 4 - bytes.Length % 4);
        }
    }

    public void PatchUInt32(long position, uint value)
    {
        long currentPosition = this.GetStream().Position;
        this.GetStream().Seek(position, SeekOrigin.Begin);
        this.WriteUInt32(value);
        this.GetStream().Seek(currentPosition, SeekOrigin.Begin);
    }

    public void SeekAndWriteUInt32(long position, uint value)
    {
        this.GetStream().Seek(position, SeekOrigin.Begin);
        this.WriteUInt32(value);
    }

    public void Dispose()
    {
        this.GetStream().Flush();
    }
}
