/*
 * Read-only view of the bytes from start to start plus length of another stream, shown as a stream
 * of its own that begins at zero. It keeps its own absolute position and moves the base stream
 * there before each read, so several views can read one base stream in turn. On dispose it puts
 * the base stream back where it was when the view was created.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class SubStream : SourceStreamBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long start;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long length;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long end;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly long originalPosition;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private long position;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool disposed;

	public SubStream(long start, long length, System.IO.Stream stream, bool leaveOpen)
		: base(stream, leaveOpen)
	{
		this.start = start;
		this.length = length;
		end = start + length;
		originalPosition = stream.Position;
		position = this.start;
	}

	public override bool CanWrite => false;

	public override long Position
	{
		get
		{
			// Relative to start: with start 100, an absolute position of 130 reads as 30.
			return position - start;
		}
		set
		{
			if (disposed)
			{
				throw new ObjectDisposedException(StringTable.GetString(-1060926949));
			}
			if (value < 0)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString(-1060747351));
			}
			// No upper bound is checked; a position past the end only makes reads return nothing.
			position = start + value;
		}
	}

	public override long Length => length;

	public override long Seek(long offset, SeekOrigin origin)
	{
		switch (origin)
		{
		case SeekOrigin.Current:
			// Begin keeps offset as given; with length 50, Seek(-10, End) gives 40, and a negative
			// result throws in the Position setter.
			offset += Position;
			break;
		case SeekOrigin.End:
			offset += Length;
			break;
		}
		return Position = offset;
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		if (disposed)
		{
			throw new ObjectDisposedException(StringTable.GetString(-1060926949));
		}
		long remaining = end - position;
		if (remaining <= 0)
		{
			return 0;
		}
		// Reads stop at the end of the window: with 5 bytes left, a request for 20 reads at most
		// 5.
		if (count > remaining)
		{
			count = (int)remaining;
		}
		if (GetBaseStream().Position != position)
		{
			GetBaseStream().Position = position;
		}
		int result = GetBaseStream().Read(buffer, offset, count);
		// Taken back from the base stream, so a short read advances only by the bytes actually
		// read.
		position = GetBaseStream().Position;
		return result;
	}

	public override int ReadByte()
	{
		if (disposed)
		{
			throw new ObjectDisposedException(StringTable.GetString(-1060926949));
		}
		if (position >= end)
		{
			return -1;
		}
		if (GetBaseStream().Position != position)
		{
			GetBaseStream().Position = position;
		}
		int result = GetBaseStream().ReadByte();
		position = GetBaseStream().Position;
		return result;
	}

	public override void SetLength(long value)
	{
		throw CreateNotSupportedException();
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		throw CreateNotSupportedException();
	}

	public override void WriteByte(byte value)
	{
		throw CreateNotSupportedException();
	}

	public override void Flush()
	{
		throw CreateNotSupportedException();
	}

	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
			disposed = true;
			if (disposing)
			{
				// Only an explicit dispose restores the base stream's position, and it does so
				// before base.Dispose runs.
				GetBaseStream().Position = originalPosition;
			}
			base.Dispose(disposing);
		}
	}
}
