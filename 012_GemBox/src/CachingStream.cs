/// <summary>
/// Mirrors an inner stream in an in-memory buffer so that callers can always read and seek, even
/// over an inner stream that cannot seek. Reads are served from the buffer. When the inner stream
/// can seek, writes, seeks and length changes go to both, and after each read the inner position is
/// moved to match the buffer. When it cannot seek, writes build up in the buffer and Flush sends
/// only the bytes past flushedLength to the inner stream; bytes sent this way can no longer be
/// overwritten. Dispose flushes before releasing the buffer.
/// </summary>
internal sealed class CachingStream : WrapperStream {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private long flushedLength;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.IO.MemoryStream buffer = new System.IO.MemoryStream();

    public CachingStream(System.IO.Stream stream) : base(stream, false) {
        // Gives the buffer the inner stream's length and position, so positions agree between the
        // two from the start.
        if (stream.CanSeek) {
            buffer.SetLength(stream.Length);
            buffer.Position = stream.Position;
        }
    }

    public override bool CanRead {
        get {
            return !IsDisposed();
        }
    }

    public override bool CanSeek {
        get {
            return !IsDisposed();
        }
    }

    public override long Position {
        get {
            // With a non-seekable inner stream, the buffer is the only source of position and
            // length.
            if (!GetInnerStream().CanSeek) {
                return buffer.Position;
            }

            return GetInnerStream().Position;
        }
        set {
            if (GetInnerStream().CanSeek) {
                GetInnerStream().Position = value;
            }

            buffer.Position = value;
        }
    }

    public override long Length {
        get {
            if (!GetInnerStream().CanSeek) {
                return buffer.Length;
            }

            return GetInnerStream().Length;
        }
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin) {
        // The buffer is always moved first so that it tracks the position. When the inner stream
        // can seek, its result is returned instead.
        long position = buffer.Seek(offset, origin);
        if (GetInnerStream().CanSeek) {
            return GetInnerStream().Seek(offset, origin);
        }

        return position;
    }

    public override void SetLength(long value) {
        if (GetInnerStream().CanSeek) {
            GetInnerStream().SetLength(value);
        }

        buffer.SetLength(value);
    }

    public override int Read(byte[] array, int offset, int count) {
        int read = buffer.Read(array, offset, count);
        if (GetInnerStream().CanSeek) {
            GetInnerStream().Position = buffer.Position;
        }

        return read;
    }

    public override int ReadByte() {
        int value = buffer.ReadByte();
        if (GetInnerStream().CanSeek) {
            GetInnerStream().Position = buffer.Position;
        }

        return value;
    }

    public override void Write(byte[] array, int offset, int count) {
        if (GetInnerStream().CanSeek) {
            GetInnerStream().Write(array, offset, count);
        } else if (Position < flushedLength) {
            throw WrapperStream.CreateNotSupportedException();
        }

        buffer.Write(array, offset, count);
    }

    public override void WriteByte(byte value) {
        if (GetInnerStream().CanSeek) {
            GetInnerStream().WriteByte(value);
        } else if (Position < flushedLength) {
            throw WrapperStream.CreateNotSupportedException();
        }

        buffer.WriteByte(value);
    }

    public override void Flush() {
        buffer.Flush();

        // Only the unsent tail is copied. With a buffer length of 150 and flushedLength of 100,
        // bytes 100–149 are written and flushedLength becomes 150. The caller's position is then
        // restored.
        if (!GetInnerStream().CanSeek && (buffer.Length - flushedLength) > 0) {
            long position = buffer.Position;
            buffer.Position = flushedLength;

            buffer.CopyTo(GetInnerStream());
            flushedLength = buffer.Length;
            buffer.Position = position;
        }

        GetInnerStream().Flush();
    }

    protected override void Dispose(bool disposing) {
        if (disposing && buffer != null) {
            // Respect the .Flush() behaviour here as well.
            Flush();
            buffer.Dispose();
        }

        // Clearing the field makes a second Dispose skip the flush and the disposal, because of
        // the null check above.
        buffer = null;

        base.Dispose(disposing);
    }
}
