/*
 * Wraps a base stream with an in-memory cache so that a forward-only source can be read, sought
 * and appended to. Reads fetch from the base stream only the bytes that lie past the cache end,
 * while Length and end-relative seeks fetch everything. Writes go into the cache, and Flush copies
 * the part beyond flushedLength to the base stream. Position always refers to the cache, never to
 * the base stream.
 */
using System.IO;
using System.Diagnostics;

internal sealed class CachingStream : FilterStream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isFullyCached = false;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long flushedLength = 0;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private MemoryStream cache = new MemoryStream();

    public CachingStream(Stream stream) : base(stream, false)
    {
    }

    public override bool CanSeek
    {
        get { return !IsDisposed(); }
    }

    public override long Position
    {
        get { return this.cache.Position; }
        set { this.cache.Position = value; }
    }

    public override long Length
    {
        get
        {
            if (!this.isFullyCached)
            {
                this.CacheAll();
            }
            return this.cache.Length;
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        if (origin == SeekOrigin.End && !this.isFullyCached)
        {
            this.CacheAll();
        }
        return this.cache.Seek(offset, origin);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (!this.isFullyCached)
        {
            // Bytes still needed beyond the cache end; for example, position 10, cached length 12
            // and count 8 give 6.
            int missing = (int)(this.cache.Position - this.cache.Length + count);
            if (missing > 0)
            {
                // Flushing first sends pending writes out; otherwise setting flushedLength below
                // would mark them as already written.
                this.Flush();
                long position = this.cache.Position;
                this.cache.Position = this.cache.Length;
                this.isFullyCached = StreamExtensions2.CopyBytesTo(this.GetBaseStream(), this.cache, missing);
                this.flushedLength = this.cache.Length;
                this.cache.Position = position;
            }
        }
        return this.cache.Read(buffer, offset, count);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        // Bytes before flushedLength already exist in the base stream, so rewriting them is
        // rejected.
        if (this.Position < this.flushedLength)
        {
            throw FilterStream.CreateNotSupportedException();
        }
        this.cache.Write(buffer, offset, count);
    }

    public override void WriteByte(byte value)
    {
        if (this.Position < this.flushedLength)
        {
            throw FilterStream.CreateNotSupportedException();
        }
        this.cache.WriteByte(value);
    }

    public override void Flush()
    {
        this.cache.Flush();
        if (this.cache.Length - this.flushedLength > 0)
        {
            long position = this.cache.Position;
            // CopyTo copies from the current position, so starting at flushedLength sends only the
            // unwritten tail.
            this.cache.Position = this.flushedLength;
            this.cache.CopyTo(this.GetBaseStream());
            this.flushedLength = this.cache.Length;
            this.cache.Position = position;
        }
        this.GetBaseStream().Flush();
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="CachingStream"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing"><c>True</c> to release both managed and unmanaged resources; <c>False</c> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        if (this.cache != null)
        {
            this.cache.Dispose();
            this.cache = null;
        }
        base.Dispose(disposing);
    }

    private void CacheAll()
    {
        this.Flush();
        long position = this.cache.Position;
        this.cache.Position = this.cache.Length;
        this.GetBaseStream().CopyTo(this.cache);
        this.flushedLength = this.cache.Length;
        this.isFullyCached = true;
        this.cache.Position = position;
    }
}
