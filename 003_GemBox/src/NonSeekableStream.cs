/*
 * Base class for forward-only streams that wrap another stream. CanSeek is false, and Position,
 * Length, Seek and SetLength throw CreateNotSupportedException's exception. These members are
 * sealed so subclasses cannot turn seeking back on.
 */
using System.IO;

abstract class NonSeekableStream : StreamBase
{
	protected NonSeekableStream(Stream baseStream, bool ownBaseStream) : base(baseStream, ownBaseStream) { }

	public sealed override bool CanSeek
	{
		get { return false; }
	}

	public sealed override long Position
	{
		get { throw CreateNotSupportedException(); }
		set { throw CreateNotSupportedException(); }
	}

	public sealed override long Length
	{
		get { throw CreateNotSupportedException(); }
	}

	public sealed override long Seek(long offset, SeekOrigin origin)
	{
		throw CreateNotSupportedException();
	}

	public sealed override void SetLength(long value)
	{
		throw CreateNotSupportedException();
	}
}
