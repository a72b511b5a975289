/*
 * A write-only stream that forwards Write, WriteByte and Flush to the stream returned by
 * ThrowIfDisposedOrNotWriteable, which it calls before every operation.
 */
using System.IO;

internal sealed class ForwardingStream : WriteOnlyStream
{
	public ForwardingStream(Stream stream, bool wasAlreadyDisposed) : base(stream, wasAlreadyDisposed)
	{
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		ThrowIfDisposedOrNotWriteable().Write(buffer, offset, count);
	}

	public override void WriteByte(byte value)
	{
		ThrowIfDisposedOrNotWriteable().WriteByte(value);
	}

	public override void Flush()
	{
		ThrowIfDisposedOrNotWriteable().Flush();
	}
}
