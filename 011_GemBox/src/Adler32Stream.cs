using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>
/// Provides a wrapper stream which exposes Adler-32 checksum of processed bytes.
/// </summary>
internal sealed class Adler32Stream : ChecksumStreamBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint s1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint s2;

    /// <summary>
    /// Initializes a new instance of the <see cref="Adler32Stream"/> class with
    /// the specified source or destination stream and one that leaves the stream
    /// open.
    /// </summary>
    public Adler32Stream(Stream stream, bool leaveOpen = true) : base(stream, leaveOpen)
    {
        // Adler-32 starts with s1 set to 1 and s2 set to 0, so an empty input gives the checksum
        // 1.
        this.ResetChecksum();
    }

    /// <summary>
    /// Resets the Adler-32 checksum to the initial value.
    /// </summary>
    public void ResetChecksum()
    {
        this.s1 = 1;
        this.s2 = 0;
    }

    /// <summary>
    /// Reads bytes from the current stream and advances the position within the
    /// stream by the number of bytes read.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        var bytesRead = base.Read(buffer, offset, count);
        // Only the bytes actually read are added; a read of 0 at end of stream leaves the checksum
        // unchanged.
        if (bytesRead > 0)
            Add(ref this.s1, ref this.s2, buffer, offset, bytesRead);

        return bytesRead;
    }

    /// <summary>
    /// Reads a byte from the stream and advances the position within the
    /// stream by one byte, or returns -1 if at the end of the stream.
    /// </summary>
    public override int ReadByte()
    {
        // Reads the inner stream directly, so the byte is not counted twice by base logic.
        var value = this.GetInnerStream().ReadByte();
        if (value >= 0)
            Add(ref this.s1, ref this.s2, (byte)value);

        return value;
    }

    /// <summary>
    /// Writes bytes to stream.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count)
    {
        base.Write(buffer, offset, count);
        // All written bytes are added after the write succeeds; if the write throws, the checksum
        // is not updated.
        Add(ref this.s1, ref this.s2, buffer, offset, count);
    }

    /// <summary>
    /// Writes a byte to stream.
    /// </summary>
    public override void WriteByte(byte value)
    {
        this.GetInnerStream().WriteByte(value);
        Add(ref this.s1, ref this.s2, value);
    }

    /// <summary>
    /// Writes Adler-32 checksum to a specified stream.
    /// </summary>
    public void WriteChecksum(Stream stream)
    {
        // From RFC: The Adler-32 checksum is stored as an unsigned 32-bit integer
        // with the most significant byte first.
        BinaryIO.WriteUInt16BE(stream, (ushort)this.s2);
        // The high half (s2) is written first, then s1, giving the big-endian 32-bit value.
        BinaryIO.WriteUInt16BE(stream, (ushort)this.s1);
    }

    /// <summary>
    /// Verifies if the specified stream has the same Adler-32 checksum.
    /// </summary>
    public bool ReadAndVerifyChecksum(Stream stream)
    {
        // From RFC: The Adler-32 checksum is stored as an unsigned 32-bit integer
        // with the most significant byte first.
        var s2 = BinaryIO.ReadUInt16BE(stream);
        var s1 = BinaryIO.ReadUInt16BE(stream);

        // Both 16-bit halves must match; s1 and s2 are always below 65521, so the casts lose
        // nothing.
        return s2 == (ushort)this.s2 && s1 == (ushort)this.s1;
    }

    /// <summary>
    /// Updates the Adler-32 checksum with the bytes taken from the specified buffer.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void Add(ref uint s1, ref uint s2, byte[] buffer, int offset, int count)
    {
        Adler32Update.Update(ref s1, ref s2, new ReadOnlySpan<byte>(buffer, offset, count));
    }

    /// <summary>
    /// Updates the Adler-32 checksum with the specified byte.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static void Add(ref uint s1, ref uint s2, byte value)
    {
        // 65521 is the largest prime below 65536. Since s1 stays below it and a byte is at most
        // 255, one subtraction is enough. For example, s1 = 65500 plus 100 gives 79.
        s1 += value;
        if (s1 >= 65521)
            s1 -= 65521;

        // s2 is below 65521 and so is the new s1, so their sum is below 131042 and one subtraction
        // reduces it.
        s2 += s1;
        if (s2 >= 65521)
            s2 -= 65521;
    }
}
