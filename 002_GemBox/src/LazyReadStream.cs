/*
 * Makes a forward-only source seekable by copying its bytes into a memory buffer only as far as
 * reads require. Position and Seek act on the buffer. Asking for Length, or seeking from the end,
 * pulls in the rest of the inner stream first.
 */
using System.Diagnostics;
using System.IO;

internal sealed class LazyReadStream : ExceptionFactory
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool isFullyRead;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private MemoryStream buffer = new MemoryStream();

	public LazyReadStream(Stream stream) : base(stream, false)
	{
	}

	public override bool CanSeek => !IsClosed();

	public override long Position
	{
		get => buffer.Position;
		set => buffer.Position = value;
	}

	public override long Length
	{
		get
		{
			if (!isFullyRead)
				ReadToEnd();

			return buffer.Length;
		}
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		if (origin == SeekOrigin.End && !isFullyRead)
			ReadToEnd();

		return buffer.Seek(offset, origin);
	}

	public override int Read(byte[] array, int offset, int count)
	{
		if (!isFullyRead)
		{
			// This counts the bytes the read would run past the buffered end. With length 100,
			// position 90 and count 20, the result is 10, so 10 bytes are appended at the end and
			// the caller's position is then restored.
			int missing = (int)(buffer.Position - buffer.Length + count);
			if (missing > 0)
			{
				long position = buffer.Position;
				buffer.Position = buffer.Length;
				// The copy helper's return value becomes the end-of-input flag, so later reads
				// stop going to the inner stream.
				isFullyRead = StreamExtensions3.CopyBytesTo(InnerStream(), buffer, missing);
				buffer.Position = position;
			}
		}

		return buffer.Read(array, offset, count);
	}

	protected override void Dispose(bool disposing)
	{
		if (buffer != null)
		{
			buffer.Dispose();
			// Clearing the field makes a second Dispose skip the buffer.
			buffer = null;
		}

		base.Dispose(disposing);
	}

	private void ReadToEnd()
	{
		long position = buffer.Position;
		buffer.Position = buffer.Length;
		InnerStream().CopyTo(buffer);
		isFullyRead = true;
		buffer.Position = position;
	}
}
