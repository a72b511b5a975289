/// <summary>
/// Read-only wrapper over another stream. CanRead is true and CanWrite false; Write, WriteByte and
/// Flush always throw the exception built by ExceptionFactory.bjmd(), and each subclass supplies
/// Read. The wrapped stream and leaveOpen are handed to NonSeekableStream.
/// </summary>
abstract class ReadOnlyStream : NonSeekableStream
{
    public sealed override bool CanRead // true
    {
        get
        {
            return true;
        }
    }

    public sealed override bool CanWrite // false
    {
        get
        {
            return false;
        }
    }

    public abstract override int Read(byte[] buffer, int offset, int count);

    public sealed override void Write(byte[] buffer, int offset, int count)
    {
        throw ExceptionFactory.bjmd();
    }

    public sealed override void WriteByte(byte value)
    {
        throw ExceptionFactory.bjmd();
    }

    public sealed override void Flush()
    {
        throw ExceptionFactory.bjmd();
    }

    protected ReadOnlyStream(System.IO.Stream stream, bool leaveOpen)
    : base(stream, leaveOpen)
    {
    }
}
