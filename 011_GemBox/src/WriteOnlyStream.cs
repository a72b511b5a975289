/// <summary>
/// Base for write-only wrapper streams: the capability flags are fixed, subclasses must implement
/// Write, and the wrapped stream and leaveOpen go to the base.
/// </summary>
internal abstract class WriteOnlyStream : ChecksumStreamBase
{
    public abstract override void Write(byte[] buffer, int offset, int count);
    protected WriteOnlyStream(System.IO.Stream stream, bool leaveOpen) : base(stream, leaveOpen) {}
    public sealed override bool CanRead { get => false; }
    public sealed override bool CanWrite{ get => true; }
    /// <summary>
    /// Sealed so no subclass can turn reading back on; both read paths throw the same not-supported
    /// exception.
    /// </summary>
    public sealed override int Read(byte[] buffer, int offset, int count)
    {
        throw SourceStreamBase.CreateNotSupportedException();
    }
    public sealed override int ReadByte()
    {
        throw SourceStreamBase.CreateNotSupportedException();
    }
}
