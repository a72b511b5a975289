using System;
using System.Buffers.Binary;
using System.IO;

/// <summary>
/// Writer that uses the machine's native byte order, so output matches the host.
/// </summary>
internal sealed class EndianWriter : IDisposable
{
    private readonly Stream stream;
    private readonly byte[] buffer = new byte[4];

    public EndianWriter(Stream a)
    {
        this.stream = a;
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

    /// <summary>
    /// Writes a zero placeholder and returns its offset so it can be filled in later with
    /// PatchUInt32.
    /// </summary>
    public long BeginPosition()
    {
        long a = this.GetStream().Position;
        this.WriteUInt32(0u);
        return a;
    }

    public void WriteBytes(byte[] a)
    {
        this.GetStream().Write(a, 0, a.Length);
    }

    public void WriteSpan(ReadOnlySpan<byte> a)
    {
        StreamExtensions2.WriteBytes(this.GetStream(), a);
    }

    public void WriteByte2(byte a)
    {
        this.GetStream().WriteByte(a);
    }

    public void WriteUInt16(ushort a)
    {
        if (this.IsLittleEndian())
        {
            BinaryPrimitives.WriteUInt16LittleEndian(this.buffer, a);
        }
        else
        {
            BinaryPrimitives.WriteUInt16BigEndian(this.buffer, a);
        }

        // The buffer is shared, so this writer is not reentrant.
        StreamExtensions2.WriteBytes(this.GetStream(), this.buffer.AsSpan(0, 2));
    }

    public void WriteUInt32(uint a)
    {
        if (this.IsLittleEndian())
        {
            BinaryPrimitives.WriteUInt32LittleEndian(this.buffer, a);
        }
        else
        {
            BinaryPrimitives.WriteUInt32BigEndian(this.buffer, a);
        }

        StreamExtensions2.WriteBytes(this.GetStream(), this.buffer.AsSpan(0, 4));
    }

    public void WritePadded(Span<byte> a)
    {
        StreamExtensions2.WriteBytes(this.GetStream(), a);

        // Pads to a 4-byte boundary, for example 5 bytes get 3 zero bytes added.
        if (a.Length % 4 != 0)
        {
            this.GetStream().Write(padding, 0, 4 - a.Length % 4);
        }
    }

    /// <summary>
    /// Restores the original position, unlike SeekAndWriteUInt32, which leaves the stream just past
    /// the patched value.
    /// </summary>
    public void PatchUInt32(long a, uint b)
    {
        long c = this.GetStream().Position;
        this.GetStream().Seek(a, SeekOrigin.Begin);
        this.WriteUInt32(b);
        this.GetStream().Seek(c, SeekOrigin.Begin);
    }

    public void SeekAndWriteUInt32(long a, uint b)
    {
        this.GetStream().Seek(a, SeekOrigin.Begin);
        this.WriteUInt32(b);
    }

    /// <summary>
    /// Only flushes; the stream is not closed.
    /// </summary>
    public void Dispose()
    {
        this.GetStream().Flush();
    }
}
