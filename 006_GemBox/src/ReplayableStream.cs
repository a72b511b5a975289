/*
 * Puts a MemoryStream in front of another stream so that reads and seeks always work on the
 * buffer. With a seekable inner stream, writes go to both, and position and length follow the
 * inner stream. With a non-seekable one, bytes build up in the buffer, and Flush copies out only
 * those written since the previous flush, with flushedLength marking how far output has gone.
 */
using System;
using System.IO;

sealed class ReplayableStream : DelegatingStream
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    long flushedLength;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    MemoryStream buffer = new MemoryStream();

    public ReplayableStream(System.IO.Stream stream)
        : base(stream, false)
    {
        if (stream.CanSeek)
        {
            buffer.SetLength(stream.Length);
            buffer.Position = stream.Position;
        }
    }

    public override bool CanRead
    {
        get { return !IsDisposed(); }
    }

    public override bool CanSeek
    {
        get { return !IsDisposed(); }
    }

    public override long Position
    {
        get { return (!GetInnerStream().CanSeek) ? buffer.Position : GetInnerStream().Position; }
        set
        {
            if (GetInnerStream().CanSeek)
                GetInnerStream().Position = value;
            buffer.Position = value;
        }
    }

    public override long Length
    {
        get { return (!GetInnerStream().CanSeek) ? buffer.Length : GetInnerStream().Length; }
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        long position = buffer.Seek(offset, origin);

        return GetInnerStream().CanSeek ? GetInnerStream().Seek(offset, origin) : position;
    }

    public override void SetLength(long value)
    {
        if (GetInnerStream().CanSeek)
            GetInnerStream().SetLength(value);
        buffer.SetLength(value);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int length = this.buffer.Read(buffer, offset, count);

        // The inner position follows the buffer, so a later write lands at the same offset in
        // both.
        if (GetInnerStream().CanSeek)
            GetInnerStream().Position = this.buffer.Position;

        return length;
    }

    public override int ReadByte()
    {
        int result = buffer.ReadByte();

        if (GetInnerStream().CanSeek)
            GetInnerStream().Position = buffer.Position;

        return result;
    }

    /// <summary>
    /// Bytes already flushed to a non-seekable stream cannot be rewritten. After 100 bytes have
    /// been flushed, a write at position 50 throws, while a write at position 100 succeeds.
    /// </summary>
    public override void Write(byte[] buffer, int offset, int count)
    {
        if (GetInnerStream().CanSeek)
            GetInnerStream().Write(buffer, offset, count);
        else if (Position < flushedLength)
            throw CreateNotSupportedException();

        this.buffer.Write(buffer, offset, count);
    }

    public override void WriteByte(byte value)
    {
        if (GetInnerStream().CanSeek)
            GetInnerStream().WriteByte(value);
        else if (Position < flushedLength)
            throw CreateNotSupportedException();

        buffer.WriteByte(value);
    }

    public override void Flush()
    {
        buffer.Flush();

        // Only the unflushed tail goes out: with flushedLength 100 and buffer length 150, bytes
        // 100 to 149 are copied and flushedLength becomes 150. The saved position is then
        // restored.
        if (!GetInnerStream().CanSeek && buffer.Length - flushedLength > 0) {
            long pos = buffer.Position;
            buffer.Position = flushedLength;

            buffer.CopyTo(GetInnerStream());

            flushedLength = buffer.Length;
            buffer.Position = pos;
        }

        GetInnerStream().Flush();
    }

    protected override void Dispose(bool disposing)
    {
        // Flushing before disposal pushes pending bytes to a non-seekable stream, and setting
        // buffer to null makes a second Dispose skip this block.
        if (disposing && buffer != null) {
            Flush();
            buffer.Dispose();
        }
        buffer = null;

        base.Dispose(disposing);
    }
}
