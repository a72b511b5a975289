using System;
using System.Diagnostics;
using System.IO;

internal sealed class TrackingWriter : IStreamAccessor, IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	readonly bool leaveOpen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	Stream stream;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	long position;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	byte lastByte = (byte)'\n';

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int line = -1;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	int column = -1;

	public TrackingWriter(Stream stream, bool leaveOpen) { this.stream = stream; this.leaveOpen = leaveOpen; }

	public Stream GetBaseStream() => stream;

	public long GetPosition() => position;

	public void SetLength(long value) => throw new NotSupportedException();

	public int GetLine() => line;

	public int ReadInt16() => column;

	public byte ReadByte() => lastByte;

	public void WriteByte(byte value)
	{
		if (lastByte is (byte)'\n' ||
			lastByte is (byte)'\r' && value != (byte)'\n')
		{
			line++;
			column = 0;
		}

		lastByte = value;
		stream.WriteByte(value);
		position++;
		column++;
	}

	public void Dispose()
	{
		if (leaveOpen == false && stream != null)
		{
			stream.Dispose();
			// Clearing the reference makes a second Dispose a no-op.
			stream = null;
		}
	}
}
