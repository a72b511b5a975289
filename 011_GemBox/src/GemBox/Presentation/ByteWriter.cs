using System;

namespace GemBox.Presentation;

/// <summary>
/// Values are written in the host's native byte order, because both branches pick the order
/// BitConverter reports. Output from little- and big-endian hosts therefore differs.
/// </summary>
internal sealed class ByteWriter : System.IDisposable
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.IO.Stream stream;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly byte[] padding = new byte[4];

    /// <summary>
    /// There is one scratch buffer per instance, so calls on the same instance must not overlap.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly byte[] buffer = new byte[4];

    public ByteWriter(System.IO.Stream a)
    {
        stream = a;
    }

    public bool IsHostLittleEndian() => System.BitConverter.IsLittleEndian;

    public long GetPosition() => GetStream().Position;

    public System.IO.Stream GetStream() => stream;

    /// <summary>
    /// Writes four zero bytes as a placeholder and returns their offset for a later PatchUInt32.
    /// The stream must be seekable.
    /// </summary>
    public long ReserveUInt32()
    {
        long position = GetStream().Position;
        WriteUInt32(0u);
        return position;
    }

    public void WriteBytes(byte[] a)
    {
        GetStream().Write(a, 0, a.Length);
    }

    public void WriteBytes(System.ReadOnlySpan<byte> a)
    {
        GetStream().Write(a);
    }

    public void WriteByte(byte a)
    {
        GetStream().WriteByte(a);
    }

    public void WriteUInt16(ushort a)
    {
        if (IsHostLittleEndian())
            System.Buffers.Binary.BinaryPrimitives.WriteUInt16LittleEndian(buffer, a);
        else
            System.Buffers.Binary.BinaryPrimitives.WriteUInt16BigEndian(buffer, a);

        GetStream().Write(buffer.AsSpan(0, 2));
    }

    public void WriteUInt32(uint a)
    {
        if (IsHostLittleEndian())
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32LittleEndian(buffer, a);
        else
            System.Buffers.Binary.BinaryPrimitives.WriteUInt32BigEndian(buffer, a);

        GetStream().Write(buffer.AsSpan(0, 4));
    }

    /// <summary>
    /// Zero bytes pad the data to a multiple of 4. A length of 5 adds 3 bytes; a length of 8 or 0
    /// adds none.
    /// </summary>
    public void WritePadded(System.Span<byte> a)
    {
        GetStream().Write(a);

        // Padding to multiple of 4 bytes
        if (a.Length % 4 is not 0)
            GetStream().Write(padding, 0, 4 - a.Length % 4);
    }

    /// <summary>
    /// Restores the previous position so appending continues where it left off. OverwriteUInt32
    /// instead leaves the position four bytes past a.
    /// </summary>
    public void PatchUInt32(long a, uint b)
    {
        long position = GetStream().Position;
        GetStream().Seek(a, System.IO.SeekOrigin.Begin);
        WriteUInt32(b);
        GetStream().Seek(position, System.IO.SeekOrigin.Begin);
    }

    public void OverwriteUInt32(long a, uint b)
    {
        GetStream().Seek(a, System.IO.SeekOrigin.Begin);
        WriteUInt32(b);
    }

    /// <summary>
    /// Only flushes. The stream is not closed and stays with whoever supplied it.
    /// </summary>
    public void Dispose()
    {
        GetStream().Flush();
    }
}
