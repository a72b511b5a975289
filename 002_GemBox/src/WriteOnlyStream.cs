/*
 * Base for non-seekable streams that only accept writes: the read members are sealed to report
 * false or throw not-supported, and subclasses supply Write.
 */
using System.IO;

internal abstract class WriteOnlyStream : NonSeekableStream
{
	public sealed override bool CanRead => false;

	public sealed override bool CanWrite => true;

	public sealed override int Read(byte[] buffer, int offset, int count)
	{
		throw ExceptionFactory.CreateNotSupported();
	}

	public sealed override int ReadByte()
	{
		throw ExceptionFactory.CreateNotSupported();
	}

	public abstract override void Write(byte[] buffer, int offset, int count);

	protected WriteOnlyStream(Stream stream, bool isCovered)
		: base(stream, isCovered)
	{
	}
}
