/*
 * Stream wrapper that mirrors every byte in an in-memory cache and serves all reads from that
 * cache. If bazh() is seekable, writes, seeks and length changes go to both, and after each read
 * the underlying position is set to the cache's. If it is not seekable, writes land only in the
 * cache. Flush then appends the part beyond flushedLength, and that prefix can no longer be
 * rewritten.
 */
using System.Diagnostics;
using System.IO;

internal sealed class CachingStream : StreamBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long flushedLength;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private MemoryStream cache = new MemoryStream();

    public CachingStream(Stream stream):base(stream, false)
    {
        // Matches the cache's length and position to the seekable stream's.
        if (stream.CanSeek)
        {
            this.cache.SetLength(stream.Length);
            this.cache.Position = stream.Position;
        }
    }

    public override bool CanRead
    {
        get { return !this.bazg(); }
    }

    public override bool CanSeek
    {
        get { return !this.bazg(); }
    }

    public override long Position
    {
        get { if (!this.bazh().CanSeek) return cache.Position; return this.bazh().Position; }
        set { if (this.bazh().CanSeek) this.bazh().Position = value; cache.Position = value; }
    }

    public override long Length
    {
        get { if (!this.bazh().CanSeek) return cache.Length; return this.bazh().Length; }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        long cachePosition = cache.Seek(offset, origin);
        if (this.bazh().CanSeek) return this.bazh().Seek(offset, origin);
        return cachePosition;
    }

    public override void SetLength(long value)
    {
        if (this.bazh().CanSeek) this.bazh().SetLength(value);
        cache.SetLength(value);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int read = cache.Read(buffer, offset, count);
        if (this.bazh().CanSeek) this.bazh().Position = cache.Position;
        return read;
    }

    public override int ReadByte()
    {
        int value = cache.ReadByte();
        if (this.bazh().CanSeek) this.bazh().Position = cache.Position;
        return value;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        // On a non-seekable stream, bytes below flushedLength were already sent, so writing there
        // throws the exception from StreamBase.bazi().
        if (this.bazh().CanSeek) this.bazh().Write(buffer, offset, count);
        else if (Position < flushedLength) throw StreamBase.bazi();
        cache.Write(buffer, offset, count);
    }

    public override void WriteByte(byte value)
    {
        if (this.bazh().CanSeek) this.bazh().WriteByte(value);
        else if (Position < flushedLength) throw StreamBase.bazi();
        cache.WriteByte(value);
    }

    public override void Flush()
    {
        cache.Flush();
        // Example: flushedLength 100 and cache length 150 copy bytes 100 to 149, set flushedLength
        // to 150 and restore the cache position.
        if (!this.bazh().CanSeek && cache.Length - flushedLength > 0) {
            long pos = cache.Position;
            cache.Position = flushedLength;
            cache.CopyTo(this.bazh());
            flushedLength = cache.Length;
            cache.Position = pos;
        }
        this.bazh().Flush();
    }

    protected override void Dispose(bool disposing)
    {
        // Flush runs before the cache is disposed so unflushed bytes still reach the stream; cache
        // is then null, so a second Dispose skips this block.
        if (disposing && cache != null) {
            Flush();
            cache.Dispose();
        }
        cache = null;
        base.Dispose(disposing);
    }
}
