/*
 * Makes a forward-only stream seekable by copying whatever is read from the base stream into an
 * in-memory cache, and serving every read, seek and position from that cache. Bytes are pulled
 * from the base stream only as far as a read needs. Asking for the length, or seeking from the
 * end, pulls in all the rest at once.
 */
using System.Diagnostics;
using System.IO;

internal sealed class CachingReadStream : WrapperStream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isLoaded;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private MemoryStream loadStream = new MemoryStream();

    public CachingReadStream(Stream baseStream) : base(baseStream, false) { }
    public override bool CanSeek => !IsDisposed();

    public override long Position
    {
        get => loadStream.Position;
        set => loadStream.Position = value;
    }

    public override long Length
    {
        get
        {
            if (!isLoaded)
                Load();
            return loadStream.Length;
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        if (origin == SeekOrigin.End && !isLoaded)
            Load();
        return loadStream.Seek(offset, origin);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (!isLoaded)
        {
            // Counts how far the request reaches past the cached end. With 10 bytes cached,
            // position 8 and count 5, this is 3, so 3 bytes are appended before the read. A
            // position already past the end adds the gap to the count.
            int readCount = (int)(loadStream.Position - loadStream.Length + count);
            if (readCount > 0)
            {
                long position = loadStream.Position;
                loadStream.Position = loadStream.Length;
                isLoaded = StreamHelper.CopyUpTo(GetBaseStream(), loadStream, readCount);
                loadStream.Position = position;
            }
        }
        return loadStream.Read(buffer, offset, count);
    }

    protected override void Dispose(bool disposing)
    {
        // The null check lets Dispose run more than once without touching the cache twice.
        if (loadStream != null)
        {
            loadStream.Dispose();
            loadStream = null;
        }
        base.Dispose(disposing);
    }

    private void Load()
    {
        long position = loadStream.Position;
        loadStream.Position = loadStream.Length;
        GetBaseStream().CopyTo(loadStream);
        isLoaded = true;
        loadStream.Position = position;
    }
}
