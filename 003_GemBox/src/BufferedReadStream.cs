/*
 * Wraps a source stream in a growing MemoryStream so its bytes can be reread and positioned
 * freely. Reads pull from the source only as many bytes as the request reaches past what is
 * already buffered. Length and end-relative seeks copy the rest of the source in at once. Position
 * and every read go through the buffer, not the source.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class BufferedReadStream : StreamBase
{
    public BufferedReadStream(Stream sourceStream) : base(sourceStream, false)
    {
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool fullyBuffered;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private MemoryStream buffer = new MemoryStream();

    public override bool CanSeek
    {
        get
        {
            return !this.IsPassThrough();
        }
    }

    public override long Position
    {
        get
        {
            return this.buffer.Position;
        }
        set
        {
            this.buffer.Position = value;
        }
    }

    public override long Length
    {
        get
        {
            if (!this.fullyBuffered)
            {
                this.BufferAll();
            }
            return this.buffer.Length;
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        if (origin == SeekOrigin.End && !this.fullyBuffered)
        {
            this.BufferAll();
        }
        return this.buffer.Seek(offset, origin);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (!this.fullyBuffered)
        {
            // Bytes the request extends past the buffered end: position 90, length 100 and count
            // 20 give 10 to fetch. A position already beyond the length also covers the gap.
            int num = (int)(this.buffer.Position - this.buffer.Length + (long)count);
            if (num > 0)
            {
                long position = this.buffer.Position;
                // New data is appended at the end, then the caller's position is restored so the
                // read starts where it was.
                this.buffer.Position = this.buffer.Length;
                this.fullyBuffered = StreamExtensions5.CopyPartTo(this.GetSourceStream(), this.buffer, num);
                this.buffer.Position = position;
            }
        }
        return this.buffer.Read(buffer, offset, count);
    }

    protected override void Dispose(bool disposing)
    {
        if (this.buffer != null)
        {
            this.buffer.Dispose();
            this.buffer = null;
        }
        base.Dispose(disposing);
    }

    private void BufferAll()
    {
        long position = this.buffer.Position;
        this.buffer.Position = this.buffer.Length;
        this.GetSourceStream().CopyTo(this.buffer);
        this.fullyBuffered = true;
        this.buffer.Position = position;
    }
}
