using System.Buffers;

/// <summary>A shared base for wrapped streams that do not support seeking (CanSeek == false).</summary>
internal abstract class NonSeekableStream : WrapperStream
{
    /// <summary>
    /// Subclasses only pass the stream and leaveOpen flag; the seek-related members below are
    /// sealed, so no subclass can restore seeking, Length or Position.
    /// </summary>
    protected NonSeekableStream(System.IO.Stream stream, bool leaveOpen) : base(stream, leaveOpen) { }

    /// <inheritdoc/>
    public sealed override bool CanSeek => false;

    /// <inheritdoc/>
    public sealed override long Position { get => throw amfy(); set => throw amfy(); }

    /// <inheritdoc/>
    public sealed override long Length => throw amfy();

    /// <inheritdoc/>
    public sealed override long Seek(long offset, System.IO.SeekOrigin origin) => throw amfy();

    /// <inheritdoc/>
    public sealed override void SetLength(long value) => throw amfy();
}
