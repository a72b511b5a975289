/*
 * Keeps a source stream's contents in a MemoryStream so the wrapper can read back and seek freely.
 * Reads pull from the source only the bytes asked for past the cache end. Writes land in the
 * cache, and Flush copies to the source the cache tail it has not yet received. flushedLength
 * marks how much of the cache the source already holds, and sourceLoaded stops further pulls.
 * Length and seeks from the end first copy the rest of the source in.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class CachingStream : SourceStreamBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool sourceLoaded;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private long flushedLength;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private MemoryStream cache = new MemoryStream();

    public CachingStream(Stream a) : base(a, false) { }

    public override bool CanSeek => !tqh();

    public override long Position
    {
        get => this.cache.Position;
        set => this.cache.Position = value;
    }

    public override long Length
    {
        get
        {
            // The cache length equals the stream length only once the rest of the source has been
            // copied in.
            if (!sourceLoaded)
                LoadSource();
            return this.cache.Length;
        }
    }

    public override long Seek(long a, SeekOrigin b)
    {
        if (b == SeekOrigin.End && !sourceLoaded)
            LoadSource();
        return this.cache.Seek(a, b);
    }

    public override int Read(byte[] a, int b, int c)
    {
        if (!sourceLoaded)
        {
            // This is the number of bytes requested beyond the cache end. With length 100,
            // position 90 and c = 20, count is 10. A request ending inside the cache gives zero or
            // less and reads from the cache alone.
            var count = (int)(this.cache.Position -
                this.cache.Length + c);
            if (count > 0) // Necessary data is in the source stream.
            {
                // Pending cached writes go to the source first, so the source keeps the cache's
                // byte order before more is read from it.
                this.Flush();
                var position = this.cache.Position;
                this.cache.Position =
                    this.cache.Length;
                // New source bytes are appended at the cache end, and the helper's result decides
                // whether the source counts as fully loaded.
                sourceLoaded = StreamHelper.rva(
                    rXtT9QllJ71Ea7rFnYRhU5(),
                    this.cache, count);
                this.flushedLength = this.cache.Length;
                this.cache.Position = position;
            }
        }
        return this.cache.Read(a, b, c);
    }

    public override void Write(byte[] a, int b, int c)
    {
        if (this.Position < this.flushedLength) throw tqi();
        this.cache.Write(a, b, c);
    }

    public override void WriteByte(byte a)
    {
        if (this.Position < this.flushedLength) throw tqi();
        this.cache.WriteByte(a);
    }

    public override void Flush()
    {
        this.cache.Flush();

        // Write the cached contents to the source stream.
        if (this.cache.Length -
            this.flushedLength > 0)
        {
            var position = this.cache.Position;
            this.cache.Position = this.flushedLength;
            this.cache.CopyTo(rXtT9QllJ71Ea7rFnYRhU5());
            this.flushedLength =
                this.cache.Length;

            this.cache.Position = position;
        }
        rXtT9QllJ71Ea7rFnYRhU5().Flush();
    }

    protected override void Dispose(bool a)
    {
        if (cache != null)
        {
            cache.Dispose();
            cache = null;
        }

        base.Dispose(a);
    }

    private void LoadSource()
    {
        this.Flush();

        var position = this.cache.Position;
        this.cache.Position =
            this.cache.Length;
        rXtT9QllJ71Ea7rFnYRhU5().CopyTo(
            this.cache);

        this.flushedLength = this.cache.Length;
        this.sourceLoaded = true;
        this.cache.Position = position;
    }
}
