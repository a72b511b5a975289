/*
 * Defines a write-only wrapper around another stream: the read members are sealed and throw, so
 * derived classes only define how written bytes pass through.
 */
using System.IO;

internal abstract class PassThroughWriteBase : NonSeekableStream
{
    /// <inheritdoc/>
    public sealed override bool CanRead => false;

    /// <inheritdoc/>
    public sealed override bool CanWrite => true;

    /// <inheritdoc/>
    public sealed override int Read(byte[] buffer, int offset, int count) => throw StreamBase.NotReadableException();

    /// <inheritdoc/>
    public abstract override void Write(byte[] buffer, int offset, int count);

    /// <inheritdoc/>
    public sealed override int ReadByte() => throw StreamBase.NotReadableException();

    /// <summary>
    /// Only derived writers can call this, and the wrapped stream and leaveOpen flag go unchanged
    /// to the base.
    /// </summary>
    protected PassThroughWriteBase(Stream stream, bool leaveOpen) : base(stream, leaveOpen) { }
}
