/*
 * Forward-only base over FilterStream: seeking, position, length and resizing all throw the
 * exception built by CreateNotSupportedException, and the overrides are sealed, so subclasses such
 * as Crc32Stream cannot turn them back on.
 */
using System.IO;

internal abstract class UnseekableStreamBase : FilterStream
{
	protected UnseekableStreamBase(Stream stream, bool leaveOpen) : base(stream, leaveOpen)
	{
	}

	public sealed override bool CanSeek
	{
		get
		{
			return false;
		}
	}

	public sealed override long Position
	{
		get
		{
			throw FilterStream.CreateNotSupportedException();
		}
		set
		{
			throw FilterStream.CreateNotSupportedException();
		}
	}

	public sealed override long Length
	{
		get
		{
			throw FilterStream.CreateNotSupportedException();
		}
	}

	public sealed override long Seek(long offset, SeekOrigin origin)
	{
		throw FilterStream.CreateNotSupportedException();
	}

	public sealed override void SetLength(long value)
	{
		throw FilterStream.CreateNotSupportedException();
	}
}
