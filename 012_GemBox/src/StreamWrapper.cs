/// <summary>
/// Exposes another stream through a separate Stream object, forwarding each overridden property and
/// method, including the asynchronous Begin and End pairs, straight to the wrapped stream with no
/// buffering or checks of its own. Dispose and Close are not overridden, so disposing the wrapper
/// leaves the wrapped stream open and usable; whoever owns that stream must close it.
/// </summary>
internal sealed class StreamWrapper : System.IO.Stream
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly System.IO.Stream _parentStream;

    public StreamWrapper(System.IO.Stream parentStream)
    {
        // A null stream is rejected here, so every later forward can rely on a wrapped stream
        // being present.
        if (parentStream == null)
            throw new System.ArgumentNullException(StringResources.GetString(1104264766));

        _parentStream = parentStream;
    }

    /// <summary>
    /// Returns the exact stream given to the constructor, letting callers reach it directly and
    /// bypass the wrapper.
    /// </summary>
    public System.IO.Stream GetBaseStream()
    {
        return _parentStream;
    }

    public override bool CanSeek
    {
        get
        {
            return GetBaseStream().CanSeek;
        }
    }
    public override bool CanRead
    {
        get
        {
            return GetBaseStream().CanRead;
        }
    }
    public override bool CanWrite
    {
        get
        {
            return GetBaseStream().CanWrite;
        }
    }
    public override long Length
    {
        get
        {
            return GetBaseStream().Length;
        }
    }
    public override bool CanTimeout
    {
        get
        {
            return GetBaseStream().CanTimeout;
        }
    }
    public override long Position
    {
        get
        {
            return GetBaseStream().Position;
        }
        set
        {
            GetBaseStream().Position = value;
        }
    }
    public override int ReadTimeout
    {
        get
        {
            return GetBaseStream().ReadTimeout;
        }
        set
        {
            GetBaseStream().ReadTimeout = value;
        }
    }
    public override int WriteTimeout
    {
        get
        {
            return GetBaseStream().WriteTimeout;
        }
        set
        {
            GetBaseStream().WriteTimeout = value;
        }
    }

    public override int ReadByte()
    {
        return GetBaseStream().ReadByte();
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        return GetBaseStream().Read(buffer, offset, count);
    }

    /// <summary>
    /// The IAsyncResult comes from the wrapped stream, so EndRead and EndWrite must receive the one
    /// returned by the matching Begin call.
    /// </summary>
    public override System.IAsyncResult BeginRead(byte[] buffer, int offset, int count, System.AsyncCallback callback, object state)
    {
        return GetBaseStream().BeginRead(buffer, offset, count, callback, state);
    }

    public override int EndRead(System.IAsyncResult asyncResult)
    {
        return GetBaseStream().EndRead(asyncResult);
    }

    public override void WriteByte(byte value)
    {
        GetBaseStream().WriteByte(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        GetBaseStream().Write(buffer, offset, count);
    }

    public override System.IAsyncResult BeginWrite(byte[] buffer, int offset, int count, System.AsyncCallback callback, object state)
    {
        return GetBaseStream().BeginWrite(buffer, offset, count, callback, state);
    }

    public override void EndWrite(System.IAsyncResult asyncResult)
    {
        GetBaseStream().EndWrite(asyncResult);
    }

    /// <summary>
    /// Seeking and setting Position move the wrapped stream itself, so any other holder of that
    /// stream sees the new position.
    /// </summary>
    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        return GetBaseStream().Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        GetBaseStream().SetLength(value);
    }

    public override void Flush()
    {
        GetBaseStream().Flush();
    }
}
