/*
 * A base for forward-only streams. CanSeek reports false, and Position, Length, Seek and SetLength
 * throw the exception from ExceptionFactory.bjmd; these members are sealed, so subclasses cannot
 * change them.
 */
using System.IO;

abstract class NonSeekableStream : ExceptionFactory
{
    protected NonSeekableStream(Stream stream, bool leaveOpen) : base(stream, leaveOpen)
    {
    }

    public sealed override bool CanSeek
    {
        get { return false; }
    }

    public sealed override long Position
    {
        get { throw ExceptionFactory.bjmd(); }
        set { throw ExceptionFactory.bjmd(); }
    }

    public sealed override long Length
    {
        get { throw ExceptionFactory.bjmd(); }
    }

    public sealed override long Seek(long offset, SeekOrigin origin)
    {
        throw ExceptionFactory.bjmd();
    }

    public sealed override void SetLength(long value)
    {
        throw ExceptionFactory.bjmd();
    }
}
