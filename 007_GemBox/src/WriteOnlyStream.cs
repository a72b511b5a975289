/*
 * Base for write-only stream wrappers over UnseekableStreamBase: subclasses supply Write, and the
 * sealed members fix CanRead to false and make both read methods throw the exception built by
 * FilterStream.CannotReadStreamContext.
 */
using System.IO;

#nullable disable

/// <summary>
/// Stream that cannot be read.
/// </summary>
internal abstract class WriteOnlyStream : UnseekableStreamBase
{
	public abstract override void Write(byte[] buffer, int offset, int count);


	/// <summary>
	/// Passes the wrapped stream and the isV6 flag unchanged to the base constructor.
	/// </summary>
	protected WriteOnlyStream(Stream stream, bool isV6)
		: base(stream, isV6)
	{
	}


	public sealed override bool CanRead
	{
		get { return false; }
	}

	public sealed override bool CanWrite
	{
		get { return true; }
	}


	public sealed override int Read(byte[] buffer, int offset, int count)
	{
		throw FilterStream.CannotReadStreamContext();
	}

	public sealed override int ReadByte()
	{
		throw FilterStream.CannotReadStreamContext();
	}
}
