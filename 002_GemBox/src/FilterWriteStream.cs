/// <summary>
/// Write-only stream that forwards writes, single-byte writes and flushes unchanged to the stream
/// returned by aGuJKjyjl4hzmUl4d8(). The constructor only passes the stream and leaveOpen on to the
/// base.
/// </summary>
internal sealed class FilterWriteStream : WriteOnlyStream {
    public FilterWriteStream(System.IO.Stream stream, bool leaveOpen) : base(stream, leaveOpen) {
    }
    public override void Write(byte[] buffer, int offset, int count) {
        aGuJKjyjl4hzmUl4d8().Write(buffer, offset, count);
    }
    public override void WriteByte(byte value) {
        aGuJKjyjl4hzmUl4d8().WriteByte(value);
    }
    public override void Flush() {
        aGuJKjyjl4hzmUl4d8().Flush();
    }
}
