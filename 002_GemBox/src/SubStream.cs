/// <summary>
/// Read-only window of a given length, starting at a given offset, over the stream from
/// aGuJKjyjl4hzmUl4d8(). It keeps its own absolute position, moves the underlying stream there
/// before each read and takes the position back afterward, so other users of that stream may move
/// it between calls. Disposing puts the underlying stream back where it was when the window was
/// created, and writing, flushing and resizing all throw.
/// </summary>
internal sealed class SubStream : ExceptionFactory {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long start;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long length;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long end;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly long originalPosition;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long position;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private bool disposed;

    public SubStream(long start, long length, System.IO.Stream stream, bool leaveOpen) : base(stream, leaveOpen)
    {
        this.start = start;
        this.length = length;
        // end is the absolute position just past the window: start 100 and length 50 give 150.
        end = start + length;
        originalPosition = stream.Position;
        position = this.start;
    }

    public override bool CanWrite
    {
        get
        {
            return false;
        }
    }

    public override long Position
    {
        get
        {
            // Positions are relative to the window, so absolute 110 reads as 10 when start is 100.
            return position - start;
        }
        set
        {
            if (disposed)
            {
                throw new System.ObjectDisposedException(ResourceStrings.ResolveString(1898178995));
            }

            if (value < 0L)
            {
                throw new System.ArgumentOutOfRangeException(ResourceStrings.ResolveString(1898412104));
            }

            // Positions past the end are allowed; reads there return 0 or -1.
            position = start + value;
        }
    }

    public override long Length
    {
        get
        {
            return length;
        }
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        switch (origin)
        {
            case System.IO.SeekOrigin.Current:
                offset += Position;
                break;
            case System.IO.SeekOrigin.End:
                offset += Length;
                break;
        }

        // Assigning through Position applies its checks, so seeking before the window start throws
        // ArgumentOutOfRangeException.
        return Position = offset;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (disposed)
        {
            throw new System.ObjectDisposedException(ResourceStrings.ResolveString(1898178995));
        }

        long remaining = end - position;

        if (remaining <= 0L)
        {
            return 0;
        }

        // The request is limited to what is left in the window, so with 40 bytes left a request
        // for 100 reads at most 40.
        if (count > remaining)
        {
            count = (int)remaining;
        }

        // The underlying stream is moved only when it is somewhere else, which avoids a seek
        // between back-to-back reads.
        if (aGuJKjyjl4hzmUl4d8().Position != position)
        {
            aGuJKjyjl4hzmUl4d8().Position = position;
        }

        int read = aGuJKjyjl4hzmUl4d8().Read(buffer, offset, count);
        // The position is taken from the underlying stream rather than advanced by read, so it
        // matches wherever that stream stopped.
        position = aGuJKjyjl4hzmUl4d8().Position;
        return read;
    }

    public override int ReadByte()
    {
        if (disposed)
        {
            throw new System.ObjectDisposedException(ResourceStrings.ResolveString(1898178995));
        }

        if (position >= end)
        {
            return -1;
        }

        if (aGuJKjyjl4hzmUl4d8().Position != position)
        {
            aGuJKjyjl4hzmUl4d8().Position = position;
        }

        int value = aGuJKjyjl4hzmUl4d8().ReadByte();
        position = aGuJKjyjl4hzmUl4d8().Position;
        return value;
    }

    public override void SetLength(long value)
    {
        throw ExceptionFactory.bjmd();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw ExceptionFactory.bjmd();
    }

    public override void WriteByte(byte value)
    {
        throw ExceptionFactory.bjmd();
    }

    public override void Flush()
    {
        throw ExceptionFactory.bjmd();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        disposed = true;

        // The position is restored only on an explicit Dispose, not from a finalizer, and the
        // disposed flag makes it happen once.
        if (disposing)
        {
            aGuJKjyjl4hzmUl4d8().Position = originalPosition;
        }

        base.Dispose(disposing);
    }
}
