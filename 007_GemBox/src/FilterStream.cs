using System;
using System.IO;

/// <summary>
/// Base for streams that wrap another stream: every member forwards to the wrapped stream until a
/// subclass overrides it, and disposing closes the wrapped stream unless leaveOpen was given.
/// </summary>
internal abstract class FilterStream : Stream
{
	private Stream stream;

	private readonly bool leaveOpen;

	protected FilterStream(Stream stream, bool leaveOpen)
	{
		this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
		this.leaveOpen = leaveOpen;
	}

	protected Stream GetBaseStream() => stream;

	protected bool IsDisposed() => stream == null;

	/// <summary>
	/// Returns the wrapped stream for a write, after checking that it is still open and writeable.
	/// </summary>
	protected Stream ThrowIfDisposedOrNotWriteable()
	{
		if (stream == null)
		{
			throw new ObjectDisposedException(GetType().Name);
		}

		if (!stream.CanWrite)
		{
			throw new NotSupportedException();
		}

		return stream;
	}

	public override bool CanRead => stream != null && stream.CanRead;

	public override bool CanSeek => stream != null && stream.CanSeek;

	public override bool CanWrite => stream != null && stream.CanWrite;

	public override long Length => stream.Length;

	public override long Position
	{
		get => stream.Position;
		set => stream.Position = value;
	}

	public override void Flush() => stream.Flush();

	public override int Read(byte[] buffer, int offset, int count) => stream.Read(buffer, offset, count);

	public override long Seek(long offset, SeekOrigin origin) => stream.Seek(offset, origin);

	public override void SetLength(long value) => stream.SetLength(value);

	public override void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);

	protected override void Dispose(bool disposing)
	{
		if (disposing && stream != null)
		{
			if (!leaveOpen)
			{
				stream.Dispose();
			}

			stream = null;
		}

		base.Dispose(disposing);
	}

	internal static NotSupportedException CreateNotSupportedException() => new NotSupportedException();

	internal static NotSupportedException CannotReadStreamContext() => new NotSupportedException();
}
