/// <summary>
/// A read-only stream that decompresses a zlib-wrapped deflate body stored in a sequence of chunks
/// of an InputStream. TryStartChunk sets the current chunk's byte budget and, on first use, parses
/// the zlib header and creates a DeflateStream over this stream. The inflater then pulls compressed
/// bytes through Read, which caps each read at the chunk's remaining bytes and asks nextChunkSize
/// for the next chunk length when one runs out; a zero length ends the data. Seeking, writing,
/// length and position are not supported.
/// </summary>
internal sealed class ChunkedDeflateStream : System.IO.Stream
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly InputStream input;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private int chunkRemaining;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.Func<int> nextChunkSize;
    /// <summary>
    /// Scratch space for skipping a preset-dictionary identifier; its contents are never read.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly byte[] dictionaryIdBuffer = new byte[4];
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly System.Func<int> noMoreChunks = new System.Func<int>(() =>
    {
        return 0;
    });
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IO.Compression.DeflateStream inflater;
    public ChunkedDeflateStream(InputStream input) : this(input, noMoreChunks)
    {
    }
    public ChunkedDeflateStream(InputStream input, System.Func<int> nextChunkSize)
    {
        this.input = input;
        this.nextChunkSize = nextChunkSize;
    }

    public override bool CanRead
    {
        get
        {
            return input.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            throw new System.NotSupportedException();
        }
    }

    public override long Length
    {
        get
        {
            throw new System.NotSupportedException();
        }
    }

    public override long Position
    {
        get
        {
            throw new System.NotSupportedException();
        }
        set
        {
            throw new System.NotSupportedException();
        }
    }

    public System.IO.Compression.DeflateStream GetInflater()
    {
        return inflater;
    }

    private void SetInflater(System.IO.Compression.DeflateStream value)
    {
        inflater = value;
    }

    /// <summary>
    /// The zlib header is parsed only while no inflater exists, so later calls just reset the
    /// budget. Returns false when the header cannot be read or is rejected without throwing.
    /// </summary>
    public bool TryStartChunk(int chunkSize, bool throwOnError)
    {
        chunkRemaining = chunkSize;
        return GetInflater() != null || ReadHeader(throwOnError);
    }

    public override void Flush()
    {
        throw new System.NotSupportedException();
    }

    public override int ReadByte()
    {
        chunkRemaining--;
        return input.ReadByte();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        // An exhausted chunk triggers a request for the next chunk size; zero from the delegate
        // means the compressed data has ended.
        if (chunkRemaining == 0)
        {
            chunkRemaining = nextChunkSize.Invoke();
            if (chunkRemaining == 0)
                return 0;
        }
        // A single input read never crosses a chunk boundary.
        int toRead = System.Math.Min(count, chunkRemaining);
        int totalRead = input.Read(buffer, offset, toRead);
        chunkRemaining -= totalRead;
        long inputLength = input.Length;
        int lastRead = 0;
        offset += totalRead;
        // When a chunk ends before count bytes are filled, reading continues into the following
        // chunks. Example: count 100 with 30 bytes left reads 30, then asks for the next chunk and
        // requests up to 70 more.
        while (chunkRemaining == 0 && totalRead < count)
        {
            chunkRemaining = nextChunkSize.Invoke();
            if (chunkRemaining == 0)
                return totalRead;
            offset += lastRead;
            if (offset >= inputLength || offset >= count)
                return totalRead;
            toRead = System.Math.Min(count - totalRead, chunkRemaining);
            lastRead = input.Read(buffer, offset, toRead);
            chunkRemaining -= lastRead;
            if (lastRead == 0)
                return totalRead;
            totalRead += lastRead;
        }
        return totalRead;
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        throw new System.NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new System.NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new System.NotSupportedException();
    }

    protected override void Dispose(bool disposing)
    {
        // disposed is set last, so a second Dispose returns at once.
        if (disposed)
            return;
        // The inflater was created with leaveOpen, so disposing it does not close this stream; the
        // input stream is not disposed here.
        if (disposing && GetInflater() != null)
        {
            GetInflater().Dispose();
            SetInflater(null);
        }
        base.Dispose(disposing);
        disposed = true;
    }

    private bool ReadHeader(bool throwOnError)
    {
        // Reads the two-byte zlib header, CMF then FLG, and counts both bytes against the chunk.
        // CMF's low nibble must be 8 (deflate) and its high nibble, the window size exponent minus
        // 8, may be at most 7. Example: 0x78 gives method 8 and window 7, which passes.
        int compressionInfo = input.ReadByte();
        int flags = input.ReadByte();
        chunkRemaining -= 2;
        if (compressionInfo == -1 || flags == -1)
            return false;
        if ((compressionInfo & 15) == 8)
        {
            int windowBits = (compressionInfo & 240) >> 4;
            if (windowBits > 7)
            {
                if (throwOnError)
                    throw new RenderException($"{StringTable.GetLabel(-535608550)}{windowBits}");
                return false;
            }
        }
        else
        {
            if (throwOnError)
                throw new RenderException($"{StringTable.GetLabel(-535608532)}{compressionInfo}");
            return false;
        }
        // The FDICT flag means a four-byte dictionary identifier follows; it is skipped and
        // counted against the chunk.
        if ((flags & 32) != 0)
        {
            if (input.Read(dictionaryIdBuffer, 0, 4) != 4)
                return false;
            chunkRemaining -= 4;
        }
        // The inflater reads from this stream, not the raw input, so compressed bytes pass through
        // Read and respect chunk boundaries.
        SetInflater(new System.IO.Compression.DeflateStream(this, System.IO.Compression.CompressionMode.Decompress, true));
        return true;
    }
}
