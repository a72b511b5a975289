/*
 * Writes data in zlib format to a writable stream. The constructor writes a two-byte header, and
 * each Write feeds a DeflateStream over the same stream and updates a running checksum. Dispose
 * finishes the deflate data and then appends the checksum as four big-endian bytes, so it must be
 * called for the output to be complete.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

internal sealed class ZlibWriteStream : Stream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Stream baseStream;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool leaveOpen;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DeflateStream deflateStream;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private uint checksum = 1u;

    public ZlibWriteStream(Stream stream, CompressionLevel level, bool leaveOpen = false)
    {
        if (stream == null)
        {
            throw new ArgumentNullException(StringTable.GetLabel(-535608509));
        }

        if (!stream.CanWrite)
        {
            throw new ArgumentException(StringTable.GetLabel(-535608450), StringTable.GetLabel(-535608683));
        }

        baseStream = stream;
        this.leaveOpen = leaveOpen;
        byte flags = 1;
        // The two header bytes must satisfy (first * 256 + second) % 31 == 0, where 30720 is 120 *
        // 256. Since 30721 = 31 * 991, the remainder is 0, the flag byte stays 1 and the header is
        // 120, 1.
        int remainder = (30720 + flags) % 31;
        if (remainder != 0)
        {
            flags = (byte)(flags + (byte)(31 - remainder));
        }

        stream.WriteByte((byte)120);
        stream.WriteByte(flags);
        // The deflater leaves the base stream open, so the trailer can still be written after the
        // deflater is disposed.
        deflateStream = new DeflateStream(stream, level, true);
    }

    public override bool CanRead => false;
    public override bool CanSeek => false;
    public override bool CanWrite => baseStream.CanWrite;
    public override long Length => baseStream.Length;

    public override long Position
    {
        get => baseStream.Position;
        set => throw new NotSupportedException();
    }
    /// <summary>
    /// Does nothing, so compressed bytes reach the base stream only as the deflater emits them or
    /// on Dispose.
    /// </summary>
    public override void Flush()
    {
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        deflateStream.Write(buffer, offset, count);
        checksum = lk.pgu(checksum, buffer.AsSpan(offset, count));
    }

    protected override void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        if (disposing)
        {
            // The deflater is disposed first so that its final output comes before the checksum.
            // Any exception while writing the trailer is caught and disposal continues.
            deflateStream.Dispose();
            try
            {
                baseStream.WriteByte((byte)(checksum >> 24));
                baseStream.WriteByte((byte)(checksum >> 16));
                baseStream.WriteByte((byte)(checksum >> 8));
                baseStream.WriteByte((byte)checksum);
            }
            catch (Exception)
            {
            }

            if (!leaveOpen)
            {
                baseStream.Dispose();
            }
        }

        disposed = true;
        base.Dispose(disposing);
    }
}
